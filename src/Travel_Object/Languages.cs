/*
 * Holds a language's id, name and flag as settable properties.
 */
namespace Travel_Object
{
    public class Languages
    {
        public int LanguageId { get; set; }
        public string LanguageName { get; set; }
        public string Flag { get; set; }
    }
}
