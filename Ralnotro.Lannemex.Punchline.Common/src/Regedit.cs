/*
 * Reads string values from a fixed subkey under HKEY_CURRENT_USER.
 */
using Microsoft.Win32;

namespace Ralnotro.Lannemex.Punchline.Common
{
    public class Regedit
    {
        private static string GetRegistryValue(string path, string key)
        {
            RegistryKey regitryKey = Registry.CurrentUser.OpenSubKey(path);
            if (regitryKey != null)
            {
                object obj = regitryKey.GetValue(key);
                // A missing value, or a value that is not a string such as a DWORD, becomes null,
                // as does a missing subkey.
                return obj as string;
            }
            return null;
        }

        public static string GetRegistryValue(string key)
        {
            return GetRegistryValue(@"Software\Ralnotro\Punchline", key);
        }
    }
}
