using System;
using System.Data.SQLite;
using System.IO;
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
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "controls-textblocks-" + Guid.NewGuid().ToString("N"));

        public TextBlockSelectorTests()
        {
            Directory.CreateDirectory(_folder);
            AppDomain.CurrentDomain.SetData("DataDirectory", _folder);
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
            SQLiteConnection.ClearAllPools();
            Directory.Delete(_folder, true);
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
                Assert.Equal(new[] { "Agenda", "Regards" }, list.Items.Cast<Tuple<string, string>>().Select(t => t.Item1));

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
