/*
 * Holds seventeen calibration values and moves them in and out of a JSON blob. Values enter
 * through the positional constructor, the copy constructor or the JSON string constructor. The
 * first and last of these both funnel through SetPrivates, while the copy constructor assigns
 * fields directly. Serialization follows the field-serialization attribute, so the blob's keys are
 * the private field names. After construction, setters can change every value except the
 * calibrated flag.
 */
using System;
using System.Linq;
using System.Text;

namespace ZenroNor
{
    /// <summary>
    /// Calibration Data
    /// For constructing a Calibration Matrix
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public sealed class CalibrationData
    {
        /// <summary>
        /// Every field here becomes a JSON key under its own name, because the class serializes
        /// fields rather than properties. Renaming a field changes its key, so blobs written before
        /// the rename no longer fill it. A new field must also be added to SetPrivates, the copy
        /// constructor and ToString, which list the fields by hand.
        /// </summary>
        private short calibrationType;
        /// <summary>
        /// This flag has no setter, so it can change only through a constructor.
        /// </summary>
        private bool isCalibrated;
        private int rotationScale;
        private int localMultiplierScale;
        private int hostMultiplierScale;
        private int rotationSINScaled;
        private int rotationCOSScaled;
        private int localWidthCalibrated;
        private int localHeightCalibrated;
        /// <summary>
        /// The field is an int, but its getter returns long, so arithmetic on the getter's value
        /// runs in 64 bits. For example, 50000 times 50000 gives 2500000000, which overflows int
        /// but fits in long.
        /// </summary>
        private int localXMultiplierScaled;
        private int localXOffset;
        private int localYMultiplierScaled;
        private int localYOffset;
        private int hostXMultiplierScaled;
        private int hostXOffset;
        private int hostYMultiplierScaled;
        private int hostYOffset;

        /// <summary>
        /// The parameters follow the same order as SetPrivates and the field declarations. All but
        /// the first two are int, so two swapped arguments still compile and show up only as wrong
        /// calibration values.
        /// </summary>
        public CalibrationData(short calibrationType, bool isCalibrated, int rotationScale,
        int localMultiplierScale,
        int hostMultiplierScale,
        int rotationSINScaled,
        int rotationCOSScaled,
        int localWidthCalibrated,
        int localHeightCalibrated,
        int localXMultiplierScaled,
        int localXOffset,
        int localYMultiplierScaled,
        int localYOffset,
        int hostXMultiplierScaled,
        int hostXOffset,
        int hostYMultiplierScaled,
        int hostYOffset)
        {
            // Delegating to SetPrivates keeps one assignment list that this constructor shares
            // with the JSON constructor.
            this.SetPrivates(calibrationType, isCalibrated, rotationScale, localMultiplierScale, hostMultiplierScale, rotationSINScaled, rotationCOSScaled, localWidthCalibrated, localHeightCalibrated, localXMultiplierScaled, localXOffset, localYMultiplierScaled, localYOffset, hostXMultiplierScaled, hostXOffset, hostYMultiplierScaled, hostYOffset);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="org">Object copied</param>
        public CalibrationData(CalibrationData org)
        {
            // Copies field by field without going through SetPrivates. Every field is a value
            // type, so the copy shares nothing with org, and a later setter call on either object
            // leaves the other unchanged. A null org throws NullReferenceException on the first
            // read.
            this.calibrationType = org.calibrationType;
            this.isCalibrated = org.isCalibrated;
            this.rotationScale = org.rotationScale;
            this.localMultiplierScale = org.localMultiplierScale;
            this.hostMultiplierScale = org.hostMultiplierScale;
            this.rotationSINScaled = org.rotationSINScaled;
            this.rotationCOSScaled = org.rotationCOSScaled;
            this.localWidthCalibrated = org.localWidthCalibrated;
            this.localHeightCalibrated = org.localHeightCalibrated;
            this.localXMultiplierScaled = org.localXMultiplierScaled;
            this.localXOffset = org.localXOffset;
            this.localYMultiplierScaled = org.localYMultiplierScaled;
            this.localYOffset = org.localYOffset;
            this.hostXMultiplierScaled = org.hostXMultiplierScaled;
            this.hostXOffset = org.hostXOffset;
            this.hostYMultiplierScaled = org.hostYMultiplierScaled;
            this.hostYOffset = org.hostYOffset;
        }

        /// <summary>
        /// Convert from json
        /// </summary>
        /// <param name="json">the json encoded (serialized) object</param>
        public CalibrationData(string json)
        {
            // Json.NET builds a temporary instance from the blob, and its fields are then copied
            // into this one, because a constructor cannot replace itself with another object. A
            // null string makes DeserializeObject throw ArgumentNullException. JSON text that is
            // the literal null returns null, and the next line then throws NullReferenceException.
            // Malformed text throws a Json.NET exception.
            CalibrationData calData = Newtonsoft.Json.JsonConvert.DeserializeObject<CalibrationData>(json);
            // The same positional order as the main constructor applies here, so swapping two
            // arguments would silently exchange those two values on every round trip through JSON.
            this.SetPrivates(calData.calibrationType, calData.isCalibrated, calData.rotationScale, calData.localMultiplierScale, calData.hostMultiplierScale, calData.rotationSINScaled, calData.rotationCOSScaled, calData.localWidthCalibrated, calData.localHeightCalibrated, calData.localXMultiplierScaled, calData.localXOffset, calData.localYMultiplierScaled, calData.localYOffset, calData.hostXMultiplierScaled, calData.hostXOffset, calData.hostYMultiplierScaled, calData.hostYOffset);
        }

        /// <summary>
        /// Serialize to json
        /// @return a json encoded (serialized) string
        /// </summary>
        public string GetJSONCalibrationBlob()
        {
            // The class is marked for field serialization, so the blob holds every private value
            // and the string constructor reads it back.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Values are read through the getters rather than the fields, so for
        /// GetLocalXMultiplierScaled the long is what gets appended. The printed digits are the
        /// same either way. Labels are right-aligned so the colons line up.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CalibrationData:\n");
            sb.Append("           calibrationType: ").Append(this.GetCalibrationType()).Append('\n');
            sb.Append("              isCalibrated: ").Append(this.IsCalibrated()).Append('\n');
            sb.Append("             rotationScale: ").Append(this.GetRotationScale()).Append('\n');
            sb.Append("      localMultiplierScale: ").Append(this.GetLocalMultiplierScale()).Append('\n');
            sb.Append("       hostMultiplierScale: ").Append(this.GetHostMultiplierScale()).Append('\n');
            sb.Append("         rotationSINScaled: ").Append(this.GetRotationSINScaled()).Append('\n');
            sb.Append("         rotationCOSScaled: ").Append(this.GetRotationCOSScaled()).Append('\n');
            sb.Append("      localWidthCalibrated: ").Append(this.GetLocalWidthCalibrated()).Append('\n');
            sb.Append("     localHeightCalibrated: ").Append(this.GetLocalHeightCalibrated()).Append('\n');
            sb.Append("    localXMultiplierScaled: ").Append(this.GetLocalXMultiplierScaled()).Append('\n');
            sb.Append("              localXOffset: ").Append(this.GetLocalXOffset()).Append('\n');
            sb.Append("    localYMultiplierScaled: ").Append(this.GetLocalYMultiplierScaled()).Append('\n');
            sb.Append("              localYOffset: ").Append(this.GetLocalYOffset()).Append('\n');
            sb.Append("     hostXMultiplierScaled: ").Append(this.GetHostXMultiplierScaled()).Append('\n');
            sb.Append("               hostXOffset: ").Append(this.GetHostXOffset()).Append('\n');
            sb.Append("     hostYMultiplierScaled: ").Append(this.GetHostYMultiplierScaled()).Append('\n');
            sb.Append("               hostYOffset: ").Append(this.GetHostYOffset()).Append('\n');
            return sb.ToString();
        }

        public short GetCalibrationType()
        {
            return this.calibrationType;
        }

        public void SetCalibrationType(short calibrationType)
        {
            this.calibrationType = calibrationType;
        }

        /// <summary>
        /// Reflects only the value given at construction, either as an argument or from the JSON
        /// blob.
        /// </summary>
        public bool IsCalibrated()
        {
            return this.isCalibrated;
        }

        /// <summary>
        /// Scale used by calibration math for rotation values. Contact ZenroNor support for
        /// help in utilizing this scale.
        /// </summary>
        /// <returns></returns>
        public int GetRotationScale()
        {
            return this.rotationScale;
        }

        /// <summary>
        /// Setters write straight through with no range checks. Because serialization reads the
        /// fields at call time, a change shows up in the next GetJSONCalibrationBlob result.
        /// </summary>
        public void SetRotationScale(int rotationScale)
        {
            this.rotationScale = rotationScale;
        }

        /// <summary>
        /// Scale used by calibration math for computations on local (client) coordinates. Contact
        /// ZenroNor support for help in utilizing this scale.
        /// </summary>
        /// <returns></returns>
        public int GetLocalMultiplierScale()
        {
            return this.localMultiplierScale;
        }

        public void SetLocalMultiplierScale(int multiplierScale)
        {
            this.localMultiplierScale = multiplierScale;
        }

        /// <summary>
        /// Scale used by calibration math for computations on host coordinates. Contact
        /// ZenroNor support for help in utilizing this scale.
        /// </summary>
        /// <returns></returns>
        public int GetHostMultiplierScale()
        {
            return this.hostMultiplierScale;
        }

        public void SetHostMultiplierScale(int multiplierScale)
        {
            this.hostMultiplierScale = multiplierScale;
        }

        public int GetRotationSINScaled()
        {
            return this.rotationSINScaled;
        }

        public void SetRotationSINScaled(int rotationSINScaled)
        {
            this.rotationSINScaled = rotationSINScaled;
        }

        public int GetRotationCOSScaled()
        {
            return this.rotationCOSScaled;
        }

        public void SetRotationCOSScaled(int rotationCOSScaled)
        {
            this.rotationCOSScaled = rotationCOSScaled;
        }

        /// <summary>
        /// Width of the Local (client) resolution.
        /// </summary>
        /// <returns></returns>
        public int GetLocalWidthCalibrated()
        {
            return this.localWidthCalibrated;
        }

        public void SetLocalWidthCalibrated(int localWidthCalibrated)
        {
            this.localWidthCalibrated = localWidthCalibrated;
        }

        /// <summary>
        /// Height of the Local (client) resolution.
        /// </summary>
        /// <returns></returns>
        public int GetLocalHeightCalibrated()
        {
            return this.localHeightCalibrated;
        }

        public void SetLocalHeightCalibrated(int localHeightCalibrated)
        {
            this.localHeightCalibrated = localHeightCalibrated;
        }

        /// <summary>
        /// X axis calibration for local (client) coordinates.
        ///
        /// Calculate the x axis calibration like this:
        ///
        /// return ((x * localMultiplierScale * LocalXMultiplierScaled) - LocalXOffset) / (localMultiplierScale * localMultiplierScale);
        /// </summary>
        /// <returns></returns>
        public long GetLocalXMultiplierScaled()
        {
            // The int field widens to long implicitly, so no precision is lost. Values stored
            // through the int setter always fit.
            return this.localXMultiplierScaled;
        }

        public void SetLocalXMultiplierScaled(int localXMultiplierScaled)
        {
            this.localXMultiplierScaled = localXMultiplierScaled;
        }

        public int GetLocalXOffset()
        {
            return this.localXOffset;
        }

        public void SetLocalXOffset(int localXOffset)
        {
            this.localXOffset = localXOffset;
        }

        /// <summary>
        /// Y axis calibration for local (client) coordinates.
        ///
        /// Calculate the Y axis calibration like this:
        ///
        /// return ((y * localMultiplierScale * LocalYMultiplierScaled) - LocalYOffset) / (localMultiplierScale * localMultiplierScale);
        /// </summary>
        /// <returns></returns>
        public int GetLocalYMultiplierScaled()
        {
            return this.localYMultiplierScaled;
        }

        public void SetLocalYMultiplierScaled(int localYMultiplierScaled)
        {
            this.localYMultiplierScaled = localYMultiplierScaled;
        }

        public int GetLocalYOffset()
        {
            return this.localYOffset;
        }

        public void SetLocalYOffset(int localYOffset)
        {
            this.localYOffset = localYOffset;
        }

        /// <summary>
        /// X axis calibration for host coordinates.
        ///
        /// Calculate the x axis calibration like this:
        ///
        /// return ((x * localMultiplierScale * hostXMultiplierScaled) - HostXOffset) / (localMultiplierScale * hostMultiplierScale);
        /// </summary>
        /// <returns></returns>
        public int GetHostXMultiplierScaled()
        {
            return this.hostXMultiplierScaled;
        }

        public void SetHostXMultiplierScaled(int hostXMultiplierScaled)
        {
            this.hostXMultiplierScaled = hostXMultiplierScaled;
        }

        public int GetHostXOffset()
        {
            return this.hostXOffset;
        }

        public void SetHostXOffset(int hostXOffset)
        {
            this.hostXOffset = hostXOffset;
        }

        /// <summary>
        /// Y axis calibration for host coordinates.
        ///
        /// Calculate the Y axis calibration like this:
        ///
        /// return ((y * localMultiplierScale * hostYMultiplierScaled) - HostYOffset) / (localMultiplierScale * hostMultiplierScale);
        /// </summary>
        /// <returns></returns>
        public int GetHostYMultiplierScaled()
        {
            return this.hostYMultiplierScaled;
        }

        public void SetHostYMultiplierScaled(int hostYMultiplierScaled)
        {
            this.hostYMultiplierScaled = hostYMultiplierScaled;
        }

        public int GetHostYOffset()
        {
            return this.hostYOffset;
        }

        public void SetHostYOffset(int hostYOffset)
        {
            this.hostYOffset = hostYOffset;
        }

        /// <summary>
        /// Assigns one field per parameter in declaration order. It does no validation, so zero
        /// scales or any sine and cosine values are stored exactly as given. It is called only from
        /// the positional constructor and the JSON constructor.
        /// </summary>
        private void SetPrivates(short calibrationType, bool isCalibrated, int rotationScale, int localMultiplierScale, int hostMultiplierScale, int rotationSINScaled, int rotationCOSScaled, int localWidthCalibrated, int localHeightCalibrated, int localXMultiplierScaled, int localXOffset, int localYMultiplierScaled, int localYOffset, int hostXMultiplierScaled, int hostXOffset, int hostYMultiplierScaled, int hostYOffset)
        {
            this.calibrationType = calibrationType;
            this.isCalibrated = isCalibrated;
            this.rotationScale = rotationScale;
            this.localMultiplierScale = localMultiplierScale;
            this.hostMultiplierScale = hostMultiplierScale;
            this.rotationSINScaled = rotationSINScaled;
            this.rotationCOSScaled = rotationCOSScaled;
            this.localWidthCalibrated = localWidthCalibrated;
            this.localHeightCalibrated = localHeightCalibrated;
            this.localXMultiplierScaled = localXMultiplierScaled;
            this.localXOffset = localXOffset;
            this.localYMultiplierScaled = localYMultiplierScaled;
            this.localYOffset = localYOffset;
            this.hostXMultiplierScaled = hostXMultiplierScaled;
            this.hostXOffset = hostXOffset;
            this.hostYMultiplierScaled = hostYMultiplierScaled;
            this.hostYOffset = hostYOffset;
        }
    }
}
