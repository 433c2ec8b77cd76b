/*
 * Tests PlugInPin and PlugInBase through two small subclasses whose install and compatibility
 * checks always succeed. One test feeds global login events and watches LoggedIn, one selects the
 * disabled tree node and catches the control the plug-in raises, and two run PinEnterIfNeeded with
 * the pin pad turned on. The static PlugInBase.myGlobals is replaced before those last two, so
 * they share state with anything else that reads it, and the Card collection keeps them from
 * running alongside the other tests in that collection.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using libSmartCard.UI;
using Xunit;

namespace libInterface.Tests
{
    [Collection("Card")]
    public class PlugInPinTests
    {
        private readonly CardFixture fx;

        public PlugInPinTests(CardFixture fixture)
        {
            fx = fixture;
        }

        /// <summary>
        /// The "Card PIN" name passed to the base here is the one the login events below refer to.
        /// </summary>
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

        /// <summary>
        /// PinEnterIfNeeded with the pin pad on a thread of its own: its result or exception, null when it has not ended
        /// within 20 s (its dialog stays open)
        /// </summary>
        private object PinEnterOnPinPad(TestPlugIn plugIn)
        {
            Assert.True(plugIn.Initialize(fx.Card, new VersionInformation() { UsePinPad = true }));
            object result = null;
            // The call runs on its own STA thread because it may open a Windows Forms dialog,
            // which needs a single-threaded apartment; Join with 20000 ms keeps a dialog that
            // never closes from hanging the test.
            Thread t = new Thread(() =>
            {
                try
                {
                    result = plugIn.PinEnterIfNeeded(true);
                }
                catch (Exception e)
                {
                    result = e;
                }
            });
            // A background thread does not keep the process alive if its dialog is still open when
            // the tests end.
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            t.Join(20000);
            // result is still null when the thread has not finished, so a dialog left open shows
            // up as a failed comparison with false.
            return result;
        }

        [Fact]
        public void GlobalCardControlEventLogsInOnlyOnAGlobalLoginOfItsPin()
        {
            TestPlugIn plugIn = new TestPlugIn();
            string pin = "01"; // the PIN ID as PlugInPin.PinEntered sends it

            // A login that is not global leaves LoggedIn false even for the matching PIN, and a
            // global login of another PIN (02) does not count either.
            plugIn.GlobalCardControlEvent(GlobalCardControlArgs.PinLogin("Other", "reader", "", pin, "Card PIN", false));
            Assert.False(plugIn.LoggedIn);
            plugIn.GlobalCardControlEvent(GlobalCardControlArgs.PinLogin("Other", "reader", "", "02", "PIN 2", true));
            Assert.False(plugIn.LoggedIn);

            plugIn.GlobalCardControlEvent(GlobalCardControlArgs.PinLogin("Other", "reader", "", pin, "Card PIN", true));
            Assert.True(plugIn.LoggedIn);

            // A PinStatus event with no data resets LoggedIn to false.
            plugIn.GlobalCardControlEvent(new GlobalCardControlArgs(ControlCode.PinStatus, null));
            Assert.False(plugIn.LoggedIn);
        }

        [Fact]
        public void TheDisabledNodeOfAPlugInWithoutLanguageManagerShowsTheDeactivatedView()
        {
            PlainPlugIn plugIn = new PlainPlugIn();
            UserControl view = null;
            // The handler keeps the control the plug-in switches to, so the view shown for the
            // node can be checked.
            plugIn.UserControlChanged += (s, e) => view = e.NewControl;
            TreeNode root = new TreeNode("root");
            root.Nodes.Add(plugIn.DisabledNode);

            Assert.True(plugIn.NodeSelected(plugIn.DisabledNode));
            Assert.IsType<ucDocView>(view);
        }

        [Fact]
        public void PinEnterIfNeededOnAReaderWithoutPinPadEndsAndClosesItsDialog()
        {
            // A fresh GlobalPins replaces whatever earlier tests left in the static field, then
            // holds the one PIN the plug-in knows by name.
            PlugInBase.myGlobals = new GlobalPins();
            PlugInBase.myGlobals.Pins.Add(new PinInfo("1", "Card PIN", "", true));

            // the stand-in's reader has no pin pad: the login ends at once
            Assert.Equal(false, PinEnterOnPinPad(new TestPlugIn()));
        }

        [Fact]
        public void PinEnterIfNeededNeedsNoGlobalPinInfo()
        {
            // No PinInfo is added here, so the call must still end with false when the PIN is not
            // listed.
            PlugInBase.myGlobals = new GlobalPins();

            Assert.Equal(false, PinEnterOnPinPad(new TestPlugIn()));
        }
    }
}
