/*
 * Turns a gzip-compressed, signed firmware package read from a stream into an ordered list of
 * FirmwarePage records plus the set of devices it supports. ReadStream does all the work in one
 * pass: it reads every byte, decompresses, splits the text at the signature markers, checks an RSA
 * signature over the bytes before the marker, then deserializes that same text as JSON and keeps
 * only page records of the expected shape. It must run before NextPage, GetPageCount or
 * GetRestrictions, which only read the pages list and supportedDevices that it fills. pos is a
 * cursor shared by successive NextPage calls and is never reset, and pages is never cleared, so a
 * second ReadStream appends to what is already there.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace ZenroNor {
    /// <summary>
    /// A package containing zero or more FirmwarePage objects.
    /// </summary>
    public class FWFirmwarePackage : IFirmwarePackage {

        /// <summary>
        /// Current position in the list of firmware pages.
        /// </summary>
        private int pos;

        /// <summary>
        /// Complete collection of supported devices.
        /// </summary>
        private FWFirmwareDevice[] supportedDevices;

        /// <summary>
        /// Collection of pages in this firmware package.
        /// </summary>
        private System.Collections.Generic.List<FirmwarePage> pages =
            new System.Collections.Generic.List<FirmwarePage>();

        /// <summary>
        /// Read a Stream and parse all of its contents.
        /// </summary>
        /// <param name="inStream">a Stream containing a firmware package file.</param>
        public void ReadStream(Stream inStream) {
            // Basically, we copy the whole stream, read it into a byte array as one
            // unit, then we can decompress it, verify the signature, then parse the
            // file format to get out our firmware pages. :)

            // Read whole stream into a byte array, make sure we got everything.
            Byte[] compressedRawData;
            // Reading Length needs a stream that supports seeking, and the value is cast to int,
            // so the whole package is expected to fit in one array.
            int inStreamLength = (int)inStream.Length;
            // Disposing the BinaryReader also closes inStream, so the caller's stream cannot be
            // used after this method.
            using (BinaryReader br = new BinaryReader(inStream)) {
                compressedRawData = br.ReadBytes(inStreamLength);
            }
            // ReadBytes returns fewer bytes than asked when the stream ends early; this check
            // turns such a short read into an STException that carries both counts.
            if (compressedRawData.Length != inStreamLength) {
                StringBuilder msg = new StringBuilder();
                msg.Append("Problem reading firmware stream. Did not receive all data. ");
                msg.Append("Expected: ").Append(inStreamLength).Append(" bytes. ");
                msg.Append("Received: ").Append(compressedRawData.Length).Append(" bytes.");
                throw new STException(msg.ToString());
            }

            // Decompress the data.
            Byte[] rawData;
            // The decompressed size is not known up front, so the output goes into a growable
            // MemoryStream and is taken out as one array afterwards.
            using (Stream compStream = new GZipStream(new MemoryStream(compressedRawData),
                                                      CompressionMode.Decompress)) {
                using (MemoryStream rawDataStream = new MemoryStream()) {
                    int count;
                    byte[] buffer = new byte[1024];
                    // Read returns 0 only at the end of the decompressed data; each pass writes
                    // just the count bytes it actually filled, which can be fewer than 1024.
                    while ((count = compStream.Read(buffer, 0, 1024)) > 0) {
                        rawDataStream.Write(buffer, 0, count);
                    }
                    rawData = rawDataStream.ToArray();
                }
            }

            // Now we have the whole firmware file in a byte array...
            // ...so convert to a string and try to find the signature.
            String rawString = Encoding.UTF8.GetString(rawData);

            // Both markers are searched from the start of the text, so only the first occurrence
            // of each counts.
            int sigBegin = rawString.IndexOf("-----BEGIN SIGNATURE-----",
                                             StringComparison.InvariantCulture);
            int sigEnd = rawString.IndexOf("-----END SIGNATURE-----",
                                           StringComparison.InvariantCulture);
            // A missing marker stops the load before any signature work or parsing.
            if (sigBegin < 0 || sigEnd < 0) {
                throw new STException("Missing firmware signature.");
            }

            // Pull out the firmware data and the signature.
            String fwData = rawString.Substring(0, sigBegin);
            // Worked example: with sigBegin 100 and sigEnd 500, the signature starts at 126 and
            // has length 373, covering indexes 126 to 498, so index 499, the single line-break
            // character before the END marker, is left out.
            String sig = rawString.Substring(sigBegin + 26, // 26 = length of begin signature string plus line break.
                                            (sigEnd-sigBegin-27)); // 27 = 26 + line break before end signature.

            // Get the code signing certificate to verify.
            String CODE_SIGNING_CERT = "MIIF6jCCA9ICCQDJE2JpJ0uZJDANBgkqhkiG9w0BAQUFADCBtjELMAkGA1UEBhMCVVMxDTALBgNVBAgMBE9oaW8xETAPBgNVBAcMCENvbHVtYnVzMR0wGwYDVQQKDBRTY3JpcHRlbCBDb3Jwb3JhdGlvbjEUMBIGA1UECwwLRW5naW5lZXJpbmcxHTAbBgNVBAMMFEZpcm13YXJlIFNpZ25pbmcgS2V5MTEwLwYJKoZIhvcNAQkBFiJFbmdpbmVlcmluZ0RlcGFydG1lbnRAc2NyaXB0ZWwuY29tMB4XDTEzMDYyMDE3NDMxOFoXDTEzMDcyMDE3NDMxOFowgbYxCzAJBgNVBAYTAlVTMQ0wCwYDVQQIDARPaGlvMREwDwYDVQQHDAhDb2x1bWJ1czEdMBsGA1UECgwUU2NyaXB0ZWwgQ29ycG9yYXRpb24xFDASBgNVBAsMC0VuZ2luZWVyaW5nMR0wGwYDVQQDDBRGaXJtd2FyZSBTaWduaW5nIEtleTExMC8GCSqGSIb3DQEJARYiRW5naW5lZXJpbmdEZXBhcnRtZW50QHNjcmlwdGVsLmNvbTCCAiIwDQYJKoZIhvcNAQEBBQADggIPADCCAgoCggIBAMG4RckojUwbf4vF/Hay+vnAo0CTdso2KAxY7AacN2dGCjIzJrh8KjgPylXnmUxNT8RiVy7sISX/TYatLbVY0euVFisow6IFW14poHbRMk+ORCXK7tYACZAiUQovMgeRtYVCRZ04MiOjUVBIr73wKKNap3st4AglW/v2s8KB64L4ZVVFK8d5ZQtSjNTTDo+0m3FWDlcWdKh7K2F8CRlkWgCf/qjs9z+B8eoZBQxrqOMVruA67KInfc2j8YIlCUyDl3PajFfqa9RWCemBcYjo1zzMcvWyxivoZX424Glznb5qsyNo36GcWqiEi0+kWSOHC/1wXBObL2GTXvGTy3eaWhi1ez3RS2xrtpFIPW2aJvVkYdR4WsQ4n5RrhwSmaZ8om1wGUee6RHwHW9E9t5d3xZ/mJP2+51YmTyu+NDjdZaJeJ9AvtC9tv6Mxmy22uoIxDzs6Nk9NykOROY+Mv29nmiN3MhttFBqdYA5gXGPQt5dbIzqVVfammoN1rUc5JzLuY5wOtTqbfclA+gKIpI+L4jtc6fz5wV+BAqncnnYw3n/liEwaFi1Rk7vRIy9iCKKk4bIrP4ByaMpvw/eTHpTt/NhL/5mknEmpOjAuMwvRaQ2pnhT/P7lLRFYqYbm0cfGXX8bzRTRZRh+vEygOoDIJ96EX230IIOSM3B01xq274sItAgMBAAEwDQYJKoZIhvcNAQEFBQADggIBAF7Yc6+pnbaS1K/BwI+rZRxWXYVfwPOR0Jr1y60PuarcLCHhxRiT++BDRN9QHiDaeQWSpLchyS4j77fbyrRxNySfxkKvz5IkYGlrdT2tmhZiDHjaz2u43QBVhBDxruIxvmgiKh6xgzIxT+Gmc1C/Mn0CHqoVDW4SKjTb2BXhWIYkQmjvO1V5hkLjFBcKcWEKpC6952Qu49F1DN6ggvZ1zNsqEySLUTH8Qkq2tjHTKkuqfDEn7XExBRe567uLA96JKo86xIVLy7QqZ6A5CABeYivhcVjDj8cokLVhhtmOH+7XLfd6O+qiSmiRnjV88QctghN/5wFEo9DObuushG+13czTtahnYxaQ5OeNxl8Ky9RTUgThFxZ5J1FoEOV9QbBLtJY4ujFlmoAbYDaWx4/GNrmlfQz0mFzHLeDLkPPBWUzTANwlM4QqSBtN4y5SpflQxz1O0gxxxK5+exjQaBubX3y4CisFkV5vfjszGG6DwAOUP7v1dDYlO5CZpjGhiQOSvqijQj9+n+FRz/uu7JehBSjJlkMHnrqrtVHi7ULb/bMigaoUQu7yxIkVIcTWCPafuvEfA7OkB37968N+B51uJOVdjVhj8AR1h5xNql1bFNQeZ8GDHCdwHiubpB8N85X0xO7GEWL7lIUmQyLgFKOp6CdbCD0A8qIq74LSRS3b9BXc";

            // Only the public key of this embedded certificate is used, to check the package
            // signature below.
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(CODE_SIGNING_CERT));
            // The as-cast yields null rather than throwing when the key is not an
            // RSACryptoServiceProvider, and that case ends in the else branch.
            RSACryptoServiceProvider rsa = cert.PublicKey.Key as RSACryptoServiceProvider;
            if (rsa != null) {
                // Verify signature on firmware data...
                Byte[] firmwareDataHash;
                // The signed data is taken from the decompressed bytes, not re-encoded from the
                // string: the UTF-8 byte count of the text before the marker gives how many
                // leading bytes of rawData to hash. For example, 1000 ASCII characters before the
                // marker means bytes 0 to 999 are hashed.
                Byte[] firmwareDataBytes = new byte[Encoding.UTF8.GetByteCount(fwData)];
                Array.Copy(rawData, firmwareDataBytes, firmwareDataBytes.Length);
                // The digest here must use the same algorithm that is named to the deformatter
                // below, or verification fails.
                firmwareDataHash = MD5.Create().ComputeHash(firmwareDataBytes, 0, firmwareDataBytes.Length);

                // The deformatter checks a PKCS#1 signature over the MD5 digest against this
                // certificate's public key.
                RSAPKCS1SignatureDeformatter deformatter = new RSAPKCS1SignatureDeformatter(rsa);
                deformatter.SetHashAlgorithm("MD5");
                // The text between the markers is base64; a false result stops the load before any
                // JSON is read, so no page is added from data that fails the check.
                if (!deformatter.VerifySignature(firmwareDataHash, Convert.FromBase64String(sig))) {
                    throw new STException("Signature did not verify on firmware package. Corruption or modification has occurred.");
                }
            } else {
                // Reached when the certificate's key cannot be used as an
                // RSACryptoServiceProvider; no pages are loaded.
                throw new STException("Public key cast error");
            }

            // Okay, so at this point we know the whole thing is good...
            // ...now we can finally parse some JSON data format. Thank God.

            // Now we can get all our various objects...
            FWFirmwarePackageFormat pkgFormat = JsonConvert.DeserializeObject<FWFirmwarePackageFormat>(fwData);

            // Firmware restrictions...
            supportedDevices = pkgFormat.Devices;

            // Get out all of our firmware pages...
            foreach (Byte[] firmwarePageByteArray in pkgFormat.Firmware) {
                // Only records of exactly 134 bytes whose first byte is 0x19 become pages: 1 type
                // byte, 4 address bytes, 128 data bytes and 1 checksum byte. Any other record is
                // skipped without an error.
                if (firmwarePageByteArray.Length == 134 && firmwarePageByteArray[0] == 0x19)
                {
                    // The address is little-endian in bytes 1 to 4: bytes 00 10 00 00 give
                    // 0x00001000, which is 4096. A top byte of 0x80 or more makes the int
                    // negative, but the uint cast below restores the full 32-bit value.
                    int pageAddress = (firmwarePageByteArray[1] & 0xFF) |
                        ((firmwarePageByteArray[2] & 0xFF) << 8) |
                        ((firmwarePageByteArray[3] & 0xFF) << 16) |
                        ((firmwarePageByteArray[4] & 0xFF) << 24);

                    // Pull out the 128-byte data segment...
                    byte[] dataSegment = new byte[128];
                    // Copies bytes 5 through 132, leaving byte 133 as the checksum.
                    Array.Copy(firmwarePageByteArray, 5, dataSegment, 0, dataSegment.Length);

                    // Parse and verify this page of firmware...
                    FirmwarePage firmwarePage = new FirmwarePage((uint)pageAddress, dataSegment);
                    // The FirmwarePage's own checksum must equal the record's last byte; a
                    // mismatch throws IOException, and pages added before it stay in the list.
                    if (firmwarePage.GetChecksum() != firmwarePageByteArray[firmwarePageByteArray.Length - 1]) {
                        throw new System.IO.IOException("Record checksum failure, firmware file is corrupt or invalid " +
                                                        firmwarePage.GetChecksum() + " != " +
                                                        firmwarePageByteArray[firmwarePageByteArray.Length - 1]);
                    }

                    // Add it to the list of firmware pages.
                    pages.Add(firmwarePage);
                }
            }
        }

        /// <summary>
        /// Hands out pages in file order, one per call, and returns null once every page has been
        /// taken; since pos is never reset, a later pass over the same package gets null straight
        /// away.
        /// </summary>
        public FirmwarePage NextPage() {
            if (pos < pages.Count) {
                return pages[pos++];
            } else {
                return null;
            }
        }

        /// <summary>
        /// The total loaded, unaffected by how many pages NextPage has already returned.
        /// </summary>
        public int GetPageCount() {
            return pages.Count;
        }

        /// <summary>
        /// Builds a new list on each call holding one DeviceProductRestriction over the supported
        /// devices; before ReadStream has run, supportedDevices is still null and that null is what
        /// gets passed.
        /// </summary>
        public System.Collections.Generic.List<IFirmwareRestriction> GetRestrictions() {
            System.Collections.Generic.List<IFirmwareRestriction> restrictions =
                new System.Collections.Generic.List<IFirmwareRestriction>();
            restrictions.Add(new DeviceProductRestriction(supportedDevices));
            return restrictions;
        }
    }
}
