/*
 * Recognizes the first track of an identification card stripe and splits it into state, city, name
 * parts and address. Parse builds the object from regex groups and returns null when the pattern
 * does not match; outside code can only read the result, since the setters are private.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
namespace ZenroNor
{

    /// <summary>
    /// An AAMVA II Track one identification card.
    /// </summary>
    public class IdentificationCardTrackOne
    {
        /// <summary>
        /// Each field holds exactly the matched text, untrimmed; name parts missing from the data
        /// stay null.
        /// </summary>
        private String state;
        private String city;
        private String lastName;
        private String firstName;
        private String middleName;
        private String address;

        /// <summary>
        /// Parses the specified track data into an IdentificationCardTrackOne object.
        /// </summary>
        ///
        /// <param name="trackData">the track data string.</param>
        ///
        /// <returns>the parsed IdentificationCardTrackOne object or <code>null</code> if the track data is invalid.</returns>
        public static IdentificationCardTrackOne Parse(String trackData)
        {
            // After a '%', the pattern expects two uppercase letters for the state, 1 to 13 city
            // characters, 1 to 35 name characters that may include '$', then 1 to 29 address
            // characters other than '?' or '^', each optionally separated by '^' and closed by
            // '?'. For "%CAANYTOWN^AAA$BBB$C^1 MAIN ST^?" it yields state CA, city ANYTOWN, name
            // AAA$BBB$C and address 1 MAIN ST. Lowercase letters do not match, so such data
            // returns null.
            Regex regex = new Regex(".*\\%([A-Z]{2})([A-Z\\.\\-\' ]{1,13})\\^?([A-Z\\.\\-\' \\$]{1,35})\\^?([^\\?^\\^]{1,29})\\^?\\?.*");
            Match match = regex.Match(trackData);
            if (match.Success)
            {
                IdentificationCardTrackOne trackOne = new IdentificationCardTrackOne();
                trackOne.SetState(match.Groups[1].Value);
                trackOne.SetCity(match.Groups[2].Value);
                trackOne.SetAddress(match.Groups[4].Value);

                // The name is split on '$' into last, first and middle, in that order: "AAA$BBB"
                // sets last AAA and first BBB, leaving middle null; parts past the third are
                // dropped.
                String[] name = match.Groups[3].Value.Split('$');
                // Split always returns at least one element, so the last name is always set, to
                // the whole name text when it holds no '$'.
                if (name.Length > 0)
                {
                    trackOne.SetLastName(name[0]);
                }
                if (name.Length > 1)
                {
                    trackOne.SetFirstName(name[1]);
                }
                if (name.Length > 2)
                {
                    trackOne.SetMiddleName(name[2]);
                }

                return trackOne;
            }

            return null;
        }

        /// <summary>
        /// Prints the names as first, middle, last, the reverse of their order in the data; null
        /// parts print as empty.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Identification Card - Track One:").Append(lineBreak);
            result.Append("             State: ").Append(state).Append(lineBreak);
            result.Append("              City: ").Append(city).Append(lineBreak);
            result.Append("        First Name: ").Append(firstName).Append(lineBreak);
            result.Append("       Middle Name: ").Append(middleName).Append(lineBreak);
            result.Append("         Last Name: ").Append(lastName).Append(lineBreak);
            result.Append("           Address: ").Append(address).Append(lineBreak);
            return result.ToString();
        }

        /// <summary>
        /// Accessor method for state code.
        /// </summary>
        public String GetState()
        {
            return state;
        }

        /// <summary>
        /// Accessor method for the city.
        /// </summary>
        public String GetCity()
        {
            return city;
        }

        /// <summary>
        /// Accessor method for last name.
        /// </summary>
        public String GetLastName()
        {
            return lastName;
        }

        /// <summary>
        /// Accessor method for middle name.
        /// </summary>
        public String GetMiddleName()
        {
            return middleName;
        }

        /// <summary>
        /// Accessor method for first name.
        /// </summary>
        public String GetFirstName()
        {
            return firstName;
        }

        /// <summary>
        /// Accessor method for address.
        /// </summary>
        public String GetAddress()
        {
            return address;
        }


        private void SetFirstName(String firstName)
        {
            this.firstName = firstName;
        }

        private void SetLastName(String lastName)
        {
            this.lastName = lastName;
        }

        private void SetAddress(String address)
        {
            this.address = address;
        }

        private void SetState(String state)
        {
            this.state = state;
        }

        private void SetCity(String city)
        {
            this.city = city;
        }

        private void SetMiddleName(String middleName)
        {
            this.middleName = middleName;
        }

    }
}
