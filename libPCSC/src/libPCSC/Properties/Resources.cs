using System.IO;

namespace libPCSC.Properties
{
    /// <summary>
    /// Resources embedded in libPCSC.dll
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// microSD configuration: the version of the microSD reader (raw_microSD.ini)
        /// </summary>
        internal static string raw_microSD_ini
        {
            get
            {
                // The resource is read on every access and surrounding whitespace is trimmed. The
                // manifest resource name must equal the property name; otherwise the stream is
                // null and StreamReader throws.
                using (StreamReader sr = new StreamReader(typeof(Resources).Assembly.GetManifestResourceStream(nameof(raw_microSD_ini))))
                    return sr.ReadToEnd().Trim();
            }
        }
    }
}
