<%@ Page language="c#" MasterPageFile="~/DefaultMaster.Master" Codebehind="RiskRatingConfig.aspx.cs" AutoEventWireup="false" Inherits="Welririx.AssetManagement.Risk.Mgmt.RiskRatingConfig" %>
<%@ Register TagPrefix="Welririx" TagName="NavigationBar" Src="~/Controls/NavBar.ascx" %>

<asp:Content ID="MainBody" ContentPlaceHolderID="MasterPageBody" runat="server">
<Welririx:NavigationBar id="NavBar" runat="server"></Welririx:NavigationBar>
<Welririx:Button id="btnSave" onClientClick="return false;" actionName="OnSaveRiskRating" componentName="RiskRating" commandName="Save" runat="server" css="ActionButton" textkey="Save" commandType="ServerSideInvariant" enabled="False" tagName="Button"></Welririx:Button>
<Welririx:Button id="btnSpace" runat="server" width="16px" visible="False" enabled="False" css="Space" tagName="Button"></Welririx:Button>
<Welririx:Button id="btnClose" onClientClick="return false;" actionName="Close" commandName="Close" runat="server" css="ActionButton" textkey="Close" commandType="ClientSide" enabled="False" tagName="Button"></Welririx:Button>
<Welririx:GroupArea id="GARiskRating" objectDataSource="RiskRating" title="Risk Rating" runat="server" visible="True">
<Welririx:Grid id="gRiskRating" objectDataSource="iRiskRatingCollection" runat="server">
<Columns>
<Welririx:GridColumn ID="gcRiskRatingKey" keyMember="ID" primaryKey="True" dataMember="RiskRatingKey" value="<%#DataSource.RiskRatingKey%>"></Welririx:GridColumn>
<Welririx:GridColumn id="gcRiskRatingDefinitionKey" keyMember="ID" dataMember="RiskRatingDefinitionKey" visible="false" value="<%#DataSource.RiskRatingDefinitionKey%>"></Welririx:GridColumn>
<Welririx:GridColumn id="gcRiskRatingDefinitionName" keyMember="ID" dataMember="RiskRatingDefinition" value="<%#DataSource.RiskRatingDefinitionName%>" width="40%"></Welririx:GridColumn>
<Welririx:GridColumn id="gcName" keyMember="ID" dataMember="Name" value="<%#DataSource.Name%>" width="40%"></Welririx:GridColumn>
<Welririx:GridColumn id="gcIDSort" keyMember="ID" dataMember="IDSort" value="<%#DataSource.IDSort%>"></Welririx:GridColumn>
<Welririx:GridColumn id="gcDescription" keyMember="ID" dataMember="Description" hiddenMember="True" visible="False" value="<%#DataSource.Description%>"></Welririx:GridColumn>
<Welririx:GridColumn id="gcIsDefault" keyMember="ID" dataMember="IsDefault" value="<%#DataSource.IsDefault%>"></Welririx:GridColumn>
<Welririx:GridColumn id="gcDisplayColor" keyMember="ID" dataMember="DisplayColor" value="<%#DataSource.DisplayColor%>" width="20%"></Welririx:GridColumn>
</Columns>
</Welririx:Grid>
</Welririx:GroupArea>
</asp:Content>
