/*
 * Carries one magnetic card swipe as reported by a reader: a card format code, a status code for
 * each track and the raw text of each track. The parse methods route the tracks to the matching
 * CardParser routine only when the format code fits, passing each track with a flag saying whether
 * its status is valid, and the string methods turn the numeric codes into names for display.
 * Instances cannot change after construction, since there are no setters.
 */
using System;
using System.Text;
namespace ZenroNor
{

    public sealed class MagneticCardSwipe
    {
        //
        // Card Track Data Format Types
        //
        public const int CardFormatFinancial = 1;
        /// <summary>
        /// ParseAsIdentificationCard runs only for this code, and ParseAsFinancialCard only for the
        /// financial code 1.
        /// </summary>
        public const int CardFormatIdentity = 2;
        /// <summary>
        /// GetCardFormatString reports "Unknown" for this value and for every code besides 1 and 2.
        /// </summary>
        public const int CardFormatUnknown = 255;

        //
        // Card Track Data Status
        //
        public const int TrackStatusValid = 0;
        /// <summary>
        /// Any nonzero status, this one included, makes the parse methods pass false as that
        /// track's validity flag.
        /// </summary>
        public const int TrackStatusParityError = 1;
        /// <summary>
        /// GetTrackStatusString names 0, 1, 16 and 17; a code such as 2 comes back as "Unknown".
        /// </summary>
        public const int TrackStatusUnknownFormat = 16;
        public const int TrackStatusCorrupt = 17;

        /// <summary>
        /// Stored as given; nothing limits it to the constants above.
        /// </summary>
        private int cardFormat;
        private int trackOneStatus;
        private int trackTwoStatus;
        private int trackThreeStatus;
        private String trackOne;
        private String trackTwo;
        private String trackThree;

        /// <summary>
        /// Track strings may be null; ToString then prints nothing after their labels.
        /// </summary>
        public MagneticCardSwipe(int cardFormat, int trackOneStatus, int trackTwoStatus,
                              int trackThreeStatus, String trackOne, String trackTwo,
                              String trackThree)
        {
            this.cardFormat = cardFormat;
            this.trackOneStatus = trackOneStatus;
            this.trackTwoStatus = trackTwoStatus;
            this.trackThreeStatus = trackThreeStatus;
            this.trackOne = trackOne;
            this.trackTwo = trackTwo;
            this.trackThree = trackThree;

        }

        /// <summary>
        /// Returns the name of the card track status based on the status code.
        /// </summary>
        ///
        /// <returns>the name of the card track status.</returns>
        public static String GetTrackStatusString(int status)
        {
            // Compares against the constants in turn: 16 gives "Unknown Format", and a code
            // matching none gives "Unknown".
            if (status == TrackStatusValid)
            {
                return "Valid";
            }
            else if (status == TrackStatusParityError)
            {
                return "Parity Error";
            }
            else if (status == TrackStatusUnknownFormat)
            {
                return "Unknown Format";
            }
            else if (status == TrackStatusCorrupt)
            {
                return "Corrupt";
            }
            else
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Attempts to parse this card using a Financial Card format.
        /// </summary>
        ///
        /// <returns>the Financial Card if recognized or <code>null</code> if unknown or invalid card.</returns>
        ///
        /// <exception cref="ST_InvalidResponseException">if the card data is corrupt.</exception>
        public FinancialCard ParseAsFinancialCard()
        {
            // A swipe of any other format returns null without calling the parser.
            if (cardFormat != CardFormatFinancial)
            {
                return null;
            }
            // Only tracks one and two go to the financial parser, each with a flag that is true
            // only when its status is exactly TrackStatusValid; track three is not passed.
            return CardParser.ParseFinancialCard(trackOneStatus == TrackStatusValid, trackOne,
                                                 trackTwoStatus == TrackStatusValid, trackTwo);
        }

        /// <summary>
        /// Attempts to parse this card using an Identification Card format.
        /// </summary>
        ///
        /// <returns>the Identification Card if recognized or <code>null</code> if unknown or invalid card.</returns>
        ///
        /// <exception cref="ST_InvalidResponseException">if the card data is corrupt.</exception>
        public IdentificationCard ParseAsIdentificationCard()
        {
            // Same gate as the financial method, but for the identity code 2.
            if (cardFormat != CardFormatIdentity)
            {
                return null;
            }

            // All three tracks are passed, each with its own validity flag, so a bad status on one
            // track does not stop the others from being handed over.
            return CardParser.ParseIdentificationCard(trackOneStatus == TrackStatusValid, trackOne,
                                                      trackTwoStatus == TrackStatusValid, trackTwo,
                                                      trackThreeStatus == TrackStatusValid, trackThree);
        }

        /// <summary>
        /// Status lines show the names from GetTrackStatusString rather than the raw codes; lines
        /// end with '\n'.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();

            result.Append("Magnetic Card Swipe: \n");
            result.Append("            Card Type: ").Append(GetCardFormatString()).Append("\n");
            result.Append("     Track One Status: ").Append(GetTrackOneStatusString()).Append("\n");
            result.Append("     Track Two Status: ").Append(GetTrackTwoStatusString()).Append("\n");
            result.Append("   Track Three Status: ").Append(GetTrackThreeStatusString()).Append("\n");
            result.Append("            Track One: ").Append(trackOne).Append("\n");
            result.Append("            Track Two: ").Append(trackTwo).Append("\n");
            result.Append("          Track Three: ").Append(trackThree).Append("\n");

            return result.ToString();
        }

        /// <summary>
        /// Returns the name of the card format based on the card type code.
        /// </summary>
        ///
        /// <returns>the name of the card format.</returns>
        public String GetCardFormatString()
        {
            // Only codes 1 and 2 have names; 255 and every other value read "Unknown".
            if (cardFormat == CardFormatFinancial)
            {
                return "Financial";
            }
            else if (cardFormat == CardFormatIdentity)
            {
                return "Identity";
            }
            else
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// The track One status string
        /// </summary>
        public String GetTrackOneStatusString()
        {
            // A thin wrapper over GetTrackStatusString for the stored track one code.
            return GetTrackStatusString(trackOneStatus);
        }

        /// <summary>
        /// The track Two status string
        /// </summary>
        public String GetTrackTwoStatusString()
        {
            return GetTrackStatusString(trackTwoStatus);
        }

        /// <summary>
        ///The track Three status string
        /// </summary>
        public String GetTrackThreeStatusString()
        {
            return GetTrackStatusString(trackThreeStatus);
        }

        /// <summary>
        /// Returns the raw code, which may lie outside the declared constants.
        /// </summary>
        public int GetCardFormat()
        {
            return cardFormat;
        }

        public int GetTrackOneStatus()
        {
            return trackOneStatus;
        }

        public int GetTrackTwoStatus()
        {
            return trackTwoStatus;
        }

        public int GetTrackThreeStatus()
        {
            return trackThreeStatus;
        }

        public String GetTrackOne()
        {
            return trackOne;
        }

        public String GetTrackTwo()
        {
            return trackTwo;
        }

        public String GetTrackThree()
        {
            return trackThree;
        }

    }
}
