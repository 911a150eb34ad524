/*
 * Models a fixed image of 1,048,576 entries, each a 16-bit value with a used flag, plus helpers
 * that read and write 16- and 32-bit values in either byte order. WordSize decides whether an
 * entry stands for a byte, so that a word spans two entries, or for a whole 16-bit word. Unused
 * entries read as a fill word that is static and so shared by all images.
 */
using System;
using System.Collections.Generic;

namespace CommBrake
{
    public class MemoryEntry
    {
        /// <summary>
        /// Static, so SetFillWord on any Memory changes what every unused entry in every instance
        /// returns.
        /// </summary>
        public static ushort FillWord = 0xffff;
        private ushort m_value;
        public bool used;

        /// <summary>
        /// Setting any value, the fill word included, marks the entry used; no code here clears the
        /// flag again.
        /// </summary>
        public ushort value
        {
            get
            {
                if (!used) return FillWord;
                return m_value; 
            }
            set 
            { 
                m_value = value;
                used = true;
            }
        }
    }
    public class Memory
    {
        const int MEMORY_SIZE = 1024 * 1024;
        MemoryEntry[] m_memory = new MemoryEntry[MEMORY_SIZE];

        public eEndian endianType;

        public int Length
        {
            get { return m_memory.Length; }
        }

        /// <summary>
        /// Defaults to 2 regardless of HexLoader.wordSize; callers set it to match how the entries
        /// were filled.
        /// </summary>
        public int WordSize = 2;

        public Memory()
        {
            for(int i=0;i<m_memory.Length;i++)
            {
                m_memory[i] = new MemoryEntry();
            }
        }
        public Memory(ushort  addr,ByteList byteList,eEndian endianType)
            :this()
        {
            this.endianType = endianType;
            AddRange(addr, byteList);
        }

        /// <summary>
        /// With WordSize 1 each byte fills one entry; otherwise WordList groups the bytes into
        /// words by endianType, one entry per word. addr is a ushort, so only the first 64K entries
        /// can be reached.
        /// </summary>
        public void AddRange(ushort addr, ByteList byteList)
        {
            if(WordSize == 1)
            {
                foreach (byte b in byteList)
                {
                    m_memory[addr++].value = b;
                }
            }
            else
            {
                List<UInt16> wordlist = new WordList(byteList, endianType);
                foreach (UInt16 w in wordlist)
                {
                    m_memory[addr++].value = w;

                }
            }

        }

        /// <summary>
        /// Returns the entry object itself, so callers change its value and used flag in place; an
        /// idx outside 0 to Length - 1 throws.
        /// </summary>
        public MemoryEntry this[int idx]
        {
            get { return m_memory[idx]; }
        }

        internal void SetFillWord(ushort FillWord)
        {
            MemoryEntry.FillWord = FillWord;
        }

        /// <summary>
        /// Copies the entries of the whole block first, so an overlapping destination gets the
        /// block unchanged and no address shares its entry with another.
        /// </summary>
        internal void Move(int src, int dest, int size)
        {
            // Unused source entries give unused destination entries, which read as the fill word,
            // and the source range stays as it was.
            MemoryEntry[] block = new MemoryEntry[size];
            for (int i = 0; i < size; i++)
            {
                block[i] = new MemoryEntry();
                if (m_memory[src + i].used) block[i].value = m_memory[src + i].value;
            }
            block.CopyTo(m_memory, dest);
        }

        public bool isUsed(int address)
        {
            return m_memory[address].used;
        }

        /// <summary>
        /// With WordSize 1 the word spans two entries, and the bytes 0x12, 0x34 give 0x1234
        /// big-endian or 0x3412 little-endian. With WordSize 2 the single entry is returned and
        /// bigEndian is ignored.
        /// </summary>
        public ushort ReadValue16(int address, bool bigEndian)
        {
            if (WordSize == 1)
            {
                byte ByteHigh = (byte)m_memory[address].value;
                byte ByteLow = (byte)m_memory[address + 1].value;

                if (bigEndian)
                {
                    return (ushort)((ByteHigh * 256) + ByteLow);
                }
                return (ushort)((ByteLow * 256) + ByteHigh);
            }
            else
            {
                return m_memory[address].value;
            }
        }

        /// <summary>
        /// The inverse of ReadValue16: with WordSize 1 both entries become used, and 0x1234
        /// big-endian stores 0x12 followed by 0x34.
        /// </summary>
        public void WriteValue16(int address, bool bigEndian, ushort value16)
        {
            if (WordSize == 1)
            {
                byte ByteHigh;
                byte ByteLow;
                if (bigEndian)
                {
                    ByteHigh = (byte)(value16 >> 8);
                    ByteLow = (byte)value16;
                }
                else
                {
                    ByteHigh = (byte)value16;
                    ByteLow = (byte)(value16 >> 8);
                }

                m_memory[address].value = ByteHigh;
                m_memory[address + 1].value = ByteLow;

            }
            else
            {
                m_memory[address].value = value16;
            }
        }

        /// <summary>
        /// The second word lies 2 / WordSize entries further on: 2 for byte entries and 1 for word
        /// entries. Big-endian puts the first word on top, so the words 0x1234 and 0x5678 give
        /// 0x12345678, or 0x56781234 little-endian.
        /// </summary>
        public uint ReadValue32(int address, bool bigEndian)
        {
            ushort w0 = ReadValue16(address, bigEndian);
            ushort w1 = ReadValue16(address + (2 / WordSize), bigEndian);

            if (bigEndian)
            {
                return (((uint)w0) << 16) | w1;
            }
            return (((uint)w1) << 16) | w0;
        }

        /// <summary>
        /// Splits the value in the same order ReadValue32 joins it, so a write followed by a read
        /// with the same flag returns the value unchanged.
        /// </summary>
        public void WriteValue32(int address, bool bigEndian, uint value)
        {
            ushort w0;
            ushort w1;

            if (bigEndian)
            {
                w0 = (ushort)(value >> 16);
                w1 = (ushort)(value);
            }
            else
            {
                w0 = (ushort)(value);
                w1 = (ushort)(value >> 16);
            }
            WriteValue16(address, bigEndian, w0);
            WriteValue16(address + (2 / WordSize), bigEndian, w1);
        }
        /// <summary>
        /// size counts entries; with WordSize 2 each word is emitted high byte first whatever
        /// endianType is, so size entries yield 2 * size bytes.
        /// </summary>
        internal ByteList GetBytelist(int start, int size)
        {
            ByteList byteList = new ByteList();

            int i = start;
            while(i < start + size)
            {
                if(WordSize == 1)
                {
                    byteList.Add((byte)this[i++].value);
                }
                else if (WordSize == 2)
                {
                    UInt16 w = this[i++].value;
                    byte ByteHigh =  (byte)(w >> 8);
                    byte ByteLow  = (byte)(w);
                    byteList.Add(ByteHigh);
                    byteList.Add(ByteLow);
                }
            }
            return byteList;
        }
    }
}
