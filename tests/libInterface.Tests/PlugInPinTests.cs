using System;
using System.Windows.Forms;
using libSmartCard.UI;
using Xunit;

namespace libInterface.Tests
{
    public class PlugInPinTests
    {
        private class TestPlugIn : PlugInPin
        {
            public TestPlugIn() : base("Test", "", "", "", 1, "", 1, "Card PIN", new LanguageManager(Languages.English)) { }
            public override bool isCompatible() { return true; }
            public override bool isInstalled() { return true; }
            public override bool InstallApp() { return true; }
            public override bool UnInstallApp() { return true; }
            public override Type getType() { return GetType(); }
        }

        /// <summary>
        /// A plug-in made with the constructor that takes no language manager
        /// </summary>
        private class PlainPlugIn : PlugInBase
        {
            public PlainPlugIn() : base("Plain", "Plain plug-in", "", "Not active", 1, "") { }
            public override bool isCompatible() { return true; }
            public override bool isInstalled() { return true; }
            public override bool InstallApp() { return true; }
            public override bool UnInstallApp() { return true; }
            public override Type getType() { return GetType(); }
        }

        [Fact]
        public void GlobalCardControlEventLogsInOnlyOnAGlobalLoginOfItsPin()
        {
            TestPlugIn plugIn = new TestPlugIn();
            string pin = "01"; // the PIN ID as PlugInPin.PinEntered sends it

            plugIn.GlobalCardControlEvent(GlobalCardControlArgs.PinLogin("Other", "reader", "", pin, "Card PIN", false));
            Assert.False(plugIn.LoggedIn);
            plugIn.GlobalCardControlEvent(GlobalCardControlArgs.PinLogin("Other", "reader", "", "02", "PIN 2", true));
            Assert.False(plugIn.LoggedIn);

            plugIn.GlobalCardControlEvent(GlobalCardControlArgs.PinLogin("Other", "reader", "", pin, "Card PIN", true));
            Assert.True(plugIn.LoggedIn);

            plugIn.GlobalCardControlEvent(new GlobalCardControlArgs(ControlCode.PinStatus, null));
            Assert.False(plugIn.LoggedIn);
        }

        [Fact]
        public void TheDisabledNodeOfAPlugInWithoutLanguageManagerShowsTheDeactivatedView()
        {
            PlainPlugIn plugIn = new PlainPlugIn();
            UserControl view = null;
            plugIn.UserControlChanged += (s, e) => view = e.NewControl;
            TreeNode root = new TreeNode("root");
            root.Nodes.Add(plugIn.DisabledNode);

            Assert.True(plugIn.NodeSelected(plugIn.DisabledNode));
            Assert.IsType<ucDocView>(view);
        }
    }
}
