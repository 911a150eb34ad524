/*
 * Runs a flash update as a stop-and-wait exchange of messages. StartUpdate fills the static
 * cmdList with reset, version-query and erase messages and sends a first message. Each reply that
 * reaches OnAfterReceive with the expected command sends the next queued message. Erase and
 * write-data replies append one data block at a time until the address range is done, and StartApp
 * is queued last. A 100 ms timer resends the current message after its timeout, within per-message
 * and whole-update limits, and all progress and failures go out through the host's
 * fireFlashUpdateInfo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO.Ports;

namespace CommBrake
{
    /// <summary>
    /// Methods run in separate thread, so all errors and wrning should be sent as event and the caller
    /// should take care, when the events should be 
    /// - checked (e.g. last written block) 
    /// - displayed (in other thread
    /// - forwarded
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class FlashUpdate : IFlashUpdate
    {
        /// <summary>
        /// Words per display data block; display blocks use this instead of WORDS_PER_PACKET, and
        /// StartUpdate divides by it for the display block count.
        /// </summary>
        const int DisplayBlockSize = 256;
        bool isCalibration;
        /// <summary>
        /// currentAddr is the start of the block in flight and advances only once that block is
        /// acknowledged; stopAddr is exclusive.
        /// </summary>
        int currentAddr, stopAddr;
        /// <summary>
        /// Size of the last queued block; the next non-repeat call adds it to currentAddr and
        /// totalWritten.
        /// </summary>
        int writeBytes;
        int totalWritten;
        /// <summary>
        /// Block length for controller updates: RestoreSettings sets 4 and the controller start
        /// methods set 24.
        /// </summary>
        public int WORDS_PER_PACKET;
        /// <summary>
        /// Milliseconds slept after each write-data reply before the next block goes out; 0 means
        /// no pause.
        /// </summary>
        public int PacketDelay;

        // --------------
        IMemoryImage memoryImage;
        /// <summary>
        /// StartUpdate sets this; finishing or failing clears it. Replies that arrive while it is
        /// false are ignored.
        /// </summary>
        public bool isRunning = false;
        // --------------
        bool use32BitAddr;

        /// <summary>
        /// Static, so every FlashUpdate instance shares one queue of messages still to send; its
        /// head is sent when the current reply arrives.
        /// </summary>
        static List<CommBrakeMsg> cmdList = new List<CommBrakeMsg>();

        #region Repeat logik
        /// <summary>
        /// Command the awaited reply must carry; any other reply has no effect.
        /// </summary>
        eCommBrakeCmd responseExpected;
        /// <summary>
        /// Revision word taken from the update file; set to 0 for calibration.
        /// </summary>
        int updateBootRevision;

        /// <summary>
        /// Resends of the current message; reset whenever a new message is taken from cmdList.
        /// </summary>
        int msgResendCount = 0;
        DateTime msgTimeoutAt;

        /// <summary>
        /// Resends across the whole update; only StartUpdate resets it.
        /// </summary>
        int totalErrorCount = 0;

        int MAX_MSG_RETRIES;
        int MAX_TOTAL_ERROR_COUNT;

        /// <summary>
        /// Selects the display path: 256-word blocks carrying a 32-bit address and a length field.
        /// </summary>
        bool isDisplay = false;

        #endregion

        /// <summary>
        /// Time allowed for a reply before the timer resends; RestoreSettings sets 3 seconds.
        /// </summary>
        TimeSpan MSG_TIMEOUT;
        /// <summary>
        /// Reads CommBrakeMsg's static host, so reports go through whichever component was
        /// constructed last.
        /// </summary>
        public CommBrakeProtocol _host { get { return CommBrakeMsg._host; } }
        CommBrakeMsg currentMsg;
        /// <summary>
        /// Cleared when the matching reply arrives, which stops the timer from resending that
        /// message.
        /// </summary>
        bool isTimeoutActive;
        /// <summary>
        /// Ticks every 100 ms, so a timeout is noticed up to 100 ms after msgTimeoutAt.
        /// </summary>
        System.Timers.Timer timeoutTimer = new System.Timers.Timer(100);
        /// <summary>
        /// Write-data replies with a nonzero error code tolerated per update before it stops;
        /// StartUpdate sets 10.
        /// </summary>
        int programRetryCount;

		/// <summary>
		/// Requires a CommBrakeProtocol to have been constructed first, because it dereferences
		/// CommBrakeProtocol.instance.
		/// </summary>
		internal FlashUpdate()
        {
            // RestoreSettings runs before the timer is hooked, so packet size, retry limits and
            // timeout hold their defaults from the start.
            CommBrakeProtocol.instance.OnAfterReceive += OnAfterReceive;
            RestoreSettings();
            timeoutTimer.Elapsed += timeoutTimer_Elapsed;
        }
        
        /// <summary>
        /// Marks the update stopped, reports errText as an error with 0 bytes written, and empties
        /// the queue.
        /// </summary>
        void errorStop(string errText)
        {
            isRunning = false;
            _host.fireFlashUpdateError(errText, 0, isRunning, false);
            cmdList.Clear();
        }
        
        /// <summary>
        /// Restores packet size, delay, retry limits, display mode and timeout to their defaults;
        /// the start methods later override WORDS_PER_PACKET.
        /// </summary>
        public void RestoreSettings()
        {
            WORDS_PER_PACKET = 4;
            PacketDelay = 0;

            MAX_MSG_RETRIES = 5;
            MAX_TOTAL_ERROR_COUNT = 100;

            isDisplay = false;

            MSG_TIMEOUT = new TimeSpan(0, 0, 3);
        }

        void OnAfterReceive(CommBrakeMsg commBrakeMsg)
        {
            bool useCurrentBlock = false;
            if (!isRunning) return;
            // Only the reply named by responseExpected advances the update; any other message
            // leaves the timeout armed.
            if (responseExpected != commBrakeMsg.cmd)
                return;
            // Disarms the resend of the message just answered.
            isTimeoutActive = false;
            switch (commBrakeMsg.cmd)
            {
                // Erase reply: writeBytes is still 0, so AddFlashBlock(false) queues the first
                // block at startAddr.
                case eCommBrakeCmd.CBC_EraseBlock:
                    useCurrentBlock = true;
                    AddFlashBlock(false);
                    break;
                case eCommBrakeCmd.CBC_WriteDataBlock:
                    {
                        if (PacketDelay > 0)
                            System.Threading.Thread.Sleep(PacketDelay);
                        int errorNr = -1;
                        bool repeatLastBlock = false;
                        // With dataLength below 2, errorNr stays -1 and counts as a write error
                        // below.
                        if (commBrakeMsg.dataLength >= 2)
                            errorNr = commBrakeMsg.GetWord(0);
                        // Code 254 ends the update at once, without using a retry.
                        if (errorNr == 254)
                        {
                            errorStop("Range Error");
                        }
                        else
                        {
                            if (errorNr != 0) // We do not yet know all causes for error
                            {
                                // The 10 retries are shared by all blocks of one update, not
                                // granted per block. A failed block is rebuilt at the same
                                // address.
                                if (programRetryCount > 0)
                                {
                                    programRetryCount--;
                                    repeatLastBlock = true;
                                }
                                else
                                {
                                    errorStop("Too many errors, last error "+errorNr);
                                    break;
                                }
                            }
                            // AddFlashBlock returns false once currentAddr has reached stopAddr;
                            // StartApp is then queued as the last message.
                            if (!AddFlashBlock(repeatLastBlock))
                            {
                                CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_StartApp);
                                msg.tag = "Start Application";
                                cmdList.Add(msg);
                            }
                            useCurrentBlock = true;
                        }
                    }
                    break;
                case eCommBrakeCmd.CBC_StartApp:
                    {
                        isRunning = false;
                        string status;
                        bool isError;
                        // Success means GetWord(0) equals GetWord(2) in the reply. Either way the
                        // update is over, and isRunning is already false when reported.
                        if (commBrakeMsg.GetWord(0) == commBrakeMsg.GetWord(2))
                        {
                            status = "Application started";
                            isError = false;
                        }
                        else
                        {
                            status = "Application start failed";
                            isError = true;
                        }
                        _host.fireFlashUpdateInfo(status, totalWritten, isRunning, isError, false);
                    }
                    break;
                // These replies carry nothing to check; they only release the next queued message.
                case eCommBrakeCmd.CBC_Reset:
                case eCommBrakeCmd.CBC_SecretFunctionsStatus:
                case eCommBrakeCmd.CBC_TransparentModeEnable:
                    useCurrentBlock = true;
                    break;
                case eCommBrakeCmd.CBC_Versions:
                    if (commBrakeMsg.dataLength < 2)
                        errorStop("Version command failed");
                    else
                    {
                        int bootloaderRevision = commBrakeMsg.GetWord(0);
                        string infoText = string.Format("BootSVN: {0}", bootloaderRevision);
                        // Display updates only report the revision. Calibration needs a device
                        // revision above 3102. A full controller update needs the device at
                        // exactly 3102 with the file at most 3102, or both above 3102, so a device
                        // below 3102 always fails.
                        if (isDisplay)
                        {
                            useCurrentBlock = true;
                            _host.fireFlashUpdateInfo(infoText, totalWritten, isRunning, isError: false, isFromCalib: false);
                        }
                        else if (isCalibration)
                        {
                            if (bootloaderRevision <= 3102)
                            {
                                errorStop(string.Format("Internal failure, calibrating old Bootloader r{0}", bootloaderRevision));
                            }
                            else
                                useCurrentBlock = true;
                        }
                        else
                        {
                            // E.g. a file whose revision word was 0xFFFF is treated as 4464, so it
                            // passes only on a device above 3102.
                            if (bootloaderRevision == 3102 && updateBootRevision <= 3102) // Works also in the range between
                            {
                                _host.fireFlashUpdateInfo(infoText, totalWritten, isRunning, isError: false, isFromCalib: false);
                                useCurrentBlock = true;
                            }
                            else if (bootloaderRevision > 3102 && updateBootRevision > 3102) // Works also in the range between
                            {
                                _host.fireFlashUpdateInfo(infoText, totalWritten, isRunning, isError: false, isFromCalib: false);
                                useCurrentBlock = true;
                            }
                            else
                            {
                                errorStop(string.Format("Wrong update file(Boot r{0} for BremsCtrl-Boot r{1}", updateBootRevision, bootloaderRevision));
                            }
                        }
                    }
                    break;

                default: break; // Just to find missing cmd ending up
            }
            if (useCurrentBlock)
            {
                if (cmdList.Count > 0)
                {
                    msgResendCount = 0;
                    CommBrakeMsg next = cmdList[0];
                    cmdList.RemoveAt(0);
                    eCommBrakeCmd expectedAnswer = next.cmd;
                    // A request below 0xF0 waits for the next code up, e.g. 0x20 waits for 0x21;
                    // from 0xF0 up, the reply carries the request's own code.
                    if ((byte)next.cmd < 0xF0)
                        expectedAnswer = (eCommBrakeCmd)((int)expectedAnswer + 1);
                    SecureSend(next, expectedAnswer);
                }
                else
                    currentMsg = null;
            }
        }

        /// <summary>
        /// Records the message and its expected reply, sends it, and arms a timeout. The tag goes
        /// out as progress text, empty when the message has none.
        /// </summary>
        void SecureSend(CommBrakeMsg msg, eCommBrakeCmd responseExpected)
        {
            currentMsg = msg;
            this.responseExpected = responseExpected;
            currentMsg.Send();
            // The timeout is measured from after Send returns.
            msgTimeoutAt = DateTime.Now.Add(MSG_TIMEOUT);
            isTimeoutActive = true;
            string tag = currentMsg.tag as string;
            if (tag == null)
                tag = "";
            _host.fireFlashUpdateInfo(tag, totalWritten, isRunning, isError: false, isFromCalib: false);
        }

        /// <summary>
        /// With defaults, a message is sent once and resent up to 5 times, and a 6th timeout on it
        /// stops the update. At most 100 resends are allowed per update; after that, the next
        /// timeout stops it with "Too much errors".
        /// </summary>
        void Resend()
        {
            if (msgResendCount < MAX_MSG_RETRIES && totalErrorCount < MAX_TOTAL_ERROR_COUNT)
            {
                msgResendCount++;
                totalErrorCount++;
                SecureSend(currentMsg, responseExpected);
            }
            else if (msgResendCount >= MAX_MSG_RETRIES)
            {
                string err = string.Format("Failed: Too much msg retries at message {0}", currentMsg.cmd);
                isRunning = false;
                _host.fireFlashUpdateError(err, totalWritten, isRunning, isFromCalib: isCalibration);
            }
            else
            {
                string err = "Failed: Too much errors";
                isRunning = false;
                _host.fireFlashUpdateError(err, totalWritten, isRunning, isFromCalib: isCalibration);
            }
        }

        void timeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread each tick. The flag is cleared before Resend so the same
            // expired deadline is not acted on twice.
            if (isTimeoutActive && DateTime.Now > msgTimeoutAt)
            {
                isTimeoutActive = false;
                Resend();
            }
        }

        /// <summary>
        /// Takes care to add a flash block to cmdList
        /// </summary>
        /// <param name="repeatLastBlock">Repeat current block (for transmission errors)</param>
        /// <returns>true if block added, false if flashing finished</returns>
        bool AddFlashBlock(bool repeatLastBlock)
        {
            if (isDisplay)
                return AddFlashBlockDisplay(repeatLastBlock);
            // A repeat keeps currentAddr and totalWritten unchanged, so the same block is rebuilt
            // from the same address.
            if (!repeatLastBlock)
            {
                currentAddr += writeBytes;
                totalWritten += writeBytes;
            }
            int blockEnd, restBytes, nextBlock;
            do
            {
                // Example with 24-word packets from 0x700 to 0x1E00: the first block is 0x700 to
                // 0x718, and the last starts at 0x1DF8 and holds 8 words. The call after that gets
                // restBytes 0 and returns false.
                blockEnd = Math.Min(currentAddr + WORDS_PER_PACKET, stopAddr);
                restBytes = blockEnd - currentAddr;
                nextBlock = WORDS_PER_PACKET;
                if (nextBlock == 0)
                    currentAddr += restBytes;
            }
            while (nextBlock == 0 && restBytes > 0);
            if (restBytes > 0)
            {
                CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_WriteDataBlock);
                if (use32BitAddr)
                    msg.AddUInt32((uint)currentAddr);
                else
                    msg.AddUInt16((ushort)currentAddr);
                // The address is followed directly by the image bytes, with no length field,
                // unlike display blocks.
                msg.AddRange(memoryImage.GetRange(currentAddr, restBytes));
                msg.tag = string.Format("Flashing {0:X4}", currentAddr);
                cmdList.Add(msg);
            }
            // Holds this block's size so the next non-repeat call steps past it; it is 0 once the
            // range is done.
            writeBytes = restBytes;
            return restBytes > 0;
        }

        bool AddFlashBlockDisplay(bool repeatLastBlock)
        {
            try
            {
                if (!repeatLastBlock)
                {
                    currentAddr += writeBytes;
                    totalWritten += writeBytes;
                }
                // Example from 0x8000 to 0x80000: each block is 256 words, 1920 blocks in all.
                int blockEnd = Math.Min(currentAddr + DisplayBlockSize, stopAddr);
                int restBytes = blockEnd - currentAddr;
                if (restBytes > 0)
                {
                    int nextBlock = DisplayBlockSize;
                    if (restBytes < nextBlock)
                        nextBlock = restBytes;
                    CommBrakeMsg msg = new CommBrakeMsg(eCommBrakeCmd.CBC_WriteDataBlock);
                    // Display block layout: 32-bit address, then a 16-bit word count, then the
                    // data.
                    msg.AddUInt32((uint)currentAddr);
                    msg.AddUInt16((ushort)nextBlock);
                    msg.AddRange(memoryImage.GetRange(currentAddr, nextBlock));
                    msg.tag = string.Format("Flashing {0:X4}", currentAddr);
                    cmdList.Add(msg);
                }
                writeBytes = restBytes;
                return restBytes > 0;
            }
            catch (Exception ex)
            {
                errorStop(ex.Message);
            }
            // Any exception stops the display update with its message. The update has not
            // finished, so true keeps the caller from queuing StartApp.
            return true;
        }

        #region API (COM)

        /// <summary>
        /// Controller entry shared by the file and calibration starts; addresses are 16-bit.
        /// </summary>
        int StartFlashUpdateBremsCtrl(IMemoryImage memoryImage, int startAddr, int stopAddr, short eraseOptions)
        {
            use32BitAddr = false;
            return StartUpdate(memoryImage, startAddr, stopAddr, isBremsCtrl: true, eraseOptions);
        }

        public int StartFlashUpdateBremsCtrl(HexLoader hexloader)
        {
            WORDS_PER_PACKET = 24;

            // The 16-bit value at 0x1FEA of the file picks the start address. 3102 starts writing
            // at 0x700. 0xFFFF starts at 0x600 and is then treated as 4464 for the version check.
            // Any other value stops with an error and returns 0. Controller file writes all end at
            // 0x1E00.
            updateBootRevision = hexloader.memory.ReadValue16(0x1FEA, true);

            int startAddr;
            if (updateBootRevision == 3102)
                startAddr = 0x700;
            else if (updateBootRevision == 0xFFFF)
            {
                startAddr = 0x600;
                updateBootRevision = 4464;
            }
            else
            {
                errorStop("Invalid file, expected a *.SC file");
                return 0;
            }

            return StartFlashUpdateBremsCtrl(hexloader.GetMemoryImage(), startAddr, 0x1E00, (short)eErase.Nothing);
        }

        public int StartFlashUpdateBremsCtrlCalibration(IMemoryImage cryptedData)
        {
            WORDS_PER_PACKET = 24;

            // A start of 0x1E00 makes StartUpdate flag calibration; the range is 0x1E00 up to
            // 0x1F00, erased with the calibration option.
            return StartFlashUpdateBremsCtrl(cryptedData, 0x1E00, 0x1F00, (short)eErase.Calibration);
        }

        int StartFlashUpdateDisplay(IMemoryImage memoryImage, int startAddr, int stopAddr)
        {
            use32BitAddr = true;
            return StartUpdate(memoryImage, startAddr, stopAddr, isBremsCtrl: false);
        }

        public int StartFlashUpdateDisplay(HexLoader hexloader)
        {
            WORDS_PER_PACKET = 128;

            // Display image range: 0x8000 up to, but not including, 0x80000.
            return StartFlashUpdateDisplay(hexloader.GetMemoryImage(), 0x8000, 0x80000);
        }

        int StartUpdate(IMemoryImage memoryImage, int startAddr, int stopAddr, bool isBremsCtrl)
        {
            return StartUpdate(memoryImage, startAddr, stopAddr, isBremsCtrl, (short)eErase.Nothing);
        }

        /// <summary>
        /// Resets counters and the queue, then queues reset, the version query (controller only)
        /// and erase. Data blocks follow only after the erase reply.
        /// </summary>
        int StartUpdate(IMemoryImage memoryImage, int startAddr, int stopAddr, bool isBremsCtrl, short eraseOptions)
        {
            currentMsg = null;
            msgResendCount = 0;
            totalErrorCount = 0;
            programRetryCount = 10;

            // Clearing drops messages left over from an earlier unfinished run.
            cmdList.Clear();
            isRunning = true;
            isCalibration = false;
            if (isBremsCtrl)
            {
                isDisplay = false;
                use32BitAddr = false;
                // A controller range starting at 0x1E00 counts as calibration, which changes the
                // revision check in the Versions reply.
                if (startAddr == 0x1E00)
                    isCalibration = true;
            }
            else
            {
                isDisplay = true;
                use32BitAddr = true;
                WORDS_PER_PACKET = 64;
            }
            
            if (isCalibration)
                updateBootRevision = 0; // is later versions
            CommBrakeMsg msgTransparentModeEnable;
            if (isBremsCtrl)
                msgTransparentModeEnable = new CommBrakeMsg(eCommBrakeCmd.CBC_TransparentModeEnable, "");
            else
                msgTransparentModeEnable = new CommBrakeMsg(eCommBrakeCmd.CBC_TransparentModeDisable, "");
            CommBrakeMsg.NextPacketNr();

            CommBrakeMsg msgEnableSecretFunctions;
            if (isBremsCtrl)
                msgEnableSecretFunctions = new CommBrakeMsg(eCommBrakeCmd.CBC_EnableSecretFunctions, "CONTROLLER_UNLOCK_CODE");
            else
                msgEnableSecretFunctions = new CommBrakeMsg(eCommBrakeCmd.CBC_EnableSecretFunctions, "DISPLAY_UNLOCK_CODE");
            CommBrakeMsg.NextPacketNr();

            CommBrakeMsg msgReset = new CommBrakeMsg(eCommBrakeCmd.CBC_Reset, "");
            // Only the display reset carries an extra 16-bit argument.
            if (!isBremsCtrl)
                msgReset.AddUInt16(0xD100);
            msgReset.tag = "Resetting";
            cmdList.Add(msgReset);
            CommBrakeMsg msgGetVersions = null;
            // Only controller updates query versions, so display updates never reach the revision
            // check.
            if (isBremsCtrl)
            {
                CommBrakeMsg.NextPacketNr();
                msgGetVersions = new CommBrakeMsg(eCommBrakeCmd.CBC_GetVersions, "");
                cmdList.Add(msgGetVersions);
            }

            CommBrakeMsg.NextPacketNr();
            CommBrakeMsg msgEraseBlock;
            if (isBremsCtrl)
                msgEraseBlock = new CommBrakeMsg(eCommBrakeCmd.CBC_EraseBlock, "B0 01");
            else
                msgEraseBlock = new CommBrakeMsg(eCommBrakeCmd.CBC_EraseBlock, "B0 0D");
            // eraseOptions is appended after the fixed erase data.
            msgEraseBlock.AddInt16(eraseOptions);
            msgEraseBlock.tag = "Erasing";
            cmdList.Add(msgEraseBlock);

            currentAddr = startAddr;
            this.stopAddr = stopAddr;
            // Zero writeBytes lets the erase reply's AddFlashBlock(false) start at startAddr
            // without advancing.
            this.writeBytes = 0;
            this.totalWritten = 0;
            this.memoryImage = memoryImage;

            // Both paths resend a message whose reply does not come in time.
            timeoutTimer.Enabled = true;
            // Controller: the transparent-mode message goes out without waiting for a reply, then
            // the secret-functions message waits for CBC_SecretFunctionsStatus, whose reply starts
            // the queue. Display: the reset is taken from the queue and sent directly, expecting a
            // reply with its own command code.
            if (isBremsCtrl)
            {
                msgTransparentModeEnable.Send();
                SecureSend(msgEnableSecretFunctions, eCommBrakeCmd.CBC_SecretFunctionsStatus);
            }
            else
            {
                msgResendCount = 0;
                CommBrakeMsg next = cmdList[0];
                cmdList.RemoveAt(0);
                SecureSend(next, next.cmd);
            }

            // Approximate block count for progress, e.g. (0x1E00-0x700)/24 = 245; display blocks
            // are DisplayBlockSize long.
            return (stopAddr - startAddr) / (isDisplay ? DisplayBlockSize : WORDS_PER_PACKET);
        }

        #endregion
    }
}
