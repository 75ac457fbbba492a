/*
 * Table tests for two bool converters: FalseOn1Or4Converter decides by wizard step,
 * IsNullConverter by whether the value is null.
 */
using ObteVan.Converters;
using Xunit;

namespace ObteVan.Tests
{
    public class ConverterTests
    {
        /// <summary>
        /// With no parameter, steps 1 and 4 give false; "ignore1" makes step 1 true, so only step 4
        /// stays false.
        /// </summary>
        [Theory]
        [InlineData(1, null, false)]
        [InlineData(2, null, true)]
        [InlineData(4, null, false)]
        [InlineData(1, "ignore1", true)]
        [InlineData(3, "ignore1", true)]
        [InlineData(4, "ignore1", false)]
        public void FalseOn1Or4HidesTheWizardButtonsOnTheirSteps(int step, string parameter, bool shown)
        {
            Assert.Equal(shown, new FalseOn1Or4Converter().Convert(step, typeof(bool), parameter, null));
        }

        /// <summary>
        /// "invert" negates the null test, so null with invert gives false and a value with invert
        /// gives true.
        /// </summary>
        [Theory]
        [InlineData(null, null, true)]
        [InlineData("photo", null, false)]
        [InlineData(null, "invert", false)]
        [InlineData("photo", "invert", true)]
        public void IsNullTellsNullAndInvertFlipsIt(string value, string parameter, bool expected)
        {
            Assert.Equal(expected, new IsNullConverter().Convert(value, typeof(bool), parameter, null));
        }
    }
}
