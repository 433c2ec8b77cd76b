/*
 * Pairs an error code with a title and message text. All three are set once in the constructor and
 * only read afterwards through getters; showMessage finds a pairing by comparing its code.
 */
namespace libInterface
{
    public class CodeMapping
    {
        Codes code;
        string text;
        string title;
        public Codes MappingCode
        {
            get { return this.code; }
        }
        public string MappingTitle
        {
            get { return this.title; }
        }
        public string MappingText
        {
            get { return this.text; }
        }

        public CodeMapping(Codes code, string mapTitle, string mapText)
        {
            this.code = code;
            this.title = mapTitle;
            this.text = mapText;
        }

    }
}
