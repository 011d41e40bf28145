using System;

namespace RECOVER.Models
{
    /// <summary> Algorithms class </summary>
    public static class LightAlgorithms
    {
        #region Static Properties

        /// <summary> Total lumens value </summary>
        public static class TotalLumensValue
        {
            /// <summary> Total lumens value for the color 2200K </summary>
            public static double Color2200K = 1430.51;
            /// <summary> Total lumens value for the color 2700K </summary>
            public static double Color2700K = 3826.13;
            /// <summary> Total lumens value for the color 5700K </summary>
            public static double Color5700K = 9615.44;
            /// <summary> Total lumens value for the color blue </summary>
            public static double ColorBlue = 1903.23;
        }
        /// <summary> Total Kelvin value </summary>
        public static class TotalKelValue
        {
            /// <summary> Total Kelvin value for the color 2200K </summary>
            public static double Color2200K = 2200;
            /// <summary> Total Kelvin value for the color 2700K </summary>
            public static double Color2700K = 2700;
            /// <summary> Total Kelvin value for the color 5700K </summary>
            public static double Color5700K = 5700;
            /// <summary> Total Kelvin value for the color blue </summary>
            public static double ColorBlue = 31000;
        }
        #endregion

        #region Methods
        /// <summary> 
        /// Method for calculate for the kelvin value 
        /// </summary>
        /// <param name="proc2200K"> Percent of the color 2200K </param>
        /// <param name="proc2700K"> Percent of the color 2700K </param>
        /// <param name="proc5700K"> Percent of the color 5700K </param>
        /// <param name="procBlue"> Percent of the color blue </param>
        /// <returns> Calculated Kelvin value </returns>
        public static double ProcToKelvin(double proc2200K, double proc2700K, double proc5700K, double procBlue)
        {
            //Get lumens values
            double proz2200 = TotalLumensValue.Color2200K * proc2200K / 100;
            // Each channel's lumens is its full-output value scaled by percent, e.g. 50 % of 2700K
            // gives 3826.13 * 50 / 100 = 1913.065 lm.
            double proz2700 = TotalLumensValue.Color2700K * proc2700K / 100;
            // The 5700K channel has the largest full-output value, so it dominates both the lumens
            // total and the Kelvin weighting.
            double proz5700 = TotalLumensValue.Color5700K * proc5700K / 100;
            // Blue enters the Kelvin mean at 31000 K, far above the white channels, so a small
            // blue percentage still raises the result noticeably.
            double procBlu = TotalLumensValue.ColorBlue * procBlue / 100;

            //Calculate kelvin value
            double sumOfOther = proz2200 + proz2700 + proz5700 + procBlu;
            // Lumen-weighted sum of the channel Kelvin values; dividing it by the total lumens
            // gives the mixed colour temperature.
            double sumOfColorKel = proz2200 * TotalKelValue.Color2200K + proz2700 * TotalKelValue.Color2700K + proz5700 * TotalKelValue.Color5700K + procBlu * TotalKelValue.ColorBlue;

            //Devide by zero
            double kelWert = sumOfColorKel == 0 ? 0 : sumOfColorKel / sumOfOther;
            // Example: 100 % 2200K and 100 % 2700K give (1430.51*2200 + 3826.13*2700) / 5256.64,
            // about 2564 K. All channels at zero return 0 instead of NaN from 0/0. The result is a
            // mean weighted by lumens, so it always lies between the lowest and highest Kelvin
            // values of the lit channels. Even a small blue share pulls it up sharply, because
            // blue is weighted at 31000.
            return kelWert;
        }
        /// <summary> Method for calculate for the lumens value </summary>
        /// <param name="proc2200K"> Percent of the color 2200K </param>
        /// <param name="proc2700K"> Percent of the color 2700K </param>
        /// <param name="proc5700K"> Percent of the color 5700K </param>
        /// <param name="procBlue"> Percent of the color blue </param>
        /// <returns> Calculated lumens value </returns>
        public static double ProcToLumens(double proc2200K, double proc2700K, double proc5700K, double procBlue)
        {
            //Calculate Lumens Value
            double proz2200 = TotalLumensValue.Color2200K * proc2200K / 100;
            // Same per-channel scaling as in ProcToKelvin; keep the two in step if the lumen
            // values change.
            double proz2700 = TotalLumensValue.Color2700K * proc2700K / 100;
            double proz5700 = TotalLumensValue.Color5700K * proc5700K / 100;
            double procBlu = TotalLumensValue.ColorBlue * procBlue / 100;
            // The total is the brightness of the mix, e.g. 100 % 5700K alone gives 9615.44 lm.
            double sum = proz2200 + proz2700 + proz5700 + procBlu;

            //Devide by zero
            double lumens = sum.Equals(0) ? 0 : sum;
            // Returns the summed lumens unchanged; the zero check never divides and only maps 0 to
            // 0. All channels at 100 % give 1430.51 + 3826.13 + 9615.44 + 1903.23 = 16775.31 lm.
            // Percentages are not clamped, so values above 100 or below 0 scale the result past
            // this range.
            return lumens;
        }
        #endregion
    }
}
