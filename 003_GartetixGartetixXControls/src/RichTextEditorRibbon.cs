/*
 * Hosts a DevExpress rich text editor with a ribbon and adds a format painter, a text-block popup,
 * RTF template insertion and spell-check language handling around it. The constructor builds the
 * UI, adds a Format Painter button, then sets up language and spell checking. The format painter
 * is a two-step sequence: clicking the button runs CaptureFormatting, which copies character and
 * paragraph formatting into fields, and the next mouse-up over a non-empty selection applies those
 * fields to that selection. Most other properties and methods pass values straight through to the
 * embedded editor or ribbon.
 */
namespace Gartetix.GartetixX.Controls
{
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Popup;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.UI;
    using DevExpress.XtraSpellChecker;
    using Gartetix.GartetixX.Constants;
    using Gartetix.GartetixX.Localization;
    using Gartetix.GartetixX.Log;
    using Gartetix.GartetixX.Tools;
    using Gartetix.GartetixX.Tools.Controlls.RichText;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    public partial class RichTextEditorRibbon : DevExpress.XtraEditors.XtraUserControl
    {
        #region Private Fields
        public string NewCultureForUserSetting = String.Empty;

        /// <summary>
        /// Shows or hides the ribbon group that holds the text-block controls; the getter reads the
        /// group's own Visible flag, so there is no separate backing state.
        /// </summary>
        public bool BarTextBlocksVisibility
        {
            get
            {
                return ribbonPageGroupTextBlock.Visible;
            }
            set
            {
                ribbonPageGroupTextBlock.Visible = value;
            }
        }

        #endregion Private Fields

        #region Public Properties

        public bool UnsavedChanges { get; set; }

        public bool IsPopupOpen
        {
            get { return _isPopupOpen; }
            set
            {
                _isPopupOpen = value;
            }
        }

        /// <summary>
        /// Returns the editor's live document, so edits made through it change the control's
        /// content directly.
        /// </summary>
        public Document Document
        {
            get
            {
                return richEditControl.Document;
            }
        }

        public bool DialogButtonClicked
        {
            get { return _dialogButtonClicked; }
            set { _dialogButtonClicked = value; }
        }

        #endregion Public Properties

        #region RTF-Format-Painter Font Formatting

        /// <summary>
        /// Step one of the format painter; reads formatting into the _fpf_ and _fpp_ fields and
        /// arms the mouse-up handler that applies it.
        /// </summary>
        void CaptureFormatting()
        {
            //get selected text from RTF and save it's formatting.
            DocumentRange SelectedTextRange = richEditControl.Document.Selection;
            int fpSelectionStart = 0;
            int fpSelectionLength = 0;
            if (SelectedTextRange != null)
            {
                if (SelectedTextRange.Length > 0)
                {
                    fpSelectionStart = SelectedTextRange.Start.ToInt();
                    // A length, not an end offset, because
                    // BeginUpdateCharacters takes start and length.
                    fpSelectionLength = SelectedTextRange.Length;
                }
                else
                {
                    // With no selection, the character at the caret is used if one exists. For
                    // example, with a document length of 10 and the caret at 9, 10 >= 10 holds, so
                    // start 9 and length 1 are used. With the caret at 10, the test fails and
                    // nothing is captured.
                    if (richEditControl.Document.Length >= richEditControl.Document.CaretPosition.ToInt() + 1)
                    {
                        fpSelectionStart = richEditControl.Document.CaretPosition.ToInt();
                        fpSelectionLength = 1;
                    }
                }
            }
            // A zero length means nothing could be sampled, so the stored fields stay as they were
            // and the handler is not armed.
            if (fpSelectionLength > 0)
            {
                CharacterProperties fpCharacterProperties = richEditControl.Document.BeginUpdateCharacters(fpSelectionStart, fpSelectionLength);
                _fpf_FontSize = fpCharacterProperties.FontSize;
                _fpf_FontName = fpCharacterProperties.FontName;
                _fpf_BackColor = fpCharacterProperties.BackColor;
                _fpf_Bold = fpCharacterProperties.Bold;
                _fpf_ForeColor = fpCharacterProperties.ForeColor;
                _fpf_HighlightColor = fpCharacterProperties.HighlightColor;
                _fpf_Italic = fpCharacterProperties.Italic;
                _fpf_Spacing = fpCharacterProperties.Spacing;
                _fpf_Strikeout = fpCharacterProperties.Strikeout;
                _fpf_Subscript = fpCharacterProperties.Subscript;
                _fpf_Superscript = fpCharacterProperties.Superscript;
                _fpf_Underline = fpCharacterProperties.Underline;
                _fpf_UnderlineColor = fpCharacterProperties.UnderlineColor;
                richEditControl.Document.EndUpdateCharacters(fpCharacterProperties);

                // Paragraph properties come from the paragraphs touched by the current selection,
                // not from the one-character range used for the character properties.
                ParagraphProperties fpParagraphProperties = richEditControl.Document.BeginUpdateParagraphs(SelectedTextRange);
                fpp_Alignment = fpParagraphProperties.Alignment;
                _fpp_Backcolor = fpParagraphProperties.BackColor;
                _fpp_FirstLineIndent = fpParagraphProperties.FirstLineIndent;
                _fpp_FirstLineIndentType = fpParagraphProperties.FirstLineIndentType;
                _fpp_LineSpacing = fpParagraphProperties.LineSpacing;
                _fpp_LineSpacingType = fpParagraphProperties.LineSpacingType;
                _fpp_RightIndent = fpParagraphProperties.RightIndent;
                _fpp_RightToLeft = fpParagraphProperties.RightToLeft;
                _fpp_SpacingAfter = fpParagraphProperties.SpacingAfter;
                _fpp_SpacingBefore = fpParagraphProperties.SpacingBefore;
                richEditControl.Document.EndUpdateParagraphs(fpParagraphProperties);

                // Detaching before attaching keeps a single subscription when the button is
                // clicked repeatedly before an application happens.
                this.richEditControl.MouseUp -= RichEditControl_MouseUp;
                this.richEditControl.MouseUp += RichEditControl_MouseUp;
            }
        }

        /// <summary>
        /// Step two of the format painter. Mouse-ups with an empty selection are ignored and the
        /// handler stays attached, so it waits for the first mouse-up that leaves a non-empty
        /// selection.
        /// </summary>
        private void RichEditControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            DocumentRange SelectedTextRange = richEditControl.Document.Selection;
            if (SelectedTextRange.Length > 0)
            {
                // The formatting is applied to a separate document server loaded with the current
                // RTF, not to the live document. The whole result is then written back through
                // richEditControl.RtfText.
                RichEditDocumentServer fpServer = new RichEditDocumentServer();
                fpServer.RtfText = RtfText;
                CharacterProperties fpCharacterProperties = fpServer.Document.BeginUpdateCharacters(SelectedTextRange.Start.ToInt(), SelectedTextRange.Length);
                if (fpCharacterProperties != null)
                {
                    fpCharacterProperties.FontSize = _fpf_FontSize;
                    fpCharacterProperties.FontName = _fpf_FontName;
                    fpCharacterProperties.BackColor = _fpf_BackColor;
                    fpCharacterProperties.Bold = _fpf_Bold;
                    fpCharacterProperties.ForeColor = _fpf_ForeColor;
                    fpCharacterProperties.HighlightColor = _fpf_HighlightColor;
                    fpCharacterProperties.Italic = _fpf_Italic;
                    fpCharacterProperties.Spacing = _fpf_Spacing;
                    fpCharacterProperties.Strikeout = _fpf_Strikeout;
                    fpCharacterProperties.Subscript = _fpf_Subscript;
                    fpCharacterProperties.Superscript = _fpf_Superscript;
                    fpCharacterProperties.Underline = _fpf_Underline;
                    fpCharacterProperties.UnderlineColor = _fpf_UnderlineColor;
                }
                fpServer.Document.EndUpdateCharacters(fpCharacterProperties);

                // The paragraph range is rebuilt on the server's document because the selection
                // range belongs to the live control's document.
                DocumentRange fpDocumentRange = fpServer.Document.CreateRange(SelectedTextRange.Start.ToInt(), SelectedTextRange.Length);
                if (fpDocumentRange != null)
                {
                    ParagraphProperties fpParagraphProperties = fpServer.Document.BeginUpdateParagraphs(fpDocumentRange);
                    if (fpParagraphProperties != null)
                    {
                        fpParagraphProperties.Alignment = fpp_Alignment;
                        fpParagraphProperties.BackColor = _fpp_Backcolor;
                        fpParagraphProperties.FirstLineIndent = _fpp_FirstLineIndent;
                        fpParagraphProperties.FirstLineIndentType = _fpp_FirstLineIndentType;
                        fpParagraphProperties.LineSpacing = _fpp_LineSpacing;
                        fpParagraphProperties.LineSpacingType = _fpp_LineSpacingType;
                        fpParagraphProperties.RightIndent = _fpp_RightIndent;
                        fpParagraphProperties.RightToLeft = _fpp_RightToLeft;
                        fpParagraphProperties.SpacingAfter = _fpp_SpacingAfter;
                        fpParagraphProperties.SpacingBefore = _fpp_SpacingBefore;
                        fpServer.Document.EndUpdateParagraphs(fpParagraphProperties);
                    }
                }
                richEditControl.RtfText = fpServer.RtfText;
                fpServer.Dispose();

                // Detaching here makes each capture apply once; another Format Painter click is
                // needed to paint again.
                this.richEditControl.MouseUp -= RichEditControl_MouseUp;
            }
        }
        #endregion RTF-Format-Painter Font Formatting

