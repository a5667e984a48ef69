/*
 * Recognizes the third track of an identification card stripe, a fixed-width record, and slices it
 * into version numbers, postal code, licence fields, a sex code, physical description and
 * discretionary data. Parse does all the work with one regex whose groups have exact widths, trims
 * the space padding from most fields, maps the sex code to IdentificationSex and returns null when
 * the text does not match. Values are stored as text, with no unit or code conversion.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
namespace ZenroNor
{
    /// <summary>
    /// An AAMVA II Track Three identification card.
    /// </summary>
    public class IdentificationCardTrackThree
    {

        /// <summary>
        /// The two version fields are single digits and are stored untrimmed, since they cannot
        /// hold padding.
        /// </summary>
        private String cdsVersion;
        private String jurisdictionVersion;
        private String postalCode;
        private String licenseClass;
        private String restrictions;
        private String endorsements;
        /// <summary>
        /// Set by Parse on every match; an instance made with the implicit default constructor
        /// keeps the enum's default value.
        /// </summary>
        private IdentificationSex sex;
        private String height;
        private String weight;
        private String hairColor;
        private String eyeColor;
        private String discretionaryData;

        /// <summary>
        /// Parses the specified track data into an IdentificationCardTrackThree object
        /// </summary>
        ///
        /// <param name="trackData">The track to parse.</param>
        ///
        /// <returns>The parsed IdentificationCardTrackThree object null if the track data is invalid.</returns>
        public static IdentificationCardTrackThree Parse(String trackData)
        {
            // After '%' come these widths: 1 digit CDS version, 1 digit jurisdiction version, 11
            // postal code, 2 class, 10 restrictions, 4 endorsements, 1 sex code from 1, 2, M or F,
            // 3 height, 3 weight, 3 hair colour, 3 eye colour, then up to 37 characters other than
            // '?' before the closing '?'. Because widths are fixed, one missing pad space shifts
            // every later field. Track one also starts with '%', but the two digits right after it
            // tell this track apart.
            Regex regex = new Regex(".*%([0-9]{1})([0-9]{1})([A-Z 0-9]{11})([A-Z 0-9]{2})([A-Z 0-9]{10})([A-Z 0-9]{4})(1|2|M|F)([0-9 ]{3})([0-9 ]{3})([A-Z ]{3})([A-Z ]{3})([^\\?]{0,37})\\?.*");
            Match match = regex.Match(trackData);
            if (match.Success)
            {
                IdentificationCardTrackThree trackThree = new IdentificationCardTrackThree();
                trackThree.SetCdsVersion(match.Groups[1].Value);
                trackThree.SetJurisdictionVersion(match.Groups[2].Value);
                // Trimming removes the space padding, so a postal code of 5 digits plus 6 spaces
                // is stored as the 5 digits alone.
                trackThree.SetPostalCode(match.Groups[3].Value.Trim());
                trackThree.SetLicenseClass(match.Groups[4].Value.Trim());
                trackThree.SetRestrictions(match.Groups[5].Value.Trim());
                trackThree.SetEndorsements(match.Groups[6].Value.Trim());
                // Height and weight stay as trimmed text with no numeric parsing; a field of three
                // spaces becomes an empty string.
                trackThree.SetHeight(match.Groups[8].Value.Trim());
                trackThree.SetWeight(match.Groups[9].Value.Trim());
                trackThree.SetHairColor(match.Groups[10].Value.Trim());
                trackThree.SetEyeColor(match.Groups[11].Value.Trim());
                // The discretionary part may be empty, since the pattern allows zero characters.
                trackThree.SetDiscretionaryData(match.Groups[12].Value.Trim());

                // Group 7 always holds exactly one character, so index 0 always exists.
                char sexCode = match.Groups[7].Value[0];
                // The regex admits only 1, 2, M and F, so codes 1 and M give MALE and the
                // remaining two, 2 and F, give FEMALE.
                IdentificationSex sex = (sexCode == '1' || sexCode == 'M' ? IdentificationSex.MALE : IdentificationSex.FEMALE);
                trackThree.SetSex(sex);

                return trackThree;
            }

            return null;
        }

        /// <summary>
        /// Prints every field, empty ones included; sex appears as the enum's name.
        /// </summary>
        public override String ToString()
        {
            StringBuilder result = new StringBuilder();
            String lineBreak = System.Environment.NewLine;
            result.Append("Identification Card - Track Three:").Append(lineBreak);
            result.Append("         CDS Version: ").Append(cdsVersion).Append(lineBreak);
            result.Append("Jurisdiction Version: ").Append(jurisdictionVersion).Append(lineBreak);
            result.Append("         Postal Code: ").Append(postalCode).Append(lineBreak);
            result.Append("       License Class: ").Append(licenseClass).Append(lineBreak);
            result.Append("        Restrictions: ").Append(restrictions).Append(lineBreak);
            result.Append("        Endorsements: ").Append(endorsements).Append(lineBreak);
            result.Append("                 Sex: ").Append(sex).Append(lineBreak);
            result.Append("              Height: ").Append(height).Append(lineBreak);
            result.Append("              Weight: ").Append(weight).Append(lineBreak);
            result.Append("          Hair Color: ").Append(hairColor).Append(lineBreak);
            result.Append("           Eye Color: ").Append(eyeColor).Append(lineBreak);
            result.Append("  Discretionary Data: ").Append(discretionaryData).Append(lineBreak);
            return result.ToString();
        }

        /// <summary>
        /// Accessor method for card data standard version number.
        /// </summary>
        public String GetCdsVersion()
        {
            return cdsVersion;
        }

        /// <summary>
        /// Accessor method for jurisdiction version number.
        /// </summary>
        public String GetJurisdictionVersion()
        {
            return jurisdictionVersion;
        }

        /// <summary>
        /// Accessor method for postal code.
        /// </summary>
        public String GetPostalCode()
        {
            return postalCode;
        }

        /// <summary>
        /// Accessor method for license class.
        /// </summary>
        public String GetLicenseClass()
        {
            return licenseClass;
        }

        /// <summary>
        /// Accessor method for restrictions.
        /// </summary>
        public String GetRestrictions()
        {
            return restrictions;
        }

        /// <summary>
        /// Accessor method for endorsements.
        /// </summary>
        public String GetEndorsements()
        {
            return endorsements;
        }

        /// <summary>
        /// Accessor method for sex.
        /// </summary>
        public IdentificationSex GetSex()
        {
            return sex;
        }

        /// <summary>
        /// Accessor method for height.
        /// </summary>
        public String GetHeight()
        {
            return height;
        }

        /// <summary>
        /// Accessor method for weight.
        /// </summary>
        public String GetWeight()
        {
            return weight;
        }

        /// <summary>
        /// Accessor method for hair color.
        /// </summary>
        public String GetHairColor()
        {
            return hairColor;
        }

        /// <summary>
        /// Accessor method for eye color.
        /// </summary>
        public String GetEyeColor()
        {
            return eyeColor;
        }

        /// <summary>
        /// Accessor method for discretionary data.
        /// </summary>
        public String GetDiscretionaryData()
        {
            return discretionaryData;
        }


        private void SetCdsVersion(String cdsVersion)
        {
            this.cdsVersion = cdsVersion;
        }

        private void SetJurisdictionVersion(String jurisdictionVersion)
        {
            this.jurisdictionVersion = jurisdictionVersion;
        }

        private void SetPostalCode(String postalCode)
        {
            this.postalCode = postalCode;
        }

        private void SetLicenseClass(String licenseClass)
        {
            this.licenseClass = licenseClass;
        }

        private void SetRestrictions(String restrictions)
        {
            this.restrictions = restrictions;
        }

        private void SetEndorsements(String endorsements)
        {
            this.endorsements = endorsements;
        }

        private void SetSex(IdentificationSex sex)
        {
            this.sex = sex;
        }

        private void SetHeight(String height)
        {
            this.height = height;
        }

        private void SetWeight(String weight)
        {
            this.weight = weight;
        }

        private void SetHairColor(String hairColor)
        {
            this.hairColor = hairColor;
        }

        private void SetEyeColor(String eyeColor)
        {
            this.eyeColor = eyeColor;
        }

        private void SetDiscretionaryData(String discretionaryData)
        {
            this.discretionaryData = discretionaryData;
        }
    }
}
