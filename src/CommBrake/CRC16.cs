using System;
using System.Collections.Generic;

namespace CommBrake
{
    /// <summary>
    /// CRC-16 of the CommBrake frames and the calibration table: polynomial 0x1021, high bit first,
    /// continued from the value passed in.
    /// </summary>
    public static class CRC16
    {
        public static UInt16 calc_crc16(UInt16 crc, IEnumerable<byte> bytes)
        {
            foreach (byte b in bytes)
            {
                crc ^= (UInt16)(b << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((crc & 0x8000) != 0)
                        crc = (UInt16)((crc << 1) ^ 0x1021);
                    else
                        crc <<= 1;
                }
            }
            return crc;
        }
    }
}
