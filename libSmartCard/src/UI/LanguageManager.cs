using System.Globalization;

namespace libSmartCard.UI
{
    /// <summary>
    /// holds the current language and picks texts in it; a text in two languages is written "German|English"
    /// </summary>
    public class LanguageManager
    {
        private Languages language;

        public LanguageManager(Languages l)
        {
            Language = l;
        }

        /// <summary>
        /// the current language; Auto is resolved from the system's UI culture
        /// </summary>
        public Languages Language
        {
            get { return language; }
            set
            {
                // Auto is resolved at assignment and never stored. Any culture other than "de"
                // gives English.
                if (value == Languages.Auto)
                    value = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" ? Languages.German : Languages.English;
                language = value;
            }
        }

        /// <summary>
        /// the part of a "German|English" text in the current language, or the text as it is
        /// </summary>
        public string getOrNot(string sText)
        {
            if (sText == null || !sText.Contains("|"))
                return sText;
            // Any language other than German takes the second part, Whatever too. In "a|b|c" the
            // "c" is never used.
            return sText.Split('|')[language == Languages.German ? 0 : 1];
        }
    }
}
