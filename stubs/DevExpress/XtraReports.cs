// Stand-in for DevExpress XtraReports (DevExpress.XtraReports.UI), the DevExpress reporting engine and renderer.
// DevExpress is not served by NuGet. This plain stand-in holds only the members the GartetixX code calls:
// reports with bands and named controls, expression bindings, data sources, a layout read from XML in the
// stand-in's own plain form (see LayoutXml below and the README) and CreateDocument, which walks the data
// rows, raises BeforePrint and records the printed texts in PrintingSystem.Document without rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.Expressions;

namespace DevExpress.XtraReports.UI
{
    public delegate void BeforePrintEventHandler(object sender, CancelEventArgs e);

    public enum BandKind
    {
        TopMargin,
        BottomMargin,
        ReportHeader,
        ReportFooter,
        Detail,
        DetailReport
    }

    public enum ReportUnit
    {
        TenthsOfAMillimeter
    }

    /// <summary>Binds a control property to an expression, evaluated on an event.</summary>
    public class BasicExpressionBinding
    {
        public BasicExpressionBinding(string propertyName, string expression)
        {
            this.PropertyName = propertyName;
            this.Expression = expression;
        }

        public string PropertyName { get; }

        public string Expression { get; }
    }

    /// <summary>An expression binding with the event it is evaluated on.</summary>
    public class ExpressionBinding : BasicExpressionBinding
    {
        public ExpressionBinding(string eventName, string propertyName, string expression)
            : base(propertyName, expression)
        {
            this.EventName = eventName;
        }

        public string EventName { get; }
    }

    public class ExpressionBindingCollection : IEnumerable<ExpressionBinding>
    {
        private readonly List<ExpressionBinding> _items = new List<ExpressionBinding>();

        public void Add(ExpressionBinding aBinding) => this._items.Add(aBinding);

        public bool Remove(ExpressionBinding aBinding) => this._items.Remove(aBinding);

        public IEnumerator<ExpressionBinding> GetEnumerator() => this._items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this._items.GetEnumerator();
    }

    /// <summary>A named style that report controls can share.</summary>
    public class XRControlStyle : IDisposable
    {
        public void Dispose()
        {
        }
    }

    /// <summary>The base of every report element: name, text, font, child controls, bindings and BeforePrint.</summary>
    public class XRControl : Component
    {
        private static readonly DXFont DefaultFont = new DXFont("Arial", 9.75f);
        private DXFont _font;

        public XRControl()
        {
            this.Controls = new XRControlCollection(this);
            this.ExpressionBindings = new ExpressionBindingCollection();
        }

        public event BeforePrintEventHandler BeforePrint;

        public string Name { get; set; }

        public string Text { get; set; } = string.Empty;

        /// <summary>The own font, else the parent's font (as in XtraReports), else Arial 9.75.</summary>
        public DXFont Font
        {
            get => this._font ?? this.Parent?.Font ?? DefaultFont;
            set => this._font = value;
        }

        public bool Visible { get; set; } = true;

        public float Dpi { get; set; }

        public float HeightF { get; set; }

        public float WidthF { get; set; }

