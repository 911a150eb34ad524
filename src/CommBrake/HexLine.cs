/*
 * Parses one text line of an Intel HEX or Motorola S-record file into a record type, 16-bit
 * address, byte payload and validity flag, and turns records back into text. The static
 * HexLoader.fileType selects the format for both the parsing constructor and ToString, so it must
 * be set before lines are built. Parsing never throws: a failure leaves valid false and puts a
 * reason in lastError. Data records then copy their payload into a Memory through SetMemory, which
 * uses linearAddr, the address plus the segment offset passed in by the loader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CommBrake
{
    class HexLine : HexLineParser
    {
        /// <summary>
        /// True only for a line that passed the length and checksum checks, or for an empty line, a
        /// ';' line, or an S-record type that is accepted as a comment.
        /// </summary>
        public bool valid;
        public int addr;
        public eRecordType record_type;
        /// <summary>
        /// Payload byte count: the Intel length field as read, or for S-records the length field
        /// minus the address bytes and the checksum byte.
        /// </summary>
        public int len;
        public byte[] data = new byte[0];
        /// <summary>
        /// Byte offset that linearAddr adds to addr; Intel parsing sets it to segmentBase * 0x10,
        /// and S-record parsing leaves it at 0.
        /// </summary>
        int segmentAddr = 0;

        /// <summary>
        /// Reads two payload bytes as a big-endian word, so data {0x12, 0x34} at idx 0 gives
        /// 0x1234; idx + 1 must be inside data.
        /// </summary>
        public UInt16 data16(int idx)
        {
            return (UInt16)((data[idx] * 256) + data[idx + 1]);
        }

        public int linearAddr
        {
            get { return segmentAddr + addr; }
        }

        public string lastError = "";

        /// <summary>
        /// segmentBase is counted in 16-byte units, as extended segment records give it; the loader
        /// passes 0x1000 per 64K after an extended linear address, and 0x1000 * 0x10 gives 0x10000.
        /// </summary>
        public HexLine(string line, int segmentBase)
        {
            if (HexLoader.fileType == eFileType.MotorolaS19)
            {
                MotorolaLine(line);
                return;
            }
            segmentAddr = segmentBase * 0x10;
            valid = false;
            try
            {
                // An empty line counts as a valid comment, so blank lines between records are
                // accepted.
                if (line.Length == 0)
                {
                    valid = true;
                    record_type = eRecordType.Comment;
                    return;
                }
                Char ch = line[0];
                switch (ch)
                {
                    case ';':
                        valid = true;
                        record_type = eRecordType.Comment;
                        return;
                    // Any other first character, leading whitespace included, makes the line
                    // invalid.
                    default:
                        lastError = "start of line wrong";
                        return;
                    case ':':
                        {
                            int pos = 1;
                            byte calc_checksum = 0;

                            byte temp;
                            if (GetHexByte(ref line, ref pos, out temp))
                            {
                                len = temp;
                            }
                            else
                            {
                                lastError = "length missing";
                                return;
                            }
                            // The sum is kept in a byte, so every addition wraps modulo 256.
                            calc_checksum += temp;

                            if (GetHexByte(ref line, ref pos, out temp))
                            {
                                addr = temp;
                            }
                            else
                            {
                                lastError = "addr-Byte1 missing";
                                return;
                            }
                            calc_checksum += temp;

                            if (GetHexByte(ref line, ref pos, out temp))
                            {
                                addr = (addr * 256) + temp;
                            }
                            else
                            {
                                lastError = "addr-Byte2 missing";
                                return;
                            }
                            calc_checksum += temp;

                            if (GetHexByte(ref line, ref pos, out temp))
                            {
                                record_type = (eRecordType)temp;
                            }
                            else
                            {
                                lastError = "recordtype missing";
                                return;
                            }
                            calc_checksum += temp;

                            // Reads hex pairs until one fails to parse or fewer than two
                            // characters remain; the last pair is the checksum byte, which is
                            // added to the sum but not stored because count has reached len.
                            int count = 0;
                            data = new byte[len];
                            bool res;
                            do
                            {
                                if ((res = GetHexByte(ref line, ref pos, out temp)))
                                {
                                    calc_checksum += temp;
                                    if (count < len) data[count] = temp;
                                    count++;
                                }
                            } while (res);

                            // A well-formed line holds exactly len data bytes plus one checksum
                            // byte, so any missing or extra pair fails here.
                            if (count != len + 1)
                            {
                                lastError = "length is wrong";
                                return;
                            }

                            // The Intel checksum is the two's complement of the other bytes, so
                            // the total is 0: for ':00000001FF', 0x01 + 0xFF = 0x100, which wraps
                            // to 0.
                            valid = (calc_checksum == 0);
                            if (!valid)
                            {
                                lastError = "checksum wrong";
                            }
                            return;
                        }
                } // switch
            } // try
            catch
            {

            }
        }

        /// <summary>
        /// Returns a new ByteList holding a copy of the payload; the loader uses it to collect the
        /// bytes of comment records.
        /// </summary>
        public ByteList GetBytelist()
        {
            ByteList byteList = new ByteList();
            byteList.AddRange(data);
            return byteList;
        }
        /// <summary>
        /// S0 becomes a Comment that carries the header bytes, S1 to S3 become Data with 2, 3 or 4
        /// address bytes, and S4 to S9 are accepted as comments without reading further. No segment
        /// offset is applied on this path, so linearAddr equals addr.
        /// </summary>
        private void MotorolaLine(string line)
        {
            valid = false;
            try
            {
                if (line.Length == 0)
                {
                    valid = true;
                    record_type = eRecordType.Comment;
                    return;
                }
                Char ch = line[0];
                switch (ch)
                {
                    case ';':
                        valid = true;
                        record_type = eRecordType.Comment;
                        return;
                    default:
                        lastError = "start of line wrong";
                        return;
                    case 'S':
                        {
                            int pos = 1;
                            int addrLen = 0;
                            byte calc_checksum = 0;


                            // A line that is only 'S' throws on this read, and the catch below
                            // keeps valid false and stores the exception message.
                            ch = line[pos++];
                            if ((ch >= '0') && (ch <= '9'))
                            {
                                switch (ch)
                                {
                                    case '0':
                                        record_type = eRecordType.Comment;
                                        addrLen = 2;
                                        break;
                                    case '1':
                                    case '2':
                                    case '3':
                                        record_type = eRecordType.Data;
                                        // S1 gives 2 + 0 = 2 address bytes, S2 gives 3 and S3
                                        // gives 4.
                                        addrLen = 2  + (ch - '1');
                                        break;
                                    default:
                                        record_type = eRecordType.Comment;
                                        valid = true;
                                        return;
                                }
                            }
                            else
                            {
                                lastError = "length missing";
                                return;
                            }


                           
                            byte temp ;
                            if (GetHexByte(ref line, ref pos, out temp))
                            {
                                len = temp;
                            }
                            else
                            {
                                lastError = "length missing";
                                return;
                            }
                            // Starting at 1 turns the S-record rule, where all bytes including the
                            // checksum add up to 0xFF, into a test for 0, because 1 + 0xFF wraps
                            // to 0.
                            calc_checksum = 1;
                            calc_checksum += temp;
                            addr = 0;

                            int count = 0;
                            for(; count < addrLen; count ++)
                            if (GetHexByte(ref line, ref pos, out temp))
                            {
                                    // Address bytes are shifted in high byte first, so the S2
                                    // bytes 12 34 56 give 0x123456.
                                    addr <<= 8;
                                    addr |= temp;
                                calc_checksum += temp;
                            }
                            else
                            {
                                lastError = "addr-Byte error";
                                return;
                            }

                            // The length field counts address, data and checksum bytes; for S1
                            // with length 0x13, 19 - 2 - 1 leaves 16 data bytes.
                            len-=addrLen;
                            count = 0;
                            len --;
                            data = new byte[len];
                            bool res;
                            do
                            {
                                if ((res = GetHexByte(ref line, ref pos, out temp)))
                                {
                                    calc_checksum += temp;
                                    if (count < len) data[count] = temp;
                                    count++;
                                }
                            } while (res);

                            if (count != len + 1)
                            {
                                lastError = "length is wrong";
                                return;
                            }

                            valid = (calc_checksum == 0);
                            if (!valid)
                            {
                                lastError = "checksum wrong";
                            }
                            return;
                        }
                } // switch
            } // try
            catch (Exception ex)
            {
                lastError = ex.Message;
            }
        }

        /// <summary>
        /// Builds a record for writing. An S1 request becomes S2 when addr needs more than 16 bits,
        /// and the second test can raise it again, so S1 with addr 0x1000000 ends as S3. len and
        /// valid keep their defaults, so such a line serves ToString only, not SetMemory.
        /// </summary>
        public HexLine(int addr, eRecordType recordType, List<byte> DataList)
        {
            data = DataList.ToArray();
            record_type = recordType;
            this.addr = addr;
            if(addr >= 0x10000 && record_type == eRecordType.S1_Data_Sequence)
            {
                record_type = eRecordType.S2_Data_Sequence;
            }
            if (addr >= 0x1000000 && record_type == eRecordType.S2_Data_Sequence)
            {
                record_type = eRecordType.S3_Data_Sequence;
            }

        }

        public override string ToString()
        {
            if (HexLoader.fileType == eFileType.MotorolaS19)
            {
                return ToStringMotorola();
            }
            // The address field holds only the low 16 bits; higher bits have to come from an
            // extended-address record written earlier.
            string line = String.Format(":{0:X2}{1:X4}{2:X2}", data.Length, addr & 0xffff,(byte)record_type);

            // The unmasked addr >> 8 still gives the right checksum because only the low byte of
            // the sum is kept: for 0x12345, 0x123 and 0x23 are equal modulo 256.
            byte checksum = (byte)(data.Length + (addr & 0xff) + (addr >> 8) + (byte)record_type);
            for (int i = 0; i < data.Length; i++)
            {
                line += String.Format("{0:X2}", data[i]);
                checksum += data[i];
            }
            // Two's complement of the sum, so that the parser's total comes out 0.
            checksum = (byte)(256 - checksum);
            line += String.Format("{0:X2}", checksum);
            return line;
        }

        /// <summary>
        /// Only S0 to S3 can be written. Data and every other type throw, so records read from an
        /// S-record file, which are typed Data, must be rebuilt with an S type before they are
        /// saved.
        /// </summary>
        private string ToStringMotorola()
        {
            int stype;
            int addrLen;
            switch (record_type)
            {
                case eRecordType.S0_Block_Header:
                    stype = 0;
                    addrLen = 2;
                    break;
                case eRecordType.S1_Data_Sequence:
                    stype = 1;
                    addrLen = 2;
                    break;
                case eRecordType.S2_Data_Sequence:
                    stype = 2;
                    addrLen = 3;
                    break;
                case eRecordType.S3_Data_Sequence:
                    stype = 3;
                    addrLen = 4;
                    break;
                case eRecordType.Data:
                default:
                    throw new Exception(String.Format("Illegal reocrd Type {0}", record_type));
            }
            // The length field counts the address bytes, the data and the trailing checksum byte:
            // S1 with 16 data bytes gives 2 + 16 + 1 = 19 (0x13).
            int length = addrLen + data.Length + 1;

            // Starting at length + 1 and taking 256 minus the sum gives 0xFF minus the byte sum,
            // which is the complement MotorolaLine tests for; the address is padded to addrLen * 2
            // hex digits.
            byte checksum = (byte)(length + 1);
            string line = String.Format("S{0:X1}{1:X2}{2:X"+(addrLen*2).ToString()+"}", stype, length, addr);
            // Adds the address bytes highest first, and the countdown of addrLen gives each byte
            // its shift.
            while (addrLen-- > 0)
            {
                checksum += (byte)(addr >> (8 * addrLen));
            }

            for (int i = 0; i < data.Length; i++)
            {
                line += String.Format("{0:X2}", data[i]);
                checksum += data[i];
            }
            checksum = (byte)(256 - checksum);
            line += String.Format("{0:X2}", checksum);
            return line;
        }
        /// <summary>
        /// Moves pos past the pair only on success. Returns false at the end of the line, when one
        /// character is left (Substring then throws) or on a non-hex pair, so callers treat false
        /// both as an error and as the end of the data.
        /// </summary>
        private bool GetHexByte(ref string line, ref int pos, out byte result)
        {
            result = 0;
            if (pos + 1 > line.Length) return false;
            try
            {
                result = (byte)int.Parse(line.Substring(pos, 2),
                  NumberStyles.HexNumber);
                pos += 2;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the payload starting at linearAddr, one address per entry. With
        /// HexLoader.wordSize 2 each byte pair forms one 16-bit entry with the first byte low, so
        /// the bytes 34 12 store 0x1234, and an odd trailing byte is stored by itself. Records that
        /// are invalid or not Data are skipped.
        /// </summary>
        public void SetMemory(Memory memory)
        {
            if ((!this.valid) || (this.record_type != eRecordType.Data)) return;
            int line_addr = this.linearAddr;
            for (int i = 0; i < this.len; i++)
            {
                UInt16 Value = this.data[i];
                if (HexLoader.wordSize == 2)
                {
                    i++;
                    if (i < this.len) Value |= (UInt16)(this.data[i] << 8);
                }

                // An address already in use is reported on standard error and then overwritten
                // anyway, so the later line wins.
                if (memory[line_addr].used)
                {
                    Console.Error.WriteLine(String.Format("Memory conflict overwrite at Addr:{0:X4} Data:{1:X2} overwrite {2:X2}",
                        line_addr, memory[line_addr].value, Value));
                }

                memory[line_addr].value = Value;
                line_addr++;
            } // for
        } // SetMemory()
    }
}
