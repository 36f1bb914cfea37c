/*
 * Checks Converter's conversion helpers and the IsEmpty and IsNotEmpty string extensions against
 * fixed inputs, one test per family of helpers, with no shared state between them.
 */
using System.Globalization;
using MelraRa.Utils;
using Xunit;

namespace FENLEVEL.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ToBoolMatchesSubstringsAndTreatsBlankAsFalse()
        {
            // "10" and "yesterday" both give true while "no" gives false, so text does not need to
            // equal a true word exactly to count as true.
            Assert.True(Converter.ToBool("10"));
            Assert.True(Converter.ToBool("yesterday"));
            Assert.True(Converter.ToBool(true));
            Assert.False(Converter.ToBool("no"));
            // Blank text counts as false here, whereas IsNotEmpty below treats a single space as
            // content.
            Assert.False(Converter.ToBool("  "));
            Assert.False(Converter.ToBool(null));
        }

        [Fact]
        public void ToDoubleReadsTheGivenFormatAndGivesZeroForUnparseableText()
        {
            // In American format the comma is the group separator and the dot the decimal point,
            // so "1,234.5" gives 1234.5.
            Assert.Equal(1234.5, Converter.ToDouble("1,234.5", americanFormat: true));
            var german = new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." };
            Assert.Equal(1.5, Converter.ToDouble("1,5", german));
            // americanFormat replaces the given format.
            Assert.Equal(1.5, Converter.ToDouble("1.5", german, true));
            // Unparseable text and null both give 0 rather than an error, so a result of 0 cannot
            // be told apart from a real zero.
            Assert.Equal(0, Converter.ToDouble("abc", german));
            Assert.Equal(0, Converter.ToDouble(null));
        }

        [Fact]
        public void ToStringGivesEmptyForNullAndUsesTheCulture()
        {
            Assert.Equal("", Converter.ToString(null));
            // GermanCulture writes the decimal comma and EnglishCulture writes the dot.
            Assert.Equal("1,5", Converter.ToString(1.5, Converter.GermanCulture));
            Assert.Equal("1.5", Converter.ToString(1.5, Converter.EnglishCulture));
        }

        [Fact]
        public void IsEmptyCountsNullAsEmpty()
        {
            Assert.True(((string)null).IsEmpty());
            Assert.True("".IsEmpty());
            Assert.False("a".IsEmpty());
            Assert.False(((string)null).IsNotEmpty());
            Assert.True(" ".IsNotEmpty());
        }
    }
}
