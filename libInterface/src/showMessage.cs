/*
 * Shows a modal error box for a code. It looks the code up in ErrorMessages and falls back to the
 * unknown-error mapping when nothing matches.
 */
namespace libInterface
{
    using System.Windows.Forms;
    using Localization;

    public static class showMessage
    {
        static CodeMapping unknownErrorMapping = new CodeMapping(Codes.UnknownError, StringTable.GetString295(), StringTable.GetString296());

        public static CodeMapping[] ErrorMessages = new CodeMapping[]
        {
            new CodeMapping(Codes.ReaderNotConnected, StringTable.GetString293(), StringTable.GetString294())
        };

        private static CodeMapping FindMapping(Codes code)
        {
            // Linear search in array order; the first mapping with the code wins.
            foreach (CodeMapping mapping in ErrorMessages)
            {
                if (mapping.MappingCode == code)
                {
                    return mapping;
                }
            }
            return unknownErrorMapping;
        }


        /// <summary>
        /// Title and text come from the found mapping; an unmapped code shows the unknown-error
        /// texts.
        /// </summary>
        public static void Error(Codes Error)
        {
            CodeMapping c = FindMapping(Error);
            MessageBox.Show(c.MappingText,c.MappingTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
        }

    }
}
