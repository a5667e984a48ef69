using System;
namespace ZenroNor
{
    /// <summary>
    /// The issuer of a financial card, known by the prefix and length of its number.
    /// </summary>
    public class FinancialCardIssuer
    {
        /// <summary>
        /// Number prefixes, the lengths a number with that prefix may have, and the issuer.
        /// </summary>
        private static readonly object[][] Prefixes =
        {
            new object[] { new[] { "34", "37" }, new[] { 15 }, FinancialCardIssuerName.AMERICAN_EXPRESS },
            new object[] { new[] { "300", "301", "302", "303", "304", "305", "36", "38" }, new[] { 14 }, FinancialCardIssuerName.DINERS_CLUB },
            new object[] { new[] { "94", "95" }, new[] { 14 }, FinancialCardIssuerName.CARTE_BLANCH },
            new object[] { new[] { "6011", "65" }, new[] { 16 }, FinancialCardIssuerName.DISCOVER },
            new object[] { new[] { "2014", "2149" }, new[] { 15 }, FinancialCardIssuerName.ENROUTE },
            new object[] { new[] { "35" }, new[] { 16 }, FinancialCardIssuerName.JCB },
            new object[] { new[] { "2131", "1800" }, new[] { 15 }, FinancialCardIssuerName.JCB },
            new object[] { new[] { "51", "52", "53", "54", "55" }, new[] { 16 }, FinancialCardIssuerName.MASTER_CARD },
            new object[] { new[] { "4" }, new[] { 13, 16 }, FinancialCardIssuerName.VISA },
        };

        private FinancialCardIssuerName name;

        private FinancialCardIssuer(FinancialCardIssuerName name)
        {
            this.name = name;
        }

        /// <summary>
        /// Names the issuer of a card number.
        /// </summary>
        /// <returns>the issuer; UNKNOWN when no issuer fits, a null number included.</returns>
        public static FinancialCardIssuer IdentifyByCardNumber(String cardNumber)
        {
            if (cardNumber != null)
            {
                foreach (object[] entry in Prefixes)
                {
                    if (Array.Exists((string[])entry[0], p => cardNumber.StartsWith(p, StringComparison.Ordinal))
                        && Array.IndexOf((int[])entry[1], cardNumber.Length) >= 0)
                    {
                        return new FinancialCardIssuer((FinancialCardIssuerName)entry[2]);
                    }
                }
            }
            return new FinancialCardIssuer(FinancialCardIssuerName.UNKNOWN);
        }

        public FinancialCardIssuerName GetName()
        {
            return name;
        }

        public override String ToString()
        {
            return name.ToString();
        }
    }
}
