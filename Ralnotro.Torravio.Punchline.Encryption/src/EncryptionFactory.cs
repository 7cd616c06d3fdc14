/*
 * Maps an EncryptionType to an IEncryption and holds shared key and IV strings for callers.
 */
using System;

namespace Ralnotro.Torravio.Punchline.Encryption
{
    public static class EncryptionFactory
    {
        /// <summary>
        /// AESEncryption pads or cuts this to 32 bytes.
        /// </summary>
        public static readonly string KEY = "I am the key";
        public static readonly string IV = "I am the IV";

        public static IEncryption Get(EncryptionType type)
        {
            switch (type)
            {
                case EncryptionType.AES:
                    return new AESEncryption();
                // DES, DES3 and RC2 all reach this branch and throw.
                default:
                    throw new NotSupportedException("Current only support AES encryption, for other type, please implement.");
            }
        }
    }
}
