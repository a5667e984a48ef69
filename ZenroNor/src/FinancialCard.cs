using System;
using System.Text;
namespace ZenroNor
{
    /// <summary>
    /// Class representing a financial (payment) card.
    /// </summary>
    public class FinancialCard
    {
        private FinancialCardTrackOne trackOne;
        private FinancialCardTrackTwo trackTwo;
        private bool checkDigitValid;
        private FinancialCardIssuer issuer;

        public FinancialCard(FinancialCardTrackOne trackOne, FinancialCardTrackTwo trackTwo, bool checkDigitValid, FinancialCardIssuer issuer)
        {
            this.trackOne = trackOne;
            this.trackTwo = trackTwo;
            this.checkDigitValid = checkDigitValid;
            this.issuer = issuer;
        }

        /// <summary>
        /// Checks the card number's last digit by the Luhn rule: from the right, every second digit
        /// is doubled (less 9 when over 9) and the sum of all digits must end in 0.
        /// </summary>
        /// <returns>true when the check digit fits; false for null, empty or non-digit input.</returns>
        public static bool VerifyCardChecksum(String accountNumber)
        {
            if (accountNumber == null || accountNumber.Length == 0)
            {
                return false;
            }
            int sum = 0;
            for (int i = 0; i < accountNumber.Length; i++)
            {
                char c = accountNumber[accountNumber.Length - 1 - i];
                if (c < '0' || c > '9')
                {
                    return false;
                }
                int digit = (c - '0') * (i % 2 == 1 ? 2 : 1);
                sum += digit > 9 ? digit - 9 : digit;
            }
            return sum % 10 == 0;
        }

        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Financial Card").Append(lineBreak);
            result.Append("   Issuer: ").Append(issuer).Append(lineBreak);
            result.Append("   Check Digit Valid: ").Append(checkDigitValid).Append(lineBreak);
            if (trackOne != null)
            {
                result.Append(trackOne).Append(lineBreak);
            }
            if (trackTwo != null)
            {
                result.Append(trackTwo).Append(lineBreak);
            }
            return result.ToString();
        }

        public FinancialCardTrackOne GetTrackOne()
        {
            return trackOne;
        }

        public FinancialCardTrackTwo GetTrackTwo()
        {
            return trackTwo;
        }

        public bool IsCheckDigitValid()
        {
            return checkDigitValid;
        }

        public FinancialCardIssuer GetIssuer()
        {
            return issuer;
        }
    }
}
