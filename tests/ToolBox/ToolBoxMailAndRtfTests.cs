/*
 * Checks mail creation and RTF rewriting. An environment variable sends mail output to a per-test
 * outbox folder. Each mail becomes a text file holding a State line, headers, one Attachment line
 * per file, a blank line and the body. The RTF tests pin font scaling, umlaut composition and
 * syllable hyphenation.
 */
using System;
using System.IO;
using System.Linq;
using PMBB30ToolBox;
using Xunit;

namespace Tests.ToolBox
{
    public class ToolBoxMailAndRtfTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// The variable is process-wide and is cleared in Dispose, so it depends on the tests
        /// running one after another.
        /// </summary>
        public ToolBoxMailAndRtfTests() => Environment.SetEnvironmentVariable("OUTLOOK_STANDIN_DIR", Path.Combine(dir, "outbox"));

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("OUTLOOK_STANDIN_DIR", null);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The outbox exists only after a mail has been written.
        /// </summary>
        private string[] Mails() => Directory.Exists(Path.Combine(dir, "outbox")) ? Directory.GetFiles(Path.Combine(dir, "outbox")) : new string[0];

        [Fact]
        public void MailIsSavedAsDraftWithAttachments()
        {
            string a = Path.Combine(dir, "a.pdf"), b = Path.Combine(dir, "b.txt");
            File.WriteAllText(a, "a");
            File.WriteAllText(b, "b");
            // Attachments arrive as one semicolon-separated string; a final true saves the mail as
            // a draft.
            Assert.True(new PMIBB30ToolBox().xMail_senden_Outlook("x@example.test", a + ";" + b, "Betreff", "Inhalt äöü", true));
            Assert.Equal($"State: Draft\nTo: x@example.test\nSubject: Betreff\nAttachment: {a}\nAttachment: {b}\n\nInhalt äöü", File.ReadAllText(Assert.Single(Mails())));
        }

        [Fact]
        public void MailIsDisplayedModalByDefaultAndFailsOnMissingAttachment()
        {
            Assert.True(new PMIBB30ToolBox().xMail_senden_Outlook("x@example.test", "", "s", "b"));
            Assert.True(((iInterface)new PMIBB30ToolBox()).xMail_senden_Outlook("y@example.test", null, "s", "b", false, false));
            // Sorted by length because the file order is not fixed: "Displayed modal" is longer,
            // so it comes first.
            Assert.Equal(new[] { "State: Displayed modal", "State: Displayed" }, Array.ConvertAll(Mails(), f => File.ReadAllLines(f)[0]).OrderByDescending(l => l.Length));
            // A missing attachment gives false and writes no file, so the count stays at 2.
            Assert.False(new PMIBB30ToolBox().xMail_senden_Outlook("x@example.test", Path.Combine(dir, "missing.pdf"), "s", "b", true));
            Assert.Equal(2, Mails().Length);
        }

        [Fact]
        public void FontSizesAreScaledAndCombiningUmlautsPrecomposed()
        {
            var box = new PMIBB30ToolBox();
            // Each \fs value is multiplied by the factor: 20 × 1.5 = 30 and 10 × 1.5 = 15.
            Assert.Equal(@"{\rtf1\fs30 a\fs15 b}", box.RTF_FontResizer(@"{\rtf1\fs20 a\fs10 b}", 1.5f));
            // A base letter followed by a combining escape collapses into a single precomposed
            // escape.
            Assert.Equal(@"{\rtf1 Gr\u246?\u220?}", box.RTF_Remove_Special_Char(@"{\rtf1 Gro\u776?U\u776?}"));
        }

        [Fact]
        public void HyphenationMarksSyllablesInTextOnly()
        {
            string rtf = @"{\rtf1\ansi{\fonttbl{\f0 Silbentrennung;}}{\*\generator Silbentrennung;}\f0\fs20 Silbentrennung \b Gr\'fc\'dfe\b0  Haus}";
            // Soft hyphens \- go only into body text. The font table and generator groups hold the
            // same word but stay unchanged, "Haus" stays whole, and escaped characters count as
            // letters.
            Assert.Equal(@"{\rtf1\ansi{\fonttbl{\f0 Silbentrennung;}}{\*\generator Silbentrennung;}\f0\fs20 Sil\-ben\-tren\-nung \b Gr\'fc\-\'dfe\b0  Haus}", new PMIBB30ToolBox().Hypenation_RTF(rtf));
        }
    }
}