        public PaddingInfo Padding { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public XRControl Parent { get; internal set; }

        public XRControlCollection Controls { get; }

        public ExpressionBindingCollection ExpressionBindings { get; }

        /// <summary>Searches the child controls recursively (and, for reports, the bands).</summary>
        public XRControl FindControl(string name, bool ignoreCase)
        {
            foreach (XRControl lChild in this.Children())
            {
                if (string.Equals(lChild.Name, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                {
                    return lChild;
                }

                XRControl lFound = lChild.FindControl(name, ignoreCase);
                if (lFound != null)
                {
                    return lFound;
                }
            }

            return null;
        }

        internal virtual IEnumerable<XRControl> Children() => this.Controls;

        /// <summary>
        /// Evaluates the BeforePrint bindings on the current row into the bound (text) properties, raises BeforePrint and,
        /// unless cancelled or hidden, records the control (a band records only its controls), then prints the child controls.
        /// </summary>
        internal void Print(object aRow, List<PrintedBrick> aBricks)
        {
            foreach (ExpressionBinding lBinding in this.ExpressionBindings.Where(s => s.EventName == "BeforePrint").ToList())
            {
                object lValue = CriteriaEvaluator.Evaluate(lBinding.Expression, aRow);
                this.GetType().GetProperty(lBinding.PropertyName).SetValue(this, Convert.ToString(lValue, CultureInfo.CurrentCulture));
            }

            var lArgs = new CancelEventArgs();
            this.BeforePrint?.Invoke(this, lArgs);
            if (lArgs.Cancel || !this.Visible)
            {
                return;
            }

            if (!(this is Band))
            {
                aBricks.Add(this.CreateBrick());
            }

            foreach (XRControl lChild in this.Controls.ToList())
            {
                lChild.Print(aRow, aBricks);
            }
        }

        internal virtual PrintedBrick CreateBrick() => new PrintedBrick(this.Name, this.Text, null);
    }

    public class XRControlCollection : IEnumerable<XRControl>
    {
        private readonly XRControl _owner;
        private readonly List<XRControl> _items = new List<XRControl>();

        internal XRControlCollection(XRControl aOwner)
        {
            this._owner = aOwner;
        }

        public void Add(XRControl aControl)
        {
            aControl.Parent = this._owner;
            this._items.Add(aControl);
        }

        public void AddRange(XRControl[] aControls)
        {
            foreach (XRControl lControl in aControls)
            {
                this.Add(lControl);
            }
        }

        public void Clear() => this._items.Clear();

        public IEnumerator<XRControl> GetEnumerator() => this._items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this._items.GetEnumerator();
    }

    public class XRLabel : XRControl
    {
    }

    public class XRPanel : XRControl
    {
    }

    public class XRTable : XRControl
    {
    }

    public class XRTableRow : XRControl
    {
    }

    public class XRTableCell : XRLabel
    {
    }

    /// <summary>Page number text; TextFormatString takes {0} (page) and {1} (page count).</summary>
    public class XRPageInfo : XRLabel
    {
        public string TextFormatString { get; set; }
    }

    /// <summary>A rich text control; Rtf holds the RTF content, Text its plain text.</summary>
    public class XRRichText : XRControl
    {
        public string Rtf { get; set; }
    }

    public class XRPictureBox : XRControl
    {
        public System.Drawing.Image Image { get; set; }

        public ImageSizeMode Sizing { get; set; }

        internal override PrintedBrick CreateBrick() => new PrintedBrick(this.Name, this.Text, this.Image);
    }

    public abstract class Band : XRControl
    {
        protected Band(BandKind aKind)
        {
            this.Kind = aKind;
        }

        public BandKind Kind { get; }
    }

    public class DetailBand : Band { public DetailBand() : base(BandKind.Detail) { } }

    public class TopMarginBand : Band { public TopMarginBand() : base(BandKind.TopMargin) { } }

    public class BottomMarginBand : Band { public BottomMarginBand() : base(BandKind.BottomMargin) { } }

    public class ReportHeaderBand : Band { public ReportHeaderBand() : base(BandKind.ReportHeader) { } }

    public class ReportFooterBand : Band { public ReportFooterBand() : base(BandKind.ReportFooter) { } }

    public class BandCollection : IEnumerable<Band>
    {
        private readonly XtraReportBase _owner;
        private readonly List<Band> _items = new List<Band>();

        internal BandCollection(XtraReportBase aOwner)
        {
            this._owner = aOwner;
        }

        /// <summary>The first band of that kind, or null.</summary>
        public Band this[BandKind kind] => this._items.FirstOrDefault(s => s.Kind == kind);

        public Band this[string name] => this._items.FirstOrDefault(s => s.Name == name);

        public void Add(Band aBand)
        {
            aBand.Parent = this._owner;
            this._items.Add(aBand);
        }

        public void AddRange(Band[] aBands)
        {
            foreach (Band lBand in aBands)
            {
                this.Add(lBand);
            }
        }

        public IEnumerator<Band> GetEnumerator() => this._items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this._items.GetEnumerator();
    }

    /// <summary>The base of reports and detail reports: bands, a data source and the current row.</summary>
    public abstract class XtraReportBase : Band
    {
        private object _currentRow;

        protected XtraReportBase(BandKind aKind)
            : base(aKind)
        {
            this.Bands = new BandCollection(this);
        }

        public BandCollection Bands { get; }

        public object DataSource { get; set; }

        public object GetCurrentRow() => this._currentRow;

        /// <summary>Reads the column (a property) of the current row; null without a row.</summary>
        public object GetCurrentColumnValue(string columnName) => CriteriaEvaluator.ReadField(this._currentRow, columnName);

        internal override IEnumerable<XRControl> Children() => this.Bands;

        /// <summary>
        /// Prints the header, one detail pass per row (each followed by the detail reports), then the footer. The rows are
        /// the data source's items; an ObjectDataSource holds only the type (the schema), so no rows; without a data source
        /// the bands print once, without a row.
        /// </summary>
        internal void PrintRows(List<PrintedBrick> aBricks)
        {
            List<object> lRows = this.DataSource == null ? new List<object> { null }
                : this.DataSource is ObjectDataSource ? new List<object>() : ((IEnumerable)this.DataSource).Cast<object>().ToList();
            this._currentRow = lRows.FirstOrDefault();
            foreach (BandKind lKind in new[] { BandKind.TopMargin, BandKind.ReportHeader })
            {
                this.Bands.Where(s => s.Kind == lKind).ToList().ForEach(s => s.Print(this._currentRow, aBricks));
            }

            foreach (object lRow in lRows)
            {
                this._currentRow = lRow;
                foreach (Band lBand in this.Bands.Where(s => s.Kind == BandKind.Detail).ToList())
                {
                    lBand.Print(lRow, aBricks);
                }

                foreach (DetailReportBand lDetailReport in this.Bands.OfType<DetailReportBand>().ToList())
                {
                    lDetailReport.PrintRows(aBricks);
                }
            }

            foreach (BandKind lKind in new[] { BandKind.ReportFooter, BandKind.BottomMargin })
            {
                this.Bands.Where(s => s.Kind == lKind).ToList().ForEach(s => s.Print(this._currentRow, aBricks));
            }
        }
    }

    public class DetailReportBand : XtraReportBase
    {
        public DetailReportBand()
            : base(BandKind.DetailReport)
        {
        }

        public int Level { get; set; }
    }

    /// <summary>A report. LoadLayoutFromXml reads the stand-in's plain layout form (see LayoutXml).</summary>
    public class XtraReport : XtraReportBase, ISupportInitialize
    {
        public XtraReport()
            : base(BandKind.DetailReport)
        {
            this.ComponentStorage = new ComponentStorage();
            this.PrintingSystem = new PrintingSystemBase();
        }

        public int PageWidth { get; set; }

        public int PageHeight { get; set; }

        public DXMargins Margins { get; set; }

        public DXPaperKind PaperKind { get; set; }

        public ReportUnit ReportUnit { get; set; }

        public float SnapGridSize { get; set; }

        public string Version { get; set; }

        public ComponentStorage ComponentStorage { get; }

        public PrintingSystemBase PrintingSystem { get; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void LoadLayoutFromXml(Stream stream) => LayoutXml.LoadBands(this, XDocument.Load(stream).Root);

        /// <summary>Builds the document: walks the data rows, evaluates bindings, raises BeforePrint, records the printed controls.</summary>
        public void CreateDocument()
        {
            var lBricks = new List<PrintedBrick>();
            this.PrintRows(lBricks);
            this.PrintingSystem.Document.SetBricks(lBricks);
        }
    }

    public class ComponentStorage : List<IComponent>
    {
    }

    /// <summary>
    /// The stand-in's plain layout form:
    /// &lt;Report&gt;
    ///   &lt;Band Kind="ReportHeader|Detail|DetailReport|..." Name=&gt; (a DetailReport band holds Band elements)
    ///     &lt;Control Type="Label|Panel|Table|TableRow|TableCell|PictureBox|RichText|PageInfo" Name= Text= Font="Arial;9;Bold"&gt;
    ///       &lt;Binding Event="BeforePrint" Property="Text" Expression="[Field]"/&gt; &lt;Control .../&gt;
    /// Bands already on the report are filled by name, as XtraReports restores the designer fields.
    /// </summary>
    internal static class LayoutXml
    {
        internal static void LoadBands(XtraReportBase aOwner, XElement aElement)
        {
            foreach (XElement lBandElement in aElement.Elements("Band"))
            {
                var lKind = (BandKind)Enum.Parse(typeof(BandKind), (string)lBandElement.Attribute("Kind"));
                string lName = (string)lBandElement.Attribute("Name");
                Band lBand = aOwner.Bands[lName];
                if (lBand == null)
                {
                    lBand = CreateBand(lKind);
                    lBand.Name = lName;
                    aOwner.Bands.Add(lBand);
                }

                lBand.Controls.Clear();
                if (lBand is DetailReportBand lDetailReport)
                {
                    LoadBands(lDetailReport, lBandElement);
                }

                LoadControls(lBand, lBandElement);
            }
        }

        private static Band CreateBand(BandKind aKind)
        {
            switch (aKind)
            {
                case BandKind.TopMargin: return new TopMarginBand();
                case BandKind.BottomMargin: return new BottomMarginBand();
                case BandKind.ReportHeader: return new ReportHeaderBand();
                case BandKind.ReportFooter: return new ReportFooterBand();
                case BandKind.DetailReport: return new DetailReportBand();
                default: return new DetailBand();
            }
        }

        private static void LoadControls(XRControl aParent, XElement aElement)
        {
            foreach (XElement lControlElement in aElement.Elements("Control"))
            {
                XRControl lControl = CreateControl(lControlElement);
                lControl.Name = (string)lControlElement.Attribute("Name");
                lControl.Text = (string)lControlElement.Attribute("Text") ?? string.Empty;
                if (lControlElement.Attribute("Font") != null)
                {
                    string[] lFont = ((string)lControlElement.Attribute("Font")).Split(';');
                    lControl.Font = new DXFont(lFont[0], float.Parse(lFont[1], CultureInfo.InvariantCulture),
                        lFont.Length > 2 ? (DXFontStyle)Enum.Parse(typeof(DXFontStyle), lFont[2]) : DXFontStyle.Regular);
                }

                foreach (XElement lBinding in lControlElement.Elements("Binding"))
                {
                    lControl.ExpressionBindings.Add(new ExpressionBinding((string)lBinding.Attribute("Event") ?? "BeforePrint",
                        (string)lBinding.Attribute("Property"), (string)lBinding.Attribute("Expression")));
                }

                aParent.Controls.Add(lControl);
                LoadControls(lControl, lControlElement);
            }
        }

        private static XRControl CreateControl(XElement aElement)
        {
            switch ((string)aElement.Attribute("Type"))
            {
                case "Panel": return new XRPanel();
                case "Table": return new XRTable();
                case "TableRow": return new XRTableRow();
                case "TableCell": return new XRTableCell();
                case "PictureBox": return new XRPictureBox();
                case "RichText": return new XRRichText();
                case "PageInfo": return new XRPageInfo { TextFormatString = (string)aElement.Attribute("TextFormatString") };
                default: return new XRLabel();
            }
        }
    }
}

namespace DevExpress.XtraReports.Expressions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Evaluates the subset of the XtraReports expression language the GartetixX layouts use:
    /// [Field] (also [A.B]), 'text' ('' for a quote), numbers, True/False, ?, + (adds numbers, else joins texts),
    /// == = != &lt;&gt; &lt; &gt; &lt;= &gt;=, And, Or, Not, parentheses, Iif(c1, v1, c2, v2, ..., else) and IsNullOrEmpty(x).
    /// </summary>
    internal sealed class CriteriaEvaluator
    {
        private readonly string _text;
        private readonly object _row;
        private int _position;

        private CriteriaEvaluator(string aText, object aRow)
        {
            this._text = aText;
            this._row = aRow;
        }

        internal static object Evaluate(string aExpression, object aRow)
        {
            if (string.IsNullOrWhiteSpace(aExpression))
            {
                return null;
            }

            var lEvaluator = new CriteriaEvaluator(aExpression, aRow);
            object lValue = lEvaluator.ParseOr();
            lEvaluator.SkipSpaces();
            if (lEvaluator._position < aExpression.Length)
            {
                throw new FormatException("Unexpected text in expression at " + lEvaluator._position + ": " + aExpression);
            }

            return lValue;
        }

        internal static object ReadField(object aRow, string aField)
        {
            object lValue = aRow;
            foreach (string lPart in aField.Split('.'))
            {
                if (lValue == null)
                {
                    return null;
                }

                var lProperty = lValue.GetType().GetProperty(lPart);
                if (lProperty != null)
                {
                    lValue = lProperty.GetValue(lValue);
                    continue;
                }

                var lField = lValue.GetType().GetField(lPart);
                lValue = lField?.GetValue(lValue);
            }

            return lValue;
        }

        private object ParseOr()
        {
            object lLeft = this.ParseAnd();
            while (this.TakeWord("Or") || this.Take("||"))
            {
                object lRight = this.ParseAnd();
                lLeft = ToBool(lLeft) || ToBool(lRight);
            }

            return lLeft;
        }

        private object ParseAnd()
        {
            object lLeft = this.ParseComparison();
            while (this.TakeWord("And") || this.Take("&&"))
            {
                object lRight = this.ParseComparison();
                lLeft = ToBool(lLeft) && ToBool(lRight);
            }

            return lLeft;
        }

        private object ParseComparison()
        {
            object lLeft = this.ParseAdditive();
            foreach (string lOperator in new[] { "==", "!=", "<>", "<=", ">=", "=", "<", ">" })
            {
                if (this.Take(lOperator))
                {
                    int lCompare = Compare(lLeft, this.ParseAdditive());
                    switch (lOperator)
                    {
                        case "==":
                        case "=": return lCompare == 0;
                        case "!=":
                        case "<>": return lCompare != 0;
                        case "<=": return lCompare <= 0;
                        case ">=": return lCompare >= 0;
                        case "<": return lCompare < 0;
                        default: return lCompare > 0;
                    }
                }
            }

            return lLeft;
        }

        private object ParseAdditive()
        {
            object lLeft = this.ParseUnary();
            while (true)
            {
                if (this.Take("+"))
                {
                    object lRight = this.ParseUnary();
                    lLeft = IsNumber(lLeft) && IsNumber(lRight)
                        ? (object)(Convert.ToDecimal(lLeft) + Convert.ToDecimal(lRight))
                        : Convert.ToString(lLeft, CultureInfo.CurrentCulture) + Convert.ToString(lRight, CultureInfo.CurrentCulture);
                }
                else if (this.Take("-"))
                {
                    lLeft = Convert.ToDecimal(lLeft) - Convert.ToDecimal(this.ParseUnary());
                }
                else
                {
                    return lLeft;
                }
            }
        }

        private object ParseUnary()
        {
            if (this.TakeWord("Not") || this.Take("!"))
            {
                return !ToBool(this.ParseUnary());
            }

            return this.ParsePrimary();
        }

        private object ParsePrimary()
        {
            this.SkipSpaces();
            if (this._position >= this._text.Length)
            {
                throw new FormatException("Unexpected end of expression: " + this._text);
            }

            char lChar = this._text[this._position];
            if (lChar == '(')
            {
                this._position++;
                object lValue = this.ParseOr();
                this.Expect(")");
                return lValue;
            }

            if (lChar == '[')
            {
                int lEnd = this._text.IndexOf(']', this._position);
                string lField = this._text.Substring(this._position + 1, lEnd - this._position - 1);
                this._position = lEnd + 1;
                return ReadField(this._row, lField);
            }

            if (lChar == '\'')
            {
                var lBuilder = new System.Text.StringBuilder();
                this._position++;
                while (true)
                {
                    if (this._position >= this._text.Length)
                    {
                        throw new FormatException("Unclosed text in expression: " + this._text);
                    }

                    if (this._text[this._position] == '\'')
                    {
                        if (this._position + 1 < this._text.Length && this._text[this._position + 1] == '\'')
                        {
                            lBuilder.Append('\'');
                            this._position += 2;
                            continue;
                        }

                        this._position++;
                        return lBuilder.ToString();
                    }

                    lBuilder.Append(this._text[this._position++]);
                }
            }

            if (char.IsDigit(lChar))
            {
                int lStart = this._position;
                while (this._position < this._text.Length && (char.IsDigit(this._text[this._position]) || this._text[this._position] == '.'))
                {
                    this._position++;
                }

                return decimal.Parse(this._text.Substring(lStart, this._position - lStart), CultureInfo.InvariantCulture);
            }

            string lWord = this.ReadWord();
            switch (lWord.ToLowerInvariant())
            {
                case "true": return true;
                case "false": return false;
                case "?": return null;
                case "iif": return this.ParseIif();
                case "isnullorempty":
                    this.Expect("(");
                    object lArgument = this.ParseOr();
                    this.Expect(")");
                    return string.IsNullOrEmpty(Convert.ToString(lArgument, CultureInfo.CurrentCulture));
                default:
                    throw new FormatException("Unknown word '" + lWord + "' in expression: " + this._text);
            }
        }

        private object ParseIif()
        {
            this.Expect("(");
            var lArguments = new List<object> { this.ParseOr() };
            while (this.Take(","))
            {
                lArguments.Add(this.ParseOr());
            }

            this.Expect(")");
            for (int i = 0; i + 1 < lArguments.Count; i += 2)
            {
                if (ToBool(lArguments[i]))
                {
                    return lArguments[i + 1];
                }
            }

            return lArguments.Count % 2 == 1 ? lArguments[lArguments.Count - 1] : null;
        }

        private string ReadWord()
        {
            this.SkipSpaces();
            int lStart = this._position;
            if (this._position < this._text.Length && this._text[this._position] == '?')
            {
                this._position++;
                return "?";
            }

            while (this._position < this._text.Length && char.IsLetterOrDigit(this._text[this._position]))
            {
                this._position++;
            }

            return this._text.Substring(lStart, this._position - lStart);
        }

        private bool TakeWord(string aWord)
        {
            this.SkipSpaces();
            int lEnd = this._position + aWord.Length;
            if (lEnd <= this._text.Length && string.Compare(this._text, this._position, aWord, 0, aWord.Length, StringComparison.OrdinalIgnoreCase) == 0
                && (lEnd == this._text.Length || !char.IsLetterOrDigit(this._text[lEnd])))
            {
                this._position = lEnd;
                return true;
            }

            return false;
        }

        private bool Take(string aToken)
        {
            this.SkipSpaces();
            if (string.CompareOrdinal(this._text, this._position, aToken, 0, aToken.Length) == 0)
            {
                this._position += aToken.Length;
                return true;
            }

            return false;
        }

        private void Expect(string aToken)
        {
            if (!this.Take(aToken))
            {
                throw new FormatException("'" + aToken + "' expected at " + this._position + " in expression: " + this._text);
            }
        }

        internal void SkipSpaces()
        {
            while (this._position < this._text.Length && char.IsWhiteSpace(this._text[this._position]))
            {
                this._position++;
            }
        }

        private static bool IsNumber(object aValue) => aValue is decimal || aValue is int || aValue is long || aValue is short || aValue is byte
            || aValue is double || aValue is float || (aValue is Enum);

        private static bool ToBool(object aValue) => aValue != null && Convert.ToBoolean(aValue, CultureInfo.InvariantCulture);

        private static int Compare(object aLeft, object aRight)
        {
            if (aLeft == null || aRight == null)
            {
                return aLeft == null && aRight == null ? 0 : (aLeft == null ? -1 : 1);
            }

            if (IsNumber(aLeft) && IsNumber(aRight))
            {
                return Convert.ToDecimal(aLeft).CompareTo(Convert.ToDecimal(aRight));
            }

            if (aLeft is bool || aRight is bool)
            {
                return ToBool(aLeft).CompareTo(ToBool(aRight));
            }

            return string.Compare(Convert.ToString(aLeft, CultureInfo.CurrentCulture), Convert.ToString(aRight, CultureInfo.CurrentCulture), StringComparison.Ordinal);
        }
    }
}
