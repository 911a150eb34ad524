/*
 * Binds three functions exported by a native PowerCalculator.dll to static cdecl delegates at run
 * time. Init must run and return true before SetTable, PowerRpmToDA or RpmDAToPower is called,
 * because until then those fields are null.
 */
using System;
using System.Runtime.InteropServices;

namespace CommBrake
{
    static class PowerCalculator
    {

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int d_PowerRpmToDA(int power, int rpm);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int d_RpmDAToPower(int Rpm, int DA);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int d_SetTable(int valueCnt, int[] values);

        internal static d_SetTable SetTable;
        internal static d_PowerRpmToDA PowerRpmToDA;
        internal static d_RpmDAToPower RpmDAToPower;

        private static class NativeMethods
        {
            [DllImport("kernel32.dll")]
            public static extern IntPtr LoadLibrary(string dllToLoad);

            [DllImport("kernel32.dll")]
            public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

            [DllImport("kernel32.dll")]
            public static extern bool FreeLibrary(IntPtr hModule);

        }

        /// <summary>
        /// True only when the most recent Init bound all three exports.
        /// </summary>
        internal static bool available = false;

        /// <summary>
        /// Load External PowerCalculator.dll
        /// </summary>
        /// <returns>true, if successful</returns>
        internal static bool Init()
        {
            // Cleared first, so a failed retry also marks the library as unavailable.
            available = false;
            try
            {
                //dll einbinden
                

                IntPtr dll = NativeMethods.LoadLibrary("PowerCalculator.dll");

                //methoden verfuegbar machen
                IntPtr address;

                // Each export is looked up by name and wrapped in a delegate whose cdecl signature
                // has to match the native function. An exception from any lookup or wrap goes to
                // the catch, which prints the message and leaves available false.
                address = NativeMethods.GetProcAddress(dll, "SetTable");

                SetTable = (d_SetTable)Marshal.GetDelegateForFunctionPointer(
                address, typeof(d_SetTable));

                address = NativeMethods.GetProcAddress(dll, "PowerRpmToDA");

                PowerRpmToDA = (d_PowerRpmToDA)Marshal.GetDelegateForFunctionPointer(
                address, typeof(d_PowerRpmToDA));

                address = NativeMethods.GetProcAddress(dll, "RpmDAToPower");

                RpmDAToPower = (d_RpmDAToPower)Marshal.GetDelegateForFunctionPointer(
                address, typeof(d_RpmDAToPower));

                if (SetTable != null && RpmDAToPower != null && PowerRpmToDA != null)
                {
                    available = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            
            return available;
        }
    }
}
