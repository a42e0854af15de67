namespace Gartetix.GartetixX.Tools.Controlls.RichText
{
    using DevExpress.XtraBars;
    using DevExpress.XtraRichEdit;
    using Gartetix.GartetixX.Data;
    using Gartetix.GartetixX.Localization;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Lists the text blocks of the database in the text block popup; the picked block's RTF is inserted at the
    /// caret of the editor and the popup is closed.
    /// </summary>
    public class TextBlockSelector : UserControl
    {
        private readonly PopupControlContainer _popupControlContainer;
        private readonly RichEditControl _richEditControl;
        private readonly ListBox listBoxTextBlocks = new ListBox();
        private readonly Button buttonInsert = new Button();

        public TextBlockSelector(PopupControlContainer aPopupControlContainer, RichEditControl aRichEditControl)
        {
            _popupControlContainer = aPopupControlContainer;
            _richEditControl = aRichEditControl;

            this.listBoxTextBlocks.Dock = DockStyle.Fill;
            this.listBoxTextBlocks.DisplayMember = "Item1";
            this.buttonInsert.Dock = DockStyle.Bottom;
            this.buttonInsert.Text = ProLocalization.resMan.GetString("TextBlockSelector_Insert");
            this.buttonInsert.Click += (s, e) => InsertSelectedTextBlock();
            this.Controls.Add(this.listBoxTextBlocks);
            this.Controls.Add(this.buttonInsert);
        }

        /// <summary>
        /// Reads the names and RTF of all text blocks, ordered by name.
        /// </summary>
        public void LoadTextBlockList()
        {
            List<Tuple<string, string>> fpTextBlocks;
            using (Entities fpContext = CurrentState.GetDefaultEntities(false))
            {
                // Without a configured database the list stays empty.
                if (fpContext == null)
                {
                    return;
                }
                fpTextBlocks = fpContext.TextBlockTemplates
                    .OrderBy(s => s.TextBlockTemplateName)
                    .Select(s => new { s.TextBlockTemplateName, s.ContentRTF })
                    .ToList()
                    .Select(s => Tuple.Create(s.TextBlockTemplateName, s.ContentRTF))
                    .ToList();
            }
            this.listBoxTextBlocks.DataSource = fpTextBlocks;
        }

        private void InsertSelectedTextBlock()
        {
            if (this.listBoxTextBlocks.SelectedItem is Tuple<string, string> fpTextBlock && !String.IsNullOrEmpty(fpTextBlock.Item2))
            {
                _richEditControl.Document.InsertRtfText(_richEditControl.Document.CaretPosition, fpTextBlock.Item2);
                _popupControlContainer.HidePopup();
            }
        }
    }
}
