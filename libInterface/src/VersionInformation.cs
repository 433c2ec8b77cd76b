using System.Collections.Generic;
using System.IO;
using libSmartCard.UI;

namespace libInterface
{
    /// <summary>
    /// What the host tells a plug-in when it initializes it: the library version it offers, the card's TCOS version and
    /// applications, the language, the paths of the configuration and documentation files and the host's settings
    /// </summary>
    public class VersionInformation
    {
        public static string Separator = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// LibMajorVersion and LibMinorVersion come from the version of this assembly. A plug-in
        /// therefore sees the libInterface it is actually loaded against, not the version it was
        /// built for.
        /// </summary>
        public int LibMajorVersion = typeof(VersionInformation).Assembly.GetName().Version.Major;
        public int LibMinorVersion = typeof(VersionInformation).Assembly.GetName().Version.Minor;
        /// <summary>
        /// The TCOS version stays 0.0 until the host sets it.
        /// </summary>
        public int TcosMajorVersion;
        public int TcosMinorVersion;
        public List<Applications> Applications = new List<Applications>();
        public Languages Language = Languages.Auto;
        /// <summary>
        /// Folder of the configuration files (ProductInfo.xml, PIN rules), ending with Separator
        /// </summary>
        public string PathToConfig;
        /// <summary>
        /// Folder of the plug-ins' documentation files, ending with Separator
        /// </summary>
        public string PathToDocumentation;
        public bool UseAccessControl;
        public bool UsePinPad;
    }
}
