/*
 * A known key gives its stored label, the one-argument tests here fixing "Postleitzahl" for "en",
 * while an unknown key comes back unchanged.
 */
using Gartetix.GartetixX.Translation;
using Xunit;

namespace Tests.Translation
{
    public class AddressbookPropertyNamesTests
    {
        [Fact]
        public void KnownKeyGivesLabelUnknownKeyComesBack()
        {
            Assert.Equal("Postleitzahl", AddressbookPropertyNames.GetStringOrDefault("en", "ZipCode"));
            Assert.Equal("NoSuchKey", AddressbookPropertyNames.GetStringOrDefault("de", "NoSuchKey"));
        }
    }
}