        #region Constructor

        public RichTextEditorRibbon()
        {
            InitializeComponent();
            // The initial zoom follows DpiTools.DpiScaling so the content scales with the display.
            this.richEditControl.ActiveView.ZoomFactor = DpiTools.DpiScaling;
            // Ctrl+S is removed from the editor's own key bindings, so that key no longer triggers
            // the editor's built-in command.
            this.richEditControl.RemoveShortcutKey(Keys.S, Keys.Control);
            this.richEditControl.PopupMenuShowing += richEditControl_PopupMenuShowing;
            this.richEditControl.Enter += richEditControl_Enter;
            // The text-block selector gets the popup container and the editor, then becomes the
            // container's child. The Dock line below reaches it as Controls[0], which relies on
            // the container having no earlier children.
            this.TextBlockSelector = new TextBlockSelector(this.popupControlContainerTextBlocks, this.richEditControl);
            this.popupControlContainerTextBlocks.Controls.Add(this.TextBlockSelector);
            this.popupControlContainerTextBlocks.Controls[0].Dock = DockStyle.Fill;

            // Template insertion starts disabled;
            // ActivateInsertTextBlockFromTemplate_ForReportItem enables it when it receives a
            // list.
            this.barEditItemInsertTextBlockTemplates.Enabled = false;

            // The Format Painter button is added only when the clipboard group exists; its click
            // starts CaptureFormatting.
            if (clipboardRibbonPageGroup1 != null)
            {
                BarButtonItem fpBarButton = new BarButtonItem();
                fpBarButton.Caption = "Format Painter";
                fpBarButton.ItemClick += delegate (System.Object s, DevExpress.XtraBars.ItemClickEventArgs e)
                {
                    CaptureFormatting();
                };
                clipboardRibbonPageGroup1.ItemLinks.Add(fpBarButton);
            }

            // Spell-checker setup runs last, after InitializeComponent has created spellChecker1
            // and barEditItemLanguage.
            InitializeLanguage();
            InitializeSpellChecker();
        }
        #endregion Constructor

