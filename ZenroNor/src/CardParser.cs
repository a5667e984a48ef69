namespace ZenroNor
{
    /// <summary>
    /// This class provides a generic way to parse cards.
    /// </summary>
    public class CardParser
    {
        /// <summary>
        /// Parses a financial card that uses SS Tracks One and Two.
        /// </summary>
        /// <param name="trackOneValid">is track one valid?</param>
        /// <param name="trackOne">the track one data, pass null if invalid</param>
        /// <param name="trackTwoValid">is track two valid?</param>
        /// <param name="trackTwo">the track two data, pass null if invalid</param>
        /// <returns>a FinancialCard (possibly partial), returns null if no
        ///         tracks could be decoded.</returns>
        public static FinancialCard ParseFinancialCard(bool trackOneValid, string trackOne,
        bool trackTwoValid, string trackTwo)
        {
            // Each track is parsed only when its valid flag is set, so an invalid track's string
            // is never read and may be null.
            FinancialCardTrackOne financialCardTrackOne = null;
            FinancialCardTrackTwo financialCardTrackTwo = null;
            string financialCardAccountNumber = null;
            if (trackOneValid)
            {
                financialCardTrackOne = FinancialCardTrackOne.Parse(trackOne);
                if (financialCardTrackOne != null)
                {
                    // Track one's account number is taken first. Track two's is used only when
                    // track one gave none, so a mismatch between the tracks is not detected.
                    financialCardAccountNumber = financialCardTrackOne.GetAccountNumber();
                }
            }
            if (trackTwoValid)
            {
                financialCardTrackTwo = FinancialCardTrackTwo.Parse(trackTwo);
                // The parsed track two is kept even when its account number is not used.
                if (financialCardTrackTwo != null && financialCardAccountNumber == null)
                {
                    financialCardAccountNumber = financialCardTrackTwo.GetAccountNumber();
                }
            }
            // A card is returned if at least one track parsed. The account number can still be
            // null here and is passed as is to the issuer lookup and the checksum check.
            if (financialCardTrackOne != null || financialCardTrackTwo != null)
            {
                FinancialCardIssuer issuer = FinancialCardIssuer.IdentifyByCardNumber(financialCardAccountNumber);
                bool checkDigitValid = FinancialCard.VerifyCardChecksum(financialCardAccountNumber);
                return new FinancialCard(financialCardTrackOne, financialCardTrackTwo, checkDigitValid, issuer);
            }
            // Null means neither track was flagged valid or neither parsed; it is not an error
            // indication.
            return null;
        }

        /// <summary>
        /// Parses a identification card that uses SS Tracks One, Two, and Three.
        /// </summary>
        /// <param name="trackOneValid">is track one valid?</param>
        /// <param name="trackOne">the track one data, pass null if invalid</param>
        /// <param name="trackTwoValid">is track two valid?</param>
        /// <param name="trackTwo">the track two data, pass null if invalid</param>
        /// <param name="trackThreeValid">is track three valid?</param>
        /// <param name="trackThree">the track three data, pass null if invalid</param>
        /// <returns>an IdentificationCard (possibly partial) or null if
        ///         no tracks could be decoded.</returns>
        public static IdentificationCard ParseIdentificationCard(bool trackOneValid, string trackOne,
        bool trackTwoValid, string trackTwo, bool trackThreeValid, string trackThree)
        {
            IdentificationCardTrackOne identificationCardTrackOne = null;
            IdentificationCardTrackTwo identificationCardTrackTwo = null;
            IdentificationCardTrackThree identificationCardTrackThree = null;

            // The three tracks are parsed on their own, with no cross-check of fields between
            // them.
            if (trackOneValid)
            {
                identificationCardTrackOne = IdentificationCardTrackOne.Parse(trackOne);
            }
            if (trackTwoValid)
            {
                identificationCardTrackTwo = IdentificationCardTrackTwo.Parse(trackTwo);
            }
            if (trackThreeValid)
            {
                identificationCardTrackThree = IdentificationCardTrackThree.Parse(trackThree);
            }
            // One decoded track is enough to build a partial card; missing tracks are passed as
            // null.
            if (identificationCardTrackOne != null || identificationCardTrackTwo != null || identificationCardTrackThree != null)
            {
                return new IdentificationCard(identificationCardTrackOne, identificationCardTrackTwo,
                                              identificationCardTrackThree);
            }
            return null;
        }
    }
}
