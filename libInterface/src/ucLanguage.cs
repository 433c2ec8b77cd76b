/*
 * Base UserControl holding a LanguageManager and an extended-view flag. Derived controls can
 * override updateLanguage and updateExtended to react to changes.
 */
using System.Windows.Forms;
using libSmartCard.UI;

namespace libInterface
{
    public class ucLanguage : UserControl
    {
        protected LanguageManager myLanguage;
        protected bool extendedView;

        public ucLanguage()
        {
            myLanguage = new LanguageManager(Languages.Auto);
            extendedView = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so a null Language keeps the Auto manager
        /// created there.
        /// </summary>
        public ucLanguage(LanguageManager Language) : this()
        {
            if (Language != null)
                myLanguage = Language;
        }

        public ucLanguage(LanguageManager Language, bool extended) : this(Language)
        {
            extendedView = extended;
        }

        public virtual void updateLanguage(Languages l)
        {
            myLanguage.Language = l;
        }

        public virtual void updateExtended(bool extended)
        {
            extendedView = extended;
        }
    }
}
