/*
 * Drives the rich text editor with its ribbon on a shown form, through its public members, ribbon
 * items found by name or text, and protected handlers called by reflection. EditorOnForm builds
 * the form, sets the language names and a custom dictionary path once per process, and finds
 * nested controls depth first. Each test makes its own instance and disposes it, which disposes
 * the form and the editor in it. The tests cover content in RTF, HTML and plain text, view and
 * ribbon settings, the format painter, spell checking per culture, template insertion and the
 * closing of popup forms when focus leaves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraSpellChecker;
using Gartetix.GartetixX.Controls;
using Gartetix.GartetixX.Localization;
using Xunit;

namespace Controls.Tests
{
    /// <summary>The editor on a shown form, as a host embeds it; the spell checker offers German and English.</summary>
    public sealed class EditorOnForm : IDisposable
    {
        /// <summary>
        /// RTF sizes are half points, so \fs20 is 10 pt and \fs32 is 16 pt. The plain text is
        /// "Plain Styled plain again": "Styled" spans positions 6 to 11, "plain" 13 to 17 and
        /// "again" 19 to 23, the ranges the format painter test selects.
        /// </summary>
        public const string Rtf = @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs20 Plain {\b\fs32 Styled} plain again\par}";

        public readonly Form Form = new Form();
        public readonly RichTextEditorRibbon Editor;

        /// <summary>
        /// A static constructor runs once per test process, before the first instance, so every
        /// test shares these language names and one custom dictionary path.
        /// </summary>
        static EditorOnForm()
        {
            // As SettingsManager.LoadLocalisedLanguageDictionary leaves them for a host whose language.xml offers de and en.
            ProLocalization.LocalizedLanguagesNames = new Dictionary<string, string> { { "de", "Deutsch" }, { "en", "English" } };
            // The GUID-named folder under the temp path keeps test runs from sharing a dictionary
            // file.
            DictionaryManager.CustomDictionaryPath = Path.Combine(Path.GetTempPath(), "controls-tests-" + Guid.NewGuid().ToString("N"), "CustomDictionary.dic");
        }

        /// <summary>
        /// The editor is added before the form is shown, so it gets its window and layout together
        /// with the form.
        /// </summary>
        public EditorOnForm()
        {
            Editor = new RichTextEditorRibbon { Dock = DockStyle.Fill };
            Form.Controls.Add(Editor);
            Form.Show();
        }

        /// <summary>
        /// Both are looked up anew on each read: the first RichEditControl found inside the editor,
        /// and its spell checker cast to the DevExpress SpellChecker, which throws
        /// InvalidCastException if it is of another type.
        /// </summary>
        public RichEditControl RichEdit { get { return Find<RichEditControl>(Editor); } }
        public SpellChecker SpellChecker { get { return (SpellChecker)RichEdit.SpellChecker; } }

        /// <summary>An item of the ribbon, as shown.</summary>
        public T Item<T>(string name) where T : ToolStripItem
        {
            // Searches only the top-level Items of the first ToolStrip inside the editor, matching
            // the name or the shown text. It returns null when none matches, which the tests use
            // to see that an item is not shown.
            return Find<ToolStrip>(Editor).Items.OfType<T>().FirstOrDefault(i => i.Name == name || i.Text == name);
        }

        /// <summary>
        /// Depth-first search in control order: a matching child is returned before its own
        /// children are searched, and parent itself is never tested; null when nothing matches.
        /// </summary>
        public static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>A mouse-up of the left button over the editor.</summary>
        public void MouseUp()
        {
            // Calls the protected OnMouseUp by reflection, so the editor's mouse-up handling runs
            // without a real mouse message: left button, one click, at 0,0, no wheel. Reflection
            // calls the method virtually, so an override in the rich edit control runs.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(RichEdit, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        public void Dispose()
        {
            // Disposing the form disposes the editor in it; the static language names and
            // dictionary path stay for the next test.
            Form.Dispose();
        }
    }

    public class RichTextEditorRibbonTests
    {
        [Fact]
        public void EditsAndExchangesContent()
        {
            using (var f = new EditorOnForm())
            {
                var editor = f.Editor;
                // Counters for the editor's two events; the checks below only need them to be
                // above zero.
                int contentChanges = 0, caretChanges = 0;
                editor.ContentChanged += (s, e) => contentChanges++;
                editor.CarretPositionChanged += (s, e) => caretChanges++;

                // InitializeRichText loads content without counting as an unsaved change.
                editor.InitializeRichText(EditorOnForm.Rtf);
                Assert.False(editor.UnsavedChanges);
                Assert.Equal("Plain Styled plain again", editor.Text.TrimEnd());
                // Turning \fs32\b into \b lets the check pass whether the exporter writes the size
                // word and then the bold word before "Styled", or the bold word alone.
                Assert.Contains(@"\b Styled", editor.RtfText.Replace(@"\fs32\b", @"\b"));
                // Bold comes out of the HTML export as a strong element.
                Assert.Contains("Styled</strong>", editor.HtmlText);

                // a bad RTF is logged and the content stays
                editor.RtfText = "no rtf";
                Assert.Equal("Plain Styled plain again", editor.Text.TrimEnd());

                editor.SetCaretToEndOfPosition();
                // The end of the content is the document length, so the caret stands after the
                // last character.
                Assert.Equal(editor.Document.Length, editor.CarretPosition);
                Assert.True(caretChanges > 0);

                // A fragment inserted at the document start counts as an edit, unlike
                // InitializeRichText: it sets UnsavedChanges, raises ContentChanged, and puts "New
                // " before "Plain".
                editor.Document.InsertRtfText(editor.Document.CreateRange(0, 0).Start, @"{\rtf1\ansi New }");
                Assert.True(editor.UnsavedChanges);
                Assert.True(contentChanges > 0);
                Assert.StartsWith("New Plain", editor.Text);

                editor.HtmlText = "<html><body><p>Eins <b>zwei</b></p><p>drei &amp; Grüße</p></body></html>";
                // Two HTML paragraphs become two lines joined by "\n"; the entity &amp; becomes
                // "&" and the umlaut and ß are kept.
                Assert.Equal("Eins zwei\ndrei & Grüße", editor.Text.TrimEnd());
                Assert.Contains("zwei</strong>", editor.HtmlText);

                // true makes the inner rich edit control read-only.
                editor.ReadOnlyRichEditControl(true);
                Assert.True(f.RichEdit.ReadOnly);
            }
        }

        [Fact]
        public void AppliesPresentationSettings()
        {
            using (var f = new EditorOnForm())
            {
                var editor = f.Editor;
                editor.ZoomingFactor = 1.5f;
                Assert.Equal(1.5f, editor.ZoomingFactor);

                editor.PageWidth = 1800;
                Assert.Equal(1800, editor.PageWidth);
                // Every section is expected to have left and right margins that add up to zero.
                Assert.All(editor.Document.Sections, s => Assert.Equal(0, s.Margins.Left + s.Margins.Right));

                // As asserted, ViewModeIsDraft true selects the Simple view and false the Draft
                // view.
                editor.ViewModeIsDraft = true;
                Assert.Equal(RichEditViewType.Simple, f.RichEdit.ActiveViewType);
                editor.ViewModeIsDraft = false;
                Assert.Equal(RichEditViewType.Draft, f.RichEdit.ActiveViewType);

                Assert.NotNull(f.Item<ToolStripButton>("Format Painter"));
                // Hiding the tool bar takes the button out of the items Item searches; minimizing
                // the ribbon does the same, and isCollapsed reports it.
                editor.ToolBarVisible = false;
                Assert.Null(f.Item<ToolStripButton>("Format Painter"));
                editor.ToolBarVisible = true;
                editor.SetRibbonMinimized(true);
                Assert.True(editor.isCollapsed);
                Assert.Null(f.Item<ToolStripButton>("Format Painter"));
                editor.SetRibbonMinimized(false);

                var font = new Font(FontFamily.GenericSerif, 14);
                // SetFont sets the standard font, the document's default font name and size, and
                // the size box text; called with false as second argument it leaves StandardFont
                // as it was.
                editor.SetFont(font);
                Assert.Equal(font, editor.StandardFont);
                Assert.Equal(font.Name, editor.Document.DefaultCharacterProperties.FontName);
                Assert.Equal(14f, editor.Document.DefaultCharacterProperties.FontSize);
                Assert.Equal("14", f.Item<ToolStripComboBox>("changeFontSizeItem1").Text);
                editor.SetFont(new Font(FontFamily.GenericMonospace, 9), false);
                Assert.Equal(font, editor.StandardFont);

                // DisableLists disables the bulleted list button; clicking the check item turns
                // the property off and enables the button again.
                editor.DisableLists = true;
                Assert.False(f.Item<ToolStripButton>("toggleBulletedListItem1").Enabled);
                f.Item<ToolStripButton>("barCheckItemDeactivateLists").PerformClick();
                Assert.False(editor.DisableLists);
                Assert.True(f.Item<ToolStripButton>("toggleBulletedListItem1").Enabled);

                // The text blocks button is absent until BarTextBlocksVisibility is set.
                Assert.False(editor.BarTextBlocksVisibility);
                Assert.Null(f.Item<ToolStripButton>("barButtonItemTextBlocks"));
                editor.BarTextBlocksVisibility = true;
                Assert.NotNull(f.Item<ToolStripButton>("barButtonItemTextBlocks"));
            }
        }

        [Fact]
        public void FormatPainterAppliesCapturedFormatToNextSelection()
        {
            using (var f = new EditorOnForm())
            {
                var editor = f.Editor;
                var document = editor.Document;
                editor.InitializeRichText(EditorOnForm.Rtf);
                // Selecting "Styled" (start 6, length 6), bold at 16 pt, and clicking the button
                // captures its format.
                document.Selection = document.CreateRange(6, 6);
                f.Item<ToolStripButton>("Format Painter").PerformClick();

                // a mouse-up without a selection leaves the painter armed
                document.CaretPosition = document.CreateRange(2, 0).Start;
                // With only a caret at position 2 there is nothing to format, so the document
                // still has no unsaved change.
                f.MouseUp();
                Assert.False(editor.UnsavedChanges);

                // Range 13,5 is "plain"; the mouse-up over this selection applies the captured
                // format.
                document.Selection = document.CreateRange(13, 5);
                f.MouseUp();
                // BeginUpdateCharacters gives the properties of the range and must be paired with
                // EndUpdateCharacters.
                CharacterProperties painted = document.BeginUpdateCharacters(13, 5);
                document.EndUpdateCharacters(painted);
                Assert.True(painted.Bold);
                // 16 pt comes from \fs32, the half-point size of "Styled".
                Assert.Equal(16f, painted.FontSize);
                Assert.True(editor.UnsavedChanges);
                // Only the format changed; the text is the same.
                Assert.Equal("Plain Styled plain again", editor.Text.TrimEnd());

                // one shot: the next selection keeps its format
                document.Selection = document.CreateRange(19, 5);
                f.MouseUp();
                // Range 19,5 is "again", which is expected to stay unbold.
                CharacterProperties untouched = document.BeginUpdateCharacters(19, 5);
                document.EndUpdateCharacters(untouched);
                Assert.False(untouched.Bold);
            }
        }

        [Fact]
        public void ChecksSpellingInTheChosenLanguage()
        {
            using (var f = new EditorOnForm())
            {
                var editor = f.Editor;
                var spellChecker = f.SpellChecker;
                // The static constructor only set the path; the folder and file are made here,
                // before a culture is chosen, and "Gartetix" is then expected to count as correct.
                Directory.CreateDirectory(Path.GetDirectoryName(DictionaryManager.CustomDictionaryPath));
                File.WriteAllText(DictionaryManager.CustomDictionaryPath, "Gartetix\n");
                // Automatic checking is on by default; turning it off sets the checker to
                // OnDemand.
                Assert.True(editor.AutomaticSpellCheck);
                editor.AutomaticSpellCheck = false;
                Assert.Equal(SpellCheckMode.OnDemand, spellChecker.SpellCheckMode);

                editor.SetNewSpellCheckCulture("de", false);
                Assert.Equal("de", spellChecker.Culture.Name);
                // German accepts "Haus", flags "Hauss", and accepts "Gartetix" from the custom
                // dictionary.
                Assert.False(spellChecker.IsMisspelledWord("Haus", spellChecker.Culture));
                Assert.True(spellChecker.IsMisspelledWord("Hauss", spellChecker.Culture));
                Assert.False(spellChecker.IsMisspelledWord("Gartetix", spellChecker.Culture));

                // a culture without a language entry is ignored; with text present the "only if empty" call keeps the culture
                editor.SetNewSpellCheckCulture("xx", false);
                editor.InitializeRichText(@"{\rtf1\ansi This is a short English sentence about the weather.\par}");
                editor.SetNewSpellCheckCulture("en", true);
                Assert.Equal("de", spellChecker.Culture.Name);

                // IdentifyTextLanguage takes the culture from the text, here English, and the
                // language box shows the name given for "en" in the static constructor.
                editor.IdentifyTextLanguage();
                Assert.Equal("en", spellChecker.Culture.Name);
                Assert.Equal("English", f.Item<ToolStripComboBox>("barEditItemLanguage").Text);

                // the user's pick in the language box
                var languageBox = f.Item<ToolStripComboBox>("barEditItemLanguage");
                // The index is found by the shown name; setting SelectedIndex raises the box's
                // change event, which the editor takes as the user's choice and records in
                // NewCultureForUserSetting.
                languageBox.SelectedIndex = languageBox.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == "Deutsch");
                Assert.Equal("de", editor.NewCultureForUserSetting);
                Assert.Equal("de", spellChecker.Culture.Name);
            }
        }

        [Fact]
        public void InsertsTemplatesAtTheCaret()
        {
            using (var f = new EditorOnForm())
            {
                var editor = f.Editor;
                editor.InitializeRichText(@"{\rtf1\ansi Dear Sir\par}");
                editor.BarTextBlocksVisibility = true;
                var templates = f.Item<ToolStripComboBox>("barEditItemInsertTextBlockTemplates");
                // The template box stays disabled while no templates are given.
                Assert.False(templates.Enabled);

                // Each tuple is a shown name and the RTF it inserts; the box lists the names in
                // the given order.
                editor.ActivateInsertTextBlockFromTemplate_ForReportItem(new List<Tuple<string, string>>
                {
                    Tuple.Create("Greeting", @"{\rtf1\ansi Hello }"),
                    Tuple.Create("Closing", @"{\rtf1\ansi \b Regards \b0}"),
                });
                Assert.True(templates.Enabled);
                Assert.Equal(new[] { "Greeting", "Closing" }, templates.Items.Cast<object>().Select(i => i.ToString()));

                // Position 5 is just before "Sir" in "Dear Sir". Choosing index 1 inserts the
                // "Closing" fragment, whose text is "Regards " with a trailing space, giving "Dear
                // Regards Sir".
                editor.Document.CaretPosition = editor.Document.CreateRange(5, 0).Start;
                templates.SelectedIndex = 1;
                Assert.Equal("Dear Regards Sir", editor.Text.TrimEnd());
                Assert.True(editor.UnsavedChanges);

                // null clears the list and disables the box again.
                editor.ActivateInsertTextBlockFromTemplate_ForReportItem(null);
                Assert.False(templates.Enabled);
                Assert.Empty(templates.Items);
            }
        }

        [Fact]
        public void LeavingTheEditorClosesEveryOpenPopupForm()
        {
            using (var f = new EditorOnForm())
            {
                // Four DevExpress popup form kinds, shown as separate top-level forms rather than
                // as children of the test form.
                var popups = new Form[] { new PopupLookUpEditForm(), new PopupGridLookUpEditForm(), new VistaPopupDateEditForm(), new ComboBoxPopupListBoxForm() };
                foreach (var popup in popups)
                    popup.Show();

                // OnLeave is called by reflection as if focus left the editor; every popup is
                // expected to be disposed while the host form stays open.
                typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(f.Editor, new object[] { EventArgs.Empty });

                Assert.All(popups, p => Assert.True(p.IsDisposed));
                Assert.False(f.Form.IsDisposed);
            }
        }
    }
}
