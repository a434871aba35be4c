using System;
using Microsoft.Win32;

namespace LANDETRO.WebMonitor.UI.Helpers
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Get the value from the registry. Value determined using a Convert function and existence of the key determined by whether the value/key is found
        /// </summary>
        /// <param name="key"></param>
        /// <param name="subKey"></param>
        /// <param name="converter"></param>
        /// <returns></returns>
        public static T GetValue<T>(string key, string subKey, Func<object, T> converter)
        {
            try
            {
                // Opens HKLM read-only; a missing key returns default(T) without calling the
                // converter.
                using (RegistryKey rkHKLM = Registry.LocalMachine.OpenSubKey(key, false))
                {
                    if (rkHKLM != null)
                    {
                        object value = rkHKLM.GetValue(subKey);
                        // A missing value reaches the converter as null, so converters must accept
                        // null.
                        return converter(value);
                    }
                    return default(T);
                }
            }
            catch(Exception)
            {
                throw;
            }
        }
    }
}
