using System;
using Microsoft.Win32;

namespace InstallVerification
{
    public class RegistryCheck
    {
        /// <summary>
        /// Reads a value under a full key name such as "HKEY_LOCAL_MACHINE\SOFTWARE\...". Returns
        /// null when the key or the value does not exist.
        /// </summary>
        public static string GetValue(string key, string name)
        {
            object value = Registry.GetValue(key, name, null);
            return value == null ? null : value.ToString();
        }
    }
}
