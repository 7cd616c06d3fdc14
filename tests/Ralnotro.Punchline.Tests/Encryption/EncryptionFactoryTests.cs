/*
 * Checks that the AES cipher from EncryptionFactory round-trips text mixing Chinese and ASCII
 * under the factory's own KEY and IV, and that asking for DES throws NotSupportedException.
 */
using System;
using Ralnotro.Torravio.Punchline.Encryption;
using Xunit;

namespace Ralnotro.Punchline.Tests.Encryption
{
    public class EncryptionFactoryTests
    {
        [Fact]
        public void AesEncryptsThenDecryptsBack()
        {
            var aes = EncryptionFactory.Get(EncryptionType.AES);

            var cipher = aes.Encrypt("密码 secret-1", EncryptionFactory.KEY, EncryptionFactory.IV);

            Assert.NotEqual("密码 secret-1", cipher);
            Assert.Equal("密码 secret-1", aes.Decrypt(cipher, EncryptionFactory.KEY, EncryptionFactory.IV));
        }

        [Fact]
        public void OnlyAesIsServed()
        {
            Assert.Throws<NotSupportedException>(() => EncryptionFactory.Get(EncryptionType.DES));
        }
    }
}
