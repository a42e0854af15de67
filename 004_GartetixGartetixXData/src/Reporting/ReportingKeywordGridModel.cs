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
                var temp = false;
                // NotSpecified counts as And, so the flag is true unless the value is Or or an
                // unlisted one.
                if (UseAndOr == ReportingAndOr.And || UseAndOr == ReportingAndOr.NotSpecified) temp = true;
                else if (UseAndOr == ReportingAndOr.Or) temp = false;
                return temp;
            }
        }
        public string ReportingSettingString
        {
            get
            {
                var temp = string.Empty;
                // Or with "cost" gives "∨cost"; an unlisted value adds no symbol.
                if (UseAndOr == ReportingAndOr.And || UseAndOr == ReportingAndOr.NotSpecified) temp = "∧";
                else if (UseAndOr == ReportingAndOr.Or) temp = "∨";
                return $"{temp}{KeywordText}";
            }
        }
    }
}
