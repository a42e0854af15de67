/*
 * Checks the interface-language lists that SettingsManager builds and how it switches the
 * interface language. Each job runs through InProgramDomain and returns one string. The test
 * splits and asserts on that string after the domain is gone. The jobs compare ProLocalization's
 * name dictionary with SettingsManager's, read the language file with its culture folders, and
 * change the language through the user settings JSON.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Localization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Data.Tests
{
    /// <summary>Issue 7, job 8: the interface languages from Localization/language.xml and the culture folders of the
    /// program, run in a domain set up as a program's own (see InProgramDomain).</summary>
    public class SettingsLanguageTests : SettingsTestBase
    {
        [SQLiteFact]
        public void LoadLocalisedLanguageDictionary_AllLanguagesOrTheAvailableOnes()
        {
            // The call without arguments loads every language. The second call keeps only the
            // known codes from de, en and xx, listed as en,de. The final == compares the two
            // properties by reference, proving that both expose one dictionary object.
            string lResult = InProgramDomain(() =>
            {
                SettingsManager.LoadLocalisedLanguageDictionary();
                string lAll = string.Join(",", ProLocalization.LocalizedLanguagesNames.Select(p => p.Key + "=" + p.Value));
                SettingsManager.LoadLocalisedLanguageDictionary(new[] { "de", "en", "xx" });
                return lAll + ";" + string.Join(",", SettingsManager.LocalizedLanguagesNames.Keys) + ";" + (SettingsManager.LocalizedLanguagesNames == ProLocalization.LocalizedLanguagesNames);
            });

            Assert.Equal("en=English,de=Deutsch,fr=Français,it=Italiano;en,de;True", lResult);
        }

        [SQLiteFact]
        public void ReadLanguageXML_EnglishFirstThenTheCultureFoldersTheFileNames()
        {
            // Only the leading English entry and the presence of de, fr and it are asserted,
            // because the remaining entries depend on which culture folders the output happens to
            // hold.
            string lResult = InProgramDomain(() => string.Join(",", SettingsManager.ReadLanguageXML().Select(l => l.LocalCodeString + "=" + l.LocalText)));

            // The output folder holds Localization and culture folders of satellite assemblies: de (ours), and cs, fr, it,
            // ja, ... (the test platform's); those the file names are listed.
            string[] lLanguages = lResult.Split(',');
            Assert.Equal("en=English", lLanguages[0]);
            Assert.Contains("de=Deutsch", lLanguages);
            Assert.Subset(new HashSet<string> { "de=Deutsch", "fr=Français", "it=Italiano" }, new HashSet<string>(lLanguages.Skip(1)));
        }

        [SQLiteFact]
        public void UpdateJSonSettingLanguage_SwitchesTheInterfaceLanguageAndMarksIt()
        {
            string lResult = InProgramDomain(() =>
            {
                // The language is passed as its display text with the code in brackets. The
                // existing keep property must survive, the UI culture becomes de, and the stored
                // option list marks the chosen entry with a leading #.
                string lJson = SettingsManager.UpdateJSonSettingLanguage("Deutsch [de]", "{\"keep\":1}");
                string lGerman = Thread.CurrentThread.CurrentUICulture.Name + "|" + lJson;
                // An unknown code falls back to English: the culture reads en-US afterwards and
                // the English entry is the marked one. A null language returns the JSON text
                // unchanged.
                string lUnknown = SettingsManager.UpdateJSonSettingLanguage("Klingon [tlh]", lJson);
                return lGerman + "\n" + Thread.CurrentThread.CurrentUICulture.Name + "|" + lUnknown + "\n" + SettingsManager.UpdateJSonSettingLanguage(null, lUnknown);
            });

            string[] lLines = lResult.Split('\n');
            Assert.StartsWith("de|", lLines[0]);
            // Substring(3) skips the de| prefix in front of the JSON.
            JObject lGerman = JObject.Parse(lLines[0].Substring(3));
            Assert.Equal(1, (int)lGerman["keep"]);
            string[] lOptions = ((string)lGerman["LanguageType_User"]["Value"]).Split('|');
            Assert.Equal(new[] { "#Deutsch [de]", "English [en]" }, lOptions.Where(o => o.StartsWith("#") || o == "English [en]").OrderBy(o => o));
            Assert.Equal("General", (string)lGerman["LanguageType_User"]["SettingGroup"]);
            Assert.StartsWith("en-US|", lLines[1]);
            Assert.StartsWith("#English [en]|", (string)JObject.Parse(lLines[1].Substring(6))["LanguageType_User"]["Value"]);
            Assert.Equal("{\"keep\":1}", lLines[2]);
        }
    }
}
