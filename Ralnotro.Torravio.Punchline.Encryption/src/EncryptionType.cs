/*
 * Algorithms a caller can request from EncryptionFactory.Get, which handles only AES.
 */
namespace Ralnotro.Torravio.Punchline.Encryption
{
    public enum EncryptionType
    {
        DES,
        AES,
        DES3,
        RC2
    }
}
