/*
 * Holds one report filter keyword with its and/or combinator, and exposes the combinator as a bool
 * and as a symbol-prefixed display string.
 */
namespace Gartetix.GartetixX.Data.Reporting
{
    public class ReportingKeywordGridModel
    {
        public ReportingAndOr UseAndOr { get; set; }
        public string KeywordText { get; set; }
        public bool UseAndOrAsBool
        {
            get
            {
                var isAnd = false;
                // NotSpecified is treated the same as And, so only Or or an unlisted value yields
                // false.
                if (UseAndOr == ReportingAndOr.And || UseAndOr == ReportingAndOr.NotSpecified) isAnd = true;
                else if (UseAndOr == ReportingAndOr.Or) isAnd = false;
                return isAnd;
            }
        }
        public string ReportingSettingString
        {
            get
            {
                var andOrSymbol = string.Empty;
                if (UseAndOr == ReportingAndOr.And || UseAndOr == ReportingAndOr.NotSpecified) andOrSymbol = "∧";
                else if (UseAndOr == ReportingAndOr.Or) andOrSymbol = "∨";
                // For example, UseAndOr Or with KeywordText "tax" returns "∨tax".
                return $"{andOrSymbol}{KeywordText}";
            }
        }
    }
}
