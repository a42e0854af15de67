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

        internal XRControl Parent { get; set; }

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

    /// <summary>The child controls or bands of an element; adding one makes the element its parent.</summary>
    public class XRCollectionBase<T> : IEnumerable<T>
        where T : XRControl
    {
        private readonly XRControl _owner;
        protected readonly List<T> _items = new List<T>();

        internal XRCollectionBase(XRControl aOwner)
        {
            this._owner = aOwner;
        }

        public void Add(T aItem)
        {
            aItem.Parent = this._owner;
            this._items.Add(aItem);
        }

        public void AddRange(T[] aItems)
        {
            foreach (T lItem in aItems)
            {
                this.Add(lItem);
            }
        }

        public IEnumerator<T> GetEnumerator() => this._items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this._items.GetEnumerator();
    }

    public class XRControlCollection : XRCollectionBase<XRControl>
    {
        internal XRControlCollection(XRControl aOwner)
            : base(aOwner)
        {
        }

        public void Clear() => this._items.Clear();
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

        internal BandKind Kind { get; }
    }

    public class DetailBand : Band { public DetailBand() : base(BandKind.Detail) { } }

    public class TopMarginBand : Band { public TopMarginBand() : base(BandKind.TopMargin) { } }

    public class BottomMarginBand : Band { public BottomMarginBand() : base(BandKind.BottomMargin) { } }

    public class ReportHeaderBand : Band { public ReportHeaderBand() : base(BandKind.ReportHeader) { } }

    public class ReportFooterBand : Band { public ReportFooterBand() : base(BandKind.ReportFooter) { } }

    public class BandCollection : XRCollectionBase<Band>
    {
        internal BandCollection(XtraReportBase aOwner)
            : base(aOwner)
        {
        }

        /// <summary>The first band of that kind, or null.</summary>
        public Band this[BandKind kind] => this._items.FirstOrDefault(s => s.Kind == kind);

        public Band this[string name] => this._items.FirstOrDefault(s => s.Name == name);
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
            this.PrintBands(aBricks, BandKind.TopMargin, BandKind.ReportHeader);
            foreach (object lRow in lRows)
            {
                this._currentRow = lRow;
                this.PrintBands(aBricks, BandKind.Detail);
                foreach (DetailReportBand lDetailReport in this.Bands.OfType<DetailReportBand>().ToList())
                {
                    lDetailReport.PrintRows(aBricks);
                }
            }

            this.PrintBands(aBricks, BandKind.ReportFooter, BandKind.BottomMargin);
        }

        /// <summary>Prints the bands of the given kinds, kind by kind, on the current row.</summary>
        private void PrintBands(List<PrintedBrick> aBricks, params BandKind[] aKinds)
        {
            foreach (BandKind lKind in aKinds)
            {
                foreach (Band lBand in this.Bands.Where(s => s.Kind == lKind).ToList())
                {
                    lBand.Print(this._currentRow, aBricks);
                }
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
    using System.Globalization;

    /// <summary>
    /// Evaluates the subset of the XtraReports expression language the GartetixX code and layouts use:
    /// [Field], 'text', whole numbers, + (joins texts), == (compares numbers, enums among them) and Iif(condition, value, else).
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
            var lEvaluator = new CriteriaEvaluator(aExpression, aRow);
            object lValue = lEvaluator.ParseComparison();
            lEvaluator.SkipSpaces();
            if (lEvaluator._position < aExpression.Length)
            {
                throw new FormatException("Unexpected text in expression at " + lEvaluator._position + ": " + aExpression);
            }

            return lValue;
        }

        internal static object ReadField(object aRow, string aField) => aRow?.GetType().GetProperty(aField).GetValue(aRow);

        private object ParseComparison()
        {
            object lLeft = this.ParseSum();
            if (this.Take("=="))
            {
                return Convert.ToDecimal(lLeft, CultureInfo.InvariantCulture) == Convert.ToDecimal(this.ParseSum(), CultureInfo.InvariantCulture);
            }

            return lLeft;
        }

        private object ParseSum()
        {
            object lLeft = this.ParsePrimary();
            while (this.Take("+"))
            {
                lLeft = Convert.ToString(lLeft, CultureInfo.CurrentCulture) + Convert.ToString(this.ParsePrimary(), CultureInfo.CurrentCulture);
            }

            return lLeft;
        }

        private object ParsePrimary()
        {
            this.SkipSpaces();
            char lChar = this._text[this._position];
            if (lChar == '[' || lChar == '\'')
            {
                int lEnd = this._text.IndexOf(lChar == '[' ? ']' : '\'', this._position + 1);
                string lContent = this._text.Substring(this._position + 1, lEnd - this._position - 1);
                this._position = lEnd + 1;
                return lChar == '[' ? ReadField(this._row, lContent) : lContent;
            }

            if (char.IsDigit(lChar))
            {
                int lStart = this._position;
                while (this._position < this._text.Length && char.IsDigit(this._text[this._position]))
                {
                    this._position++;
                }

                return decimal.Parse(this._text.Substring(lStart, this._position - lStart), CultureInfo.InvariantCulture);
            }

            this.Expect("Iif");
            this.Expect("(");
            object lCondition = this.ParseComparison();
            this.Expect(",");
            object lValue = this.ParseComparison();
            this.Expect(",");
            object lElse = this.ParseComparison();
            this.Expect(")");
            return (bool)lCondition ? lValue : lElse;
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

        private void SkipSpaces()
        {
            while (this._position < this._text.Length && char.IsWhiteSpace(this._text[this._position]))
            {
                this._position++;
            }
        }
    }
}
