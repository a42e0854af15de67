// Stands in for DevExpress.XtraSpellChecker (SpellChecker, its dictionaries), which NuGet does not serve.
// Hunspell dictionaries are read and checked with WeCantSpell.Hunspell. Only the members that the code base calls are here.
namespace DevExpress.XtraSpellChecker
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using WeCantSpell.Hunspell;

    public enum SpellCheckMode { OnDemand, AsYouType }

    public interface ISpellChecker
    {
        SpellCheckMode SpellCheckMode { get; set; }
    }

    public interface ISpellCheckerDictionary
    {
        CultureInfo Culture { get; }
        bool FindWord(string word);
    }

    /// <summary>A Hunspell dictionary (.dic with its .aff grammar).</summary>
    public class HunspellDictionary : ISpellCheckerDictionary
    {
        WordList _words;

        public HunspellDictionary(string dictionaryPath, string grammarPath, CultureInfo culture)
        {
            DictionaryPath = dictionaryPath;
            GrammarPath = grammarPath;
            Culture = culture;
        }

        public string DictionaryPath { get; }
        public string GrammarPath { get; }
        public CultureInfo Culture { get; }

        /// <summary>Loads the files on the first look-up.</summary>
        public bool FindWord(string word)
        {
            if (_words == null)
                _words = WordList.CreateFromFiles(DictionaryPath, GrammarPath);
            return _words.Check(word);
        }
    }

    /// <summary>The user's own words, one a line in a text file; its culture is the invariant one, so it serves every language.</summary>
    public class SpellCheckerCustomDictionary : ISpellCheckerDictionary
    {
        HashSet<string> _words;

        public SpellCheckerCustomDictionary(string dictionaryPath, CultureInfo culture)
        {
            DictionaryPath = dictionaryPath;
            Culture = culture;
        }

        public string DictionaryPath { get; }
        public CultureInfo Culture { get; }

        /// <summary>Reads the file (none yet: no words) on the first look-up.</summary>
        public bool FindWord(string word)
        {
            if (_words == null)
                _words = new HashSet<string>(File.Exists(DictionaryPath) ? File.ReadAllLines(DictionaryPath).Select(s => s.Trim()).Where(s => s.Length > 0) : Enumerable.Empty<string>(), StringComparer.CurrentCultureIgnoreCase);
            return _words.Contains(word);
        }
    }

    public class DictionaryCollection : System.Collections.ObjectModel.Collection<ISpellCheckerDictionary>
    {
        public void AddRange(ICollection dictionaries)
        {
            foreach (ISpellCheckerDictionary dictionary in dictionaries)
                Add(dictionary);
        }
    }

    public class SpellChecker : Component, ISpellChecker
    {
        public DictionaryCollection Dictionaries { get; } = new DictionaryCollection();
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;
        public SpellCheckMode SpellCheckMode { get; set; }

        /// <summary>True when no dictionary of the culture (same name or same language) or of the invariant culture knows the word,
        /// and at least one dictionary of the culture exists.</summary>
        public bool IsMisspelledWord(string word, CultureInfo culture)
        {
            var dictionaries = Dictionaries.Where(d => d.Culture.Name == culture.Name || d.Culture.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName).ToList();
            if (dictionaries.Count == 0)
                return false;
            return !dictionaries.Concat(Dictionaries.Where(d => d.Culture.Equals(CultureInfo.InvariantCulture))).Any(d => d.FindWord(word));
        }
    }
}
