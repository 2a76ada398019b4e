using System;
using System.Linq;
using Welririx.AssetManagement.Risk.Mgmt;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.Risk.Mgmt.Tests
{
    /// <summary>Each test starts on an empty store with no screen open, with the module loaded.</summary>
    public abstract class HostTest : IDisposable
    {
        protected const string Module = "Welririx.AssetManagement.Risk.Mgmt.";

        protected HostTest()
        {
            typeof(RiskRating).ToString();
            Store.Clear();
            Host.Reset();
        }

        public void Dispose()
        {
            Host.Reset();
        }

        protected static string Screen()
        {
            return string.Join("\n", Host.Describe());
        }
    }
}
