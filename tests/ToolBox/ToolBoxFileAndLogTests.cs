/*
 * Covers the toolbox's logging set-up, its pattern-continuing directory listing, and its copy,
 * delete, wait and write-check helpers. xUnit builds a new instance for each test, so every test
 * works in its own temporary folder, which Dispose removes. The assembly attribute turns off
 * parallel runs for the whole test assembly, including the other test classes.
 */
using System;
using System.IO;
using System.Linq;
using PMBB30ToolBox;
using Xunit;

// log4net's set-up, VB's Dir() state and the environment are process-wide: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.ToolBox
{
    public class ToolBoxFileAndLogTests : IDisposable
    {
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// The logger may still hold the file open for writing, so the file is opened with
        /// ReadWrite sharing; a reader using the default share mode could be refused.
        /// </summary>
        private static string ReadShared(string file)
        {
            using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void LogLinesGoToTheAssemblyLogInTheFolderGiven()
        {
            var box = new PMIBB30ToolBox();
            box.PMBB30ToolBox_setLogPath(dir, "tester");
            box.Log4NetInfo("hello");
            box.Log4NetError("broken");
            // Expects exactly two lines, each a millisecond timestamp and a bracketed source!LEVEL
            // tag. The file is named PMBB30ToolBox.log regardless of the "tester" argument.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d,\d{3} \[[^!]+!INFO\] hello\r?\n.*\[[^!]+!ERROR\] broken\r?\n$", ReadShared(Path.Combine(dir, "PMBB30ToolBox.log")));
        }

        [Fact]
        public void LaterSetupMovesTheLog()
        {
            string second = Directory.CreateDirectory(Path.Combine(dir, "second")).FullName;
            var box = new PMIBB30ToolBox();
            box.PMBB30ToolBox_setLogPath(dir, "tester");
            box.Log4NetInfo("first");
            // The set-up on a new instance also redirects the first instance's output, because log
            // configuration is process-wide.
            new PMIBB30ToolBox().PMBB30ToolBox_setLogPath(second, "tester");
            box.Log4NetInfo("second");
            Assert.DoesNotContain("second", ReadShared(Path.Combine(dir, "PMBB30ToolBox.log")));
            Assert.EndsWith("INFO] second\n", ReadShared(Path.Combine(second, "PMBB30ToolBox.log")));
        }

        [Fact]
        public void WlanCheckOnLocalPathGivesZero()
        {
            // A local temporary folder is expected to yield 0.
            Assert.Equal(0, new PMIBB30ToolBox().checkWLAN_Interface(dir));
        }

        [Fact]
        public void BetterDirContinuesTheFirstPattern()
        {
            foreach (string name in new[] { "a.txt", "b.txt", "c.log", "d.txt" })
                File.WriteAllText(Path.Combine(dir, name), name);
            var box = new PMIBB30ToolBox();
            var names = new[] { box.betterDIR(Path.Combine(dir, "*.txt")) }.ToList();
            // A call without an argument continues the last pattern and returns "" once it is
            // exhausted; c.log never matches *.txt.
            for (string next = box.betterDIR(); next != ""; next = box.betterDIR())
                names.Add(next);
            // Sorted because the enumeration order is not fixed.
            Assert.Equal(new[] { "a.txt", "b.txt", "d.txt" }, names.OrderBy(n => n));
            // Once exhausted, further calls keep returning "".
            Assert.Equal("", box.betterDIR());
            // A pattern with no matches may yield null or "", so both are accepted.
            Assert.True(string.IsNullOrEmpty(new PMIBB30ToolBox().betterDIR(Path.Combine(dir, "*.none"))));
        }

        [Fact]
        public void FileHelpersCopyDeleteAndWait()
        {
            var box = new PMIBB30ToolBox();
            string source = Path.Combine(dir, "s.txt"), target = Directory.CreateDirectory(Path.Combine(dir, "t")).FullName;
            File.WriteAllText(source, "one");
            // The target is a folder, so the copy keeps the name s.txt. The second copy without
            // overwrite must return false instead of throwing.
            Assert.True(box.FileCopy(source, target, false));
            Assert.False(box.FileCopy(source, target, false));
            File.WriteAllText(source, "two");
            Assert.True(box.FileCopy(source, target, true));
            Assert.Equal("two", File.ReadAllText(Path.Combine(target, "s.txt")));
            // A missing source gives false rather than an exception.
            Assert.False(box.FileCopy(Path.Combine(dir, "missing.txt"), target, true));

            Assert.True(box.WaitForFile(source, 1));
            Assert.False(box.WaitForFile(Path.Combine(dir, "missing.txt"), 1));
            Assert.True(box.WaitForDir(target));
            Assert.False(box.WaitForDir(Path.Combine(dir, "missing"), 1));

            // The read-only flag checks that DeleteFile still removes the file; deleting a file
            // that is already gone also counts as success.
            File.SetAttributes(source, FileAttributes.ReadOnly);
            Assert.True(box.DeleteFile(source));
            Assert.False(File.Exists(source));
            Assert.True(box.DeleteFile(source));
        }

        [Fact]
        public void WriteCheckAndUserTemp()
        {
            var box = new PMIBB30ToolBox();
            Assert.True(box.CheckWriteRithtsforFolder(dir));
            Assert.False(box.CheckWriteRithtsforFolder(Path.Combine(dir, "missing")));
            // With the second argument true, a missing folder raises an IOException-derived error
            // instead of returning false.
            Assert.ThrowsAny<IOException>(() => box.CheckWriteRithtsforFolder(Path.Combine(dir, "missing"), true));
            string sub = "tbc-" + Guid.NewGuid().ToString("N");
            Assert.True(Directory.Exists(box.GetUserSystemTemp(sub)));
            // The helper creates the subfolder under the system temp path. It is removed without
            // recursion, which works only while it stays empty.
            Directory.Delete(Path.Combine(Path.GetTempPath(), sub));
        }
    }
}
