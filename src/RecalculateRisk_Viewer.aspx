<%@ Page language="c#" MasterPageFile="~/DefaultMaster.Master" Codebehind="RecalculateRisk_Viewer.aspx.cs" AutoEventWireup="false" Inherits="Welririx.AssetManagement.Risk.Mgmt.RecalculateRisk_Viewer" %>
<%@ Register TagPrefix="Welririx" TagName="NavigationBar" Src="~/Controls/NavBar.ascx" %>

<asp:Content ID="MainBody" ContentPlaceHolderID="MasterPageBody" runat="server">
<Welririx:NavigationBar id="NavBar" runat="server"></Welririx:NavigationBar>
<Welririx:Button id="btnSave" actionName="OnSaveRecalculateRisk" componentName="RecalculateRisk" commandName="Save" runat="server" css="ActionButton" textkey="Save" commandType="ServerSideInvariant" enabled="False" tagName="Button"></Welririx:Button>
<Welririx:Button id="btnRecalculateNow" actionName="OnRecalculateRiskNow" componentName="RecalculateRisk" runat="server" css="ActionButton" textkey="RecalculateNow" commandType="ServerSide" enabled="False" tagName="Button"></Welririx:Button>
<Welririx:Button id="btnSchedule" actionName="OnRecalculateRisk" componentName="RecalculateRisk" runat="server" css="ActionButton" textkey="Schedule" commandType="ServerSide" enabled="False" tagName="Button"></Welririx:Button>
<Welririx:Button id="btnSpace" runat="server" width="16px" visible="False" enabled="False" css="Space" tagName="Button"></Welririx:Button>
<Welririx:Button id="btnClose" onClientClick="return false;" actionName="Close" commandName="Close" runat="server" css="ActionButton" textkey="Close" commandType="ClientSide" enabled="False" tagName="Button"></Welririx:Button>
<Welririx:GroupArea id="GARecalculateRisk" objectDataSource="RecalculateRisk" title="Recalculate Risk" runat="server" visible="True">
<Welririx:InfoPanel id="IPMethod" layout="Top" width="50%" tagName="InfoPanel" runat="server"><Welririx:DropDownBox id="ddbMethod" width="" runat="server" searchlookup="true" objectDataSource="RecalculateRisk" dataMember="Method" labeltextkey="Method" zoom="" readOnly="true" lookupComponent="MethodLookup" lookupResultMember="MethodKey" validationKey="">
<ZoomArgs>
<Welririx:ZoomArg Name="ParentDelegate" Value="<%#CreateDataDelegate(__info,&quot;Method&quot;)%>"></Welririx:ZoomArg>
<Welririx:ZoomArg Name="Selectable" Value="true"></Welririx:ZoomArg>
</ZoomArgs>
</Welririx:DropDownBox></Welririx:InfoPanel><Welririx:InfoPanel id="IPAssetType" layout="Top" width="50%" tagName="InfoPanel" runat="server"><Welririx:DropDownBox id="ddbAssetType" width="" runat="server" searchlookup="true" objectDataSource="RecalculateRisk" dataMember="AssetType" labeltextkey="AssetType" zoom="" readOnly="true" lookupComponent="AssetTypeLookup" lookupResultMember="AssetTypeKey" validationKey="">
<ZoomArgs>
<Welririx:ZoomArg Name="ParentDelegate" Value="<%#CreateDataDelegate(__info,&quot;AssetType&quot;)%>"></Welririx:ZoomArg>
<Welririx:ZoomArg Name="Selectable" Value="true"></Welririx:ZoomArg>
</ZoomArgs>
</Welririx:DropDownBox> <Welririx:Button id="butAddAssetType" actionName="NewItemOnGrid" runat="server" css="MiniButton" textkey="+" issubaction="False" commandType="ServerSide" renderWithUpdatePanel="True"></Welririx:Button> <Welririx:Button id="butDeleteCriteria" actionName="DeleteItemOnGrid" runat="server" css="MiniButton" textkey="-" issubaction="False" commandType="ServerSide" renderWithUpdatePanel="True"></Welririx:Button></Welririx:InfoPanel> <Br />
<Welririx:Grid id="gCriteria" objectDataSource="RecalculateRiskCriteria" runat="server">
<Columns>
<Welririx:GridColumn id="gcRecalRiskCritKey" keyMember="ID" primaryKey="True" hidden="true" dataMember="RecalculateRiskCriteriaKey" value="<%#DataSource.RecalculateRiskCriteriaKey%>" format="0"></Welririx:GridColumn>
<Welririx:GridColumn id="gcKey" keyMember="ID" dataMember="AssetTypeSelectionKey" visible="false" value="<%#DataSource.AssetTypeSelectionKey%>"></Welririx:GridColumn>
<Welririx:GridColumn id="gcName" keyMember="ID" dataMember="AssetTypeSelectionName" value="<%#DataSource.AssetTypeSelectionName%>" datatextkey="Name"></Welririx:GridColumn>
<Welririx:GridColumn id="gcDesc" keyMember="ID" dataMember="Description" hiddenMember="True" visible="False" value="<%#DataSource.Description%>" datatextkey="Description"></Welririx:GridColumn>
</Columns>
</Welririx:Grid>
</Welririx:GroupArea>
</asp:Content>
