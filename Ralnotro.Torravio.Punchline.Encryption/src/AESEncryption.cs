/*
 * Encrypts and decrypts with Rijndael, using a 32-byte key and a 16-byte IV built from strings.
 * The string overloads turn text into UTF-16 bytes and Base64 and hand the work to the byte
 * overloads. Those run a CryptoStream over a MemoryStream. Any exception during the stream work
 * gives null rather than being thrown.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Ralnotro.Torravio.Punchline.Encryption
{
    public class AESEncryption : IEncryption
    {
        public string Encrypt(string input, string Key, string iv)
        {
            // Null passes through unchanged; an empty string still encrypts to one 16-byte block
            // under the default PKCS7 padding.
            if (input == null) return input;

            // If the byte overload returns null after a failure, ToBase64String throws
            // ArgumentNullException here.
            return Convert.ToBase64String(Encrypt(Encoding.Unicode.GetBytes(input), Key, iv));
        }

        public string Decrypt(string input, string Key, string iv)
        {
            if (input == null) return input;

            // Input must be Base64 text, as Encrypt produces; bad Base64 throws FormatException
            // here, outside any catch.
            return Encoding.Unicode.GetString(Decrypt(Convert.FromBase64String(input), Key, iv));
        }

        public byte[] Encrypt(byte[] input, string Key, string iv)
        {
            if (input == null) return input;

            byte[] keyArray = new byte[32];
            byte[] ivArray = new byte[16];

            // PadRight gives at least 32 characters, so at least 32 UTF-8 bytes, and only the
            // first 32 are kept: "abc" becomes abc plus 29 spaces, and longer keys are cut. A null
            // key throws here, before the try.
            Array.Copy(Encoding.UTF8.GetBytes(Key.PadRight(keyArray.Length)), keyArray, keyArray.Length);
            Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(ivArray.Length)), ivArray, ivArray.Length);

            byte[] result = null;
            Rijndael rijndael = Rijndael.Create();
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, rijndael.CreateEncryptor(keyArray, ivArray), CryptoStreamMode.Write))
                    {
                        cs.Write(input, 0, input.Length);
                        // Writes the final padded block; without it the last block would be
                        // missing from ms.
                        cs.FlushFinalBlock();
                        result = ms.ToArray();
                    }
                }
            }
            catch
            {
                result = null;
            }
            return result;
        }

        public byte[] Decrypt(byte[] input, string key, string iv)
        {
            if (input == null) return input;

            byte[] keyArray = new byte[32];
            byte[] ivArray = new byte[16];

            // Key and IV must be built exactly as in Encrypt, or the padding check fails and null
            // is returned.
            Array.Copy(Encoding.UTF8.GetBytes(key.PadRight(keyArray.Length)), keyArray, keyArray.Length);
            Array.Copy(Encoding.UTF8.GetBytes(iv.PadRight(ivArray.Length)), ivArray, ivArray.Length);

            byte[] result = null;
            Rijndael rijndael = Rijndael.Create();
            try
            {
                using (MemoryStream ms = new MemoryStream(input))
                {
                    using (CryptoStream cs = new CryptoStream(ms, rijndael.CreateDecryptor(keyArray, ivArray), CryptoStreamMode.Read))
                    {
                        using (MemoryStream output = new MemoryStream())
                        {
                            byte[] bytes = new byte[1024];
                            int i;
                            // Reads 1024-byte chunks until the decrypting stream returns 0 at the
                            // end of its data.
                            while ((i = cs.Read(bytes, 0, bytes.Length)) > 0)
                            {
                                output.Write(bytes, 0, i);
                            }

                            result = output.ToArray();
                        }
                    }
                }
            }
            catch
            {
                // A wrong key or IV, or damaged data, raises an exception during Read and lands
                // here.
                result = null;
            }
            return result;
        }
    }
}
