/*
 * Finds a track-one financial record inside a magnetic-stripe string and splits it into account
 * number, name, expiry, service code and discretionary data. Parse is the only way to fill an
 * instance: it returns null when the pattern does not match, and the getters then return what it
 * stored. The expiry's four digits become a DateTime through
 * FinancialCardTrackTwo.ParseExpiration, so both tracks share that rule.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
namespace ZenroNor
{
    /// <summary>
    /// An ISO 7813 Track One financial card.
    /// </summary>
    public class FinancialCardTrackOne
    {
        private String accountNumber;
        private String name;
        private DateTime expiration;
        private String serviceCode;
        private String discretionaryData;

        /// <summary>
        /// Parses the specified track data into a FinancialCardTrackOne object.
        /// </summary>
        ///
        /// <param name="trackData">the track data string.</param>
        ///
        /// <returns>the parsed FinancialCardTrackOne object or <code>null</code> if the track is not a financial track.</returns>
        public static FinancialCardTrackOne Parse(String trackData)
        {
            // The record may sit anywhere in the string: a B after %, 1 to 19 digits, a name of 2
            // to 26 non-caret characters between carets, four expiry digits, three service-code
            // digits, then everything up to the first ?. For example, "%B4111^DOE/J ^2512101xyz?"
            // gives account 4111, name "DOE/J", expiry digits 2512, service code 101 and data
            // "xyz". Because the leading .* is greedy, when the string holds two such records the
            // last one is taken.
            Regex regex = new Regex(".*%B([0-9]{1,19})\\^([^\\^]{2,26})\\^([0-9]{4})([0-9]{3})([^\\?]*)\\?.*");
            // A null track is matched as an empty string, so it gives null instead of throwing.
            Match match = regex.Match(trackData ?? "");
            if (match.Success)
            {
                FinancialCardTrackOne trackOne = new FinancialCardTrackOne();
                trackOne.accountNumber = match.Groups[1].Value;
                // Only the name is trimmed of padding spaces; the other groups are kept exactly as
                // read.
                trackOne.name = match.Groups[2].Value.Trim();
                trackOne.expiration = FinancialCardTrackTwo.ParseExpiration(match.Groups[3].Value);
                trackOne.serviceCode = match.Groups[4].Value;
                trackOne.discretionaryData = match.Groups[5].Value;
                return trackOne;
            }

            return null;
        }

        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Financial Card - Track One:").Append(lineBreak);
            result.Append("     Account Number: ").Append(accountNumber).Append(lineBreak);
            result.Append("               Name: ").Append(name).Append(lineBreak);
            // The expiry is printed in DateTime's default format for the current culture.
            result.Append("         Expiration: ").Append(expiration).Append(lineBreak);
            result.Append("       Service Code: ").Append(serviceCode).Append(lineBreak);
            result.Append(" Discretionary Data: ").Append(discretionaryData).Append(lineBreak);
            return result.ToString();
        }

        public String GetAccountNumber()
        {
            return accountNumber;
        }

        public String GetName()
        {
            return name;
        }

        public DateTime GetExpiration()
        {
            return expiration;
        }

        public String GetServiceCode()
        {
            return serviceCode;
        }

        public String GetDiscretionaryData()
        {
            return discretionaryData;
        }
    }
}
