/*
 * Converts a SerializedSignature to and from JSON text with Json.NET; decoding also tags the
 * result with its source format.
 */
using System;

using ZenroNor;
using Newtonsoft.Json;

namespace TalveTec
{
    enum SerializedSignatureType
    {
        JSON,
        Legacy
    }
    internal class SignatureEncoder
    {

        public static string SignatureToJson(SerializedSignature sig)
        {
            return JsonConvert.SerializeObject(sig);
        }

        public static SerializedSignature JsonToSignature(string sig)
        {
            SerializedSignature s = JsonConvert.DeserializeObject<SerializedSignature>(sig);
            // Set after parsing, so a signature read here reports the JSON type whatever the text
            // held.
            s.Type = SerializedSignatureType.JSON;
            return s;
        }
    }
}
