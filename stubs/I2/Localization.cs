// Stand-in for I2 Localization (I2.Loc): ScriptLocalization and LocalizationManager; the game ships no translations, so a term is its own text.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>
        /// The term's text in the current language: with no translations, the term itself.
        /// </summary>
        public static string Get(string term)
        {
            return term;
        }
    }

    public static class LocalizationManager
    {
        public static string CurrentLanguageCode { get; set; } = "en";
    }
}
