using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace RECOVER.Models
{
    /// <summary> GlobalMethods class </summary>
    public static class GlobalMethods
    {
        #region Methods
        /// <summary> Method for checking if a string is numeric </summary>
        /// <param name="text"> String of the text </param>
        /// <returns> Boolean of the string if true / false a written numeric number </returns>
        public static bool IsTextAllowed(string text)
        {
            // The pattern only rejects characters outside digits, dot and minus, so "1.2.3" or
            // "--5" still pass; null input throws from IsMatch and an empty string returns true.
            Regex regex = new Regex("[^0-9.-]+"); //regex that matches disallowed text
            // The result is true only when no disallowed character is found anywhere in the text.
            return !regex.IsMatch(text);
        }

        /// <summary> Method for Convert String to Double </summary>
        /// <param name="Str"> String of the text </param>
        /// <returns> </returns>
        public static double Str2Doub(string Str)
        {
            // D starts at 0, the value returned whenever parsing fails.
            double D = 0.0;
            // Parse failure is ignored: TryParse sets D to 0, so unparsable text and "0" give the
            // same result. InvariantCulture means a dot is the decimal separator whatever the
            // system locale.
            double.TryParse(Str, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out D);
            return D;
        }
        #endregion
    }
}
