/*
 * Checks MetricSystem's number shortening. ConvertCurrencyToMetric writes a credit count with a
 * coloured magnitude suffix wrapped in colour tags, while GetSplitConversion returns the shortened
 * number and its suffix as two separate strings.
 */
using Xunit;

namespace GameTests
{
    /// <summary>Short number text.</summary>
    public class MetricSystemTests
    {
        /// <summary>
        /// Values up to 999 stay as they are. Thousands stay on K even past a million: 2500000
        /// gives "2,500 K", and only 7000000000 switches to "7,000 M" with a different colour tag.
        /// </summary>
        [Theory]
        [InlineData(0, "0")]
        [InlineData(999, "999")]
        [InlineData(45000, "45[ccbbaa] K[-]")]
        [InlineData(2500000, "2,500[ccbbaa] K[-]")]
        [InlineData(7000000000, "7,000[bbbbcc] M[-]")]
        public void ConvertCurrencyToMetric_AddsTheSuffixOfTheMagnitude(long credits, string expected)
        {
            Assert.Equal(expected, MetricSystem.ConvertCurrencyToMetric(credits));
        }

        /// <summary>
        /// This split uses a finer scale than the method above: 1500000 gives "1.5" and "M",
        /// 3000000000 gives "3" and "B", and 500 has an empty suffix.
        /// </summary>
        [Theory]
        [InlineData(500f, "500", "")]
        [InlineData(45000f, "45", "K")]
        [InlineData(1500000f, "1.5", "M")]
        [InlineData(3000000000f, "3", "B")]
        public void GetSplitConversion_SplitsNumberAndSuffix(float number, string text, string suffix)
        {
            Assert.Equal(new[] { text, suffix }, MetricSystem.GetSplitConversion(number));
        }
    }
}
