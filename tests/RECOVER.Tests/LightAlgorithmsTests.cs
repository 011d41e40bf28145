/*
 * Checks the light mix calculations. Two channels at 100 give their lumens summed and a colour
 * temperature of 2564 K to the nearest unit, and all channels at zero give 0 rather than NaN.
 */
using RECOVER.Models;
using Xunit;

namespace RECOVER.Tests
{
    public class LightAlgorithmsTests
    {
        [Fact]
        public void MixOfTwoWhitesGivesLumenWeightedKelvinAndSummedLumens()
        {
            Assert.Equal(2564.0, LightAlgorithms.ProcToKelvin(100, 100, 0, 0), 0);
            Assert.Equal(1430.51 + 3826.13, LightAlgorithms.ProcToLumens(100, 100, 0, 0), 6);
        }

        [Fact]
        public void AllChannelsAtZeroGiveZeroNotNaN()
        {
            Assert.Equal(0, LightAlgorithms.ProcToKelvin(0, 0, 0, 0));
            Assert.Equal(0, LightAlgorithms.ProcToLumens(0, 0, 0, 0));
        }
    }
}
