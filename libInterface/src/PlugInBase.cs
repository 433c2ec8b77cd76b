/*
 * Shared base for card plug-ins. It holds the card, version information and language manager,
 * builds the plug-in's tree nodes, and passes everything the host must show or do through three
 * events. Initialize calls baseInit, which stores the card and version information and checks the
 * host library version against the plug-in's minimum. TopNode, help views and progress calls
 * depend on that state, and DeActivate clears it again. NodeSelected picks a view for the
 * plug-in's own top-level node and hands it to the host through UserControlChanged. The throw*
 * helpers raise notifications, wait-cursor, progress and reload requests, and do nothing when
 * nobody has subscribed.
 */
namespace libInterface
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using libSmartCard;
    using System.Reflection;
    using libSmartCard.UI;
    using libSmartCard.Utility;
    using Localization;

    public abstract class PlugInBase : ISmartPlugIn
    {
        /// <summary>
        /// Required library minor version, compared only when the major version equals MinLibMajor;
        /// it is 0 unless a subclass sets it.
        /// </summary>
        protected int MinLibMinor;
        protected SmartCard myCard;
        protected TreeNode myTopNode;
        protected TreeNode myDisabledNode;
        public VersionInformation VersionInfo;
        protected LanguageManager myLanguage;
        protected string name;
        protected string description;
        protected string docFile;
        protected string imageString;
        protected string inactive;
        protected int ranking;
        protected bool initialized;
        protected bool needsElevated;
        protected bool runsElevated;
        protected bool useAccessControl;
        protected bool deleteable;

        /// <summary>
        /// Static, so the PIN table is shared by every plug-in instance; GetPinName and PlugInPin
        /// look PINs up here.
        /// </summary>
        public static GlobalPins myGlobals;
        public event EventHandler<UserControlChangedArgs> UserControlChanged;
        
        public event EventHandler<GlobalCardControlArgs> GlobalCardControl;

        public event EventHandler<NotifyShowEventArgs> ShowNotify;
        public abstract bool isCompatible();
        public abstract bool isInstalled();
        public abstract bool InstallApp();
        public abstract bool UnInstallApp();
        public abstract Type getType();

        public bool isDeleteable()
        {
            return deleteable;
        }
        /// <summary>
        /// With MinLibMajor 1 and MinLibMinor 3, baseInit rejects library 1.2 and accepts 1.3 and
        /// 2.0.
        /// </summary>
        protected int MinLibMajor = 1;
        private const int InfoNotifyDuration = 2500;
        private const int NotifyDuration = 2500;
        /// <summary>
        /// Errors stay up twice as long as the other notification kinds, 5000 against 2500.
        /// </summary>
        private const int ErrorNotifyDuration = 5000;
        protected List<ToolStripItem> myItems = new List<ToolStripItem>();

        public PlugInBase(string sName, string sDescription, string sDocFile, string sInactive, int iRanking, string image)
        {
            name = sName;
            description = sDescription;
            docFile = sDocFile;
            ranking = iRanking;
            imageString = image;
            inactive = sInactive;
            // Read once at construction; showMyHelp uses it to choose which documentation view to
            // build.
            runsElevated = Helper.IsProcessElevated;
        }

        public PlugInBase(string sName, string sDescription, string sDocFile, string sInactive, int iRanking, string image, LanguageManager LanguageObject): this(sName, sDescription, sDocFile, sInactive, iRanking, image)
        {
            this.myLanguage = LanguageObject;
        }

        /// <summary>
        /// Reads the version of the assembly that declares the type returned by the subclass's
        /// getType, not the version of this library.
        /// </summary>
        private int GetVersionPart(bool major)
        {
            Assembly oAssembly = Assembly.GetAssembly(getType());
            if (major)
            {
                return oAssembly.GetName().Version.Major;
            }
            return oAssembly.GetName().Version.Minor;
        }

        public void throwUserControlChanged(object sender, UserControlChangedArgs uca)
        {
            if (this.UserControlChanged != null)
            {
                this.UserControlChanged(sender, uca);
            }
        }

        public void throwGlobalCardControl(object sender, GlobalCardControlArgs gca)
        {
            if (this.GlobalCardControl != null)
            {
                this.GlobalCardControl(sender, gca);
            }
        }

        /// <summary>
        /// Wait-cursor start and stop travel on the GlobalCardControl event, not on a separate
        /// event.
        /// </summary>
        public void throwWaitStart(object sender, string Message)
        {
            if (this.GlobalCardControl != null)
            {
                this.GlobalCardControl(sender, GlobalCardControlArgs.WaitCursorStart(Message));
            }
        }

        public void throwWaitStop(object sender, string Message)
        {
            if (this.GlobalCardControl != null)
            {
                this.GlobalCardControl(sender, GlobalCardControlArgs.WaitCursorStop(Message));
            }
        }


        public void throwShowNotify(object sender, NotifyShowEventArgs e)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, e);
            }
        }

        /// <summary>
        /// The single-string overloads wrap the message in a one-element array, so every handler
        /// receives a string array.
        /// </summary>
        public void throwErrorNotify(object sender, string Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, new string[] { Message }, NotifyImages.Error, ErrorNotifyDuration));
            }
        }

        public void throwErrorNotify(object sender, string[] Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, Message, NotifyImages.Error, ErrorNotifyDuration));
            }
        }

        public void throwInfoNotify(object sender, string Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, new string[] { Message }, NotifyImages.Info, InfoNotifyDuration));
            }
        }

        public void throwInfoNotify(object sender, string[] Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, Message, NotifyImages.Info, NotifyDuration));
            }
        }

        public void throwOKNotify(object sender, string[] Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, Message, NotifyImages.Ok, NotifyDuration));
            }
        }

        public void throwOKNotify(object sender, string Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, new string[] { Message }, NotifyImages.Ok, NotifyDuration));
            }
        }

        public void throwWarningNotify(object sender, string[] Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, Message, NotifyImages.Warning, NotifyDuration));
            }
        }

        public void throwWarningNotify(object sender, string Message, string Header)
        {
            if (this.ShowNotify != null)
            {
                this.ShowNotify(sender, new NotifyShowEventArgs(Header, new string[] { Message }, NotifyImages.Warning, NotifyDuration));
            }
        }

        /// <summary>
        /// Asks the host to reload this plug-in; the request carries the plug-in Name together with
        /// the given node name.
        /// </summary>
        public void ReloadPlugin(string sNodeName)
        {
            throwGlobalCardControl(this, GlobalCardControlArgs.ReloadPlugInControlCode(Name, sNodeName));
        }

        public bool Initialized
        {
            get { return initialized; }
        }

        public bool NeedsElevatedRights
        {
            get { return needsElevated; }
        }

        public bool UseAccessControl
        {
            get { return useAccessControl; }
        }

        public bool RunsElevated
        {
            get { return runsElevated; }
        }

        public ToolStripItem[] Items
        {
            get
            {
                // Returns a new array on each call, so callers that change it leave myItems
                // unchanged.
                return myItems.ToArray();
            }
        }

        public string VersionString
        {
            get
            {
                Assembly oAssembly = Assembly.GetAssembly(getType());
                // Joins Major, Minor, Build and Revision with the separator from StringTable, read
                // from the same assembly that GetVersionPart uses.
                return oAssembly.GetName().Version.Major.ToString() + StringTable.GetString304() + oAssembly.GetName().Version.Minor.ToString() + StringTable.GetString304() + oAssembly.GetName().Version.Build.ToString() + StringTable.GetString304() + oAssembly.GetName().Version.Revision.ToString();
            }
        }

        public int MajorVersion
        {
            get { return GetVersionPart(true); }
        }

        public int MinorVersion
        {
            get { return GetVersionPart(false); }
        }

        public int MinLibMajorVersion
        {
            get { return MinLibMajor; }
        }

        public int MinLibMinorVersion
        {
            get { return MinLibMinor; }
        }

        public Languages Language
        {
            get
            {
                // Before Initialize or after DeActivate there is no VersionInfo, and the getter
                // returns the value 99 cast to Languages.
                if (VersionInfo != null)
                {
                    return VersionInfo.Language;
                }
                else
                {
                    return (Languages)99;
                }
            }
            // Pushes the language to both holders, skipping whichever is null; updateLanguage must
            // still be called to relabel the tree nodes.
            set {
                if (VersionInfo != null)
                    VersionInfo.Language = value;
                if (myLanguage != null)
                    myLanguage.Language = value;
            }
        }
        public string Name
        {
            get { return name; }
        }
        public string Text
        {
            get
            {
                // Name, Description and Documentation are all passed through the language manager
                // when one exists, and are used raw otherwise.
                if (myLanguage != null)
                {
                    return myLanguage.getOrNot(name);
                }
                else
                {
                    return name;
                }
            }
        }
        public string Description
        {
            get
            {
                if (myLanguage != null)
                {
                    return myLanguage.getOrNot(description);
                }
                else
                {
                    return description;
                }
            }
        }
        public int Ranking
        {
            get { return ranking; }
        }
        public string Documentation
        {
            get
            {
                if (myLanguage != null)
                {
                    return myLanguage.getOrNot(docFile);
                }
                else
                {
                    return docFile;
                }
            }
        }

        protected void showDeactivated()
        {
            ucDocView view = new ucDocView(Text + StringTable.GetString367(), myLanguage);
            // The view text is the description followed by the inactive text, each preceded by the
            // same StringTable separator; inactive is localized only when a language manager
            // exists.
            view.setString(StringTable.GetString168() + Description + StringTable.GetString168() + (myLanguage != null ? myLanguage.getOrNot(inactive) : inactive));
            throwUserControlChanged(this, new UserControlChangedArgs(view));
        }

        protected void showMyHelp()
        {
            ucDocView view = null;
            // An elevated process or an uninstalled plug-in gets the view built with the plug-in
            // itself as an extra argument; an installed plug-in in a normal process gets the plain
            // view.
            if (runsElevated || !isInstalled())
            {
                view = new ucDocView(Text + StringTable.GetString368(), myLanguage, this);
            }
            else
            {
                view = new ucDocView(Text + StringTable.GetString368(), myLanguage);
            }
            // The path is plain concatenation of the documentation folder and the localized file
            // name, so VersionInfo must already be set by baseInit.
            view.LoadFile(this.VersionInfo.PathToDocumentation + Documentation);
            throwUserControlChanged(this, new UserControlChangedArgs(view));
        }

        /// <summary>
        /// The installer view is the same help view that showMyHelp builds.
        /// </summary>
        protected void showInstaller()
        {
            showMyHelp();
        }

        protected void createStandardTopNode()
        {
            myTopNode = new TreeNode(Text);
            myTopNode.ToolTipText = Description;
            myTopNode.Name = Name;
            // The node Name is the raw plug-in Name, not the localized Text; isDirectChild and
            // NodeSelected match on it.
            myTopNode.SelectedImageKey = myTopNode.ImageKey = imageString;
        }

        protected void addChildNode(string sText, string sName, string sImageKey)
        {
            if (myTopNode != null)
            {
                TreeNode child = new TreeNode(sText);
                child.Name = sName;
                child.SelectedImageKey = child.ImageKey = sImageKey;
                // A child whose name already exists is dropped silently, so repeated calls do not
                // duplicate nodes; nothing happens before createStandardTopNode has run.
                if (myTopNode.Nodes[sName] == null)
                {
                    myTopNode.Nodes.Add(child);
                }
            }
        }

        protected bool isDirectChild(TreeNode t)
        {
            // Without a card no node counts as a child; otherwise the node's parent name must
            // equal the plug-in Name.
            if (myCard == null)
            {
                return false;
            }
            else
            {
                return (t.Parent != null && t.Parent.Name == Name);
            }
        }

        /// <summary>
        /// Both progress calls read myCard.Reader, so they need an initialized plug-in.
        /// </summary>
        public void ProgressStart()
        {
            throwGlobalCardControl(this, GlobalCardControlArgs.ProgressStart(Name, myCard.Reader));
        }

        /// <summary>
        /// The signature matches AsyncCallback, so this can be passed as the completion callback of
        /// an asynchronous call.
        /// </summary>
        public void ProgressStop(IAsyncResult ar)
        {
            throwGlobalCardControl(this, GlobalCardControlArgs.ProgressStop(Name, myCard.Reader));
        }

        public virtual bool Initialize(SmartCard s, VersionInformation ver)
        {
            return Initialize(s, ver, false);
        }

        /// <summary>
        /// Succeeds only when baseInit succeeds and the card is TCOS, unless ignoreTCOS is set;
        /// this method does not set the initialized flag.
        /// </summary>
        public virtual bool Initialize(SmartCard s, VersionInformation ver, bool ignoreTCOS)
        {
            bool bResult = false;
            if (baseInit(s, ver))
            {
                bResult = ignoreTCOS || s.TCOS;
            }
            return bResult;
        }
        /// <summary>
        /// Falls back to the StringTable default name. The AID is compared without regard to case,
        /// and the byte is compared as its decimal text against p.ID; when several entries match,
        /// the last one wins.
        /// </summary>
        public virtual string GetPinName(byte pinid, string aid)
        {
            string s = StringTable.GetString201();

            foreach (PinInfo p in myGlobals.Pins)
            {
                if (p.AID.ToLower() == aid.ToLower())
                {
                    if (pinid.ToString() == p.ID)
                    {
                        s = p.Name;
                    }
                }
            }

            return s;
        }

        protected bool baseInit(SmartCard s, VersionInformation ver)
        {
            if (s == null)
            {
                return false;
            }
            if (ver == null)
            {
                return false;
            }
            // Card, version information and language are stored before the version check, so a
            // rejected library still leaves them set; only useAccessControl waits for success.
            myCard = s;
            this.VersionInfo = ver;
            if (myLanguage != null)
            {
                myLanguage.Language = VersionInfo.Language;
            }
            if (VersionInfo.LibMajorVersion < MinLibMajor || (VersionInfo.LibMajorVersion == MinLibMajor && VersionInfo.LibMinorVersion < MinLibMinor))
            {
                return false;
            }
            this.useAccessControl = VersionInfo.UseAccessControl;
            return true;
        }
        public virtual bool NodeSelected(TreeNode t)
        {

            // Only the plug-in's own level-1 node is handled; returning false lets the caller
            // offer the node to other plug-ins.
            if ((t.Level == 1) && (t.Name == Name))
            {
                if (isInstalled())
                {
                    // The StringTable marker in Tag is set only on DisabledNode, so selecting the
                    // disabled node shows the deactivated view.
                    if ((string)t.Tag == StringTable.GetString369())
                    {
                        showDeactivated();
                    }
                    else
                    {
                        showMyHelp();
                    }
                }
                else
                {
                    // An uninstalled but compatible plug-in gets the installer view; an
                    // incompatible one gets the help view.
                    if (isCompatible())
                    {
                        showInstaller();
                    }
                    else
                    {
                        showMyHelp();
                    }
                }
                return true;
            }
            return false;
        }


        public virtual void updateLanguage()
        {
            // Either node may not exist yet; each one that does is relabeled with the current
            // localized Text and Description.
            if (myTopNode != null)
            {
                myTopNode.Text = Text;
                myTopNode.ToolTipText = Description;
            }
            if (myDisabledNode != null)
            {
                myDisabledNode.Text = Text;
                myDisabledNode.ToolTipText = Description;
            }
        }

        public virtual void DeActivate()
        {
            // After this TopNode returns null, DisabledNode is rebuilt on its next read, and
            // Initialize must run again.
            myCard = null;
            myTopNode = null;
            this.VersionInfo = null;
            myDisabledNode = null;
            initialized = false;
        }

        public virtual void RefreshData() { }

        public virtual TreeNode TopNode
        {
            get
            {
                // TopNode is reported only while a card is attached, even if myTopNode still holds
                // a node.
                if (myCard != null)
                {
                    return myTopNode;
                }
                else
                {
                    return null;
                }
            }
        }

        public virtual TreeNode DisabledNode
        {
            get
            {
                // Built once and cached until DeActivate. Its first label is the raw Name, and
                // updateLanguage later switches it to the localized Text.
                if (myDisabledNode == null)
                {
                    myDisabledNode = new TreeNode(Name);
                    this.myDisabledNode.Name = this.Name;
                    this.myDisabledNode.ToolTipText = this.Description;
                    this.myDisabledNode.SelectedImageKey = this.myDisabledNode.ImageKey = this.imageString;
                    // This Tag marker is what NodeSelected checks to show the deactivated view.
                    this.myDisabledNode.Tag = StringTable.GetString369();
                    this.myDisabledNode.ForeColor = Color.Gray;
                }
                return myDisabledNode;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses override it to react to host events, as PlugInPin does for
        /// login state.
        /// </summary>
        public virtual void GlobalCardControlEvent(GlobalCardControlArgs args)
        { 
        }

        public delegate void generateUCDelegate();
    }
}
