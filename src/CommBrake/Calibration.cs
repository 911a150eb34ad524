using System;
using System.Collections.Generic;
using System.Globalization;
using CommBrake;
using RENBEBEX.Cryptography;
using RENBEBEX.Tools;

namespace CommBrake
{
  /// <summary>
  /// This class is used to generate the messages for the normal calibration table (not brake bounds)
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Calibration
  {/// <summary>
  /// is a calibration running 
  /// </summary>
    public bool isRunning = false;
    /// <summary>
    /// queue of messages to be sent
    /// </summary>
    private static List<CommBrakeMsg> cmdList = new List<CommBrakeMsg>();
    /// <summary>
    /// remember if unencrypted data exists
    /// </summary>
    private bool uncryptedDataExists = false;
    /// <summary>
    /// no of bytes already written to device
    /// </summary>
    private Int32 written; 
    /// <summary>
    /// Software type=1, Brakes are calibrated, Software type=2, Brake bounds are calibrated
    /// </summary>
    private Int32 softwareType = -1;
    /// <summary>
    /// Table version byte read from the calibration data; the device's reported version must equal
    /// it or the transfer stops. -1 means no data was prepared yet.
    /// </summary>
    private Int32 requiredTableVersion = -1;

    /// <summary>
    /// packet number of last send message
    /// </summary>
    private Int32 expectedPacketNo = -1; 

    /// <summary>
    /// Revison of running Bootloader
    /// </summary>
    Int32 deviceBootRev = -1;
    /// <summary>
    /// a (temporary) set of the internal use of Xtea coded calibration values
    /// </summary>
    private UInt32[] secretKey = new UInt32[0];
    /// <summary>
    /// Encrypted copy of the table, either taken from a *.kcr file or built from plain data when a
    /// four-word key is set; empty means no encrypted form exists.
    /// </summary>
    private ByteList cryptedData = new ByteList();

    /// <summary>
    /// encryption type
    /// </summary>
    private string cryptType = "";

    //********************************************************************************/
    internal Calibration()
    {
      // Subscribes to the shared protocol instance, so every received message passes through
      // OnReceive; replies are acted on only while isRunning is set.
      CommBrakeProtocol.instance.OnAfterReceive += new delegateCommBrakeMsg(OnReceive);
    }

    //********************************************************************************/
    public CommBrakeProtocol _host
    {
      /// <summary>The instance of the CommBrake class that uses this Calibration class
      /// </summary>
      get { return CommBrakeMsg._host; }
    }

    //********************************************************************************/
    /// <summary>
    /// This method processes the received data that is related to a calibration in process
    /// </summary>
    /// <param name="commBrakeMsg"></param>
    private void OnReceive(CommBrakeMsg commBrakeMsg)
    {
      // if not running ignore received message
      if (!isRunning) return;

      // check if this message is the expected response
      bool okReceived = false;
      // Only the reply to the last sent packet advances the sequence; a stale or foreign reply is
      // dropped without stopping, so the next queued command is sent only after the matching
      // answer.
      if (expectedPacketNo != commBrakeMsg.packetNr)
      {
        // received wrong packetNo
        return;
      }

      switch (commBrakeMsg.cmd)
      {
        case eCommBrakeCmd.CBC_RespInfoValues:
          // 0:anzahlAbschnitte, 2:Versionsnummer, 4:grundwert-Schlüssel, 8:Crypttype, 10:fahrer-Schlüssel, 14:maxGrundwert, 16:maxFahrerGrundwert, 18:EintragsGröse, Grundwert[0]-Addr.Low-Byte, Grundwert[0]-Addr.High-Byte, ...,Grundwert[MaxAb-1]-Addr.Low-Byte, Grundwert[MaxAb-1]-Addr.High-Byte, 38:Grundwert[0]-Anz.Einträge(1.Wert nicht benö.), ..., 56:Grundwert[MaxAb-1]-Anz.Einträge
          Int32 status = commBrakeMsg.GetWord(0);
          // A non-zero status leaves okReceived false, so the sequence stalls here without an
          // error event.
          if (status != 0)
          {
            // do not proceed if request is not accepted
            break;
          }
          Int32 readTableVersion = commBrakeMsg.GetWord(2);
          if (readTableVersion != requiredTableVersion)
          {
            errorStop("Wrong table version, device=" + readTableVersion.ToString() + ", file=" + requiredTableVersion.ToString());
            break;
          }
          // Devices with a bootloader below r3425 take the plain table over the command queue;
          // from r3425 on the encrypted data goes through the flash update path instead.
          if (deviceBootRev < 3425)
          {
            // old application do not use encryption
            if (uncryptedDataExists)
            {
              okReceived = true;
            }
            else
            {
              errorStop("Data is incompatible to bootloader r" + deviceBootRev.ToString());
            }
            break;
          }
          // check existing encryption 
          if (cryptType != "kcr" && cryptType != "")
          {
            errorStop("Wrong encryption type for bootloader r" + deviceBootRev.ToString() + ", *.kcr expected");
            break;
          }
          // At r3425 or newer the plain table cannot be sent, so an encrypted copy is mandatory.
          if (cryptedData.Count == 0)
          {
            errorStop("Secret key missing, can't send to bootloader r" + deviceBootRev.ToString());
            break;
          }

          string info = "Switch to bootloader r" + deviceBootRev.ToString();
          _host.fireFlashUpdateError(info, 0, isRunning, true);

          cmdList.Clear();
          // The queue is cleared and isRunning dropped before the flash update starts, so later
          // replies are ignored here and the Reset queued earlier is never sent.
          isRunning = false;  // stop here, remaining part is done by flashUpdate

          Memory memory = new Memory();
          memory.endianType = eEndian.Big;
          memory.WordSize = 2;
          memory.SetFillWord(0xffff);
          // Encrypted data is placed at word address 7680 as big-endian 16-bit words; unused words
          // are filled with 0xffff.
          memory.AddRange(7680, cryptedData);
          CommBrakeProtocol.instance.flashUpdate.StartFlashUpdateBremsCtrlCalibration(new MemoryWrapper(memory));
          break;

        case eCommBrakeCmd.CBC_StartApp:
          // Four or more data bytes carry two checksums; a mismatch means the stored application
          // differs from the loaded one and the table is not written.
          if (commBrakeMsg.dataLength >= 4)
          {
            Int32 flashCRC = commBrakeMsg.GetWord(0);
            Int32 ramCRC   = commBrakeMsg.GetWord(2);
            if (flashCRC != ramCRC)
            {
              errorStop("Applikation is corrupt, update is required");
              break;
            }
            okReceived = true;
          }
          else
          {
            // A two-byte reply with status 1 means the application already runs, which counts as
            // success.
            if (commBrakeMsg.dataLength == 2)
            {
              Int32 status2 = commBrakeMsg.GetWord(0);
              if (status2 == 1)
              {  // application is already running, this is success - continue with (write) table
                okReceived = true;
                break;
              }
            }
            errorStop("Unexpected response for StartApp");
          }
          break;

        case eCommBrakeCmd.CBC_Versions:
          // 0: Bootloader-Versionsumer, ...
          if (commBrakeMsg.dataLength >= 10)
          {
            // The bootloader revision is kept for the later InfoValues check, which relies on this
            // reply arriving first.
            deviceBootRev = commBrakeMsg.GetWord(0);
            Int32 appStatus = commBrakeMsg.GetWord(8);
            if (appStatus == 0)
            {
              errorStop("bootloader r" + deviceBootRev.ToString() + " is running instead of application");
              break;
            }
            okReceived = true;
            break;
          }
          errorStop("Version response is too short");
          break;

        case eCommBrakeCmd.CBC_EraseBlock:
          // nothing special to do
          okReceived = true;
          break;

        case eCommBrakeCmd.CBC_SecretFunctionsStatus:
          // here also nothing is to do
          okReceived = true;
          break;

        case eCommBrakeCmd.CBC_Kalibrationstabelle_RW:
          // write data received - nothing is to do
          okReceived = true;
          break;

        case eCommBrakeCmd.CBC_Reset:
          // Reset is only accepted as the last step; with commands still queued it stalls the
          // sequence.
          if (cmdList.Count == 0) okReceived = true;
          break;

          // special message, is not send by bootloader
        case eCommBrakeCmd.CBC_TransparentModeEnable:
          // Never marks success, so this reply cannot advance the queue; the sequence is driven by
          // the reply to the key command.
          break;
      }//switch (commBrakeMsg.cmd)

      // continue with next command or terminate
      if (okReceived)
      {
        CommBrakeMsg cmnd = null;
        if (cmdList.Count > 0)
        {
          cmnd = cmdList[0];
          cmdList.RemoveAt(0);
          // Reset gets no reply, so expectedPacketNo is set to 0 instead of its packet number.
          if (cmnd.cmd == eCommBrakeCmd.CBC_Reset)
          {
            // all data is written, reset has no response
            expectedPacketNo = 0;
          }
          else
          {
            // expect this packet number in the response
            expectedPacketNo = cmnd.packetNr;
          }
          cmnd.Send();
        }
        else
        {
          // all calibration messages are sent, no error detected
          isRunning = false;
          // Reached only after the reply to the last queued command; with Reset last that needs a
          // matching reply to packet 0.
          _host.fireFlashUpdateInfo("Calibration ready", 208, isRunning, false, true);
        }
      }

    }

    /// <summary>
    /// Stops the sequence, reports the byte count written so far and drops all queued commands;
    /// replies after this are ignored.
    /// </summary>
    private void errorStop(string errText)
    {
      // one responded message has not been expected
      // fire OnError-Event, discard the uncompleted messages
      isRunning = false;
      _host.fireFlashUpdateError(errText, written, isRunning, true);
      cmdList.Clear();
    }
    //********************************************************************************/
    /// <summary>
    /// Starts the transmission of calibration data to the device.
    /// </summary>
    /// <param name="calibrationData">List of bytes, containing the calibration data to be written into the
    /// calibration table.</param>
    /// <returns>the number of packages to be sent, count is increased by number of errors, zero is returned if nothing is sent</returns>
    public Int32 StartFlashCalibration(ByteList calibrationData)
    {
      // Cleared first, so a rejected short input leaves no version or revision from a previous
      // run.
      requiredTableVersion = -1;
      deviceBootRev = -1;

      written = 0; // no of bytes written into the device
      // Fewer than 100 bytes is taken as no table: nothing is sent and 0 is returned.
      if (calibrationData.Count < 100)
      {
        return 0;
      }

      uncryptedDataExists = false;
      cryptedData.Clear();
      cryptType = "";
      // First byte selects the format: 204 is *.kcr (encrypted, 3-byte header), 192 is *.kc0
      // (plain, 3-byte header), anything else is plain *.kc whose first byte is the table version.
      if (calibrationData[0] == 204)//Crypted Calibration
      {// *.kcr
        cryptType = "kcr";
        requiredTableVersion = calibrationData[1];
        softwareType = calibrationData[2];
        cryptedData.AddRange(calibrationData.GetRange(3, calibrationData.Count - 3));
        // Caller's list is emptied, so no write commands are queued for *.kcr data.
        calibrationData.Clear();
      }
      else if (calibrationData[0] == 192)
      {// *.kc0
        cryptType = "kc0";
        uncryptedDataExists = true;
        requiredTableVersion = calibrationData[1];
        softwareType = calibrationData[2];
        calibrationData.RemoveRange(0, 3);
      }
      else
      {//*.kc
        uncryptedDataExists = true;
        requiredTableVersion = calibrationData[0];
        if (secretKey.Length == 4)
        {//calibration is set, the crypted data is generated here
          cryptedData = CryptCalibData(calibrationData, eEndian.Little);
          // Swaps 16-bit halves in each 4-byte group, e.g. 11 22 33 44 becomes 33 44 11 22.
          cryptedData = ByteSwap(cryptedData, 4); //swap bytes
          cryptType = "kcr";
        }
      }

      cmdList.Clear();
      // Every message takes the packet number current when it is built, so each NextPacketNr call
      // gives the following message its own number.
      CommBrakeMsg.NextPacketNr();

      CommBrakeMsg cmdTransparentModeEnable = new CommBrakeMsg(eCommBrakeCmd.CBC_TransparentModeEnable, "");

      CommBrakeMsg.NextPacketNr();

      // Start App if not already running
      CommBrakeMsg cmdStartApp = new CommBrakeMsg(eCommBrakeCmd.CBC_StartApp); //always
      cmdList.Add(cmdStartApp);

      CommBrakeMsg.NextPacketNr();
      // Sent directly rather than queued; its reply starts the sequence, whose first queued
      // command is StartApp.
      CommBrakeMsg cmdSetKey = new CommBrakeMsg(eCommBrakeCmd.CBC_EnableSecretFunctions, "00 00 00 00 00 00 00 00");

      CommBrakeMsg.NextPacketNr();

      CommBrakeMsg cmdGetVersions = new CommBrakeMsg(eCommBrakeCmd.CBC_GetVersions); 
      cmdList.Add(cmdGetVersions);

      CommBrakeMsg.NextPacketNr();
      CommBrakeMsg cmdGetCalInfo = new CommBrakeMsg(eCommBrakeCmd.CBC_GetInfoValues); 
      cmdGetCalInfo.AddUInt16(0);
      cmdList.Add(cmdGetCalInfo);

      if (uncryptedDataExists)
      {
        CommBrakeMsg.NextPacketNr();
        CommBrakeMsg cmdEraseBlock = new CommBrakeMsg(eCommBrakeCmd.CBC_EraseBlock, "CA B0"); // Erase "Kalibrationstabelle und Schlüsseltabelle"
        cmdList.Add(cmdEraseBlock);
        // Table is sent in records of up to four bytes; 418 bytes give 105 records, the last
        // holding two.
        for (int pos = 0; pos < calibrationData.Count; )
        {
          CommBrakeMsg.NextPacketNr();
          CommBrakeMsg cmdLine = new CommBrakeMsg(eCommBrakeCmd.CBC_Kalibrationstabelle_RW);
          for (int length = 4; length > 0 && pos < calibrationData.Count; length--)
          {
            cmdLine.AddByte(calibrationData[pos++]);
          }
          cmdList.Add(cmdLine);
        }
      }

      //last command
      CommBrakeMsg.NextPacketNr();
      CommBrakeMsg cmdReset = new CommBrakeMsg(eCommBrakeCmd.CBC_Reset);
      cmdList.Add(cmdReset);

      // No reply is processed for this message, so it is sent before isRunning is set.
      cmdTransparentModeEnable.Send();

      expectedPacketNo = cmdSetKey.packetNr;
      isRunning = true;
      cmdSetKey.Send();

      // Reset is not counted, e.g. StartApp, GetVersions, GetInfoValues and Reset with no plain
      // data return 3.
      return cmdList.Count - 1;
    }

    //********************************************************************************/
    /// <summary>
    /// converts a array of string to a list of byte, according to the sequence and size in minSizeTable
    /// </summary>
    /// <param name="hexString"></param>
    /// <param name="numberStyle"></param>
    /// <param name="minSizeTable"></param>
    /// <param name="errorText"></param>
    /// <param name="entryPos">inout, incremented by number of numbers and strings handled</param>
    /// <param name="valueList">adds all converted values as whole byte, sum is not possible, 
    /// however the size is not verified. Members added to list in item order</param>
    /// <returns></returns>
    public static List<byte> StringToList(string hexString, eNumberStyle numberStyle, 
      List<byte> minSizeTable, out string errorText, ref Int32 entryPos, List<Int32> valueList)
    {
      // split into a array of string parts
      List<byte> byteList = new List<byte>();
      // Values are separated by ';' or '#'; each field consumes one table entry.
      string[] strList = CommandLineParser.SplitCommandLineArgument(hexString, ";#", true);
      errorText = "";
      if (strList.Length >= 1)
      {
        foreach (string numberStr in strList)
        {
          int itemSize = 0;
          // Entries beyond the table get size 0, which rejects further numbers.
          if (minSizeTable != null && entryPos < minSizeTable.Count)
            itemSize = minSizeTable[entryPos];
          // Sizes above 4 mark a string field: quoted text of at most that many bytes, zero padded
          // to the full size.
          if (itemSize > 4)
          {
            // convert and catenate string
            if (numberStr == "") continue; // ignore empty string
            if (!numberStr.Contains("\""))
            {
              errorText = "String expected";
              break;
            }
            string strValue = CommandLineParser.RemoveMatchingQuotes(numberStr);
            byte[] strBytes = CommBrakeMsg.StringToByteArray(strValue);
            if (strBytes.Length > itemSize)
            {
              errorText = String.Format("String too long, max length={0}", itemSize);
              break;
            }
            byteList.AddRange(strBytes);
            // catenate zero filler
            for (int i = strBytes.Length; i < itemSize; i++)
            {
              byteList.Add(0);
            }
          }
          else
          {
            Int32 intValue;
            bool convOk;
            if (numberStyle == eNumberStyle.Hex)
            {
              convOk = Int32.TryParse(numberStr, NumberStyles.AllowHexSpecifier,
                CultureInfo.InvariantCulture, out intValue); // allow hex style
            }
            else
            {
              // Decimal parsing with NumberStyles.None rejects signs and spaces, so only values
              // from 0 upward get through.
              convOk = Int32.TryParse(numberStr, NumberStyles.None,
                CultureInfo.InvariantCulture, out intValue); // only decimal and integral style
            }
            // Unparsable fields, including empty ones, are skipped and consume no table entry.
            if (!convOk) continue;
            if (itemSize == 0)
            {
              errorText = "Too much data, found data after end of calibration";
              break;
            }
            if (intValue >= (1 << 8) && itemSize == 1)
            {
              errorText = "Value too large, only 0-255 is allowed";
              break;
            }
            if (intValue >= (1 << 16) && itemSize == 2)
            {
              errorText = "Value too large, only 0-65535 is allowed";
              break;
            }
            // Only numeric values are collected; strings are not passed on.
            valueList.Add(intValue);
            if (itemSize == 2)
            { // 2 byte Low High byte sequence
              // Low byte first, e.g. 1000 gives E8 03.
              byteList.Add((byte)intValue);
              byteList.Add((byte)(intValue >> 8));
            }
            else
            { // 1 byte
              byteList.Add((byte)intValue);
            }
          }

          entryPos++;

        }
      }

      return byteList;
    }

    //********************************************************************************/
    /// <summary>
    /// converts an array of strings to a normal calibration record
    /// </summary>
    /// <param name="lines"></param>
    /// <returns></returns>
    private ByteList TextBlockToByteList(string[] lines, List<byte> minSizeTable, List<Int32> valueList)
    {
      ByteList dataBytes = new ByteList();
      Int32 lineNo = 0; // for error messages
      Int32 entryPos = 0; // inout
      // entryPos runs across all lines, so a value's table position depends only on its order, not
      // its line.
      foreach (string tLine in lines)
      {
        string errorText;
        lineNo++;
        dataBytes.AddRange(StringToList(tLine, eNumberStyle.Decimal, minSizeTable, out errorText,
          ref entryPos, valueList));
       
        if (errorText != "" )
        {
          errorText = string.Format("Err near line {0}: {1}", lineNo, errorText);
          errorStop(errorText);
          dataBytes.Clear();
          return dataBytes;
        }
      }//foreach (string tLine in lines)
      
      // Every entry must be filled; fewer values clear the result and report an error.
      if (entryPos != minSizeTable.Count)
      {
        string errorText = string.Format("Not enough data expected {0} entrys, found: {1}", minSizeTable.Count, entryPos);
        errorStop(errorText);
        dataBytes.Clear();
      }
      return dataBytes;
    }

    //********************************************************************************/
    /// <summary>
    /// This method creates the full calibration data structure from the text data found in
    /// calibration data lines
    /// </summary>
    /// <param name="lines">newline seperated string, containing the calibration data</param>
    /// <returns>a list of bytes to be send to the device</returns>
    public ByteList TextToCalibrationData(string[] lines)
    {
      // One byte size per entry in order: 1 and 2 are byte and word numbers, 14 and 20 are
      // fixed-length strings.
      List<byte> minSizeTable = new List<byte> {
        1,1,14,20,2,2,2,2,1,1,2,
        1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2,
        2,2,2,2,2,2,2,2,2,2
      };

      // Set to -1 so an error raised during parsing reports -1 as the written count.
      written = -1;
      List<Int32> valueList = new List<Int32>();
      ByteList dataBytes = TextBlockToByteList(lines, minSizeTable, valueList);

      // An empty list here means the parser already reported an error.
      if (dataBytes.Count > 2) // error check
      {
        int lineFormat = dataBytes[0];
        if ( lineFormat == 1)
        { // remove first "version" byte
          // A leading format value of 1 is dropped, shifting the table by one byte.
          dataBytes.RemoveAt(0);
        }
        // fill missing data with 0xff
        for (int i = dataBytes.Count; i < 416; i++)
        {
          dataBytes.Add(0xff);
        }
        // add CRC
        UInt16 crc = CRC16.calc_crc16(0, dataBytes);
        // CRC is appended low byte first.
        dataBytes.Add((byte)(crc));
        dataBytes.Add((byte)(crc >> 8));

        // pass the values to the power calculator
        PowerCalculator.Init();
        if (PowerCalculator.available)
        {
          PowerCalculator.SetTable.Invoke(valueList.Count, valueList.ToArray());
        }

      }
      return dataBytes;
    }

    //********************************************************************************/
    /// <summary>
    /// sets secret key directly
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool SetKey(UInt32[] key)
    {
      // Anything other than four words is rejected and the previous key stays.
      if (key.Length != 4) return false;
      secretKey = key;
      return true;
    }

    //********************************************************************************/
    /// <summary>
    /// encrypt calibration data
    /// </summary>
    /// <param name="bl"></param>
    /// <param name="secretKey"></param>
    /// <returns></returns>
    public ByteList CryptCalibData(ByteList bl, UInt32[] secretKey, eEndian endianType)
    {
      // SECURITY beginning OF PRIVATE PART
      // encrypt data 
      tsXteaCBCEntry xte = new tsXteaCBCEntry();
      xte.encrypt = true;
      xte.startAddr = 0;
      // A fixed 256 is given as the range size regardless of the input length.
      xte.size = 256;
      xte.key[0] = secretKey[0];
      xte.key[1] = secretKey[1];
      xte.key[2] = secretKey[2];
      xte.key[3] = secretKey[3];
      xte.initvector[0] = 0;
      xte.initvector[1] = 0;

      Memory dataMem = new Memory(0, bl, endianType);
      xte.EncryptRange(dataMem);
      return dataMem.GetBytelist(0, (Int32)xte.size);
      // SECURITY end OF PRIVATE PART
    }

    /// <summary>
    /// encrypt calibration data with the secret key set before
    /// </summary>
    /// <param name="bl"></param>
    /// <param name="endianType"></param>
    /// <returns></returns>
    public ByteList CryptCalibData(ByteList bl, eEndian endianType)
    {
      return CryptCalibData(bl, secretKey, endianType);
    }
    
    /// <summary>
    /// encrypt calibration data
    /// </summary>
    /// <param name="bl"></param>
    /// <param name="secretKey"></param>
    /// <returns></returns>
    public ByteList CryptCalibData2(ByteList bl, UInt32[] secretKey, eEndian endianType)
    {
      // SECURITY beginning OF PRIVATE PART
      // encrypt data 
      tsXteaCBCEntry xte = new tsXteaCBCEntry();
      xte.encrypt = true;
      xte.startAddr = 0;
      // Range size is half the byte count, e.g. 418 bytes give 209.
      xte.size = (UInt32) bl.Count / 2;
      xte.key[0] = secretKey[0];
      xte.key[1] = secretKey[1];
      xte.key[2] = secretKey[2];
      xte.key[3] = secretKey[3];
      xte.initvector[0] = 0;
      xte.initvector[1] = 0;

      Memory dataMem = new Memory(0, bl, endianType);

      // Despite the name, this method decrypts with the given key.
      xte.encrypt = false;
      xte.initvector[0] = 0;
      xte.initvector[1] = 0;

      xte.DecryptRange(dataMem);
      return dataMem.GetBytelist(0, (Int32)xte.size);
      // SECURITY end OF PRIVATE PART
    }

    public ByteList ByteSwap(ByteList bl, int swapSize)
    {
      ByteList res = new ByteList();
      if (swapSize == 2)
      {
        // An odd trailing byte is dropped; with size 4 up to three trailing bytes are dropped.
        for (int i = 0; i < bl.Count - 1; i += 2)
        {
          res.Add(bl[i + 1]);
          res.Add(bl[i]);
        }
      }
      else if (swapSize == 4)
      {
        for (int i = 0; i < bl.Count - 3; i += 4)
        {
          res.Add(bl[i + 2]);
          res.Add(bl[i + 3]);
          res.Add(bl[i]);
          res.Add(bl[i + 1]);
        }
      }
      return res;
    }
  }
}
