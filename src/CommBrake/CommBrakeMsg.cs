/*
 * Builds, escapes, sends and parses command frames for a serial brake-control link. A CommBrakeMsg
 * holds one frame either as unescaped bytes (STX, packet number, command, length, data, two CRC
 * bytes, ETX) or as a plain ASCII line. Send completes the frame with FinishMessage, escapes it
 * with buildRawList and writes it to the static stream that Set_IO_Stream installed.
 * CommBrakeProtocollReceiver takes incoming bytes one at a time, removes the DLE escaping, checks
 * length and CRC and passes each good message to the host's receive event. The host, stream, port
 * and packet counter are static and shared by every message, and Send tells the receiver whether
 * to expect an ASCII reply.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CommBrake {
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class CommBrakeMsg {

        /// <summary>
        /// Static member to keep host reference to send error messages to the comservice
        /// and send/receive message events.
        /// </summary>
        internal static CommBrakeProtocol _host = null;
        /// <summary>
        /// Shared by all messages; Send writes here, and Set_IO_Stream closes the old stream before
        /// replacing it.
        /// </summary>
        public static Stream IO_Stream = null;
        internal static SerialPort serialPort = null;
        /// <summary>
        /// Unescaped frame bytes. Only Send and RawMsgString add DLE escaping, when they build a
        /// separate list.
        /// </summary>
        internal ByteList byteList = new ByteList();

        internal string recvMessage = "";
        public bool isComplete = false;
        public bool isValid = false;

        /// <summary>
        /// Packet number stamped into each new frame; as a byte it wraps from 255 to 0.
        /// </summary>
        public static byte globalPacketNr;

        public bool isAsciiMessage = false;
        public object tag = null;

        public CommBrakeMsg() {}
        public CommBrakeMsg(eCommBrakeCmd cmd) : this(cmd, "") {}

        public CommBrakeMsg(eCommBrakeCmd cmd, string hexString) : this((byte)cmd, hexString) { }

        /// <summary>
        /// Data is space-separated hex. For "01 A2 ZZ 100" the bytes 0x01 and 0xA2 are added, while
        /// "ZZ" (not hex) and "100" (256, out of range) are dropped. An empty string adds no data.
        /// </summary>
        public CommBrakeMsg(byte cmd, string hexString) : this() {
            byteList.Clear();
            // add header
            byteList.Add((byte)eAsciiChar.STX);
            byteList.Add(globalPacketNr);
            byteList.Add(cmd);
            byteList.Add(0);

            // parse data string
            string[] hexArr = hexString.Split(' ');
            foreach (string valString in hexArr) {
                int val;
                bool ok = Int32.TryParse(valString, NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out val);
                if (ok && val < 256 && val >= 0) {
                    byteList.Add((byte)val);
                }
            }
            // A provisional length that FinishMessage later recomputes from the byte count,
            // including the two-byte form.
            byteList[3] = (byte)(byteList.Count - 4);
        }

        /// <summary>
        /// Set the message string Ascii message. this should end with "\r\n" (CRLF)
        /// </summary>
        /// <param name="AsciiMsg"> A string that end with CRLF.</param>
        public void SetAsciiMsg(string AsciiMsg) {
            // ASCII messages skip framing, length and CRC, and marking them complete keeps
            // FinishMessage from adding any.
            isAsciiMessage = true;
            byteList.Clear();
            byteList.AddRange(StringToByteArray(AsciiMsg));
            isComplete = true;
        }

        public byte packetNr {
            get {
                if (byteList.Count>=2)
                    return byteList[1];
                else
                    return 0;
            }
        }

        public eCommBrakeCmd cmd {
            get {
                // With fewer than three bytes there is no command byte, so CBC_SetBrakePwr is
                // returned as a default.
                if (byteList.Count >= 3)
                    return (eCommBrakeCmd)byteList[2];
                else
                    return eCommBrakeCmd.CBC_SetBrakePwr;
            }
            // Starts a fresh frame header with the current global packet number and a zero length.
            // Any earlier data is discarded.
            set {
                isAsciiMessage = false;
                isComplete = false;
                byteList.Clear();
                byteList.Add((byte)eAsciiChar.STX);
                byteList.Add(globalPacketNr);
                byteList.Add((byte)value);
                byteList.Add(0);
            }
        }

        /// <summary>
        /// A length byte with bit 7 set is followed by a second one, as FinishMessage writes it.
        /// </summary>
        public int dataLength {
            get {
                // Example: a length byte of 172 (128|44) followed by 1 decodes as 44 + (1+1)*128 =
                // 300.
                if (byteList.Count >= 5 && byteList[3] >= 128)
                    return (byteList[3] & 0x7F) + (byteList[4] + 1) * 128;
                if (byteList.Count >= 4)
                    return byteList[3];
                else
                    return 0;
            }
        }

        public ByteList data {
            get {
                ByteList rt = new ByteList();
                // Data starts after the one- or two-byte length. If byteList has fewer than four
                // bytes this throws, and GetByte and GetWord turn that into a host error.
                rt.AddRange(byteList.GetRange(byteList[3] < 128 ? 4 : 5, dataLength));
                return rt;
            }
        }

        public static void NextPacketNr() {
            globalPacketNr++;
        }

        public static byte[] StringToByteArray(string str) {
            ASCIIEncoding encode = new ASCIIEncoding();
            return encode.GetBytes(str);
        }

        internal static string ByteArrayToString(byte[] arr) {
            ASCIIEncoding enc = new ASCIIEncoding();
            return enc.GetString(arr);
        }

        public void LoopSend() {
            CommBrakeProtocol.protocollReceiver.LoopSend(this);
        }

        /// <summary>
        /// Returns "OK", "closed" when the port is not open, "COM missing" when no stream is set,
        /// or the exception text on failure.
        /// </summary>
        public string Send() {
            string res = "";

            try {
                if (serialPort == null || !serialPort.IsOpen) {
                    _host.fireError(String.Format("ERROR: No COM-port"));
                    return "closed";
                }

                if (!isComplete) {
                    FinishMessage();
                }

                _host.fireSend(this);

                List<byte> sendList;

                if (isAsciiMessage) {
                    sendList = new List<byte>();
                    sendList.AddRange(byteList);
                } else {

                    // Syncs the global counter to this frame's number, so the NextPacketNr call
                    // after a successful write gives the next frame number + 1.
                    globalPacketNr = byteList[1];

                    sendList = buildRawList(byteList);
                }

                // Switches the receiver's parsing mode before the reply can arrive, so a reply to
                // an ASCII command is gathered up to LF rather than parsed as a frame.
                CommBrakeProtocol.protocollReceiver.expectAsciiMsg = isAsciiMessage;

                if (IO_Stream != null) {
                    IO_Stream.Write(sendList.ToArray(), 0, sendList.Count);
                    IO_Stream.Flush();
                } else {
                    // With no stream the port is closed as well, so later Sends return "closed"
                    // until Set_IO_Stream runs again.
                    serialPort.Close();
                    _host.fireError(String.Format("ERROR: COM-port missing"));
                    return "COM missing";
                }

                NextPacketNr();

                res = "OK";
            } catch (Exception ex) {
                // Dropping the stream after any failure makes later Sends return "COM missing"
                // until a new stream is installed.
                IO_Stream = null;
         
                res = ex.Message;
            }
            return res;
        }

        /// <summary>
        /// Must run only once per frame, and the isComplete flag guards that, because it appends
        /// CRC and ETX and may insert a second length byte.
        /// </summary>
        internal void FinishMessage() {
            if (!isComplete) {

                int dataLen = byteList.Count-4;

                // calc len of packets
                if (byteList.Count>3) {
                    if (dataLen < 128) {
                        byteList[3] = (byte)dataLen;
                    } else {
                        // > 127 an extra byte in message for length needed
                        byte lenL = (byte)(dataLen % 128);
                        // Example: 300 data bytes give lenL = 300 % 128 = 44 and lenH = 300 / 128
                        // - 1 = 1, so bytes 172 and 1 are written, which dataLength decodes back
                        // to 300.
                        byte lenH = (byte)(dataLen / 128 - 1);
                        byteList[3] = (byte)(128 | lenL);
                        byteList.Insert(4, lenH);
                    }
                }

                // calc CRC
                UInt16 crc = CRC16.calc_crc16(0, byteList);
                // append CRC
                byteList.Add((byte)(crc >> 8));
                byteList.Add((byte)crc);

                byteList.Add((byte)eAsciiChar.ETX);
                isComplete = true;
            }
        }

        /// <summary>
        /// The first and last bytes pass through unchanged as frame delimiters. Any STX, ETX or DLE
        /// between them becomes DLE followed by that byte XOR 0x20, so a delimiter value never
        /// appears inside a frame. Lists of zero or one byte give an empty result.
        /// </summary>
        internal static ByteList buildRawList(List<byte> byteList) {
            ByteList rt = new ByteList();

            if (byteList.Count>1) {

            // add STX
            rt.Add(byteList[0]);
            // escaped bytes
            for (int n = 1; n < byteList.Count - 1; n++) {
                byte ch = byteList[n];
                if (ch == (byte)eAsciiChar.STX || ch == (byte)eAsciiChar.ETX | ch == (byte)eAsciiChar.DLE) {
                    rt.Add((byte)eAsciiChar.DLE);
                    ch ^= 0x20;
                }
                rt.Add(ch);
            }
            // add ETX
            rt.Add(byteList[byteList.Count - 1]);
            }
            return rt;
        }

        public string RawMsgString() {
            List<byte> rawList = buildRawList(byteList);

            return rawString(rawList);          
        }

        /// <summary>
        /// Shows control bytes as tags and all other bytes as two-digit hex, for error messages and
        /// logging.
        /// </summary>
        public static string rawString(List<byte> rawList) {
            StringBuilder sb = new StringBuilder();

            for (int n = 0; n < rawList.Count; n++) {
                byte val = rawList[n];
                switch (val) {
                    case (byte)eAsciiChar.STX:
                        sb.Append("<STX> ");
                        break;
                    case (byte)eAsciiChar.ETX:
                        sb.Append("<ETX> ");
                        break;
                    case (byte)eAsciiChar.DLE:
                        sb.Append("<DLE> ");
                        break;
                    default:
                        sb.Append(String.Format("{0:X2} ", val));
                        break;
                }
            }

            return sb.ToString().Trim();
        }


        /// <summary>
        /// ASCII messages are shown as text without CRLF. Binary frames are shown as hex with
        /// STX/ETX tags only at the ends, followed by the command name.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder();

            string res;

            if (isAsciiMessage) {
                res = ByteArrayToString(byteList.ToArray());
                res = res.Replace("\r\n", "");
            } else {
                for (int n = 0; n < byteList.Count; n++) {
                    byte val = byteList[n];
                    if (n==0 || n==byteList.Count-1) {
                        if (val == (byte)eAsciiChar.STX || val == (byte)eAsciiChar.ETX) {
                            switch (val) {
                                case (byte)eAsciiChar.STX:
                                    sb.Append("<STX> ");
                                    break;
                                case (byte)eAsciiChar.ETX:
                                    sb.Append("<ETX> ");
                                    break;
                            }
                            continue;
                        }
                    }
                    sb.Append(String.Format("{0:X2} ", val));
                }

                res = String.Format("{0} {1}", sb.ToString().Trim(), cmd);
            }

            return res;
        }

        internal static void Set_IO_Stream(Stream stream, SerialPort _serialPort) {
            if (IO_Stream != null) {
                IO_Stream.Close();
            }
            IO_Stream = stream;
            serialPort = _serialPort;
        }

        /// <summary>
        /// Sums the low byte of each character and keeps the last decimal digit. For example, "AB"
        /// gives 65 + 66 = 131, so 1.
        /// </summary>
        internal static int ChecksumOf(string fullPacket) {
            UInt16 sum = 0;

            for (int n = 0; n < fullPacket.Length; n++) {
                sum += (byte)fullPacket[n];
            }
            sum %= 10;

            return sum;
        }

        /// <summary>
        /// Reads four BCD bytes from byteList at an absolute index (the header counts too), high
        /// pair first. For example, 0x12 0x34 0x56 0x78 gives 12345678.
        /// </summary>
        public int FromBCD8(int pos) {
            int res = 0;
            for (int n = 0; n < 4; n++) {
                res *= 100;
                res += bcd2int(byteList[pos++]);
            }
            return res;
        }

        /// <summary>
        /// Indexes the data section, not the whole frame. If pos is out of range it reports an
        /// error to the host and returns 0.
        /// </summary>
        public int GetByte(int pos) {
            try {
                return data[pos];
            } catch { _host.fireError(String.Format("ERROR: No word at pos {0}", pos)); }
            return 0;
        }
        
        public int GetWord(int pos) {
            try {
                // Big-endian: data bytes 0x01 0x02 give 258.
                return data[pos] << 8 | data[pos + 1];
            } catch { _host.fireError(String.Format("ERROR: No word at pos {0}", pos)); }
            return 0;
        }

        public UInt32 GetLong(int pos) {
            try {
                // Each GetWord already catches its own errors and returns 0, so a long whose
                // second word is missing keeps its first word and has zeros in the low half.
                return (UInt32)(GetWord(pos) << 16 | GetWord(pos + 2));
            } catch { _host.fireError(String.Format("ERROR: No word at pos {0}", pos)); }
            return 0;
        }

        public void AddByte(byte value) {
            byteList.Add(value);
        }

        /// <summary>
        /// Appends the value big-endian by shifting each top byte out. For example, 0x01020304 adds
        /// 01 02 03 04.
        /// </summary>
        public void AddUInt32(UInt32 value) {
            for (int n=0;n<4;n++) {
                byteList.Add((byte)(value >> 24));
                value <<= 8;
            }
        }
        public void AddInt32(Int32 value) {
            AddUInt32((UInt32)value);
        }
        /// <summary>
        /// Big-endian as well. The compound shift assigns back into UInt16, so bits above 16 are
        /// dropped after each step.
        /// </summary>
        public void AddUInt16(UInt16 value) {
            for (int n = 0; n < 2; n++) {
                byteList.Add((byte)(value >> 8));
                value <<= 8;
            }
        }

        public void AddInt16(Int16 value) {
            AddUInt16((UInt16)value);
        }

        [ComVisible(false)]
        public void AddRange(IEnumerable<byte> list) {
            byteList.AddRange(list);
        }

        public void AddBCD8(int value) {
            AddByte(int2bcd(value));
        }

        /// <summary>
        /// Each pair of the four low decimal digits goes through int2bcd, high pair first.
        /// </summary>
        public void AddBCD16(int value) {
            // Example: 1234 gives part 12, then bcd becomes 34*100 = 3400 and part 34, so the
            // bytes added are 0x12 0x34. Only the four low decimal digits are kept.
            UInt16 bcd = (UInt16)(value % 10000);
            for (int n = 0; n < 2; n++) {
                byte part = (byte)(bcd / 100);
                bcd = (UInt16)(bcd % 100 * 100);
                AddByte(int2bcd(part));
            }
        }

        public void AddBCD32(int value) {
            // Same scheme for eight digits: 12345678 adds 0x12, 0x34, 0x56 and 0x78.
            UInt32 bcd = (UInt32)value % 100000000;
            for (int n = 0; n < 4; n++) {
                byte part = (byte)(bcd / 1000000);
                bcd = bcd % 1000000 * 100;
                AddByte(int2bcd(part));
            }
        }

        /// <summary>
        /// Packs the two low decimal digits into two nibbles. For example, 25 gives 0x25.
        /// </summary>
        public byte int2bcd(int value) {
            // Digits above the tens are dropped, so 125 also gives 0x25.
            byte res = (byte)(value % 10);
            res += (byte)(value / 10 % 10 << 4);
            return res;
        }

        /// <summary>
        /// Inverse of int2bcd: 0x25 gives 2*10 + 5 = 25.
        /// </summary>
        public int bcd2int(byte bcd) {
            int res = ((bcd & 0xF0) >> 4) * 10;
            res += bcd & 0x0F;
            return res;
        }

    }

    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class CommBrakeProtocollReceiver {
        public CommBrakeProtocol _host {
            get {
                return CommBrakeMsg._host;
            }
        }

        /// <summary>
        /// Unescaped bytes of the frame now being received. clearMsg replaces it after every
        /// complete or rejected frame.
        /// </summary>
        CommBrakeMsg msg = new CommBrakeMsg();
        /// <summary>
        /// Raw, still-escaped bytes of the current frame, kept only for error messages.
        /// </summary>
        List<byte> rawList = new List<byte>();

        /// <summary>
        /// Set after a DLE so the next byte is XORed with 0x20 before it is stored.
        /// </summary>
        bool nextDLE = false;
        internal bool expectAsciiMsg = false;

        private int recvPos {
            get {
                return msg.byteList.Count;
            }
        }

        /// <summary>
        /// Feeds this message's escaped bytes back through the receiver as if they had come from
        /// the port. They are parsed in whatever mode expectAsciiMsg is in.
        /// </summary>
        public void LoopSend(CommBrakeMsg msg) {
            if (msg == null) return;

            if (!msg.isComplete) {
                msg.FinishMessage();
            }
            LoopSend(CommBrakeMsg.buildRawList(msg.byteList));
        }

        public void LoopSend(ByteList rawList) {
            //command echo
            for (int n = 0; n < rawList.Count; n++) {
                packet_receiver(rawList[n]);
            }        
        }
        
        internal void packet_receiver(byte ch) {
            try {
                // In ASCII mode bytes are collected with no framing until an LF (10) ends the
                // line.
                if (expectAsciiMsg) {
                    msg.AddByte(ch);
                    if (ch == 10) {
                        msg.isAsciiMessage = true;
                        _host.fireReceive(msg);
                        clearMsg();
                    }
                    return;
                }

                // An STX in the middle of a frame drops the partial frame. Because recvPos is then
                // 0, the same STX goes on to start a new frame.
                if (recvPos > 0 && ch == (byte)eAsciiChar.STX) {
                    _host.fireError(String.Format("STX received while receiving message '{0}'", CommBrakeMsg.rawString(rawList)));
                    clearMsg();
                }

                // Bytes outside a frame are discarded one at a time, each with an error.
                if (recvPos == 0 && ch != (byte)eAsciiChar.STX) {
                    _host.fireError(String.Format("STX expected, received 0x{0:X2}", ch));
                    clearMsg();
                    return;
                }

                // ETX is checked before unescaping. Inside a frame an ETX value arrives escaped,
                // so a raw ETX can only be the end of the frame.
                if (ch == (byte)eAsciiChar.ETX) {
                    rawList.Add(ch);
                    msg.AddByte(ch);
                    // message done
                    // 1: STX
                    // 2: Packet number
                    // 3: Command
                    // 4: Length
                    if (msg.byteList.Count < 6) {
                        _host.fireError(String.Format("Message too short, msg '{0}'", CommBrakeMsg.rawString(rawList)));
                        clearMsg();
                        return;
                    }

                    // A valid frame has 7 bytes besides the data: STX, number, command, length,
                    // two CRC bytes and ETX, and one more for a second length byte.
                    if (msg.dataLength != msg.byteList.Count - (msg.byteList[3] < 128 ? 7 : 8)) {
                        _host.fireError(String.Format("wrong packet len, received {0} expected {1}, msg='{2}'",
                                        msg.dataLength, msg.byteList.Count, CommBrakeMsg.rawString(rawList)));
                        clearMsg();
                        return;
                    }

                    // Index of the first CRC byte, the third byte from the end before ETX.
                    int dataLen = msg.byteList.Count - 3;
                    UInt16 chkHi = (UInt16)(msg.byteList[dataLen] << 8 | msg.byteList[dataLen + 1]);
                    // Recomputes the CRC over the same range FinishMessage used, everything before
                    // the two CRC bytes.
                    UInt16 chkCalc = CRC16.calc_crc16(0, msg.byteList.GetRange(0, msg.byteList.Count - 3));
                    if (chkHi != chkCalc) {
                        _host.fireError(String.Format("Checksum wrong, expected '{0}' received '{1}', msg='{2}'", chkCalc, chkHi,
                                        CommBrakeMsg.rawString(rawList)));
                        clearMsg();
                        return;
                    }

                    // A reply that carries the current global number advances the counter, keeping
                    // the next outgoing number in step.
                    if (msg.packetNr == CommBrakeMsg.globalPacketNr)
                        CommBrakeMsg.NextPacketNr();

                    _host.fireReceive(msg);
                    clearMsg();
                } else {
                    rawList.Add(ch);
                    // A DLE sets the flag and is not stored. The byte after it is XORed back to
                    // its original value and stored.
                    if (nextDLE) {
                        nextDLE = false;
                        ch ^= 0x20;
                    } else if (ch == (byte)eAsciiChar.DLE) {
                        nextDLE = true;
                    }
                    if (!nextDLE) {
                        msg.AddByte(ch);
                    }
                }
            } catch (Exception ex) {
                CommBrakeProtocol.DebugOutput("packet_receiver", ex);
            }
        }

        /// <summary>
        /// Resets the message, escape state and raw log, so the next byte must be an STX (or part
        /// of an ASCII line).
        /// </summary>
        private void clearMsg() {
            msg = new CommBrakeMsg();
            nextDLE = false;
            rawList.Clear();
        }
    }
}
