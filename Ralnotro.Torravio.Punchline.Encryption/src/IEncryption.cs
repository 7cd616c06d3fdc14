/*
 * Only the string overloads are here, so callers using the interface work with Base64 text.
 */
namespace Ralnotro.Torravio.Punchline.Encryption
{
    public interface IEncryption
    {
        string Encrypt(string input, string Key, string iv);
        string Decrypt(string input, string Key, string iv);

    }
}
