/*
 * Checks that TypeConvert parses decimal text and hex text with a 0x or 0X prefix into Int32,
 * UInt32 and UInt64. Text that cannot be parsed gives false from the TryParse forms and zero from
 * every form.
 */
using Xunit;
using DataHandling;

namespace DataHandling.Tests
{
    public class TypeConvertTests
    {
        [Fact]
        public void ParsesDecimalAndHexText()
        {
            Assert.True(TypeConvert.Int32TryParse("-12", out int i));
            Assert.Equal(-12, i);
            Assert.True(TypeConvert.UInt32TryParse("0x1F", out uint u));
            Assert.Equal(31u, u);
            Assert.Equal(255, TypeConvert.Int32Parse("0XFF"));
            Assert.Equal(4000000000u, TypeConvert.UInt32Parse("4000000000"));
            // This value needs more than 32 bits, so only the UInt64 form can hold it.
            Assert.Equal(0x1_0000_0000UL, TypeConvert.UInt64Parse("0x100000000"));
        }

        [Fact]
        public void TextThatIsNoNumberGivesFalseAndZero()
        {
            Assert.False(TypeConvert.Int32TryParse("abc", out int i));
            Assert.Equal(0, i);
            Assert.False(TypeConvert.UInt32TryParse("0xZZ", out uint u));
            Assert.Equal(0u, u);
            Assert.Equal(0, TypeConvert.Int32Parse("0xZZ"));
            // A negative number gives zero for UInt32 rather than wrapping around.
            Assert.Equal(0u, TypeConvert.UInt32Parse("-1"));
            Assert.Equal(0UL, TypeConvert.UInt64Parse("x"));
        }
    }
}
