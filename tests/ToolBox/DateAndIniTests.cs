using System;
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
            Assert.Equal(new DateTime(2021, 1, 4), box.FirstDateOfWeekISO8601(2021, 1));
            Assert.Equal(new DateTime(2021, 1, 10), box.LastDateOfWeekISO8601(2021, 1));
            Assert.Equal(new DateTime(2020, 12, 28), box.FirstDateOfWeekISO8601(2020, 53));
        }

        [Fact]
        public void IniWriteThenReadGivesValue()
        {
            var box = new PMIBB30ToolBox();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ini");
            Assert.True(box.INIWrite("Main", "Key", "Wert äöü", file));
            Assert.Equal("Wert äöü", box.INIRead("Main", "Key", "none", file));
            Assert.Equal("none", box.INIRead("Main", "Missing", "none", file));
            File.Delete(file);
        }
    }
}
