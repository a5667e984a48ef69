/*
 * Recognizes the second track of an identification card stripe and decodes issuer number, ID
 * number, expiry and birth date. Parse matches one regex, joins the two ID parts, turns the YYMM
 * expiry into the last moment of that month and the YYYYMMDD birth digits into a date, and returns
 * null when the pattern fails or the expiry month is out of range.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
namespace ZenroNor
{
    /// <summary>
    /// An AAMVA II Track Two identification card.
    /// </summary>
    public class IdentificationCardTrackTwo
    {

        private String issuerNumber;
        private String idNumber;
        private DateTime expiration;
        private DateTime birthDate;

        /// <summary>
        /// Parses the specified track data into an IdentificationCardTrackTwo object.
        /// </summary>
        ///
        /// <param name="trackData">The track to parse.</param>
        ///
        /// <returns>The parsed IdentificationCardTrackTwo object or <code>null</code> if the track data is invalid.</returns>
        public static IdentificationCardTrackTwo Parse(String trackData)
        {
            // After ';' come a six-digit issuer number starting with 6, 1 to 13 ID digits, '=',
            // four expiry digits, eight birth-date digits, up to five more ID digits, an optional
            // '=' and the closing '?'.
            Regex regex = new Regex(".*;(6[0-9]{5})([0-9]{1,13})=([0-9]{4})([0-9]{8})([0-9]{0,5})=?\\?.*");
            Match match = regex.Match(trackData);
            if (match.Success)
            {
                IdentificationCardTrackTwo trackTwo = new IdentificationCardTrackTwo();
                trackTwo.SetIssuerNumber(match.Groups[1].Value);
                // The ID is the digits before the first '=' followed by the overflow digits after
                // the birth date; "1234567" and "89" become "123456789".
                trackTwo.SetIdNumber(match.Groups[2].Value + match.Groups[5].Value);

                // The two-digit year is always read as 20YY, so "99" gives 2099. Int32.Parse gets
                // only digits here, because the regex admitted nothing else.
                int year = 2000 + Int32.Parse(match.Groups[3].Value.Substring(0, 2));
                // The month is the last two expiry digits: "2502" gives year 2000 + 25 and month
                // 2, so the stored expiry is 23:59:59.999 on the final day of that month.
                int month = Int32.Parse(match.Groups[3].Value.Substring(2));
                // A month outside 1 to 12, such as a card's code for no expiry, is no date to decode.
                if (month < 1 || month > 12)
                {
                    return null;
                }
                // Go to first day of next month, then subtract 1 millisecond to get last day
                // of current month at --> 11:59:59 PM
                trackTwo.SetExpiration(new DateTime(year, month, 1, 0, 0, 0, 0).AddMonths(1).AddMilliseconds(-1));

                // The birth digits are split into four year digits, two month digits and the
                // remaining two day digits.
                int birthYear = Int32.Parse(match.Groups[4].Value.Substring(0, 4));
                int birthMonth = Int32.Parse(match.Groups[4].Value.Substring(4, 2));
                int birthDay = Int32.Parse(match.Groups[4].Value.Substring(6));
                // These parts are not range-checked, so a birth month of 13 or a day of 32 makes
                // the DateTime constructor throw ArgumentOutOfRangeException instead of Parse
                // returning null.
                trackTwo.SetBirthDate(new DateTime(birthYear, birthMonth, birthDay));

                return trackTwo;
            }

            return null;
        }

        // Return a canonical string for this object.
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Identification Card - Track Two:").Append(lineBreak);
            result.Append("     Issuer Number: ").Append(issuerNumber).Append(lineBreak);
            result.Append("         ID Number: ").Append(idNumber).Append(lineBreak);
            // DateTime values are printed in the current culture's default format.
            result.Append("        Expiration: ").Append(expiration).Append(lineBreak);
            result.Append("        Birth Date: ").Append(birthDate).Append(lineBreak);
            return result.ToString();
        }

        /// <summary>
        /// Accessor method for Issuer Number.
        /// </summary>
        public String GetIssuerNumber()
        {
            return issuerNumber;
        }

        /// <summary>
        /// Accessor method for ID Number.
        /// </summary>
        public String GetIdNumber()
        {
            return idNumber;
        }

        /// <summary>
        /// Accessor method for expiration date.
        /// </summary>
        public DateTime GetExpiration()
        {
            return expiration;
        }

        /// <summary>
        /// Accessor method for birth date.
        /// </summary>
        public DateTime GetBirthDate()
        {
            return birthDate;
        }

        private void SetIssuerNumber(String issuerNumber)
        {
            this.issuerNumber = issuerNumber;
        }

        private void SetIdNumber(String idNumber)
        {
            this.idNumber = idNumber;
        }

        private void SetExpiration(DateTime expiration)
        {
            this.expiration = expiration;
        }

        private void SetBirthDate(DateTime birthDate)
        {
            this.birthDate = birthDate;
        }
    }
}
