/*
 * Writes and reads named values under a fixed subkey of HKEY_CURRENT_USER. ABTest uses these
 * values to remember each assigned group by test name.
 */
using Microsoft.Win32;

namespace ABTestMangage
{
    public class AbConfigureHelper
    {
        private static string subKey = @"Software\TorlaVex\VideoPlay";
        public static void SetRegistryKey(string keyName, object keyValue)
        {
            Registry.SetValue(@"HKEY_CURRENT_USER\" + subKey, keyName, keyValue);
        }
        public static object GetRegistryKeyValue(string keyName)
        {
            // Returns null when the value or the key is missing, which ABTest treats as "not yet
            // assigned".
            return Registry.GetValue(@"HKEY_CURRENT_USER\" + subKey, keyName, null);
        }
    }
}
