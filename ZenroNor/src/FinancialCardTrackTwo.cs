using System;
using System.Text;
using System.Text.RegularExpressions;
namespace ZenroNor
{
    /// <summary>
    /// An ISO 7813 Track Two financial card.
    /// </summary>
    public class FinancialCardTrackTwo
    {
        private String accountNumber;
        private DateTime expiration;
        private String serviceCode;
        private String discretionaryData;

        /// <summary>
        /// Parses the specified track data into a FinancialCardTrackTwo object.
        /// </summary>
        ///
        /// <param name="trackData">The track to parse.</param>
        ///
        /// <returns>The parsed FinancialCardTrackTwo object or <code>null</code> if the track is not a financial track.</returns>
        public static FinancialCardTrackTwo Parse(String trackData)
        {
            Regex regex = new Regex(".*;([0-9]{1,19})=([0-9]{4})([0-9]{3})([0-9]*)\\?.*");
            Match match = regex.Match(trackData ?? "");
            if (match.Success)
            {
                FinancialCardTrackTwo trackTwo = new FinancialCardTrackTwo();
                trackTwo.accountNumber = match.Groups[1].Value;
                trackTwo.expiration = ParseExpiration(match.Groups[2].Value);
                trackTwo.serviceCode = match.Groups[3].Value;
                trackTwo.discretionaryData = match.Groups[4].Value;
                return trackTwo;
            }

            return null;
        }

        /// <summary>
        /// Reads a YYMM expiry as the last millisecond of that month, as the identification tracks do.
        /// </summary>
        internal static DateTime ParseExpiration(String yymm)
        {
            DateTime month = new DateTime(2000 + Int32.Parse(yymm.Substring(0, 2)), Int32.Parse(yymm.Substring(2)), 1);
            return month.AddMonths(1).AddMilliseconds(-1);
        }

        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Financial Card - Track Two:").Append(lineBreak);
            result.Append("     Account Number: ").Append(accountNumber).Append(lineBreak);
            result.Append("         Expiration: ").Append(expiration).Append(lineBreak);
            result.Append("       Service Code: ").Append(serviceCode).Append(lineBreak);
            result.Append(" Discretionary Data: ").Append(discretionaryData).Append(lineBreak);
            return result.ToString();
        }

        public String GetAccountNumber()
        {
            return accountNumber;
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
