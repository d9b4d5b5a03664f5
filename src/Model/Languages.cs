using System.Collections.ObjectModel;
using System.Linq;

namespace Sytemex.Converter.UI.Model
{
    /// <summary>
    /// A language of the user interface: its ISO code and the name shown for it.
    /// </summary>
    public class LanguageTemplate
    {
        public LanguageTemplate(string isoCode, string name)
        {
            ISOCode = isoCode;
            Name = name;
        }

        public string ISOCode { get; private set; }

        public string Name { get; private set; }
    }

    /// <summary>
    /// The languages that have resources; English is the default.
    /// </summary>
    public static class Languages
    {
        private static readonly ReadOnlyCollection<LanguageTemplate> _languages = new ReadOnlyCollection<LanguageTemplate>(new[]
        {
            new LanguageTemplate("en", "English"),
            new LanguageTemplate("ru", "Русский")
        });

        public static ReadOnlyCollection<LanguageTemplate> LanguagesList
        {
            get { return _languages; }
        }

        /// <summary>
        /// The language of that code, or English for an unknown code.
        /// </summary>
        public static LanguageTemplate GetLanguage(string isoCode)
        {
            return _languages.FirstOrDefault(x => x.ISOCode == isoCode) ?? _languages[0];
        }
    }
}
