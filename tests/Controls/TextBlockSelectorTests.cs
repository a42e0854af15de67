/*
 * Inserts a text block stored in the database through the editor's text block popup. The
 * constructor creates the schema and stores two templates, and Dispose removes the data folder, so
 * each test starts from a database of its own. The test opens the popup from the ribbon, picks a
 * block from the list and confirms it with the button.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Gartetix.GartetixX.Data;
using Gartetix.GartetixX.Tools.Controlls.RichText;
using SQLite.Stubs;
using Xunit;

namespace Controls.Tests
{
    public class TextBlockSelectorTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this folder exists before the
        /// context is opened.
        /// </summary>
        private readonly string _folder = TestDataDirectory.Create("controls-textblocks-");

        public TextBlockSelectorTests()
        {
            using (var context = CurrentState.GetDefaultEntities(false))
            {
                SQLiteSchemaCreator.CreateDatabase(context);
                context.TextBlockTemplates.Add(new TextBlockTemplate { TextBlockTemplateName = "Regards", ContentRTF = @"{\rtf1\ansi Kind regards }", CreationDate = DateTime.Now });
                context.TextBlockTemplates.Add(new TextBlockTemplate { TextBlockTemplateName = "Agenda", ContentRTF = @"{\rtf1\ansi \b Agenda \b0}", CreationDate = DateTime.Now });
                context.SaveChanges();
            }
        }

        public void Dispose()
        {
            TestDataDirectory.Delete(_folder);
        }

        [SQLiteFact]
        public void InsertsATextBlockFromTheDatabaseAtTheCaret()
        {
            using (var f = new EditorOnForm())
            {
                var editor = f.Editor;
                editor.InitializeRichText(@"{\rtf1\ansi Dear Sir\par}");
                editor.SetMacroBarTextBlockVisibilityAndContent();
                Assert.True(editor.BarTextBlocksVisibility);

                f.Item<ToolStripButton>("barButtonItemTextBlocks").PerformClick();
                Assert.True(editor.IsPopupOpen);
                var selector = EditorOnForm.Find<TextBlockSelector>(editor);
                var list = EditorOnForm.Find<ListBox>(selector);
                // The items are tuples of name and RTF, ordered by name: "Agenda" comes before
                // "Regards" although it was stored second.
                Assert.Equal(new[] { "Agenda", "Regards" }, list.Items.Cast<Tuple<string, string>>().Select(t => t.Item1));

                // Position 5 in "Dear Sir" is before "Sir". Index 1 is "Regards", and the first
                // Button in the selector inserts it, giving "Dear Kind regards Sir" and closing
                // the popup.
                editor.Document.CaretPosition = editor.Document.CreateRange(5, 0).Start;
                list.SelectedIndex = 1;
                EditorOnForm.Find<Button>(selector).PerformClick();
                Assert.Equal("Dear Kind regards Sir", editor.Text.TrimEnd());
                Assert.False(editor.IsPopupOpen);
                Assert.True(editor.UnsavedChanges);
            }
        }
    }
}
