/*
 * Reads and writes signature files, each made of a timestamp line, a decimal hash line and base64
 * text of a Triple DES encrypted payload with its 8-byte IV in front. The payload is either UTF-8
 * JSON of a SerializedSignature or a legacy array of 6-byte points, and ReadSignature tells them
 * apart by a leading '{'. The stored hash comes from HashString over the JSON text, or for legacy
 * data over the string GenerateLegacyString builds from the points, so writers and readers must
 * hash the same form. Keys are built from strings by CreateKeyFromString.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using Newtonsoft.Json;
using System.IO;
using static System.Globalization.CultureInfo;
using TalveTec;

namespace Obvodex.Epic.Net {
	internal static class SignatureEncoder {
		#region hash/encode methods

		/// <summary>
		/// Creates the hash used by the J2EE library
		/// </summary>
		/// <param name="str">last sent coordinate structure as a string</param>
		/// <returns>the hash as a 32 bit unsigned integer</returns>
		public static uint HashString(string str) {
			uint hashval = 0;
			for (int x = 0; x < str.Length; ++x) {
				// Multiplication wraps modulo 2^32 in the default unchecked context; "AB" gives
				// 65*65599+66 = 4264001.
				hashval = (65599 * hashval) + str[x];
			}
			// Folds the high half into the low half: for 4264001, 4264001>>16 is 65, and XOR with
			// 65 gives 4263936.
			hashval ^= hashval >> 16;
			return hashval;
		}

		/// <summary>
		/// Generates the hash used by the VB 6 library
		/// </summary>
		/// <param name="str">last sent coordinate structure as a string</param>
		/// <returns>the hash as a 32 bit unsigned integer</returns>
		public static uint GenerateVB6Key(string str) {
			// Only the first 255 characters are summed, so "AB" gives 65+66 = 131 and later
			// characters never change the key.
			var end = str.Length >= 255 ? 255 : str.Length;
			uint key = 0;
			for (int i = 0; i < end; ++i) {
				key += str[i];
			}
			return key;
		}

		/// <summary>
		/// Generates a string that represents the last point structure sent by the pad to the host
		/// </summary>
		/// <param name="sig">the signature serialized class</param>
		/// <returns>string representation of last coordinate structure</returns>
		public static string GenerateLegacyString(SerializedSignature sig) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0, j = sig.Points.Count; i < j; ++i) {
				var coord = sig.Points[i];
				var last = (i + 1 == j);
				// A (0,0) point with the pen up adds no numbers but still takes its comma; points
				// (10,20,down),(0,0,up) give "10:20,S".
				if (coord.X != 0 || coord.Y != 0 || coord.PenDown) {
					sb.Append(coord.X); sb.Append(':'); sb.Append(coord.Y);
				}
				// 'S' marks a stroke that ends pen up, and only on the last point.
				if (!coord.PenDown && last) sb.Append('S');
				if (!last) sb.Append(',');
			}
			return sb.ToString();
		}

		public static SerializedSignature ReadSignature(byte[] signature, uint hash, bool checkHash) {
			// A leading '{' byte selects JSON; an empty array goes to the legacy branch and yields
			// a signature with no points.
			if (signature.Length > 0 && signature[0] == '{') {
				string data = Encoding.UTF8.GetString(signature, 0, signature.Length);
				if (checkHash) {
					uint calcHash = HashString(data);
					if (hash != calcHash) throw new IOException("JSON hash mismatch, stored hash=" + hash + ", calculated hash=" + calcHash);
				}
				return JsonToSignature(data);
			} else {
				var retval = new SerializedSignature();
				retval.Type = SerializedSignatureType.Legacy;
				retval.Timestamp = null;
				retval.DisplayText = "";
				// Each point is three little-endian 16-bit fields (X, Y, pen), so X bytes
				// 0x2C,0x01 read as 300; any nonzero pen field counts as pen down.
				for (int i = 0; i < signature.Length; i += 6) {
					var coord = new SerializedCoordinate();
					coord.X = signature[i] + (signature[i + 1] << 8);
					coord.Y = signature[i + 2] + (signature[i + 3] << 8);
					coord.PenDown = (signature[i + 4] + (signature[i + 5] << 8)) > 0;
					retval.Points.Add(coord);
				}
				// The legacy hash is checked against the text rebuilt from the parsed points, not
				// against the raw bytes.
				if (checkHash) {
					var lastCoords = GenerateLegacyString(retval);
					var calcHash = HashString(lastCoords);
					if (hash != calcHash)
						throw new IOException("Legacy hash mismatch, stored hash=" + hash + ", calculated hash=" + calcHash);
				}
				return retval;
			}
		}

		/// <summary>
		/// Expects line one as the timestamp, line two as the decimal hash and all remaining text
		/// as base64; parse and decrypt failures are rethrown as IOException with the cause
		/// attached.
		/// </summary>
		public static SerializedSignature ReadSignatureFile(Stream inStream, string key, bool checkHash) {
			using (var reader = new StreamReader(inStream, Encoding.ASCII)) {
				string timestampLine = reader.ReadLine();
				string hashLine = reader.ReadLine();
				string base64String = reader.ReadToEnd();
				if (timestampLine == null || hashLine == null || base64String == null)
					throw new IOException("Signature file doesn't appear to be in the correct format.");
				uint hash;
				byte[] encoded, signature;
				string timestamp = timestampLine.Trim();
				// InvariantCulture keeps the hash parse independent of the machine's number
				// format.
				try { hash = uint.Parse(hashLine.Trim(), InvariantCulture); }
				catch (FormatException ex) { throw new IOException("Signature file hash wasn't in the expected format.", ex); }
				try { encoded = Convert.FromBase64String(base64String); }
				catch (FormatException ex) { throw new IOException("Problem reading encrypted signature string, format appears to be invalid.", ex); }
				try { signature = Decrypt(key, encoded); }
				catch (CryptographicException ex) { throw new IOException("Problem decrypting encrypted signature, key may be wrong or data is corrupted.", ex); }
				var retval = ReadSignature(signature, hash, checkHash);
				// Legacy data carries no timestamp, so the file's first line fills it; a JSON
				// timestamp that is present is kept.
				if (retval.Timestamp == null) retval.Timestamp = timestamp;
				return retval;
			}
		}

		public static void WriteJsonSignatureFile(SerializedSignature signature, string key, Stream outStream) {
			using (var writer = new StreamWriter(outStream, Encoding.ASCII)) {
				var serialized = SignatureToJson(signature);
				writer.WriteLine(signature.Timestamp);
				// The hash covers the exact JSON text that is encrypted, which ReadSignature
				// recovers by UTF-8 decoding and hashes again.
				writer.WriteLine(HashString(serialized));
				writer.WriteLine(Convert.ToBase64String(Encrypt(key, Encoding.UTF8.GetBytes(serialized))));
				writer.Flush();
			}
		}

		public static void WriteLegacySignatureFile(SerializedSignature signature, string key, Stream outStream) {
			using (var writer = new StreamWriter(outStream, Encoding.ASCII)) {
				writer.WriteLine(signature.Timestamp);
				// The hash is taken over the legacy text, matching the check in ReadSignature; X
				// and Y keep only their low 16 bits when stored, so values outside 0 to 65535 read
				// back changed.
				writer.WriteLine(HashString(GenerateLegacyString(signature)));
				writer.WriteLine(Convert.ToBase64String(Encrypt(key, GenerateLegacyByteArray(signature))));
				writer.Flush();
			}
		}
		#endregion

		#region byte array extensions

		public static byte[] GenerateLegacyByteArray(SerializedSignature sig) {
			// Writes six bytes per point in the layout ReadSignature parses: X low, X high, Y low,
			// Y high, pen flag, then a zero.
			using (var stream = new MemoryStream(sig.Points.Count * 6)) {
				foreach (var coord in sig.Points) {
					stream.WriteByte((byte)(coord.X & 0xff));
					stream.WriteByte((byte)((coord.X >> 8) & 0xff));
					stream.WriteByte((byte)(coord.Y & 0xff));
					stream.WriteByte((byte)((coord.Y >> 8) & 0xff));
					stream.WriteByte((byte)(coord.PenDown ? 1 : 0));
					stream.WriteByte(0);
				}
				return stream.ToArray();
			}
		}
		#endregion

		#region json methods

		/// <summary>
		/// Converts a SerializedSignature instance to a JSON string
		/// </summary>
		/// <param name="sig">signature instance to convert</param>
		/// <returns>JSON representation of the signature</returns>
		public static string SignatureToJson(SerializedSignature sig) {
			return JsonConvert.SerializeObject(sig);
		}

		/// <summary>
		/// Converts a JSON string to a SerializedSignature instance
		/// </summary>
		/// <param name="sig">JSON string to convert</param>
		/// <returns>SerializedSignature instance</returns>
		public static SerializedSignature JsonToSignature(string sig) {
			var retval = JsonConvert.DeserializeObject<SerializedSignature>(sig);
			// Type is set here because the deserialized JSON alone does not decide it.
			retval.Type = SerializedSignatureType.JSON;
			return retval;
		}
		#endregion

		#region cryptography methods
		internal static byte[] Encrypt(string key, byte[] input) {
			return Encrypt(CreateKeyFromString(key), input);
		}

		internal static byte[] Encrypt(byte[] key, byte[] input) {
			// A fresh random IV per call means the same input and key give different output each
			// time.
			var iv = new byte[8];
			using (var rng = RandomNumberGenerator.Create()) {
				rng.GetBytes(iv);
			}
			return Encrypt(key, iv, input);
		}

		internal static byte[] Encrypt(byte[] key, byte[] iv, byte[] input) {
			using (TripleDESCryptoServiceProvider enc = new TripleDESCryptoServiceProvider()) {
				using (var encryptor = enc.CreateWeakEncryptor(key, iv)) {
					enc.Mode = CipherMode.CBC;
					enc.Padding = PaddingMode.PKCS7;
					var block = encryptor.TransformFinalBlock(input, 0, input.Length);
					// The result is the IV followed by the ciphertext; PKCS7 on 8-byte blocks pads
					// 12 input bytes to 16, so 24 bytes come back.
					var retval = new byte[iv.Length + block.Length];
					Array.Copy(iv, retval, iv.Length);
					Array.Copy(block, 0, retval, iv.Length, block.Length);
					return retval;
				}
			}
		}

		internal static byte[] Decrypt(string key, byte[] input) {
			return Decrypt(CreateKeyFromString(key), input);
		}

		internal static byte[] Decrypt(byte[] key, byte[] input) {
			var iv = new byte[8];
			// The first 8 bytes are taken as the IV, matching the layout Encrypt writes; the rest
			// is the ciphertext.
			Array.Copy(input, iv, iv.Length);
			using (TripleDESCryptoServiceProvider dec = new TripleDESCryptoServiceProvider()) {
				using (var decryptor = dec.CreateWeakDecryptor(key, iv)) {
					dec.Mode = CipherMode.CBC;
					dec.Padding = PaddingMode.PKCS7;
					return decryptor.TransformFinalBlock(input, iv.Length, input.Length - iv.Length);
				}
			}
		}

		/// <summary>
		/// Creates a key byte array from a string. Must be lower than 24 characters.
		/// </summary>
		/// <param name="keyStr">the key string</param>
		/// <returns>encryption key</returns>
		internal static byte[] CreateKeyFromString(string keyStr) {
			var retval = new byte[24];
			for (int i = 0; i < 8; ++i) {
				// Characters repeat cyclically and are cut to their low 8 bits; only the first 16
				// characters matter, and an empty string throws DivideByZeroException from the
				// modulo.
				retval[i] = (byte)keyStr[i % keyStr.Length];
				// Bytes 16 to 23 copy bytes 0 to 7, so the first and third 8-byte parts of the
				// 24-byte key are equal.
				retval[i + 16] = retval[i];
			}
			for (int i = 8; i < 16; ++i) {
				retval[i] = (byte)keyStr[i % keyStr.Length];
			}
			return retval;
		}
		#endregion
	}
}
