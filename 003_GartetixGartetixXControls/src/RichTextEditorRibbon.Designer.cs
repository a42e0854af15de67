namespace Gartetix.GartetixX.Controls
{
    using DevExpress.XtraBars;
    using DevExpress.XtraBars.Ribbon;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraRichEdit;
    using DevExpress.XtraRichEdit.API.Native;
    using DevExpress.XtraRichEdit.UI;
    using DevExpress.XtraSpellChecker;
    using Gartetix.GartetixX.Localization;
    using Gartetix.GartetixX.Tools.Controlls.RichText;
    using System;
    using System.Drawing;
    using System.Globalization;

    partial class RichTextEditorRibbon
    {
        #region Private Fields

        private System.ComponentModel.IContainer components = null;

        private bool _isPopupOpen;
        private bool _dialogButtonClicked;
        private bool _viewModeIsDraft;
        private Font _defaultFont;

        // Format painter: character formatting captured by CaptureFormatting
        private float? _fpf_FontSize;
        private string _fpf_FontName;
        private Color? _fpf_BackColor;
        private bool? _fpf_Bold;
        private Color? _fpf_ForeColor;
        private Color? _fpf_HighlightColor;
        private bool? _fpf_Italic;
        private float? _fpf_Spacing;
        private StrikeoutType? _fpf_Strikeout;
        private bool? _fpf_Subscript;
        private bool? _fpf_Superscript;
        private UnderlineType? _fpf_Underline;
        private Color? _fpf_UnderlineColor;

        // Format painter: paragraph formatting captured by CaptureFormatting
        private ParagraphAlignment? fpp_Alignment;
        private Color? _fpp_Backcolor;
        private float? _fpp_FirstLineIndent;
        private ParagraphFirstLineIndent? _fpp_FirstLineIndentType;
        private float? _fpp_LineSpacing;
        private ParagraphLineSpacing? _fpp_LineSpacingType;
        private float? _fpp_RightIndent;
        private bool? _fpp_RightToLeft;
        private float? _fpp_SpacingAfter;
        private float? _fpp_SpacingBefore;

        #endregion Private Fields

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ribbonControl = new RibbonControl();
            this.richEditControl = new RichEditControl();
            this.spellChecker1 = new SpellChecker();
            this.ribbonPageHome = new RibbonPage();
            this.clipboardRibbonPageGroup1 = new ClipboardRibbonPageGroup();
            this.fontRibbonPageGroup1 = new FontRibbonPageGroup();
            this.changeFontNameItem1 = new ChangeFontNameItem();
            this.changeFontSizeItem1 = new ChangeFontSizeItem();
            this.ribbonPageGroupParagraph = new RibbonPageGroup();
            this.toggleBulletedListItem1 = new ToggleBulletedListItem();
            this.barCheckItemDeactivateLists = new BarCheckItem();
            this.ribbonPageGroupLanguage = new RibbonPageGroup();
            this.barEditItemLanguage = new BarEditItem();
            this.repositoryItemGridLookUpEditDictionaries = new RepositoryItemGridLookUpEdit();
            this.ribbonPageGroupTextBlock = new RibbonPageGroup();
            this.barButtonItemTextBlocks = new BarButtonItem();
            this.barEditItemInsertTextBlockTemplates = new BarEditItem();
            this.repositoryItemLookUpEditInsertTextBlockTemplates = new RepositoryItemLookUpEdit();
            this.popupControlContainerTextBlocks = new PopupControlContainer();
            this.components.Add(this.spellChecker1);
            this.SuspendLayout();
            //
            // changeFontNameItem1, changeFontSizeItem1
            //
            this.changeFontNameItem1.Name = "changeFontNameItem1";
            this.changeFontSizeItem1.Name = "changeFontSizeItem1";
            //
            // toggleBulletedListItem1
            //
            this.toggleBulletedListItem1.Name = "toggleBulletedListItem1";
            this.toggleBulletedListItem1.RichEditControl = this.richEditControl;
            //
            // barCheckItemDeactivateLists
            //
            this.barCheckItemDeactivateLists.Name = "barCheckItemDeactivateLists";
            this.barCheckItemDeactivateLists.CheckedChanged += new ItemClickEventHandler(this.barCheckItemDeactivateLists_CheckedChanged);
            //
            // repositoryItemGridLookUpEditDictionaries
            //
            this.repositoryItemGridLookUpEditDictionaries.ValueMember = "Key";
            this.repositoryItemGridLookUpEditDictionaries.DisplayMember = "Value";
            //
            // barEditItemLanguage
            //
            this.barEditItemLanguage.Name = "barEditItemLanguage";
            this.barEditItemLanguage.Edit = this.repositoryItemGridLookUpEditDictionaries;
            //
            // barButtonItemTextBlocks
            //
            this.barButtonItemTextBlocks.Name = "barButtonItemTextBlocks";
            this.barButtonItemTextBlocks.DropDownControl = this.popupControlContainerTextBlocks;
            //
            // repositoryItemLookUpEditInsertTextBlockTemplates
            //
            this.repositoryItemLookUpEditInsertTextBlockTemplates.DisplayMember = "Item1";
            //
            // barEditItemInsertTextBlockTemplates
            //
            this.barEditItemInsertTextBlockTemplates.Name = "barEditItemInsertTextBlockTemplates";
            this.barEditItemInsertTextBlockTemplates.Edit = this.repositoryItemLookUpEditInsertTextBlockTemplates;
            this.barEditItemInsertTextBlockTemplates.EditValueChanged += new EventHandler(this.barEditItemInsertTextBlockTemplates_EditValueChanged);
            //
            // ribbon page groups
            //
            this.fontRibbonPageGroup1.ItemLinks.Add(this.changeFontNameItem1);
            this.fontRibbonPageGroup1.ItemLinks.Add(this.changeFontSizeItem1);
            this.ribbonPageGroupParagraph.ItemLinks.Add(this.toggleBulletedListItem1);
            this.ribbonPageGroupParagraph.ItemLinks.Add(this.barCheckItemDeactivateLists);
            this.ribbonPageGroupLanguage.ItemLinks.Add(this.barEditItemLanguage);
            this.ribbonPageGroupTextBlock.ItemLinks.Add(this.barButtonItemTextBlocks);
            this.ribbonPageGroupTextBlock.ItemLinks.Add(this.barEditItemInsertTextBlockTemplates);
            this.ribbonPageGroupTextBlock.Visible = false;
            //
            // ribbonPageHome
            //
            this.ribbonPageHome.Groups.Add(this.clipboardRibbonPageGroup1);
            this.ribbonPageHome.Groups.Add(this.fontRibbonPageGroup1);
            this.ribbonPageHome.Groups.Add(this.ribbonPageGroupParagraph);
            this.ribbonPageHome.Groups.Add(this.ribbonPageGroupLanguage);
            this.ribbonPageHome.Groups.Add(this.ribbonPageGroupTextBlock);
            //
            // ribbonControl
            //
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.Pages.Add(this.ribbonPageHome);
            //
            // richEditControl
            //
            this.richEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richEditControl.Name = "richEditControl";
            this.richEditControl.SpellChecker = this.spellChecker1;
            this.richEditControl.ContentChanged += new EventHandler(this.richEditControl_ContentChanged);
            this.richEditControl.SelectionChanged += new EventHandler(this.richEditControl_SelectionChanged);
            //
            // popupControlContainerTextBlocks
            //
            this.popupControlContainerTextBlocks.Name = "popupControlContainerTextBlocks";
            this.popupControlContainerTextBlocks.Size = new Size(300, 200);
            this.popupControlContainerTextBlocks.Popup += new EventHandler(this.popupControlContainerTextBlocks_Popup);
            this.popupControlContainerTextBlocks.CloseUp += new EventHandler(this.popupControlContainerTextBlocks_CloseUp);
            //
            // RichTextEditorRibbon
            //
            this.Controls.Add(this.popupControlContainerTextBlocks);
            this.Controls.Add(this.richEditControl);
            this.Controls.Add(this.ribbonControl);
            this.Name = "RichTextEditorRibbon";
            this.Size = new Size(700, 400);
            this.Leave += new EventHandler(this.RichTextEditorRibbon_Leave);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        private void InitializeLanguage()
        {
            this.ribbonPageHome.Text = ProLocalization.resMan.GetString("RichTextEditorRibbon_PageHome");
            this.clipboardRibbonPageGroup1.Text = ProLocalization.resMan.GetString("RichTextEditorRibbon_GroupClipboard");
            this.fontRibbonPageGroup1.Text = ProLocalization.resMan.GetString("RichTextEditorRibbon_GroupFont");
            this.ribbonPageGroupParagraph.Text = ProLocalization.resMan.GetString("RichTextEditorRibbon_GroupParagraph");
            this.toggleBulletedListItem1.Caption = ProLocalization.resMan.GetString("RichTextEditorRibbon_BulletedList");
            this.barCheckItemDeactivateLists.Caption = ProLocalization.resMan.GetString("RichTextEditorRibbon_DeactivateLists");
            this.ribbonPageGroupLanguage.Text = ProLocalization.resMan.GetString("RichTextEditorRibbon_GroupLanguage");
            this.barEditItemLanguage.Caption = this.ribbonPageGroupLanguage.Text;
            this.ribbonPageGroupTextBlock.Text = ProLocalization.resMan.GetString("RichTextEditorRibbon_GroupTextBlocks");
            this.barButtonItemTextBlocks.Caption = ProLocalization.resMan.GetString("RichTextEditorRibbon_InsertTextBlock");
            this.barEditItemInsertTextBlockTemplates.Caption = ProLocalization.resMan.GetString("RichTextEditorRibbon_InsertTemplate");
        }

        #region Event Handlers

        private void richEditControl_ContentChanged(object sender, EventArgs e)
        {
            this.UnsavedChanges = true;
            ContentChanged?.Invoke(this, e);
        }

        private void richEditControl_SelectionChanged(object sender, EventArgs e)
        {
            CarretPositionChanged?.Invoke(this, e);
        }

        private void richEditControl_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // The context menu and the text block popup are never open at the same time.
            this.popupControlContainerTextBlocks.HidePopup();
        }

        private void richEditControl_Enter(object sender, EventArgs e)
        {
            // Going back into the text closes the text block popup.
            this.popupControlContainerTextBlocks.HidePopup();
        }

        private void RichTextEditorRibbon_Leave(object sender, EventArgs e)
        {
            this.popupControlContainerTextBlocks.HidePopup();
            PopUp_CloseUp();
        }

        private void popupControlContainerTextBlocks_Popup(object sender, EventArgs e)
        {
            this.IsPopupOpen = true;
        }

        private void popupControlContainerTextBlocks_CloseUp(object sender, EventArgs e)
        {
            this.IsPopupOpen = false;
        }

        private void barCheckItemDeactivateLists_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            SetDeactivateListsState();
        }

        /// <summary>
        /// Deactivated lists disable the list commands of the ribbon.
        /// </summary>
        private void SetDeactivateListsState()
        {
            this.toggleBulletedListItem1.Enabled = !this.barCheckItemDeactivateLists.Checked;
        }

        /// <summary>
        /// A language picked in the language box becomes the spell checker culture and is kept for the user setting.
        /// </summary>
        private void repositoryItemGridLookUpEditDictionaries_EditValueChanging(object sender, ChangingEventArgs e)
        {
            String fpNewCulture = e.NewValue as String;
            if (String.IsNullOrWhiteSpace(fpNewCulture))
            {
                e.Cancel = true;
                return;
            }
            this.spellChecker1.Culture = new CultureInfo(fpNewCulture);
            this.NewCultureForUserSetting = fpNewCulture;
        }

        /// <summary>
        /// The RTF of a picked template is inserted at the caret; the box is emptied for the next pick.
        /// </summary>
        private void barEditItemInsertTextBlockTemplates_EditValueChanged(object sender, EventArgs e)
        {
            String fpRtf = this.barEditItemInsertTextBlockTemplates.EditValue as String;
            if (!String.IsNullOrEmpty(fpRtf))
            {
                this.richEditControl.Document.InsertRtfText(this.richEditControl.Document.CaretPosition, fpRtf);
                this.barEditItemInsertTextBlockTemplates.EditValue = null;
            }
        }

        #endregion Event Handlers

        #region Controls

        private RibbonControl ribbonControl;
        private RichEditControl richEditControl;
        private SpellChecker spellChecker1;
        private RibbonPage ribbonPageHome;
        private ClipboardRibbonPageGroup clipboardRibbonPageGroup1;
        private FontRibbonPageGroup fontRibbonPageGroup1;
        private ChangeFontNameItem changeFontNameItem1;
        private ChangeFontSizeItem changeFontSizeItem1;
        private RibbonPageGroup ribbonPageGroupParagraph;
        private ToggleBulletedListItem toggleBulletedListItem1;
        private BarCheckItem barCheckItemDeactivateLists;
        private RibbonPageGroup ribbonPageGroupLanguage;
        private BarEditItem barEditItemLanguage;
        private RepositoryItemGridLookUpEdit repositoryItemGridLookUpEditDictionaries;
        private RibbonPageGroup ribbonPageGroupTextBlock;
        private BarButtonItem barButtonItemTextBlocks;
        private BarEditItem barEditItemInsertTextBlockTemplates;
        private RepositoryItemLookUpEdit repositoryItemLookUpEditInsertTextBlockTemplates;
        private PopupControlContainer popupControlContainerTextBlocks;
        private TextBlockSelector TextBlockSelector;

        #endregion Controls
    }
}
