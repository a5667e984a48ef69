/*
 * Combines the three parsed tracks of an identification card into one object. Parse hands the same
 * full swipe text to each track parser, each of which finds its own part by pattern, and it builds
 * a card when at least one track was recognized. Tracks that were not recognized stay null, so
 * every getter may return null.
 */
using System;
using System.Text;
namespace ZenroNor
{

    /// <summary>
    /// Class representing an identification card.
    /// </summary>
    public class IdentificationCard
    {
        /// <summary>
        /// Each track field is null when that track was absent or did not match its pattern.
        /// </summary>
        private IdentificationCardTrackOne trackOne;
        private IdentificationCardTrackTwo trackTwo;
        private IdentificationCardTrackThree trackThree;

        /// <summary>
        /// Stores whatever is passed, nulls included, without checks.
        /// </summary>
        public IdentificationCard(IdentificationCardTrackOne trackOne, IdentificationCardTrackTwo trackTwo, IdentificationCardTrackThree trackThree)
        {
            this.trackOne = trackOne;
            this.trackTwo = trackTwo;
            this.trackThree = trackThree;
        }

        /// <summary>
        /// Default private constructor.
        /// </summary>
        private IdentificationCard() { }

        /// <summary>
        /// Parses the specified card data into an IdentificationCard object.
        /// </summary>
        ///
        /// <param name="cardData">The card data.  Must be all three tracks concatenated.</param>
        ///
        /// <returns>the parsed IdentificationCard object or <code>null</code> if not recognized.</returns>
        public static IdentificationCard Parse(String cardData)
        {
            // The same concatenated string goes to all three parsers; each pattern may find its
            // track anywhere in the string.
            IdentificationCardTrackOne trackOne = IdentificationCardTrackOne.Parse(cardData);
            IdentificationCardTrackTwo trackTwo = IdentificationCardTrackTwo.Parse(cardData);
            IdentificationCardTrackThree trackThree = IdentificationCardTrackThree.Parse(cardData);

            // One recognized track is enough: text with only a valid track two yields a card whose
            // tracks one and three are null.
            if (trackOne != null || trackTwo != null || trackThree != null)
            {
                // The private constructor and private setters are how Parse fills a card; outside
                // code builds one through the public constructor instead.
                IdentificationCard idCard = new IdentificationCard();
                idCard.SetTrackOne(trackOne);
                idCard.SetTrackTwo(trackTwo);
                idCard.SetTrackThree(trackThree);
                return idCard;
            }

            return null;
        }

        /// <summary>
        /// Null tracks are left out entirely instead of being printed as empty sections.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Identification Card").Append(lineBreak);
            if (trackOne != null)
            {
                result.Append(trackOne).Append(lineBreak);
            }
            if (trackTwo != null)
            {
                result.Append(trackTwo).Append(lineBreak);
            }
            if (trackThree != null)
            {
                result.Append(trackThree).Append(lineBreak);
            }
            return result.ToString();
        }

        /// <summary>
        /// Accessor method for card of Track One.
        /// </summary>
        /// <returns>the track one card.</returns>
        public IdentificationCardTrackOne GetTrackOne()
        {
            return trackOne;
        }

        /// <summary>
        /// Accessor method for card of Track Two.
        /// </summary>
        /// <returns>the track two card.</returns>
        public IdentificationCardTrackTwo GetTrackTwo()
        {
            return trackTwo;
        }

        /// <summary>
        /// Accessor method for card of Track Three.
        /// </summary>
        /// <returns>the track three card.</returns>
        public IdentificationCardTrackThree GetTrackThree()
        {
            return trackThree;
        }

        /// <summary>
        /// Mutator method for card of Track One.
        /// </summary>
        private void SetTrackOne(IdentificationCardTrackOne trackOne)
        {
            this.trackOne = trackOne;
        }

        /// <summary>
        /// Mutator method for card of Track Two.
        /// </summary>
        private void SetTrackTwo(IdentificationCardTrackTwo trackTwo)
        {
            this.trackTwo = trackTwo;
        }

        /// <summary>
        /// Mutator method for card of Track Three.
        /// </summary>
        private void SetTrackThree(IdentificationCardTrackThree trackThree)
        {
            this.trackThree = trackThree;
        }
    }
}
