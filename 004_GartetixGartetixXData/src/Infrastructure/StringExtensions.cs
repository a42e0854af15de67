namespace Gartetix.GartetixX.Data
{
    /// <summary>
    /// String overloads that .NET Framework 4.8 lacks and the data layer calls.
    /// </summary>
    internal static class StringExtensions
    {
        public static bool Contains(this string aText, string aValue, StringComparison aComparison)
        {
            return aText.IndexOf(aValue, aComparison) >= 0;
        }

        public static bool Contains(this string aText, char aValue)
        {
            return aText.IndexOf(aValue) >= 0;
        }

        public static string[] Split(this string aText, string aSeparator)
        {
            return aText.Split(new[] { aSeparator }, StringSplitOptions.None);
        }
    }
}
