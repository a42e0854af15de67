namespace Gartetix.GartetixX.Localization
{
    public static class LanguageString
    {
        /// <summary>
        /// Takes a language string apart. Mode 1: the culture code in the last brackets of an
        /// entry such as "Deutsch [de]" or "#Deutsch [de]" ("de"). Mode 3: the language part of a
        /// culture name such as "de-AT" ("de"), the key of the language XML. Other modes, or a
        /// text without the expected part, give the text back unchanged.
        /// </summary>
        public static string SplitLanguage(int aMode, string aText)
        {
            if (string.IsNullOrEmpty(aText))
            {
                return aText;
            }

            switch (aMode)
            {
                case 1:
                    int lStart = aText.LastIndexOf('[');
                    int lEnd = aText.LastIndexOf(']');
                    if (lStart >= 0 && lEnd > lStart)
                    {
                        return aText.Substring(lStart + 1, lEnd - lStart - 1).Trim();
                    }
                    return aText;
                case 3:
                    return aText.Split('-')[0];
                default:
                    return aText;
            }
        }
    }
}
