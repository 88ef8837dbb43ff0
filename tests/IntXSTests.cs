/*
 * Tests for IntXS, an integer type of any size, through its operators, its implicit conversion
 * from int, and its static routines, which work on signed decimal strings.
 */
using System;
using RENVEVIK;
using Xunit;

namespace RENVEVIK.Tests
{
    public class IntXSTests
    {
        [Fact]
        public void OperatorsAndStaticRoutinesWorkOnDecimalText()
        {
            IntXS a = 58, b = 67;
            Assert.True(a + b == 125);
            Assert.True((IntXS)52 - 17 == 35);
            Assert.True((IntXS)17 - 52 == -35);
            Assert.True((IntXS)12 * 34 == 408);
            Assert.True((IntXS)20 / 3 == 6);
            // ^ is power here, not XOR, so 3 ^ 4 gives 81. The parentheses are needed because ^
            // binds looser than ==.
            Assert.True(((IntXS)3 ^ 4) == 81);
            Assert.True(a < b && b > a && a != b);
            // Comparing with null gives false and does not throw.
            Assert.True(a != null && !(a == null));
            Assert.Equal(-1, a.CompareTo(b));
            Assert.True(((IntXS)(-25)).CompareTo((IntXS)(-31)) > 0);
            // Equals accepts the decimal text of the value.
            Assert.True((a + b).Equals("125"));

            Assert.Equal("-4", IntXS.Add("-7", "3"));
            Assert.Equal("1", IntXS.Subtract("100", "99"));
            // The product of two 30-digit numbers is far past the range of long.
            Assert.Equal("121932631137021795226185032733622923332237463801111263526900",
                IntXS.Multiply("123456789012345678901234567890", "987654321098765432109876543210"));
            Assert.Equal("1024", IntXS.TwoPowX("10"));
            Assert.Equal("1", IntXS.Pow("7", "0"));
        }

        [Fact]
        public void MultiplyTakesSignedFactors()
        {
            Assert.Equal("-12", IntXS.Multiply("-3", "4"));
            Assert.Equal("12", IntXS.Multiply("-3", "-4"));
            Assert.True((IntXS)(-3) * 4 == -12);
            Assert.Equal("-8", IntXS.Pow("-2", "3"));
        }

        [Fact]
        public void AZeroProductIsZero()
        {
            Assert.Equal("0", IntXS.Multiply("10", "0"));
            Assert.Equal("0", IntXS.Multiply("0", "10"));
            Assert.Equal("0", IntXS.Multiply("-10", "0"));
            Assert.True((IntXS)10 * 0 == 0);
        }

        [Fact]
        public void DivisionRoundsDownWhateverTheSigns()
        {
            // Division rounds toward negative infinity: -20 / 3 is about -6.67, which gives -7,
            // where int division would give -6.
            Assert.True((IntXS)(-20) / 3 == -7);
            Assert.True((IntXS)20 / -3 == -7);
            // With both signs negative the quotient, about 6.67, is positive and rounds down to 6.
            Assert.True((IntXS)(-20) / -3 == 6);
        }

        [Fact]
        public void DivisionGivesQuotientsPastIntAndRefusesZero()
        {
            // 4294967296 is 2 to the 32nd, one past the range of uint.
            Assert.True(new IntXS("4294967296") / 1 == new IntXS("4294967296"));
            Assert.Throws<DivideByZeroException>(() => (IntXS)5 / 0);
        }
    }
}
