/*
 * Checks the tool box date helpers, string helpers and INI file access. Each test uses a fresh
 * tool box, and the INI tests use a new temp file that they delete at the end.
 */
using System;
using System.Globalization;
using System.IO;
using PMBB30ToolBox;
using Xunit;

namespace Tests.ToolBox
{
    public class DateAndIniTests
    {
        [Fact]
        public void IsoWeekGivesMondayAndSunday()
        {
            var box = new PMIBB30ToolBox();
            // ISO week 1 of 2021 runs from Monday 4 to Sunday 10 January, and week 53 of 2020
            // starts on 28 December 2020.
            Assert.Equal(new DateTime(2021, 1, 4), box.FirstDateOfWeekISO8601(2021, 1));
            Assert.Equal(new DateTime(2021, 1, 10), box.LastDateOfWeekISO8601(2021, 1));
            Assert.Equal(new DateTime(2020, 12, 28), box.FirstDateOfWeekISO8601(2020, 53));
        }

        [Fact]
        public void DateValueAndFormatReadTheKnownForms()
        {
            var box = new PMIBB30ToolBox();
            Assert.Equal(new DateTime(2026, 12, 14).Ticks, box.DateValue(" 14.12.2026 "));
            // "01/02/2026" is read day first as 1 February, while "12/14/2026" has no month 14 and
            // is read month first; surrounding spaces are trimmed.
            Assert.Equal(new DateTime(2026, 2, 1).Ticks, box.DateValue("01/02/2026"));
            Assert.Equal(new DateTime(2026, 12, 14).Ticks, box.DateValue("12/14/2026"));
            Assert.Equal(new DateTime(2026, 12, 14).Ticks, box.DateValue("2026.12.14"));
            // A bare number counts seconds from 1 January 1970, so 86400 is one day later; an
            // unreadable form gives 0 ticks, and DateFormat gives an empty string.
            Assert.Equal(new DateTime(1970, 1, 2).Ticks, box.DateValue("86400"));
            Assert.Equal(0, box.DateValue("14 Dec"));
            Assert.Equal("14.12.2026", box.DateFormat("2026-12-14", "dd.MM.yyyy"));
            Assert.Equal("2026-12-14", box.DateFormat("2026-12-14", "yyyy-MM-dd"));
            Assert.Equal("", box.DateFormat("someday", "dd.MM.yyyy"));
        }

        [Fact]
        public void StringHelpersPadAndNameTheRegion()
        {
            var box = new PMIBB30ToolBox();
            Assert.Equal("0007", box.StingPadLeft(7, 4, "0"));
            // A number longer than the width comes back whole, not cut to four digits.
            Assert.Equal("12345", box.StingPadLeft(12345, 4, "0"));
            Assert.Equal(RegionInfo.CurrentRegion.Name, box.GetCurrentUICulture());
        }

        [Fact]
        public void IniWriteReadTestReadsTheFileBack()
        {
            var box = new PMIBB30ToolBox();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            Assert.True(box.INIWrite("Main", "Key", "Wert", file));
            // The read test passes on an existing file and leaves no CurrentTime_ entry behind;
            // once the file is deleted, it returns false.
            Assert.True(box.INIWriteReadTest(file));
            Assert.DoesNotContain("CurrentTime_", File.ReadAllText(file));
            File.Delete(file);
            Assert.False(box.INIWriteReadTest(file));
        }

        [Fact]
        public void IniWriteThenReadGivesValue()
        {
            var box = new PMIBB30ToolBox();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            Assert.True(box.INIWrite("Main", "Key", "Wert äöü", file));
            Assert.Equal("Wert äöü", box.INIRead("Main", "Key", "none", file));
            // A missing key and a missing section both give the default.
            Assert.Equal("none", box.INIRead("Main", "Missing", "none", file));
            Assert.Equal("none", box.INIRead("Other", "Key", "none", file));
            File.Delete(file);
        }
    }
}
