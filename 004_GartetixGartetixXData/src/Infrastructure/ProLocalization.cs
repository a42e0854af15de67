using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using DevExpress.Utils;

namespace Gartetix.GartetixX.Localization
{
    /// <summary>
    /// The application's localized texts (Localization/ProLocalization*.resx, English neutral with
    /// a German satellite), its error texts, the list of user interface languages and the shared
    /// tooltip controller.
    /// </summary>
    public static class ProLocalization
    {
        /// <summary>
        /// A few frequent words per language, used to tell the language of a text.
        /// </summary>
        private static readonly Dictionary<string, HashSet<string>> _frequentWords = new Dictionary<string, HashSet<string>>
        {
            { "de", new HashSet<string> { "der", "die", "das", "und", "ist", "nicht", "mit", "ein", "eine", "auf", "für", "von", "zu", "den", "dem", "ich", "sie", "wir", "es", "wird" } },
            { "en", new HashSet<string> { "the", "and", "is", "not", "with", "a", "an", "on", "for", "of", "to", "in", "that", "it", "we", "you", "are", "be", "this", "will" } },
            { "fr", new HashSet<string> { "le", "la", "les", "et", "est", "pas", "avec", "un", "une", "sur", "pour", "de", "des", "du", "que", "nous", "vous", "sont", "ce", "dans" } },
            { "it", new HashSet<string> { "il", "lo", "la", "gli", "le", "e", "è", "non", "con", "uno", "una", "su", "per", "di", "che", "noi", "voi", "sono", "questo", "nel" } }
        };

        public static ResourceManager resMan { get; } = new ResourceManager("Gartetix.GartetixX.Localization.ProLocalization", typeof(ProLocalization).Assembly);

        public static ResourceManager resManError { get; } = new ResourceManager("Gartetix.GartetixX.Localization.ProLocalizationError", typeof(ProLocalization).Assembly);

        /// <summary>
        /// The user interface languages: culture name to language name. Empty until the languages
        /// are loaded (SettingsManager.LoadLocalisedLanguageDictionary).
        /// </summary>
        public static Dictionary<string, string> LocalizedLanguagesNames { get; set; } = new Dictionary<string, string>();

        public static ToolTipController TTController { get; } = new ToolTipController();

        /// <summary>
        /// Returns the culture name in LocalizedLanguagesNames whose language the text is most
        /// likely written in (by its frequent words), or an empty string when none is found.
        /// </summary>
        public static string IdentifyTextLanguage(string aText)
        {
            if (string.IsNullOrWhiteSpace(aText) || LocalizedLanguagesNames == null)
            {
                return String.Empty;
            }

            var lWords = aText.ToLowerInvariant()
                .Split(new[] { ' ', '\t', '\r', '\n', '.', ',', ';', ':', '!', '?', '(', ')', '"', '\'' }, StringSplitOptions.RemoveEmptyEntries);
            var lBest = _frequentWords
                .Select(l => new { Language = l.Key, Hits = lWords.Count(w => l.Value.Contains(w)) })
                .Where(l => l.Hits > 0)
                .OrderByDescending(l => l.Hits)
                .FirstOrDefault();
            if (lBest == null)
            {
                return String.Empty;
            }

            return LocalizedLanguagesNames.Keys.FirstOrDefault(k => k == lBest.Language || k.StartsWith(lBest.Language + "-")) ?? String.Empty;
        }
    }
}
