// Stands in for DevExpress.XtraRichEdit (RichEditControl, RichEditDocumentServer and the Document API of
// DevExpress.XtraRichEdit.API.Native), which NuGet does not serve. The rich text lives in a WinForms RichTextBox
// (Mono has one); HTML output comes from RtfPipe. Only the members that the code base calls are here.
namespace DevExpress.XtraRichEdit
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using DevExpress.Utils;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraSpellChecker;

    /// <summary>
    /// Only Draft and Simple exist here, unlike DevExpress, which also has PrintLayout; whichever
    /// is chosen, the text box looks the same.
    /// </summary>
    public enum RichEditViewType { Draft, Simple }

    public class RichEditView
    {
        readonly RichTextBox _box;
        internal RichEditView(RichTextBox box) { _box = box; }

        public float ZoomFactor
        {
            get { return _box.ZoomFactor; }
            set { _box.ZoomFactor = value; }
        }
    }

    public class RichEditAppearance
    {
        public AppearanceObject Text { get; } = new AppearanceObject();
    }

    /// <summary>
    /// Carries no Menu, unlike the DevExpress event arguments, so a handler can neither change nor
    /// hide the menu; the fixed Cut, Copy and Paste menu is shown after the event in every case.
    /// </summary>
    public class PopupMenuShowingEventArgs : EventArgs
    {
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>Reads and writes RTF and HTML on a RichTextBox; shared by the control and the server.</summary>
    static class RichTextContent
    {
        internal static void SetRtf(RichTextBox aBox, string aRtf)
        {
            if (String.IsNullOrEmpty(aRtf))
            {
                aBox.Clear();
                return;
            }
            // Like RichTextBox on .NET, text that is not RTF is refused (Mono would take it as plain text).
            if (!aRtf.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal))
                throw new ArgumentException("File format is not valid.");
            aBox.Rtf = aRtf;
        }

        /// <summary>Mono's writer ends the last line with a \par too, one more than the text has line breaks, which
        /// a reader turns into one more line on every round trip: that mark is left out.</summary>
        internal static string GetRtf(RichTextBox aBox)
        {
            string rtf = aBox.Rtf;
            var last = Regex.Match(rtf, @"\\par(?![a-z])", RegexOptions.RightToLeft);
            return last.Success ? rtf.Remove(last.Index, last.Length) : rtf;
        }

        internal static string GetHtml(RichTextBox aBox)
        {
            return RtfPipe.Rtf.ToHtml(GetRtf(aBox));
        }

        /// <summary>Loads HTML as text with bold, italic and underline (written as RTF); block tags and br end a line.</summary>
        internal static void SetHtml(RichTextBox aBox, string aHtml)
        {
            var body = Regex.Match(aHtml ?? "", "<body[^>]*>(.*)</body>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string html = body.Success ? body.Groups[1].Value : aHtml ?? "";
            var rtf = new StringBuilder(@"{\rtf1\ansi ");
            var marks = new Dictionary<string, string[]> { { "b", new[] { @"\b ", @"\b0 " } }, { "strong", new[] { @"\b ", @"\b0 " } }, { "i", new[] { @"\i ", @"\i0 " } }, { "em", new[] { @"\i ", @"\i0 " } }, { "u", new[] { @"\ul ", @"\ulnone " } } };
            bool lineStart = true;
            foreach (Match m in Regex.Matches(html, @"<(/?)(\w+)[^>]*>|([^<]+)"))
            {
                string tag = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Value == "/";
                if (marks.ContainsKey(tag))
                    rtf.Append(marks[tag][closing ? 1 : 0]);
                else if (tag == "br" || (closing && (tag == "p" || tag == "div" || tag == "li" || tag.StartsWith("h"))))
                {
                    rtf.Append(@"\par ");
                    lineStart = true;
                }
                else if (m.Groups[3].Success)
                {
                    string text = WebUtility.HtmlDecode(Regex.Replace(m.Groups[3].Value, @"\s+", " "));
                    if (lineStart)
                        text = text.TrimStart();
                    lineStart &= text.Length == 0;
                    foreach (char c in text)
                        rtf.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c < 128 ? c.ToString() : @"\u" + (short)c + "?");
                }
            }
            aBox.Rtf = rtf.Append("}").ToString();
        }
    }

    public class RichEditControl : Control
    {
        readonly RichTextBox _box = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, HideSelection = false };
        readonly List<Keys> _removedShortcuts = new List<Keys>();
        readonly ContextMenuStrip _menu = new ContextMenuStrip();
        bool _loading;

        public RichEditControl()
        {
            Document = new Document(_box);
            ActiveView = new RichEditView(_box);
            Controls.Add(_box);
            Appearance.Text.Changed += (s, e) => { if (Appearance.Text.Font != null) _box.Font = Appearance.Text.Font; };
            _menu.Items.Add("Cut", null, (s, e) => _box.Cut());
            _menu.Items.Add("Copy", null, (s, e) => _box.Copy());
            _menu.Items.Add("Paste", null, (s, e) => _box.Paste());
            _box.TextChanged += (s, e) => { if (!_loading) ContentChanged?.Invoke(this, EventArgs.Empty); };
            Document.Formatted += (s, e) => ContentChanged?.Invoke(this, EventArgs.Empty);
            _box.SelectionChanged += (s, e) => { if (!Document.Updating) SelectionChanged?.Invoke(this, EventArgs.Empty); };
            _box.MouseUp += (s, e) =>
            {
                OnMouseUp(e);
                if (e.Button == MouseButtons.Right)
                {
                    PopupMenuShowing?.Invoke(this, new PopupMenuShowingEventArgs());
                    _menu.Show(_box, e.Location);
                }
            };
            // A removed shortcut is not handled by the editor; a form with KeyPreview has already seen it.
            _box.KeyDown += (s, e) => { if (_removedShortcuts.Contains(e.KeyData)) e.SuppressKeyPress = true; };
        }

        public event EventHandler ContentChanged;
        public event EventHandler SelectionChanged;
        public event PopupMenuShowingEventHandler PopupMenuShowing;

        public Document Document { get; }
        public RichEditView ActiveView { get; }
        /// <summary>
        /// Only stored: nothing here reads it, so setting it does not switch views as it does in
        /// DevExpress.
        /// </summary>
        public RichEditViewType ActiveViewType { get; set; }
        public RichEditAppearance Appearance { get; } = new RichEditAppearance();
        /// <summary>
        /// Only stored: no text is checked or underlined as the user types, unlike DevExpress,
        /// where an assigned spell checker marks errors in the editor.
        /// </summary>
        public ISpellChecker SpellChecker { get; set; }

        public bool ReadOnly
        {
            get { return _box.ReadOnly; }
            set { _box.ReadOnly = value; }
        }

        public string RtfText
        {
            get { return RichTextContent.GetRtf(_box); }
            set { Load(() => RichTextContent.SetRtf(_box, value)); }
        }

        public string HtmlText
        {
            get { return RichTextContent.GetHtml(_box); }
            set { Load(() => RichTextContent.SetHtml(_box, value)); }
        }

        /// <summary>
        /// Only the getter is overridden, so setting Text goes to Control.Text and leaves the text
        /// box unchanged, unlike DevExpress, where setting Text replaces the document's content.
        /// </summary>
        public override string Text
        {
            get { return _box.Text; }
        }

        /// <summary>Replaces the content and raises ContentChanged once (the text box raises nothing for RTF).</summary>
        void Load(Action load)
        {
            _loading = true;
            try
            {
                load();
            }
            finally
            {
                _loading = false;
            }
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void ToggleBullets()
        {
            if (ReadOnly)
                return;
            _box.SelectionBullet = !_box.SelectionBullet;
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveShortcutKey(Keys key, Keys modifier)
        {
            _removedShortcuts.Add(key | modifier);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _menu.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>A rich text document without a view.</summary>
    public class RichEditDocumentServer : IDisposable
    {
        readonly RichTextBox _box = new RichTextBox();

        public RichEditDocumentServer()
        {
            Document = new Document(_box);
        }

        public Document Document { get; }

        public string RtfText
        {
            get { return RichTextContent.GetRtf(_box); }
            set { RichTextContent.SetRtf(_box, value); }
        }

        public void Dispose()
        {
            _box.Dispose();
        }
    }
}

namespace DevExpress.XtraRichEdit.UI
{
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;

    public class ClipboardRibbonPageGroup : RibbonPageGroup { }

    public class FontRibbonPageGroup : RibbonPageGroup { }

    public class ChangeFontNameItem : BarEditItem { }

    public class ChangeFontSizeItem : BarEditItem { }

    /// <summary>Turns bullets on or off for the paragraphs of the editor's selection.</summary>
    public class ToggleBulletedListItem : BarButtonItem
    {
        public RichEditControl RichEditControl { get; set; }

        protected override void OnClick()
        {
            RichEditControl?.ToggleBullets();
            base.OnClick();
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// DevExpress also has Double; here any value other than None is written as the font's single
    /// strikeout.
    /// </summary>
    public enum StrikeoutType { None, Single }
    /// <summary>
    /// DevExpress has many more kinds, such as Double, Dotted and Wave; here any value other than
    /// None is written as the font's single underline.
    /// </summary>
    public enum UnderlineType { None, Single }
    /// <summary>
    /// Justify is missing, unlike DevExpress; a text box with justified paragraphs reads as Left.
    /// </summary>
    public enum ParagraphAlignment { Left, Right, Center }
    public enum ParagraphFirstLineIndent { None, Indented, Hanging }
    /// <summary>
    /// Has no members, unlike DevExpress, which names Single, Double and other spacing rules; the
    /// property of this type is never read from or written to the text box.
    /// </summary>
    public enum ParagraphLineSpacing { }

    public class DocumentPosition
    {
        readonly int _position;
        internal DocumentPosition(int position) { _position = position; }
        public int ToInt() { return _position; }
    }

    public class DocumentRange
    {
        internal DocumentRange(int start, int length)
        {
            Start = new DocumentPosition(start);
            End = new DocumentPosition(start + length);
            Length = length;
        }

        public DocumentPosition Start { get; }
        public DocumentPosition End { get; }
        public int Length { get; }
    }

    public abstract class CharacterPropertiesBase
    {
        public abstract string FontName { get; set; }
        public abstract float? FontSize { get; set; }
    }

    /// <summary>The character format of a range, read at BeginUpdateCharacters and written back at EndUpdateCharacters.</summary>
    public class CharacterProperties : CharacterPropertiesBase
    {
        internal int Start, Length;
        internal CharacterProperties Original;
        public override string FontName { get; set; }
        public override float? FontSize { get; set; }
        internal CharacterProperties MemberwiseCopy() { return (CharacterProperties)MemberwiseClone(); }
        public Color? BackColor { get; set; }
        public bool? Bold { get; set; }
        public Color? ForeColor { get; set; }
        public Color? HighlightColor { get; set; }
        public bool? Italic { get; set; }
        /// <summary>The text box has no letter spacing: read as null, not written.</summary>
        public float? Spacing { get; set; }
        public StrikeoutType? Strikeout { get; set; }
        public bool? Subscript { get; set; }
        public bool? Superscript { get; set; }
        public UnderlineType? Underline { get; set; }
        /// <summary>The text box has no underline colour: read as null, not written.</summary>
        public Color? UnderlineColor { get; set; }
    }

    /// <summary>The paragraph format of a range (indents in text box pixels), read at BeginUpdateParagraphs and written back at EndUpdateParagraphs.
    /// The text box keeps no back colour, line spacing, spacing before/after or reading order: those read as null and are not written.</summary>
    public class ParagraphProperties
    {
        internal int Start, Length;
        internal ParagraphProperties Original;
        internal ParagraphProperties MemberwiseCopy() { return (ParagraphProperties)MemberwiseClone(); }
        public ParagraphAlignment? Alignment { get; set; }
        public Color? BackColor { get; set; }
        public float? FirstLineIndent { get; set; }
        public ParagraphFirstLineIndent? FirstLineIndentType { get; set; }
        public float? LineSpacing { get; set; }
        public ParagraphLineSpacing? LineSpacingType { get; set; }
        public float? RightIndent { get; set; }
        public bool? RightToLeft { get; set; }
        public float? SpacingAfter { get; set; }
        public float? SpacingBefore { get; set; }
    }

    /// <summary>The default font of the document: the text box's own font.</summary>
    class DefaultCharacterProperties : CharacterPropertiesBase
    {
        readonly RichTextBox _box;
        internal DefaultCharacterProperties(RichTextBox box) { _box = box; }

        public override string FontName
        {
            get { return _box.Font.Name; }
            set { if (value != null) _box.Font = new Font(value, _box.Font.SizeInPoints, _box.Font.Style); }
        }

        public override float? FontSize
        {
            get { return _box.Font.SizeInPoints; }
            set { if (value.HasValue) _box.Font = new Font(_box.Font.FontFamily, value.Value, _box.Font.Style); }
        }
    }

    public class SectionPage
    {
        /// <summary>In documents (1/300 inch); Letter by default.</summary>
        public float Width { get; set; } = 2550f;
    }

    public class SectionMargins
    {
        public float Left { get; set; } = 300f;
        public float Right { get; set; } = 300f;
    }

    /// <summary>
    /// Page width and margins are only stored: nothing in this stub applies them to the text box,
    /// while DevExpress lays the page out by them.
    /// </summary>
    public class Section
    {
        public SectionPage Page { get; } = new SectionPage();
        public SectionMargins Margins { get; } = new SectionMargins();
    }

    public class SectionCollection : System.Collections.ObjectModel.ReadOnlyCollection<Section>
    {
        internal SectionCollection(IList<Section> list) : base(list) { }
    }

    /// <summary>The document of an editor; positions are character offsets in the text box.</summary>
    public class Document
    {
        readonly RichTextBox _box;
        int _updating;

        internal Document(RichTextBox box)
        {
            _box = box;
            DefaultCharacterProperties = new DefaultCharacterProperties(box);
            Sections = new SectionCollection(new List<Section> { new Section() });
        }

        internal bool Updating { get { return _updating > 0; } }

        /// <summary>Raised after EndUpdateCharacters / EndUpdateParagraphs wrote a format.</summary>
        internal event EventHandler Formatted;

        public int Length { get { return _box.TextLength; } }
        public DocumentRange Range { get { return new DocumentRange(0, _box.TextLength); } }
        public SectionCollection Sections { get; }
        public CharacterPropertiesBase DefaultCharacterProperties { get; }

        public DocumentRange Selection
        {
            get { return new DocumentRange(_box.SelectionStart, _box.SelectionLength); }
            set { _box.Select(value.Start.ToInt(), value.Length); }
        }

        public DocumentPosition CaretPosition
        {
            get { return new DocumentPosition(_box.SelectionStart); }
            set { _box.Select(value.ToInt(), 0); }
        }

        public DocumentRange CreateRange(int start, int length)
        {
            if (start < 0 || length < 0 || start + length > Length)
                throw new ArgumentOutOfRangeException(nameof(start));
            return new DocumentRange(start, length);
        }

        public void InsertRtfText(DocumentPosition pos, string rtfText)
        {
            _box.Select(pos.ToInt(), 0);
            _box.SelectedRtf = rtfText;
        }

        /// <summary>True when a property was set to another value since BeginUpdate.</summary>
        static bool Changed(object properties, object original)
        {
            return properties.GetType().GetProperties().Any(p => !Equals(p.GetValue(properties), p.GetValue(original)));
        }

        /// <summary>Selects the range for the action and restores the selection afterwards.</summary>
        void OnRange(int start, int length, Action action)
        {
            int selectionStart = _box.SelectionStart, selectionLength = _box.SelectionLength;
            _updating++;
            try
            {
                _box.Select(start, length);
                action();
            }
            finally
            {
                _box.Select(selectionStart, selectionLength);
                _updating--;
            }
        }

        public CharacterProperties BeginUpdateCharacters(int start, int length)
        {
            CreateRange(start, length);
            var p = new CharacterProperties { Start = start, Length = length };
            OnRange(start, length, () =>
            {
                Font font = _box.SelectionFont;
                if (font != null)
                {
                    p.FontName = font.Name;
                    p.FontSize = font.SizeInPoints;
                    p.Bold = font.Bold;
                    p.Italic = font.Italic;
                    p.Strikeout = font.Strikeout ? StrikeoutType.Single : StrikeoutType.None;
                    p.Underline = font.Underline ? UnderlineType.Single : UnderlineType.None;
                }
                p.ForeColor = _box.SelectionColor;
                p.BackColor = p.HighlightColor = _box.SelectionBackColor;
                p.Subscript = _box.SelectionCharOffset < 0;
                p.Superscript = _box.SelectionCharOffset > 0;
            });
            p.Original = p.MemberwiseCopy();
            return p;
        }

        public void EndUpdateCharacters(CharacterProperties p)
        {
            if (p == null || !Changed(p, p.Original))
                return;
            OnRange(p.Start, p.Length, () =>
            {
                Font font = _box.SelectionFont ?? _box.Font;
                FontStyle style = font.Style;
                if (p.Bold.HasValue) style = p.Bold.Value ? style | FontStyle.Bold : style & ~FontStyle.Bold;
                if (p.Italic.HasValue) style = p.Italic.Value ? style | FontStyle.Italic : style & ~FontStyle.Italic;
                if (p.Strikeout.HasValue) style = p.Strikeout.Value != StrikeoutType.None ? style | FontStyle.Strikeout : style & ~FontStyle.Strikeout;
                if (p.Underline.HasValue) style = p.Underline.Value != UnderlineType.None ? style | FontStyle.Underline : style & ~FontStyle.Underline;
                _box.SelectionFont = new Font(p.FontName ?? font.Name, p.FontSize ?? font.SizeInPoints, style);
                if (p.ForeColor.HasValue) _box.SelectionColor = p.ForeColor.Value;
                if ((p.HighlightColor ?? p.BackColor).HasValue) _box.SelectionBackColor = (p.HighlightColor ?? p.BackColor).Value;
                if (p.Superscript == true) _box.SelectionCharOffset = (int)(_box.SelectionFont.Height / 3);
                else if (p.Subscript == true) _box.SelectionCharOffset = -(int)(_box.SelectionFont.Height / 3);
                else if (p.Superscript == false || p.Subscript == false) _box.SelectionCharOffset = 0;
            });
            Formatted?.Invoke(this, EventArgs.Empty);
        }

        public ParagraphProperties BeginUpdateParagraphs(DocumentRange range)
        {
            var p = new ParagraphProperties { Start = range.Start.ToInt(), Length = range.Length };
            OnRange(p.Start, p.Length, () =>
            {
                HorizontalAlignment alignment = _box.SelectionAlignment;
                p.Alignment = alignment == HorizontalAlignment.Center ? ParagraphAlignment.Center : alignment == HorizontalAlignment.Right ? ParagraphAlignment.Right : ParagraphAlignment.Left;
                // The text box's hanging indent is how far the following lines sit right of the first one.
                int hanging = _box.SelectionHangingIndent;
                p.FirstLineIndent = Math.Abs(hanging);
                p.FirstLineIndentType = hanging > 0 ? ParagraphFirstLineIndent.Hanging : hanging < 0 ? ParagraphFirstLineIndent.Indented : ParagraphFirstLineIndent.None;
                p.RightIndent = _box.SelectionRightIndent;
            });
            p.Original = p.MemberwiseCopy();
            return p;
        }

        public void EndUpdateParagraphs(ParagraphProperties p)
        {
            if (p == null || !Changed(p, p.Original))
                return;
            OnRange(p.Start, p.Length, () =>
            {
                if (p.Alignment.HasValue)
                    _box.SelectionAlignment = p.Alignment == ParagraphAlignment.Center ? HorizontalAlignment.Center : p.Alignment == ParagraphAlignment.Right ? HorizontalAlignment.Right : HorizontalAlignment.Left;
                if (p.FirstLineIndent.HasValue && p.FirstLineIndentType.HasValue)
                    _box.SelectionHangingIndent = p.FirstLineIndentType == ParagraphFirstLineIndent.Hanging ? (int)p.FirstLineIndent.Value
                        : p.FirstLineIndentType == ParagraphFirstLineIndent.Indented ? -(int)p.FirstLineIndent.Value : 0;
                if (p.RightIndent.HasValue)
                    _box.SelectionRightIndent = (int)p.RightIndent.Value;
            });
            Formatted?.Invoke(this, EventArgs.Empty);
        }
    }
}
