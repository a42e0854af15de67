namespace Gartetix.GartetixX.Localization
{
    using DevExpress.XtraSpellChecker;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// The spell checking dictionaries: one Hunspell dictionary per language of ProLocalization.LocalizedLanguagesNames
    /// that has a .dic/.aff pair in HunspellDictionaryPath, and the user's own custom dictionary.
    /// </summary>
    public static class DictionaryManager
    {
        /// <summary>Folder of the Hunspell files, named like de_DE.dic / de_DE.aff.</summary>
        private const string HunspellDictionaryPath = "/usr/share/hunspell";

        /// <summary>The user's own words, one a line.</summary>
        public static string CustomDictionaryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GartetixX", "CustomDictionary.dic");

        private static List<ISpellCheckerDictionary> _initializedHunspellDictionaries;
        private static SpellCheckerCustomDictionary _initializedCustomDictionary;

        public static List<ISpellCheckerDictionary> InitializedHunspellDictionaries
        {
            get
            {
                // Built again while empty, as the languages may be loaded after the first look.
                if (_initializedHunspellDictionaries == null || _initializedHunspellDictionaries.Count == 0)
                {
                    _initializedHunspellDictionaries = new List<ISpellCheckerDictionary>();
                    foreach (string lCulture in ProLocalization.LocalizedLanguagesNames.Keys)
                    {
                        string lDictionaryFile = FindDictionaryFile(lCulture);
                        if (lDictionaryFile != null)
                        {
                            _initializedHunspellDictionaries.Add(new HunspellDictionary(lDictionaryFile, Path.ChangeExtension(lDictionaryFile, ".aff"), new CultureInfo(lCulture)));
                        }
                    }
                }
                return _initializedHunspellDictionaries;
            }
        }

        public static ISpellCheckerDictionary InitializedCustomDictionary
        {
            get
            {
                if (_initializedCustomDictionary == null)
                {
                    _initializedCustomDictionary = new SpellCheckerCustomDictionary(CustomDictionaryPath, CultureInfo.InvariantCulture);
                }
                return _initializedCustomDictionary;
            }
        }

        /// <summary>
        /// "de" takes de_DE.dic (the file of its own country first), else any de_*.dic.
        /// </summary>
        private static string FindDictionaryFile(string aCulture)
        {
            if (!Directory.Exists(HunspellDictionaryPath))
            {
                return null;
            }
            return new[] { Path.Combine(HunspellDictionaryPath, aCulture + "_" + aCulture.ToUpperInvariant() + ".dic") }
                .Concat(Directory.GetFiles(HunspellDictionaryPath, aCulture + "_*.dic").OrderBy(s => s))
                .FirstOrDefault(s => File.Exists(s) && File.Exists(Path.ChangeExtension(s, ".aff")));
        }
    }
}
