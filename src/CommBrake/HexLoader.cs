/*
 * Loads Intel HEX or S-record text into a Memory image of about a million entries and writes that
 * image back out as text, and is exposed to COM through IHexLoader. Merge reads the input line by
 * line, builds a HexLine for each with the current segment base, and acts on the record type: data
 * goes into memory, extended-address records move the base, and comment bytes are collected.
 * Saving walks every address and groups consecutive used entries into lines. File type and word
 * size are static, so the last constructor or Init call sets the format for every loader and for
 * HexLine. Errors come back as a false return plus lastError, not as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace CommBrake
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through the IHexLoader
    /// interface it implements.
    /// </summary>
    [global::System.Runtime.InteropServices.ClassInterfaceAttribute(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.ComVisible(true)]

    public class HexLoader : IHexLoader
    {
        /// <summary>
        /// Data-byte limit per written line; both writers end a run once it is reached.
        /// </summary>
        internal static int MAX_BYTES_PER_LINE = 16;
        /// <summary>
        /// Shared by every loader and read by HexLine during parsing and formatting, so changing it
        /// through one instance changes it for all.
        /// </summary>
        internal static eFileType fileType = eFileType.IntelHex;
        /// <summary>
        /// With 1, each address stores one byte; with 2, two file bytes are packed into one 16-bit
        /// entry per address.
        /// </summary>
        internal static int wordSize = 1;

        private UInt16 FillWord;
        private MemoryWrapper m_memoryWrapper;

        public Memory memory = new Memory();

        /// <summary>
        /// first_addr starts at int.MaxValue and last_addr at -1, so the first data line replaces
        /// both; after that they enclose linearAddr through linearAddr + len of the loaded data
        /// lines.
        /// </summary>
        public int first_addr = int.MaxValue;
        public int last_addr = -1;
        /// <summary>
        /// Collects the payload of every Comment record, which includes S0 header bytes; ';' lines
        /// and empty lines add nothing.
        /// </summary>
        public ByteList CommentData = new ByteList();
       
        public string lastError = "";

        /// <summary>
        /// Sets the static MemoryEntry fill word, so from then on unused entries in every Memory
        /// read back as this value.
        /// </summary>
        public HexLoader(UInt16 FillWord)
        {
            this.FillWord = FillWord;
            memory.SetFillWord(this.FillWord);
            m_memoryWrapper = new MemoryWrapper(memory);
        }

        /// <summary>
        /// Reconfigures after construction and, like the constructors, changes the static format
        /// settings and the shared fill word.
        /// </summary>
        public void Init(eFileType fileType, int wordSize, int fillWord)
        {
            this.FillWord = (ushort)fillWord;
            memory.SetFillWord((ushort)fillWord);
            HexLoader.fileType = fileType;
            HexLoader.wordSize = wordSize;

        }

        /// <summary>
        /// Fill word 0xffff; format and word size keep the static values that were set last.
        /// </summary>
        public HexLoader()    // default 1 Byte
            : this(0xffff)
        {

        }

        public HexLoader(eFileType fileType, int wordSize, UInt16 fillWord) : this(fillWord)
        {
            HexLoader.fileType = fileType;
            HexLoader.wordSize = wordSize;
        }

        /// <summary>
        /// Unused addresses return the fill word; an address outside 0 to memory.Length - 1 throws,
        /// which isValid can check beforehand.
        /// </summary>
        public UInt16 Ram(int addr)
        {
            return memory[addr].value;
        }

        /// <summary>
        /// Stores the byte in the 16-bit entry and marks the entry used.
        /// </summary>
        public void SetRam(int addr, byte value)
        {
            memory[addr].value = value;
        }

        public void SetRam(int addr, UInt16 value16)
        {
            memory[addr].value = value16;
        }

        public bool isUsed(int addr)
        {
            return memory[addr].used;
        }

        public bool isValid(int addr)
        {
            return (addr >= 0) && (addr < memory.Length);
        }
        /// <summary>
        /// Writes every used entry as Intel HEX. A run of consecutive used addresses ends at an
        /// unused address, after MAX_BYTES_PER_LINE bytes, at the last address or at a 64K
        /// boundary, and each new 64K segment is announced first by an extended linear address
        /// record. Any exception returns false with lastError set, and the part already written
        /// stays in the file.
        /// </summary>
        public bool SaveToFile(string filename, List<byte>S0Data)
        {
            if(fileType == eFileType.MotorolaS19)
            {
                return SaveToFileMotorola(filename, S0Data);
            }
            try
            {
                using (StreamWriter writer = new StreamWriter(filename))
                {
                    int addrStart = 0;
                    int segment = 0;    //remember segment for address extension
                    List<byte> byteList = new List<byte>();
                    for (int address = 0; address < memory.Length; address++)
                    {
                        UInt16 val = memory[address].value;
                        bool used = memory[address].used;

                        // Work starts at the first used address and continues while a run is open,
                        // so an unused address closes the current run.
                        if ((byteList.Count != 0) || used)
                        {
                            // The segment is the address bits above bit 15. Segment 0 needs no
                            // record, so an image under 64K gets none; a first used address of
                            // 0x12340 gives segment 1, written as the data bytes 0x00 0x01.
                            int new_segment = address >> 16;
                            if (new_segment != segment)
                            {
                                // The flush at 0xFFFF below empties the run before the segment
                                // changes, so this throw only checks that order.
                                if (byteList.Count > 0) throw new Exception("HexLine: Segmentwechsel während einer Zeile");
                                segment = new_segment;
                                List<byte> extAddrList = new List<byte>();
                                extAddrList.Add((byte)(segment >> 8));
                                extAddrList.Add((byte)segment);
                                HexLine hexLine = new HexLine(0, eRecordType.ExtendedLinearAddress, extAddrList);
                                writer.WriteLine(hexLine.ToString());
                            }
                            // addrStart holds the first address of the run, and the written line
                            // keeps its low 16 bits.
                            if (byteList.Count == 0)
                            {
                                addrStart = address;
                            }
                            if (used)
                            {
                                if (wordSize == 1)
                                {
                                    byteList.Add((byte)val);
                                }
                                else
                                {
                                    // A 16-bit entry is written low byte first, the same packing
                                    // SetMemory reads, so 0x1234 becomes 34 12.
                                    byteList.Add((byte)val);
                                    byteList.Add((byte)(val >> 8));
                                }
                            }
                            // A line also ends at the last address of a 64K segment.
                            if ((byteList.Count == MAX_BYTES_PER_LINE) || (!used) || (address == memory.Length - 1) || ((address & 0xFFFF) == 0xFFFF))
                            {
                                HexLine line = new HexLine(addrStart, eRecordType.Data, byteList);
                                writer.WriteLine(line.ToString());
                                byteList = new List<byte>();
                            }
                        }
                    }

                    writer.WriteLine(":00000001FF");    // end of file
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes an S0 header when S0Data has bytes, then runs of used entries as S1 records,
        /// which HexLine widens to S2 or S3 for larger addresses, so no segment records are needed.
        /// </summary>
        private bool SaveToFileMotorola(string filename, List<byte> S0Data)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(filename))
                {
                    int addrStart = 0;
                    List<byte> byteList = new List<byte>();
                    HexLine hexLine;

                    // write s0 block
                    if(S0Data.Count > 0)
                    {
                        hexLine = new HexLine(0, eRecordType.S0_Block_Header, S0Data);
                        writer.WriteLine(hexLine.ToString());
                    }
                    for (int address = 0; address < memory.Length; address++)
                    {
                        UInt16 val = memory[address].value;
                        bool used = memory[address].used;

                        if ((byteList.Count != 0) || used)
                        {
                            if (byteList.Count == 0)
                            {
                                addrStart = address;
                            }
                            if (used)
                            {
                                if (wordSize == 1)
                                {
                                    byteList.Add((byte)val);
                                }
                                else
                                {
                                    byteList.Add((byte)val);
                                    byteList.Add((byte)(val >> 8));
                                }
                            }
                            // Unlike the Intel writer this one does not cut runs at 64K, because
                            // S2 and S3 records hold the full address.
                            if ((byteList.Count >= MAX_BYTES_PER_LINE) || (!used) || (address == memory.Length - 1))
                            {
                                hexLine = new HexLine(addrStart, eRecordType.S1_Data_Sequence, byteList);
                                writer.WriteLine(hexLine.ToString());
                                byteList = new List<byte>();
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads at segment base 0 into the existing memory, so a second call merges on top of the
        /// earlier data and reports each address it overwrites.
        /// </summary>
        public bool Load(string filename)
        {
            return Merge(filename, 0);
        }

        public MemoryWrapper GetMemoryImage()
        {
            return m_memoryWrapper;
        }
        /// <summary>
        /// Merge disposes the reader, so the caller cannot read from it afterwards.
        /// </summary>
        public bool Load(StreamReader streamReader)
        {
            return Merge(streamReader, 0);
        }

        public string GetLastError()
        {
            return lastError;
        }

        /// <summary>
        /// Opens the file and hands it on; a failure to open is caught here and returns false with
        /// the message in lastError.
        /// </summary>
        internal bool Merge(string filename, int newSegmentBase)
        {
            bool res = false;

            try
            {
                using (StreamReader streamReader = new StreamReader(filename))
                {
                    res = Merge(streamReader, newSegmentBase);
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// newSegmentBase, in 16-byte units, shifts the whole input in addition to any segment set
        /// by records inside it. Processing stops at the first invalid line, unknown record type or
        /// malformed extended-address record, and memory keeps whatever the earlier lines wrote.
        /// </summary>
        internal bool Merge(StreamReader streamReader, int newSegmentBase)
        {
            bool eof = false;
            int segmentBase = 0;
            try
            {
                using (StreamReader reader = streamReader)
                {
                    int numLine = 0;
                    string line;

                    while ((line = reader.ReadLine()) != null)
                    {
                        numLine++;
                        // HexLine multiplies the combined base by 0x10 to get the byte offset it
                        // adds to every data address.
                        HexLine hexLine = new HexLine(line, newSegmentBase + segmentBase);

                        if (!hexLine.valid)
                        {
                            lastError = String.Format("Line {0} {1}", numLine, hexLine.lastError);
                            return false;
                        }
                        // After an end-of-file record only empty lines are allowed: they parse as
                        // valid comments and trim to nothing.
                        if (eof && line.Trim().Length > 0)
                        {
                            lastError = String.Format("Data after End of File Line {0} {1}", numLine, hexLine.lastError);
                            return false;
                        }

                        switch (hexLine.record_type)
                        {
                            case eRecordType.Comment:
                                CommentData.AddRange(hexLine.GetBytelist()); 
                                break;
                            case eRecordType.Data:
                                hexLine.SetMemory(memory);
                                // Data records of length zero leave first_addr and last_addr
                                // unchanged.
                                if ((hexLine.record_type == eRecordType.Data) && (hexLine.len > 0))
                                {
                                    if (hexLine.linearAddr < first_addr) first_addr = hexLine.linearAddr;
                                    if ((hexLine.linearAddr + hexLine.len) > last_addr) last_addr = hexLine.linearAddr + hexLine.len;
                                }
                                break;
                            case eRecordType.EndOfFile:
                                eof = true;
                                break;
                            case eRecordType.ExtendedSegmentAddress:
                                if ((hexLine.addr == 0) && (hexLine.len == 2))
                                {
                                    // Extended segment address: the word counts 16-byte
                                    // paragraphs, so 0x1000 here becomes the offset 0x10000 after
                                    // HexLine multiplies by 0x10.
                                    segmentBase = hexLine.data16(0);
                                }
                                else
                                {
                                    lastError = String.Format("ExtendedSegmentAddress Illegal Format Line {0} {1}", numLine, hexLine.lastError);
                                    return false;
                                }
                                break;
                            case eRecordType.ExtendedLinearAddress:
                                if ((hexLine.addr == 0) && (hexLine.len == 2))
                                {
                                    // Extended linear address: the word holds the upper 16 address
                                    // bits; 0x1000 here times 0x10 in HexLine makes word *
                                    // 0x10000, so 0x0001 puts the data at 0x10000.
                                    segmentBase = hexLine.data16(0) * 0x1000;
                                }
                                else
                                {
                                    lastError = String.Format("ExtendedLinearAddress Illegal Format Line {0} {1}", numLine, hexLine.lastError);
                                    return false;
                                }
                                break;
                            case eRecordType.StartLinearAddr:
                                if ((hexLine.addr == 0) && (hexLine.len == 4))
                                {
                                    // The start address words are read and dropped. A malformed
                                    // record only sets lastError and loading goes on, so Merge can
                                    // return true with lastError set.
                                    hexLine.data16(0);
                                    hexLine.data16(2);
                                }
                                else
                                {
                                    lastError = String.Format("Line({0}): Wrong format for StartLinearAddr", numLine);
                                }
                                break;
                            default:
                                lastError = String.Format("Line({0}): Unknown record type {1}", numLine, hexLine.record_type.ToString());
                                return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                return false;
            }
            return true;
        }
    }
}
