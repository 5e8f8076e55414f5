using System.Text.RegularExpressions;

namespace Raldalio.WCF.Services
{
    /// <summary>
    /// Text checks and clean-ups the services share.
    /// </summary>
    public static class WCFHelper
    {
        // Letters of an NHI, I and O left out; a letter's value is its place here plus one.
        private const string NhiLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// True when value is a New Zealand National Health Index number: three letters, then
        /// either three digits and a check digit (modulus 11) or two digits, a letter and a check
        /// letter (modulus 23), the check worked from the first six characters weighted 7 to 2.
        /// </summary>
        public static bool Is_NZ_NHI(string value)
        {
            var nhi = (value ?? string.Empty).Trim().ToUpperInvariant();
            var oldFormat = Regex.IsMatch(nhi, "^[A-HJ-NP-Z]{3}[0-9]{4}$");
            if (!oldFormat && !Regex.IsMatch(nhi, "^[A-HJ-NP-Z]{3}[0-9]{2}[A-HJ-NP-Z]{2}$"))
                return false;

            var sum = 0;
            for (var i = 0; i < 6; i++)
            {
                var c = nhi[i];
                sum += (char.IsDigit(c) ? c - '0' : NhiLetters.IndexOf(c) + 1) * (7 - i);
            }

            if (oldFormat)
            {
                var remainder = sum % 11;
                return remainder != 0 && nhi[6] - '0' == (11 - remainder) % 10;
            }
            return nhi[6] == NhiLetters[23 - sum % 23 - 1];
        }

        /// <summary>
        /// The text with every character that is not a letter or a digit taken out.
        /// </summary>
        public static string RemoveSpecialCharacters(string value)
        {
            return value == null ? null : Regex.Replace(value, "[^a-zA-Z0-9]", string.Empty);
        }
    }
}
