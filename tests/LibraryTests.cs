/*
 * Exercises the CommBrake library directly, without a window. Frames built by CommBrakeMsg or
 * escaped by hand are looped through the shared static receiver and checked as they reach
 * OnReceive or OnError. Intel hex and Motorola S19 images are loaded, saved and loaded back
 * through HexLoader, a calibration text table is turned into its bytes, and those bytes are
 * encrypted and decrypted. The receiver, CommBrakeMsg.globalPacketNr and the host events are
 * shared between tests, so each test sets what it relies on and removes its handlers in a finally
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommBrake;
using Xunit;

namespace Tests
{
    /// <summary>The library's own calls as the tool and a COM client use them.</summary>
    public class LibraryTests
    {
        /// <summary>
        /// One protocol instance serves every test here; its events and its calibration object are
        /// what the tests subscribe to and call.
        /// </summary>
        readonly CommBrakeProtocol host = new CommBrakeProtocol();

        /// <summary>
        /// Builds a frame as the device sends it: STX 2, packet number, command, one length byte,
        /// the data, the CRC16 high byte then low byte, all escaped and closed by ETX 3. crcDelta
        /// corrupts the checksum and lengthDelta writes a length that does not match the data, to
        /// make the receiver report an error. The length is a single byte, so data must stay under
        /// 256 bytes here.
        /// </summary>
        static ByteList Frame(byte packetNr, byte cmd, byte[] data, int crcDelta = 0, int lengthDelta = 0)
        {
            var plain = new List<byte> { 2, packetNr, cmd, (byte)(data.Length + lengthDelta) };
            plain.AddRange(data);
            // The CRC is taken over plain before escaping, so it covers the leading 2 as well.
            ushort crc = (ushort)(CRC16.calc_crc16(0, plain) + crcDelta);
            plain.Add((byte)(crc >> 8));
            plain.Add((byte)crc);
            var raw = new ByteList { 2 };
            // Skip(1) leaves the opening STX unescaped; every later 2, 3 or 0x10 becomes 0x10
            // followed by the byte XOR 0x20, so 0x10 goes out as 10 30 and 3 as 10 23.
            foreach (byte b in plain.Skip(1))
            {
                if (b == 2 || b == 3 || b == 0x10) { raw.Add(0x10); raw.Add((byte)(b ^ 0x20)); }
                else raw.Add(b);
            }
            // Because every 3 inside the frame was escaped, this closing 3 is the only raw one.
            raw.Add(3);
            return raw;
        }

        [Fact]
        public void FramedMessageLoopsThroughReceiverAndBadFramesAreReported()
        {
            var received = new List<CommBrakeMsg>();
            var errors = new List<string>();
            delegateCommBrakeMsg onReceive = m => received.Add(m);
            delegateOnError onError = e => errors.Add(e);
            host.OnReceive += onReceive;
            host.OnError += onError;
            // Handlers are removed in finally so that a failing assert does not leave these lists
            // attached to later tests' frames.
            try
            {
                // a fresh receiver: the shared one may hold a frame cut off by an earlier test
                CommBrakeProtocol.protocollReceiver = new CommBrakeProtocollReceiver();
                // The next message built takes this packet number, which is why
                // received[0].packetNr is 7 below.
                CommBrakeMsg.globalPacketNr = 7;
                // The data holds 02, 03 and 10, which all need escaping on the wire and must come
                // back unchanged.
                var msg = new CommBrakeMsg(eCommBrakeCmd.CBC_Versions, "02 03 10 41");
                // Both messages carry a 02 data byte, so their raw text shows the escape marker.
                Assert.Contains("<DLE>", msg.RawMsgString() + new CommBrakeMsg(eCommBrakeCmd.CBC_Versions, "02").RawMsgString());
                CommBrakeProtocol.protocollReceiver.LoopSend(msg);
                Assert.Single(received);
                Assert.Equal(eCommBrakeCmd.CBC_Versions, received[0].cmd);
                Assert.Equal(7, received[0].packetNr);
                Assert.Equal(new byte[] { 2, 3, 0x10, 0x41 }, received[0].data.ToArray());
                Assert.Empty(errors);

                // The frame as the device sends it, escaped by hand, arrives the same way.
                CommBrakeProtocol.protocollReceiver.LoopSend(Frame(9, 0x39, new byte[] { 0x10, 0, 3, 2 }));
                Assert.Equal(2, received.Count);
                // GetLong(0) reads the four data bytes most significant first: 10 00 03 02 gives
                // 0x10000302.
                Assert.Equal(0x10000302u, received[1].GetLong(0));

                // The checksum is one higher than the real one; the frame is reported and not
                // delivered.
                CommBrakeProtocol.protocollReceiver.LoopSend(Frame(9, 0x39, new byte[] { 1, 2 }, crcDelta: 1));
                Assert.Contains(errors, e => e.StartsWith("Checksum wrong"));
                // The length byte says 3 while two data bytes follow.
                CommBrakeProtocol.protocollReceiver.LoopSend(Frame(9, 0x39, new byte[] { 1, 2 }, lengthDelta: 1));
                Assert.Contains(errors, e => e.StartsWith("wrong packet len"));
                // Neither bad frame reached OnReceive.
                Assert.Equal(2, received.Count);

                // 200 data bytes need the second length byte
                var data = Enumerable.Range(0, 200).Select(i => (byte)i).ToArray();
                // BitConverter.ToString gives dash-separated hex pairs; replacing the dashes gives
                // the space-separated form the constructor takes above.
                CommBrakeProtocol.protocollReceiver.LoopSend(new CommBrakeMsg(eCommBrakeCmd.CBC_Versions, BitConverter.ToString(data).Replace('-', ' ')));
                Assert.Equal(3, received.Count);
                Assert.Equal(data, received[2].data.ToArray());

                // BCD packs two decimal digits per byte, high digit first: 25 becomes 0x25, 1234
                // becomes 0x12 0x34, 12345678 becomes 0x12 0x34 0x56 0x78.
                var bcd = new CommBrakeMsg(eCommBrakeCmd.CBC_Versions);
                bcd.AddBCD8(25);
                bcd.AddBCD16(1234);
                bcd.AddBCD32(12345678);
                // The first four bytes of byteList come before the data, so the seven BCD bytes
                // start at index 4.
                Assert.Equal(new byte[] { 0x25, 0x12, 0x34, 0x12, 0x34, 0x56, 0x78 }, bcd.byteList.GetRange(4, 7).ToArray());
            }
            finally
            {
                host.OnReceive -= onReceive;
                host.OnError -= onError;
            }
        }

        [Fact]
        public void IntelHexLoadsSavesAndReportsChecksum()
        {
            string file = Path.GetTempFileName();
            // Intel hex records: the first puts 01 to 04 at 0x10 to 0x13, the type 04 record sets
            // the upper address to 0x0001 so AA BB land at 0x10000 and 0x10001, and the type 01
            // record ends the file.
            File.WriteAllLines(file, new[] { ":0400100001020304E2", ":020000040001F9", ":02000000AABB99", ":00000001FF" });
            // With 1 here each address holds one byte; the S19 test uses 2 and gets 16-bit cells.
            var loader = new HexLoader(eFileType.IntelHex, 1, 0xffff);
            Assert.True(loader.Load(file), loader.lastError);
            Assert.Equal(3, loader.Ram(0x12));
            Assert.Equal(0xBB, loader.Ram(0x10001));
            // 0x14 is just past the last written byte, so it stays unused.
            Assert.False(loader.isUsed(0x14));

            // Saved with an empty comment list; unused cells must stay unused after the round
            // trip.
            Assert.True(loader.SaveToFile(file, new List<byte>()));
            var back = new HexLoader(eFileType.IntelHex, 1, 0xffff);
            Assert.True(back.Load(file), back.lastError);
            foreach (int addr in new[] { 0x10, 0x11, 0x12, 0x13, 0x10000, 0x10001 })
                Assert.Equal(loader.Ram(addr), back.Ram(addr));
            Assert.False(back.isUsed(0x14));

            // The second line repeats the first with a checksum one higher, and the error names it
            // by its 1-based line number.
            File.WriteAllLines(file, new[] { ":0400100001020304E2", ":0400100001020304E3" });
            var bad = new HexLoader(eFileType.IntelHex, 1, 0xffff);
            Assert.False(bad.Load(file));
            Assert.Equal("Line 2 checksum wrong", bad.lastError);

            // a run from an odd address across 0x10000
            var across = new HexLoader(eFileType.IntelHex, 1, 0xffff);
            // The run starts at an odd address and crosses 0x10000, so the saved file needs a new
            // upper-address record partway through for every byte to come back.
            for (int addr = 0xFFF5; addr < 0x10015; addr++)
                across.SetRam(addr, (byte)addr);
            Assert.True(across.SaveToFile(file, new List<byte>()), across.lastError);
            back = new HexLoader(eFileType.IntelHex, 1, 0xffff);
            Assert.True(back.Load(file), back.lastError);
            for (int addr = 0xFFF5; addr < 0x10015; addr++)
                Assert.Equal((byte)addr, back.Ram(addr));
            File.Delete(file);
        }

        [Fact]
        public void MotorolaS19LoadsWordsAndSavesWithHeader()
        {
            string file = Path.GetTempFileName();
            // An S0 header whose bytes read back as "HDR", S1 data records with 16-bit addresses,
            // an S9 end record and a trailing empty line that Load accepts.
            File.WriteAllLines(file, new[] { "S00600004844521B", "S1051FEA1E0CC7", "S107060034127856DE", "S9030000FC", "" });
            // With 2 each address holds a word built low byte first: 34 12 at 0x600 reads 0x1234
            // and 78 56 at 0x601 reads 0x5678.
            var loader = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
            Assert.True(loader.Load(file), loader.lastError);
            // The bytes 1E 0C at 0x1FEA form 0x0C1E, which is 3102.
            Assert.Equal(3102, loader.memory.ReadValue16(0x1FEA, true));
            Assert.Equal(0x1234, loader.Ram(0x600));
            Assert.Equal(0x5678, loader.Ram(0x601));
            Assert.Equal("HDR", CommBrakeProtocol.ByteArrayToString(loader.CommentData.ToArray()));

            // CommentData is written back into the header, which is why it compares equal after
            // reloading.
            Assert.True(loader.SaveToFile(file, loader.CommentData));
            var back = new HexLoader(eFileType.MotorolaS19, 2, 0xffff);
            Assert.True(back.Load(file), back.lastError);
            Assert.Equal(new[] { 0x1234, 0x5678, 3102 }, new[] { back.Ram(0x600), back.Ram(0x601), back.Ram(0x1FEA) }.Select(x => (int)x));
            Assert.Equal(loader.CommentData, back.CommentData);

            // The same record as above with its checksum one higher.
            File.WriteAllLines(file, new[] { "S1051FEA1E0CC8" });
            Assert.False(back.Load(file));
            Assert.Equal("Line 1 checksum wrong", back.lastError);
            File.Delete(file);

            var line = new HexLine(0x1234, eRecordType.S1_Data_Sequence, new List<byte> { 1 });
            // Calling ToString twice must give the same text, so formatting leaves the line's
            // state alone.
            Assert.Equal(line.ToString(), line.ToString());

            // a moved block is a copy, also when it overlaps a higher destination
            var memory = new Memory();
            // Cells 0 to 3 hold 1 to 4; moving them to 2 to 5 over the overlap gives 1 2 1 2 3 4,
            // and writing 9 to cell 2 afterwards changes only that cell.
            for (int i = 0; i < 4; i++)
                memory[i].value = (ushort)(i + 1);
            memory.Move(0, 2, 4);
            memory[2].value = 9;
            Assert.Equal(new ushort[] { 1, 2, 9, 2, 3, 4 }, Enumerable.Range(0, 6).Select(i => memory[i].value));
        }

        [Fact]
        public void TextTableBecomesItsBytesAndErrorsAreReported()
        {
            var infos = new List<FlashUpdateInfo>();
            delegateFlashUpdateInfo onInfo = i => infos.Add(i);
            host.OnFlashUpdateInfo += onInfo;
            try
            {
                // App.Table(5) is the text of a whole table; the first byte of the result is the 5
                // given to it.
                ByteList data = host.calibration.TextToCalibrationData(App.Table(5));
                // The message shows the first info text if any was raised.
                Assert.True(infos.Count == 0, infos.Select(i => i.text).FirstOrDefault());
                // 416 bytes of table followed by a 2-byte CRC.
                Assert.Equal(418, data.Count);
                Assert.Equal(5, data[0]);
                Assert.Equal("Calib-Name", CommBrakeProtocol.ByteArrayToString(data.GetRange(1, 10).ToArray()));
                // The name is followed by a 0 byte.
                Assert.Equal(0, data[11]);
                // 100 as low and high byte after the two strings, 0xff filling the rest.
                Assert.Equal(new byte[] { 100, 0 }, data.GetRange(35, 2).ToArray());
                Assert.Equal(0xff, data[415]);
                ushort crc = CRC16.calc_crc16(0, data.GetRange(0, 416));
                // The CRC16 of the first 416 bytes is stored low byte first, unlike the frame CRC,
                // which is high byte first.
                Assert.Equal(new byte[] { (byte)crc, (byte)(crc >> 8) }, data.GetRange(416, 2).ToArray());
                Assert.Empty(infos);

                // Ten lines are too few; the result is empty and the message gives the expected
                // and found counts.
                Assert.Empty(host.calibration.TextToCalibrationData(App.Table(5).Take(10).ToArray()));
                Assert.Contains("Not enough data expected 177 entrys, found: 34", infos.Last().text);
                // 70000 does not fit in 16 bits.
                Assert.Empty(host.calibration.TextToCalibrationData(App.Table(5, lastValue: 70000)));
                // a wrong line is reported by its own error alone, with no count message after it
                Assert.Equal("Err near line 153: Value too large, only 0-65535 is allowed", infos.Last().text);
                // The quoted name is longer than the 14 characters allowed.
                Assert.Empty(host.calibration.TextToCalibrationData(App.Table(5, name: "\"A name that is too long\"")));
                Assert.Equal("Err near line 1: String too long, max length=14", infos.Last().text);
                // Every info raised above was an error that came from the calibration.
                Assert.True(infos.All(i => i.isError && i.sourceCalib));
            }
            finally
            {
                host.OnFlashUpdateInfo -= onInfo;
            }
        }

        [Fact]
        public void CalibrationEncryptionDecryptsWithSameKey()
        {
            ByteList plain = host.calibration.TextToCalibrationData(App.Table(3));
            uint[] key = { 0x01234567, 0x89ABCDEF, 0x0F1E2D3C, 0x4B5A6978 };
            // The encrypted output is padded to 512 bytes.
            ByteList crypted = host.calibration.CryptCalibData(plain, key, eEndian.Big);
            Assert.Equal(512, crypted.Count);
            Assert.NotEqual(plain, crypted.GetRange(0, 418));

            // CryptCalibData2 with the same key reverses CryptCalibData.
            ByteList decrypted = host.calibration.CryptCalibData2(crypted, key, eEndian.Big);
            Assert.Equal(plain, decrypted.GetRange(0, 418));
            ByteList wrongKey = host.calibration.CryptCalibData2(crypted, new uint[] { 1, 2, 3, 4 }, eEndian.Big);
            Assert.NotEqual(plain, wrongKey.GetRange(0, 418));

            // one entry decrypts what it encrypted
            var entry = new RENBEBEX.Cryptography.tsXteaCBCEntry { key = key, size = 16 };
            // Memory holds two bytes per cell here, so the 16 cells of the entry cover the first
            // 32 plain bytes, as the comparison below shows.
            var memory = new Memory(0, plain, eEndian.Big);
            entry.EncryptRange(memory);
            entry.DecryptRange(memory);
            Assert.Equal(plain.GetRange(0, 32), memory.GetBytelist(0, 16));
        }
    }
}
