/*
 * Carries a control notification as a ControlCode plus a NameValueCollection of named parameters,
 * for card PIN state, progress, wait cursor, card removal and reload events. Each kind has a
 * static factory method. It fills the collection with the plug-in name and reader, and PIN events
 * also get the application ID, PIN ID, PIN name and a global/local marker. It then wraps the
 * collection with the matching code. Key names are fetched from the localization string table when
 * the factory runs, so a handler reading Params must look values up by those same table strings.
 * The constructor stores both arguments as given, with no null check.
 */
using System;
using System.Collections.Specialized;
using rg = Localization.StringTable;

namespace libInterface
{
    public class GlobalCardControlArgs : EventArgs
    {
        /// <summary>
        /// Tells handlers which notification this is, and so which Params keys to expect.
        /// </summary>
        public ControlCode Event;
        /// <summary>
        /// Keyed by string-table names. Which keys exist depends on the factory that built the
        /// instance.
        /// </summary>
        public NameValueCollection Params;

        public GlobalCardControlArgs(ControlCode c, NameValueCollection param)
        {
            Event = c;
            Params = param;
        }

        /// <summary>
        /// Reports a PIN entry as ControlCode.PinEntered with six parameters. The global flag only
        /// chooses which table string fills the global-PIN entry: true keeps rg.GetString5, false
        /// replaces it with rg.GetString197.
        /// </summary>
        public static GlobalCardControlArgs PinLogin(string PluginName, string reader, string AID, string PinID, string PinName, bool global)
        {
            string sGlobal = rg.GetString5();
            if (!global)
                sGlobal = rg.GetString197();
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            nvc.Add(rg.GetString200(), AID);
            nvc.Add(rg.GetString201(), PinID);
            nvc.Add(rg.GetString202(), PinName);
            nvc.Add(rg.GetString203(), sGlobal);
            return new GlobalCardControlArgs(ControlCode.PinEntered, nvc);
        }

        /// <summary>
        /// Same six parameters and global/local choice as PinLogin; only the code differs.
        /// </summary>
        public static GlobalCardControlArgs PinWrongTry(string PluginName, string reader, string AID, string PinID, string PinName, bool global)
        {
            string sGlobal = rg.GetString5();
            if (!global)
                sGlobal = rg.GetString197();
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            nvc.Add(rg.GetString200(), AID);
            nvc.Add(rg.GetString201(), PinID);
            nvc.Add(rg.GetString202(), PinName);
            nvc.Add(rg.GetString203(), sGlobal);
            return new GlobalCardControlArgs(ControlCode.PinWrongTry, nvc);
        }

        /// <summary>
        /// Progress events carry only the plug-in name and reader under the same keys as the PIN
        /// events, so a handler can match start and stop by those values.
        /// </summary>
        public static GlobalCardControlArgs ProgressStart(string PluginName, string reader)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            return new GlobalCardControlArgs(ControlCode.ProgressStart, nvc);
        }

        /// <summary>
        /// The method is named Stop, but the code it sends is ControlCode.ProgressEnd.
        /// </summary>
        public static GlobalCardControlArgs ProgressStop(string PluginName, string reader)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            return new GlobalCardControlArgs(ControlCode.ProgressEnd, nvc);
        }

        /// <summary>
        /// Wait-cursor events carry a single entry, the message under rg.GetString204. Start and
        /// stop use the same key and differ only in code, WaitCursorStart versus WaitCursorEnd.
        /// </summary>
        public static GlobalCardControlArgs WaitCursorStart(string message)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString204(), message);
            return new GlobalCardControlArgs(ControlCode.WaitCursorStart, nvc);
        }

        public static GlobalCardControlArgs WaitCursorStop(string message)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString204(), message);
            return new GlobalCardControlArgs(ControlCode.WaitCursorEnd, nvc);
        }

        /// <summary>
        /// PinLocked and PinUnLocked repeat PinLogin's parameter set. Any change to the PIN key
        /// layout has to be made in all four PIN factories to keep handlers consistent.
        /// </summary>
        public static GlobalCardControlArgs PinLocked(string PluginName, string reader, string AID, string PinID, string PinName, bool global)
        {
            string sGlobal = rg.GetString5();
            if (!global)
                sGlobal = rg.GetString197();
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            nvc.Add(rg.GetString200(), AID);
            nvc.Add(rg.GetString201(), PinID);
            nvc.Add(rg.GetString202(), PinName);
            nvc.Add(rg.GetString203(), sGlobal);
            return new GlobalCardControlArgs(ControlCode.PinLocked, nvc);
        }

        public static GlobalCardControlArgs PinUnLocked(string PluginName, string reader, string AID, string PinID, string PinName, bool global)
        {
            string sGlobal = rg.GetString5();
            if (!global)
                sGlobal = rg.GetString197();
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            nvc.Add(rg.GetString200(), AID);
            nvc.Add(rg.GetString201(), PinID);
            nvc.Add(rg.GetString202(), PinName);
            nvc.Add(rg.GetString203(), sGlobal);
            return new GlobalCardControlArgs(ControlCode.PinUnlocked, nvc);
        }

        /// <summary>
        /// Card removal identifies only the plug-in and reader, sent as ControlCode.CardRemoved.
        /// </summary>
        public static GlobalCardControlArgs CardRemovedControlCode(string PluginName, string reader)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString199(), reader);
            return new GlobalCardControlArgs(ControlCode.CardRemoved, nvc);
        }

        /// <summary>
        /// Reload events replace the reader entry with the current node under rg.GetString205.
        /// ReloadPlugInControlCode and ReloadCardControlCode differ only in the code they send.
        /// </summary>
        public static GlobalCardControlArgs ReloadPlugInControlCode(string PluginName, string CurrentNode)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString205(), CurrentNode);
            return new GlobalCardControlArgs(ControlCode.ReloadPlugIn, nvc);
        }

        public static GlobalCardControlArgs ReloadCardControlCode(string PluginName, string CurrentNode)
        {
            NameValueCollection nvc = new NameValueCollection();
            nvc.Add(rg.GetString198(), PluginName);
            nvc.Add(rg.GetString205(), CurrentNode);
            return new GlobalCardControlArgs(ControlCode.ReloadCard, nvc);
        }

        /// <summary>
        /// Public key-name constants. The factories above build their keys from the string table
        /// and do not reference these.
        /// </summary>
        public const string Plugin = "PLUGIN";

        public const string Reader = "READER";

        public const string AppID = "AID";

        public const string Pin = "PIN";

        public const string PName = "PINNAME";

        public const string GlobalPin = "GLOBALPIN";

        public const string Node = "NODE";

        public const string Message = "MESSAGE";
    }
}
