/*
 * Wraps a serial port as a COM-visible component that raises error, send, receive and flash-update
 * events. Bytes read from the port go one at a time into the static protocollReceiver, and other
 * classes raise the events through the internal fire methods. The constructor makes the new object
 * both the static instance and CommBrakeMsg's host before it creates FlashUpdate. FlashUpdate
 * therefore reports through the most recently constructed component. InitPort opens the port and
 * hands its stream to CommBrakeMsg. The other classes here pack bytes into 16-bit words, carry
 * flash progress to event handlers, and present a Memory as byte ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Reflection;

namespace CommBrake
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComSourceInterfaces(typeof(CommBrakeEvents))]
    public class CommBrakeProtocol : System.ComponentModel.Component
    {
        /// <summary>
        /// fireError raises this on whichever thread calls it; only CommBrakeMsg_OnError first
        /// moves to SyncForm's thread.
        /// </summary>
        public event delegateOnError OnError;
        public event delegateCommBrakeMsg OnSend;
        public event delegateCommBrakeMsg OnReceive;
        public event delegateCommBrakeMsg OnAfterReceive;
        public event delegateFlashUpdateInfo OnFlashUpdateInfo;

        /// <summary>
        /// Static field, so one delegate is shared by all components rather than held per instance.
        /// </summary>
        public static delegateBeforeSend OnBeforeSend;

        /// <summary>
        /// Hidden form created on the constructing thread; CommBrakeMsg_OnError uses it to run
        /// error reporting on that thread.
        /// </summary>
        private Form SyncForm;

        /// <summary>
        /// Kept when the assembly version attribute cannot be read; the constructor overwrites it
        /// on success.
        /// </summary>
        private int revision = 666;// extracted in constructor    
        public Calibration calibration;
        public FlashUpdate flashUpdate;

        /// <summary>
        /// Holds the last constructed component; FlashUpdate's constructor subscribes to this
        /// object's OnAfterReceive.
        /// </summary>
        internal static CommBrakeProtocol instance = null;

        /// <summary>
        /// InitPort replaces the port name before opening. Speed and framing stay as set here:
        /// 57600 baud, 8 data bits, no parity, one stop bit.
        /// </summary>
        private SerialPort serialPort = new SerialPort("Com99", 57600, Parity.None, 8, StopBits.One);
        /// <summary>
        /// Static, so every component feeds its received bytes into this same receiver object.
        /// </summary>
        public static CommBrakeProtocollReceiver protocollReceiver = new CommBrakeProtocollReceiver();

        public ePacketError currentPrinterErrorState = ePacketError.NO_CONNECT;
        public ePacketError currentPrinterWarningState = ePacketError.NO_CONNECT;

        const int MAX_STATUS_LOSTS = 10;

        public CommBrakeProtocol()
        {
            // Both static hooks now point at this object and replace any earlier component.
            instance = this;
            CommBrakeMsg._host = this;
            calibration = new Calibration();
            // Must follow the instance assignment because the FlashUpdate constructor subscribes to
            // instance.OnAfterReceive.
            flashUpdate = new FlashUpdate();
            SyncForm = new Form();
            serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            serialPort.ErrorReceived += serialPort_ErrorReceived;
            try
            {
                Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // Takes the third field of the file version, e.g. 1.4.3215.0 gives 3215. Fewer
                // than four fields give 667; Split caps the count at four, so extra fields join
                // the last part. A non-numeric third field gives 0, because TryParse writes 0 on
                // failure. A missing attribute throws at custs[0], so 666 stays.
                object[] custs = thisAssembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), true);
                AssemblyFileVersionAttribute ver = (AssemblyFileVersionAttribute)custs[0];
                string[] parts = (ver.Version).Split(".".ToCharArray(), 4);
                if (parts.Length != 4)
                    revision = 667;
                else
                    Int32.TryParse(parts[2], out revision);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Reports port faults through OnError as text, e.g. "COM3 Error Frame".
        /// </summary>
        private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            if (serialPort != null)
                fireError(serialPort.PortName+" Error "+e.EventType.ToString());
        }

        [ComVisible(false)]
        ~CommBrakeProtocol()
        {
        }

        /// <summary>
        /// With disposing true, closes the port and disposes the hidden form before the base
        /// disposal. Every exception in the body is swallowed, so Dispose does not throw.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                try
                {
                    System.GC.ReRegisterForFinalize(serialPort.BaseStream);
                }
                catch
                { }
                // The port and the hidden form go with the component.
                if (disposing)
                {
                    ClosePort();
                    SyncForm.Dispose();
                }
                base.Dispose(disposing);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Succeeds only for a one-character string, whose char code becomes the byte, e.g. "A"
        /// gives 65. Any other length gives false and 0.
        /// </summary>
        private bool byteGet(string param, out byte statusByte)
        {
            bool result = false;
            if (param.Length == 1)
            {
                statusByte = (Byte)param[0];
                result = true;
            }
            else
                statusByte = 0;
            return result;
        }

        /// <summary>
        /// Static and only read in this class, so every component reports 100.
        /// </summary>
        private static int m_protocollVersion = 100;
        public int ProtocollVersion
        {
            get
            {
                return m_protocollVersion;
            }
        }

        /// <summary>
        /// Off the form's thread, it re-invokes itself through SyncForm.Invoke, which blocks until
        /// the form's thread has run it. That second pass raises OnError on the form's thread.
        /// </summary>
        void CommBrakeMsg_OnError(string errText)
        {
            if (SyncForm.InvokeRequired)
            {
                delegateString dlg = new delegateString(CommBrakeMsg_OnError);
                SyncForm.Invoke(dlg, new object[] { errText });
            }
            else
            {
                fireError(errText);
            }
        }

        internal void fireError(string errText)
        {
            if (OnError != null)
                OnError(errText);
        }

        internal void fireSend(CommBrakeMsg msg)
        {
            if (OnSend != null)
                OnSend(msg);
        }

        internal void fireReceive(CommBrakeMsg msg)
        {
            try
            {
                // Copying both delegates first stops a handler removed on another thread, between
                // the null check and the call, from causing a null invocation.
                delegateCommBrakeMsg dOnReceive = OnReceive;
                delegateCommBrakeMsg dOnAfterReceive = OnAfterReceive;
                // OnReceive handlers run before OnAfterReceive handlers, so FlashUpdate sees a
                // message after them. An exception in OnReceive skips OnAfterReceive for that
                // message.
                if (dOnReceive != null)
                    dOnReceive(msg);
                if (dOnAfterReceive != null)
                    dOnAfterReceive(msg);
            }
            catch (Exception ex)
            {
                // Exceptions from handlers end here and do not travel back into the receive path.
                DebugOutput("fireReceive", ex);
            }
        }

        /// <summary>
        /// Same as fireFlashUpdateInfo, with isError forced to true.
        /// </summary>
        internal void fireFlashUpdateError(string status, int written, bool isRunning, bool isFromCalib)
        { fireFlashUpdateInfo(status, written, isRunning, true, isFromCalib); }

        internal void fireFlashUpdateInfo(string status, int written, bool isRunning, bool isError, bool isFromCalib)
        {
            try
            {
                FlashUpdateInfo fui = new FlashUpdateInfo(status, written, isRunning, isError, isFromCalib);
                if (OnFlashUpdateInfo != null)
                    OnFlashUpdateInfo(fui);
            }
            catch (Exception ex)
            {
                DebugOutput("fireFlashUpdateInfo", ex);
            }
        }

        // Wird auch via COM verwendet (LabView) 
        public int GetRevision()
        {
            return revision;
        }

        public enum eErrorCause
        { None, wrongCRC, PacketLength, PacketDuplicate = wrongCRC };

        /// <summary>
        /// Returns "OK" on success. Otherwise it returns the exception message, which is also
        /// raised through OnError.
        /// </summary>
        public string InitPort(string portName)
        {
            string result = "OK";
            try
            {
                // Closing first lets InitPort be called again, e.g. to switch ports. Setting
                // PortName or calling Open on an open port throws.
                ClosePort(); // Just in case opened allready before
                System.Threading.Thread.Sleep(500);
                serialPort.Handshake = Handshake.None;
                serialPort.PortName = portName;
                serialPort.Open();
                // take base-stream for communication (at this time we know the SerialPort is ready)
                CommBrakeMsg.Set_IO_Stream(serialPort.BaseStream, serialPort);
                // Mono's SerialPort never raises DataReceived: there a loop hands the handler its bytes.
                if (Type.GetType("Mono.Runtime") != null)
                    new System.Threading.Thread(MonoReceiveLoop) { IsBackground = true }.Start(serialPort);
            }
            catch (Exception ex)
            {
                result = ex.Message;
                fireError(result);
            }
            return result;
        }

        /// <summary>
        /// Errors while closing go out through OnError instead of being thrown. Closing also ends
        /// MonoReceiveLoop, which runs only while the port is open.
        /// </summary>
        public void ClosePort()
        {
            try
            {
                try
                {
                    System.GC.ReRegisterForFinalize(serialPort.BaseStream);
                }
                catch
                { }
                if (serialPort.IsOpen)
                    serialPort.Close();
            }
            catch (Exception ex)
            {
                fireError(ex.Message);
            }
        }

        #region Highlevel functions

        public void Test(char cmd, string subData)
        { }

        public void Test(CommBrakeMsg payMsg)
        { }

        #endregion

        /// <summary>
        /// Returns -1 when PowerCalculator is unavailable or its conversion throws; otherwise it
        /// returns PowerCalculator's result unchanged.
        /// </summary>
        public int PowerRpmToDA(int power, int rpm)
        {
            int result = -1;
            try
            {
                if (PowerCalculator.available)
                {
                    result = PowerCalculator.PowerRpmToDA(power, rpm);
                }
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// Same -1 fallback as PowerRpmToDA.
        /// </summary>
        public int RpmDAToPower(int Rpm, int DA)
        {
            int result = -1;
            try
            {
                if (PowerCalculator.available)
                {
                    result = PowerCalculator.RpmDAToPower(Rpm, DA);
                }
            }
            catch
            { }
            return result;
        }

        #region Data Receiving

        /// <summary>
        /// Polls every 5 ms until the port closes, calling the DataReceived handler directly with
        /// null event args. The handler reads from the component's own port and never looks at its
        /// arguments.
        /// </summary>
        private void MonoReceiveLoop(object port)
        {
            while (((SerialPort)port).IsOpen)
            {
                serialPort_DataReceived(port, null);
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Runs on a SerialPort worker thread. At most 1000 bytes are taken per event and the rest
        /// stay buffered for the next event. If the read fails, no byte is fed.
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] rcvBytes = new byte[1000];
            int rcvLen = 0;
            try
            {
                rcvLen = serialPort.BytesToRead;
                rcvLen = Math.Min(rcvBytes.Length, rcvLen);
                if (rcvLen == 0)
                    return; // just in case any data should arrive!
                // Read can return fewer bytes than requested, so rcvLen becomes the count actually
                // read and only those bytes are fed.
                rcvLen = serialPort.Read(rcvBytes, 0, rcvLen);
            }
            catch (Exception ex)
            {
                rcvLen = 0;
                DebugOutput("serialPort_DataReceived", ex);
            }
            for (int rcvPos = 0; rcvPos < rcvLen; rcvPos++)
            {
                byte currentRcvData = rcvBytes[rcvPos];
                // Bytes are passed one at a time in arrival order; nothing here looks for packet
                // boundaries.
                protocollReceiver.packet_receiver(currentRcvData);
            }
        }

        #endregion

        #region helpers
        internal static void DebugOutput(string funcName, Exception ex)
        {
        }

        /// <summary>
        /// ASCII only: ASCIIEncoding's default replacement turns characters above 127 into '?'.
        /// ByteArrayToString likewise turns bytes above 127 into '?'.
        /// </summary>
        public static byte[] StringToByteArray(string str)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetBytes(str);
        }

        public static string ByteArrayToString(byte[] list)
        {
            System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
            return encoding.GetString(list);
        }
        #endregion 
    }

    /// <summary>
    /// A list of 16-bit words whose packing byte order comes from endianType. The parameterless
    /// constructor leaves endianType at the enum's default value.
    /// </summary>
    public class WordList : List<UInt16>
    {
        public eEndian endianType;

        public WordList()
            : base()
        { }

        public WordList(eEndian endianType)
        {
            this.endianType = endianType;
        }

        public WordList(ByteList byteList, eEndian endianType) :
            this(endianType)
        {
            Add(byteList);
        }

        /// <summary>
        /// Packs byte pairs into words. With eEndian.Big, 0x12 then 0x34 gives 0x1234; otherwise it
        /// gives 0x3412. An odd trailing byte is dropped.
        /// </summary>
        public void Add(ByteList byteList)
        {
            UInt16 word = 0;
            int index = 0;
            foreach (byte value in byteList)
            {
                if (endianType == eEndian.Big)
                {
                    word <<= 8;
                    word += value;
                }
                else
                {
                    // Little-endian trace for 0x12, 0x34: word becomes 0x1200, the shift leaves
                    // 0x12, and adding 0x3400 gives 0x3412. The first byte ends up in the low
                    // half.
                    word >>= 8;
                    word += (UInt16)(value << 8);
                }
                index++;
                if (index == 2)
                {
                    // Resetting word after each pair keeps each new word free of bytes from the
                    // previous one.
                    index = 0;
                    Add(word);
                    word = 0;
                }
            }
        }
    }

    /// <summary>
    /// Plain data object handed to OnFlashUpdateInfo handlers; sourceCalib receives the isFromCalib
    /// argument.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class FlashUpdateInfo
    {
        public bool isRunning;
        public bool isError;
        public string text;
        public int written;
        public bool sourceCalib;

        public FlashUpdateInfo(string text, int written, bool isRunning, bool isError, bool isFromCalib)
        {
            this.text = text;
            this.written = written;
            this.isError = isError;
            this.isRunning = isRunning;
            this.sourceCalib = isFromCalib;
        }
    }

    /// <summary>
    /// Adapts a Memory to IMemoryImage: it reads by word address and returns bytes.
    /// </summary>
    public class MemoryWrapper : IMemoryImage
    {
        Memory memory;

        public MemoryWrapper(Memory memory)
        {
            this.memory = memory;
        }

        /// <summary>
        /// For each word, adds the low byte, then the high byte when WordSize is 2. E.g. words
        /// 0x1234 and 0xABCD give 34 12 CD AB; with another WordSize only the low bytes are added.
        /// </summary>
        public IEnumerable<byte> GetRange(int addr32, int words)
        {
            List<byte> range = new List<byte>();
            while (words > 0)
            {
                ushort word = memory[addr32].value;
                range.Add((byte)word);
                if (memory.WordSize == 2)
                    range.Add((byte)(word >> 8));
                words--;
                addr32++;
            }
            return range;
        }

        /// <summary>
        /// Shrinks size while the last word of the range is unused. With addr32 100 and size 4,
        /// word 103 is checked, then 102. If only 100 and 101 are used, the result is 2; an unused
        /// range gives 0.
        /// </summary>
        public int GetUsedSize(int addr32, int size)
        {
            while (0 < size && !memory[addr32 - 1 + size].used)
                size--;
            return size;
        }
    }
}