        #region Popup Look-Up Closing Events
        /// <summary>
        /// Disposes top-level popup forms of seven DevExpress popup types; only forms without a
        /// parent are affected.
        /// </summary>
        private void PopUp_CloseUp()
        {
            //find opened popups and close when user is saving and leaving the richtexteditor
            if (Application.OpenForms.Count > 0)
            {
                // The loop runs backwards because disposing a form removes it from
                // Application.OpenForms; counting upward would skip the entry that moves into the
                // freed index.
                for (int formIndex = Application.OpenForms.Count - 1; formIndex >= 0; formIndex--)
                {
                    if (Application.OpenForms[formIndex] is PopupLookUpEditForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                    else if (Application.OpenForms[formIndex] is PopupGridLookUpEditForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                    else if (Application.OpenForms[formIndex] is VistaPopupDateEditForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                    else if (Application.OpenForms[formIndex] is PopupDateEditForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                    else if (Application.OpenForms[formIndex] is ComboBoxPopupListBoxForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                    else if (Application.OpenForms[formIndex] is PopupColorPickEditForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                    else if (Application.OpenForms[formIndex] is PopupImageComboBoxEditListBoxForm && Application.OpenForms[formIndex].Parent == null)
                    {
                        Application.OpenForms[formIndex].Dispose();
                    }
                }
            }
        }
        #endregion Events

        #region Properties

        public event ContentChangedEventHandler ContentChanged;

        public event EventHandler CarretPositionChanged;

        public string HtmlText
        {
            get
            {
                return this.richEditControl.HtmlText;
            }
            set
            {
                this.richEditControl.HtmlText = value;
            }
        }

        /// <summary>
        /// Reports false when the editor has no spell checker. Setting the value is ignored in that
        /// case; otherwise true selects as-you-type checking and false selects on-demand checking.
        /// </summary>
        public bool AutomaticSpellCheck
        {
            get
            {
                return this.richEditControl.SpellChecker != null && this.richEditControl.SpellChecker.SpellCheckMode == SpellCheckMode.AsYouType;
            }
            set
            {
                if (this.richEditControl.SpellChecker != null)
                {
                    this.richEditControl.SpellChecker.SpellCheckMode = value ? DevExpress.XtraSpellChecker.SpellCheckMode.AsYouType : DevExpress.XtraSpellChecker.SpellCheckMode.OnDemand;
                }
            }
        }

        public bool isCollapsed
        {
            get { return this.ribbonControl.Minimized; }
        }
        #endregion Properties

        #region Methods

        public System.Drawing.Font StandardFont
        {
            get
            {
                return this.richEditControl.Appearance.Text.Font;
            }
            set
            {
                this.richEditControl.Appearance.Text.Font = value;
            }
        }

        /// <summary>
        /// The getter reads only the first section. The setter applies the width to every section
        /// and sets their left and right margins to zero.
        /// </summary>
        public float PageWidth
        {
            get
            {
                return this.richEditControl.Document.Sections[0].Page.Width;
            }
            set
            {
                foreach (var section in this.richEditControl.Document.Sections)
                {
                    section.Page.Width = value;
                    section.Margins.Left = 0;
                    section.Margins.Right = 0;
                }
            }
        }

        private Boolean _toolBarVisible = true;

        public float ZoomingFactor
        {
            get
            {
                return this.richEditControl.ActiveView.ZoomFactor;
            }
            set
            {
                this.richEditControl.ActiveView.ZoomFactor = value;
            }
        }

        /// <summary>
        /// The caret's offset in the document, as an integer character position.
        /// </summary>
        public int CarretPosition
        {
            get
            {
                return richEditControl.Document.CaretPosition.ToInt();
            }
        }

        /// <summary>
        /// read only the richtextbox
        /// </summary>
        public void ReadOnlyRichEditControl(bool aValue)
        {
            this.richEditControl.ReadOnly = aValue;
        }

        /// <summary>
        /// Toolbar visible false hides the toolbar.
        /// </summary>
        public bool ToolBarVisible
        {
            get { return _toolBarVisible; }
            set
            {
                _toolBarVisible = value;
                foreach (var page in this.ribbonControl.Pages)
                    ((RibbonPage)page).Visible = value;
            }
        }

        /// <summary>
        /// Sets the View Mode to Simple if value true else to Draft
        /// </summary>
        public bool ViewModeIsDraft
        {
            get { return _viewModeIsDraft; }
            set
            {
                _viewModeIsDraft = value;
                if (value)
                    this.richEditControl.ActiveViewType = RichEditViewType.Simple;
                else
                    this.richEditControl.ActiveViewType = RichEditViewType.Draft;
            }
        }

        /// <summary>
        /// UnsavedChanges is reset after the text is loaded, so the freshly loaded content counts
        /// as saved even if the flag was set during loading.
        /// </summary>
        public void InitializeRichText(string aRtf)
        {
            this.RtfText = aRtf;
            this.UnsavedChanges = false;
        }

        /// <summary>
        /// Only the getter is overridden. It returns an empty string whenever the editor field is
        /// null and otherwise returns the editor's plain text.
        /// </summary>
        public override string Text
        {
            get
            {
                if (this.richEditControl == null)
                {
                    return String.Empty;
                }
                else
                {
                    return this.richEditControl.Text;
                }
            }
        }

        /// <summary>
        /// Errors raised while assigning RTF are logged and not rethrown, so callers of this setter
        /// and InitializeRichText never see them.
        /// </summary>
        public string RtfText
        {
            get
            {
                return this.richEditControl.RtfText;
            }
            set
            {
                try
                {
                    this.richEditControl.RtfText = value;
                }
                catch (Exception e)
                {
                    Log.ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, this, "Unspecified Error during rtf initialization.", e);
                }
            }
        }

        public void SetRibbonMinimized(bool aIsMinimized)
        {
            this.ribbonControl.Minimized = aIsMinimized;
        }

        /// <summary>
        /// The setter updates the check item and then calls SetDeactivateListsState so the new
        /// value takes effect at once; changing the check item directly would skip that step.
        /// </summary>
        public bool DisableLists
        {
            get
            {
                return this.barCheckItemDeactivateLists.Checked;
            }
            set
            {
                this.barCheckItemDeactivateLists.Checked = value;
                this.SetDeactivateListsState();
            }
        }

        /// <summary>
        /// When aCheckIfTextIsEmpty is true, the culture changes only if the editor text is empty
        /// or whitespace. The culture name must also be a key in
        /// ProLocalization.LocalizedLanguagesNames; otherwise the call does nothing. For example, a
        /// name missing from that table leaves both the language selector and spellChecker1
        /// unchanged.
        /// </summary>
        public void SetNewSpellCheckCulture(String aNewCulture, bool aCheckIfTextIsEmpty)
        {
            if (!aCheckIfTextIsEmpty || (aCheckIfTextIsEmpty && String.IsNullOrWhiteSpace(this.richEditControl.Text)))
            {
                String fpLocalizedLanguagesName;
                if (!String.IsNullOrWhiteSpace(aNewCulture) && ProLocalization.LocalizedLanguagesNames.TryGetValue(aNewCulture, out fpLocalizedLanguagesName))
                {
                    this.barEditItemLanguage.EditValue = aNewCulture;
                    this.spellChecker1.Culture = new CultureInfo(aNewCulture);
                }
            }
        }

        /// <summary>
        /// An empty result means no language was found. The culture changes only when the detected
        /// name differs from the current one, and false is passed so the change applies even though
        /// the text is not empty.
        /// </summary>
        public void IdentifyTextLanguage()
        {
            var fpLanguage = ProLocalization.IdentifyTextLanguage(this.richEditControl.Text);
            if (fpLanguage != String.Empty && this.spellChecker1.Culture.Name != fpLanguage)
            {
                SetNewSpellCheckCulture(fpLanguage, false);
            }
        }

        List<Tuple<String, String>> RTFTemplateStrings = new List<Tuple<string, string>>();

        /// <summary>
        /// A null list clears the data source and disables the item. A non-null list enables the
        /// item and binds the tuples, with Item1 as key and Item2 as value.
        /// </summary>
        public void ActivateInsertTextBlockFromTemplate_ForReportItem(List<Tuple<String, String>> aRTFTemplateStrings)
        {
            RTFTemplateStrings = null;
            repositoryItemLookUpEditInsertTextBlockTemplates.DataSource = null;

            if (aRTFTemplateStrings != null)
            {
                barEditItemInsertTextBlockTemplates.Enabled = true;
                RTFTemplateStrings = aRTFTemplateStrings;
                repositoryItemLookUpEditInsertTextBlockTemplates.DataSource = RTFTemplateStrings;
                // The column is added only while none exists, so repeated calls reuse it; it shows
                // Item1 under the caption "Item2".
                if (repositoryItemLookUpEditInsertTextBlockTemplates.Columns.Count() == 0)
                {
                    repositoryItemLookUpEditInsertTextBlockTemplates.Columns.Add(new LookUpColumnInfo("Item1", "Item2"));
                    repositoryItemLookUpEditInsertTextBlockTemplates.KeyMember = "Item1";
                    repositoryItemLookUpEditInsertTextBlockTemplates.ValueMember = "Item2";
                }
            }
            else
                barEditItemInsertTextBlockTemplates.Enabled = false;
        }

        /// <summary>
        /// The text-block list is reloaded before the group is shown, so the group never appears
        /// with stale entries.
        /// </summary>
        public void SetMacroBarTextBlockVisibilityAndContent()
        {
            this.TextBlockSelector.LoadTextBlockList();

            this.BarTextBlocksVisibility = true;
        }

        /// <summary>
        /// Moves the caret to the end of the whole document range.
        /// </summary>
        public void SetCaretToEndOfPosition()
        {
            this.richEditControl.Document.CaretPosition = richEditControl.Document.Range.End;
        }

        /// <summary>
        /// A null font is ignored. With aSetCurrentFont false, the font is only stored in
        /// _defaultFont. With true, it also becomes the editor's display font and the document's
        /// default font name and size, and the ribbon's font name and size editors are updated to
        /// show it.
        /// </summary>
        public void SetFont(Font aFont, bool aSetCurrentFont = true)
        {
            if (aFont != null)
            {
                if(aSetCurrentFont)
                {
                    richEditControl.Appearance.Text.Font = aFont;
                    richEditControl.Document.DefaultCharacterProperties.FontName = aFont.OriginalFontName;
                    richEditControl.Document.DefaultCharacterProperties.FontSize = aFont.Size;
                    changeFontNameItem1.EditValue = aFont.OriginalFontName;
                    changeFontSizeItem1.EditValue = aFont.Size;
                }

                _defaultFont = aFont;
            }
        }
        #endregion Methods

        #region SpellChecker

        /// <summary>
        /// Rebuilds the spell checker's dictionaries and language selection; it runs once from the
        /// constructor.
        /// </summary>
        void InitializeSpellChecker()
        {
            // Dictionaries are cleared first, so running this again cannot stack duplicates. The
            // Hunspell set is optional, but the custom dictionary is always added.
            this.spellChecker1.Dictionaries.Clear();
            if (Localization.DictionaryManager.InitializedHunspellDictionaries != null)
            {
                this.spellChecker1.Dictionaries.AddRange(Localization.DictionaryManager.InitializedHunspellDictionaries);
            }

            this.spellChecker1.Dictionaries.Add(Localization.DictionaryManager.InitializedCustomDictionary);

            // The language selector is bound to LocalizedLanguagesNames, whose keys are culture
            // names such as the "de" used below.
            var fpRepository = this.barEditItemLanguage.Edit as RepositoryItemGridLookUpEdit;
            fpRepository.BeginUpdate();
            fpRepository.DataSource = Localization.ProLocalization.LocalizedLanguagesNames;

            fpRepository.EndUpdate();
            //add init default language!!!!!
            String fpLocalizedLanguagesName;
            // The default language is the current UI culture when it appears in the table.
            // Otherwise "de" is used if present, and if neither is found the spell checker's
            // culture is left untouched.
            if (Localization.ProLocalization.LocalizedLanguagesNames.TryGetValue(CultureInfo.CurrentCulture.Name, out fpLocalizedLanguagesName))
            {
                this.barEditItemLanguage.EditValue = CultureInfo.CurrentCulture.Name;
                this.spellChecker1.Culture = CultureInfo.CurrentCulture;
            }
            else if (Localization.ProLocalization.LocalizedLanguagesNames.TryGetValue("de", out fpLocalizedLanguagesName))
            {
                this.barEditItemLanguage.EditValue = "de";
                this.spellChecker1.Culture = new CultureInfo("de");
            }

            // The EditValueChanging handler is attached only after the initial language has been
            // chosen.
            this.barEditItemLanguage.Edit.EditValueChanging += repositoryItemGridLookUpEditDictionaries_EditValueChanging;

            // Assigning through the property means the mode changes only when the editor actually
            // has a spell checker.
            this.AutomaticSpellCheck = true;
        }

        #endregion SpellChecker
    }
}
