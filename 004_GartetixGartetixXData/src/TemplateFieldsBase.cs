/*
 * Base for template field sources: holds the print culture, falling back to the default thread UI
 * culture, plus the protocol-view switch.
 */
using System.Globalization;
using DevExpress.XtraReports.UI;

namespace Gartetix.GartetixX.Data
{
    public abstract class TemplateFieldsBase
    {
        private CultureInfo _cultureInfo;

        internal bool ForProtocolView { get; set; }

        internal string EmptyString
        {
            // In protocol view, a fixed marker string replaces empty values.
            get { return ForProtocolView ? "§!Empty|Empty|Empty!§" : string.Empty; }
        }

        public CultureInfo CultureInfo
        {
            get { return _cultureInfo ?? (CultureInfo.DefaultThreadCurrentUICulture); }
            set { _cultureInfo = value; }
        }

        public abstract string SetTemplateControlNameByExpression(ExpressionBinding aExpression);
    }
}
