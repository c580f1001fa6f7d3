// DataConverter and DataHelper.
using System.Linq;
using Xunit;

namespace Tests
{
    public class DataTests : EngineTest
    {
        [Fact]
        public void ConversionsFallBackToTheirDefaults()
        {
            Assert.Equal("", DataConverter.ToString(null));
            Assert.Equal("7", DataConverter.ToString(7));
            // A text that is not a number, or null, gives the default passed in, or 0 when none is
            // passed.
            Assert.Equal(new[] { 12, 5, 3 }, new[] { DataConverter.ToInt("12"), DataConverter.ToInt("x", 5), DataConverter.ToInt(null, 3) });
            // 9000000000 lies beyond the int range, so it needs the 64-bit conversion; "1.5" is no
            // whole number, so the default 4 comes back.
            Assert.Equal(new[] { 9000000000L, 4L, 6L }, new[] { DataConverter.ToInt64("9000000000"), DataConverter.ToInt64("1.5", 4), DataConverter.ToInt64(null, 6) });
            Assert.Equal(new[] { 2.5, 1.0, 2.0 }, new[] { DataConverter.ToDouble(2.5), DataConverter.ToDouble("x", 1), DataConverter.ToDouble(null, 2) });
            Assert.Equal(new[] { 1.25f, 1f, 2f }, new[] { DataConverter.ToFloat("1.25"), DataConverter.ToFloat("", 1), DataConverter.ToFloat(null, 2) });
            // "yes" is expected to give false even though true is passed as the default, while
            // null gives the default; so the default applies to null, not to text that does not
            // parse.
            Assert.Equal(new[] { true, true, true, false, true, true },
                new[] { DataConverter.ToBool(true), DataConverter.ToBool("TRUE"), DataConverter.ToBool("1"), DataConverter.ToBool("yes", true), DataConverter.ToBool(1), DataConverter.ToBool(null, true) });
        }

        [Fact]
        public void TimestampRoundTrips()
        {
            string text = DataConverter.TimeStampToString(1500000000);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", text);
            // Going through the text and back must give the same count of seconds, so the
            // formatting keeps whole seconds.
            Assert.Equal(1500000000L, DataConverter.TimeToTimeStamp(DataConverter.StringToDateTime(text)));
        }

        [Fact]
        public void AesRoundTripsAndMd5IsKnown()
        {
            string secret = DataConverter.AesEncrypt("numbers 1 to 10");
            Assert.NotEqual("numbers 1 to 10", secret);
            // 24 is the Base64 length of 16 bytes: the 15-character text fills one 16-byte AES
            // block once padded.
            Assert.Equal(24, secret.Length);
            Assert.Equal("numbers 1 to 10", DataConverter.AesDecrypt(secret));
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", DataConverter.StringToMd5("hello"));
        }

        [Fact]
        public void RandomArrayIsAPermutation()
        {
            int[] a = DataHelper.GetRandomArray(10);
            // Sorted, the array must be exactly 1 to 10, so each number appears once and none is
            // missing.
            Assert.Equal(Enumerable.Range(1, 10), a.OrderBy(i => i));
            Assert.NotEqual(Enumerable.Range(1, 10), a);
        }
    }
}
