/*
 * Reads, writes and deletes string values under the current user's registry hive. TryRead checks
 * that the subkey exists before opening it and falls back to a default value. WriteValue calls
 * TryRead first so that an unchanged value is not written again. DeleteSubKey removes a child key
 * of the given path and ignores any error.
 */
using System;
using Microsoft.Win32;

namespace DevelopTest {
    class cSimpleRegistry {
        internal static Boolean TryRead(string RegPath, String regKey, out string outResult, string defaultValue) {
            Boolean returnValue = false;
            outResult = defaultValue;

            try {
                if (SubKeyExist(RegPath)) {
                    String retString;
                    using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(RegPath)) {
                        // A value that is not a string makes this cast throw, so the method
                        // returns false with outResult still holding the default.
                        retString = (string) rk.GetValue(regKey);
                    }

                    if (retString == null) {
                        outResult = defaultValue;
                    } else {
                        outResult = retString;
                    }

                    returnValue = true;
                }
            } catch {
                //for documentation only
                returnValue = false;
            }
            return returnValue;
        }

        internal static Boolean SubKeyExist(string Subkey) {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(Subkey);

            if (rk == null) 
                return false;

            rk.Close();
            return true;
        }
        
        internal static void WriteValue(String RegPath, String regKey, String value) {
            String existingValue;
            // A missing key or value reads as an empty string here, so writing an empty string to
            // an absent value is skipped.
            TryRead(RegPath, regKey, out existingValue, "");

            // write value if value is different
            if (existingValue != value) {
                using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegPath)) {
                    rk.SetValue(regKey, value);
                }
            }
        }
        
        internal static void DeleteSubKey(String RegPath, String subKey) {
            try {
                if (SubKeyExist(RegPath + "\\" + subKey)) {
                    using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(RegPath)) {
                        rk.DeleteSubKey(subKey);
                    }
                }
            } catch { // ignore 
            }
        }
    }
}
