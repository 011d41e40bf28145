/*
 * Checks GlobalMethods' number parsing: IsTextAllowed accepts a signed decimal and rejects text
 * with letters, and Str2Doub reads a point decimal and gives 0 for text that is not a number.
 */
using RECOVER.Models;
using Xunit;

namespace RECOVER.Tests
{
    public class GlobalMethodsTests
    {
        [Fact]
        public void IsTextAllowedAcceptsNumbersAndRejectsLetters()
        {
            Assert.True(GlobalMethods.IsTextAllowed("-12.5"));
            Assert.False(GlobalMethods.IsTextAllowed("12a"));
        }

        [Fact]
        public void Str2DoubReadsInvariantNumbersAndGivesZeroOnBadText()
        {
            Assert.Equal(12.5, GlobalMethods.Str2Doub("12.5"));
            Assert.Equal(0, GlobalMethods.Str2Doub("abc"));
        }
    }
}
