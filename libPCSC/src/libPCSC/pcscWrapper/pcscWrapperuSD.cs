using System;
using System.IO;
using System.Threading;

namespace libPCSC.pcscWrapper
{
    /// <summary>
    /// uSD pcsc emulator
    /// </summary>
    public class pcscWrapperuSD : IpcscWrapper
    {
        /// <summary>
        /// Context value
        /// </summary>
        private static nuint ReadOnlyhContext = 1;

        /// <summary>
        /// Handle to card
        /// </summary>
        private static nuint CardHandle = 2;

        private static string sComFile = microSdFiles.DataFile;

        private static string sComFile2 = microSdFiles.StatusFile;

        /// <summary>
        /// This is the size of one transfer block. It limits command and response sizes and is also
        /// used as the FileStream buffer size.
        /// </summary>
        private static int iMaxDataSize = 512;

        /// <summary>
        /// Unbuffered file access flag (not named in FileOptions)
        /// </summary>
        private const FileOptions FILE_FLAG_NO_BUFFERING = (FileOptions)0x20000000;

        private microSdConfiguration MyConfig;

        private pcscLogging mLog;

        /// <summary>
        /// Drive of the found uSD card
        /// </summary>
        private DriveInfo MyUSD;

        /// <summary>
        /// Stops the reader watch loops when set
        /// </summary>
        private bool loop;

        /// <summary>
        /// Result of the drive search in Init
        /// </summary>
        public bool bCardV1Present;

        /// <summary>
        /// This lock guards the drive search and the write to MyUSD.
        /// </summary>
        private object ReaderStateLock = new object();

        /// <summary>
        /// Initialize the uSD object with stored config values
        /// </summary>
        public pcscWrapperuSD()
        {
            mLog = new pcscLogging();
            // Configuration is loaded from the embedded resource. It can be replaced later through
            // Init.
            MyConfig = new microSdConfiguration(libPCSC.Properties.Resources.raw_microSD_ini);
        }

        /// <summary>
        /// Gets the protocol.
        /// </summary>
        /// <returns></returns>
        public nuint GetProtocol()
        {
            // The emulator always reports T1, whatever protocol was requested in Connect.
            return WinSCard.SCARD_PROTOCOL_T1;
        }

        /// <summary>
        /// Constructor parameterized
        /// </summary>
        /// <param name="c">uSD configuration. Set it before initializing pcscWrapperuSD or use the Init function.</param>
        public pcscWrapperuSD(microSdConfiguration c)
        {
            mLog = new pcscLogging();
            MyConfig = c;
        }

        /// <summary>
        /// Is the class running remotely.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is remoting class]; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemotingClass
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the name of the read or write file.
        /// </summary>
        /// <returns>Send Data write path on the emulator</returns>
        private string getWriteFile()
        {
            if (MyUSD != null)
                return MyUSD.Name + sComFile;
            else
                return null;
        }

        /// <summary>
        /// Gets the name of the read or write file.
        /// </summary>
        /// <returns>Receive Data read path on the emulator</returns>
        private string getReadFile()
        {
            if (MyUSD != null)
                return MyUSD.Name + sComFile2;
            else
                return null;
        }

        public void ReaderPoll(nuint hCard)
        { }

        /// <summary>
        /// Test if a drive is a uSD card emulator. Checks for the read/write files to exist.
        /// </summary>
        /// <param name="d">Drive information of drive to test</param>
        /// <returns></returns>
        private bool testDrive(DriveInfo d)
        {
            // GetFiles returns full paths that start with the drive root, so the checks below
            // compare against root plus file name.
            string[] dirs = Directory.GetFiles(d.Name);

            //  find the write file
            foreach (string file in dirs)
            {
                if (file.Contains(d.Name + sComFile))
                {
                    mLog.Log(libPCSC.pcscWrapper.Translations.uSD_TestCardWriteF, LogLevel.Debug);

                    //  first test if we can write
                    using FileStream fsw = System.IO.File.OpenWrite(d.Name + sComFile);

                    if (fsw != null)
                    {
                        mLog.Log(libPCSC.pcscWrapper.Translations.uSD_TestCardCanWrite, LogLevel.Debug);

                        //  find the read file
                        foreach (string file2 in dirs)
                        {
                            if (file2.Contains(d.Name + sComFile2))
                            {
                                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_TestCardReadF, LogLevel.Debug);

                                //  test if we can read
                                using FileStream fsr = System.IO.File.OpenWrite(d.Name + sComFile2);
                                if (fsr != null)
                                {
                                    mLog.Log(libPCSC.pcscWrapper.Translations.uSD_TestCardCanRead, LogLevel.Debug);
                                    fsr.Close();
                                    fsw.Close();
                                    // The result is true only when both communication files are
                                    // found and can be opened.
                                    return true;
                                }
                            }
                        }
                        fsw.Close();
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Get the USD. Save the found USD to the class.
        /// </summary>
        /// <returns>USD found</returns>
        private bool updateUSD()
        {
            // The lock keeps concurrent scans from interleaving their writes to MyUSD.
            lock (ReaderStateLock)
            {
                // The cached drive is cleared before the search, so on any exit other than a match
                // MyUSD is null. The first matching drive wins.
                MyUSD = null;

                //  find all Drives
                DriveInfo[] allDrives = System.IO.DriveInfo.GetDrives();

                foreach (DriveInfo d in allDrives)
                {
                    try
                    {
                        //  pick only moveable drive types
                        if (d.DriveType == System.IO.DriveType.Removable)
                        {
                            //  and drives with the correct file format
                            if (d.DriveFormat.ToUpper() == libPCSC.pcscWrapper.Translations.uSD_Fat || d.DriveFormat.ToUpper() == libPCSC.pcscWrapper.Translations.uSD_Fat32)
                            {
                                //  if the drive has the emu name
                                if (d.VolumeLabel.ToUpper() == libPCSC.pcscWrapper.Translations.uSD_VolName)
                                {
                                    mLog.Log(libPCSC.pcscWrapper.Translations.uSD_FoundReader, LogLevel.Debug);
                                    //  write/read files for communication must be available too. If all is true assume, the card is inserted
                                    if (testDrive(d))
                                    {
                                        mLog.Log(libPCSC.pcscWrapper.Translations.uSD_FoundCard, LogLevel.Debug);
                                        MyUSD = d;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    { }
                }

                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_NoCardFound, LogLevel.Debug);
                return false;
            }
        }

        /// <summary>
        /// Writes text to a file
        /// </summary>
        /// <param name="file">file name</param>
        /// <param name="data">data to write</param>
        /// <returns>return code</returns>
        private nuint writeFile(string file, byte[] data)
        {
            // The block is always iMaxDataSize bytes, and any bytes past the data stay zero. With
            // FILE_FLAG_NO_BUFFERING, Windows only accepts transfers whose size is a multiple of
            // the sector size, so short payloads are padded here and not written at their own
            // length.
            byte[] uSDData = new byte[iMaxDataSize];
            nuint retStatus = WinSCard.SCARD_S_SUCCESS;

            if (data == null)
            {
                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Write_BufferEmpty, LogLevel.Debug);
                // Null input or a length outside 1..iMaxDataSize leaves the file untouched and
                // returns SCARD_E_INVALID_HANDLE. Exceptions from opening or writing the file are
                // not caught here and reach the caller.
                retStatus = libPCSC.WinSCard.SCARD_E_INVALID_HANDLE;
            }
            else if (data.Length < 1 || data.Length > iMaxDataSize)
            {
                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Write_BufferLengthWrong, LogLevel.Debug);
                retStatus = libPCSC.WinSCard.SCARD_E_INVALID_HANDLE;
            }
            else
            {
                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Write_CopyToLocalBuffer, LogLevel.Debug);

                //  copy to local buffer
                Array.Copy(data, uSDData, data.Length);

                //  write data to file
                using FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.Write, iMaxDataSize, FileOptions.WriteThrough | FILE_FLAG_NO_BUFFERING);
                // The full padded block is written, not just data.Length bytes. WriteThrough and
                // the no-buffering flag push it straight to the card, where the emulator can see
                // it.
                fs.Write(uSDData, 0, uSDData.Length);
                fs.Flush();
                fs.Close();
            }

            return retStatus;
        }

        /// <summary>
        /// Reads the text from a file
        /// </summary>
        /// <param name="file">file name</param>
        /// <returns>returns data if successful, otherwise null</returns>
        private byte[] readFile(string file)
        {
            //  read answer from answer file
            try
            {
                using FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read, iMaxDataSize, FileOptions.WriteThrough | FILE_FLAG_NO_BUFFERING);

                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Read_OpenedFile, LogLevel.Debug);

                if (fs != null) 
                    mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Read_LogReadStatus + fs.CanRead.ToString(), LogLevel.Debug);

                // The buffer is 1024 bytes but only iMaxDataSize (512) are read, so the upper half
                // always stays zero.
                byte[] answer = new byte[1024];
                fs.Read(answer, 0, iMaxDataSize);
                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Read_LogPos + fs.Position, LogLevel.Debug);
                fs.Close();

                return answer;
            }
            catch (Exception e)
            {
                // Any open or read failure is logged and turned into a null return. The callers
                // treat null as an error.
                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Read_LogError + e.Message, LogLevel.Error);
            }
            return null;
        }

        /// <summary>
        /// Check if the context is a valid one.
        /// </summary>
        /// <param name="hContext">candidate for a context handler</param>
        /// <param name="hCard">candidate for a card handler</param>
        /// <returns>the hContext</returns>
        public nuint IsValidContext(nuint hContext, nuint hCard)
        {
            // No check is performed, and the context passes through unchanged.
            return hContext;
        }

        /// <summary>
        /// Waits for the emulator to respond.
        /// </summary>
        /// <returns></returns>
        private nuint waitForAnswer()
        {
            // wait for the answer a maximum of Retries
            for (int i = 0; i < MyConfig.StatusRetries; i++)
            {
                mLog.Log(libPCSC.pcscWrapper.Translations.uSD_waitLog + i, LogLevel.Debug);
                // The sleep happens before each read, so the longest wait is StatusRetries times
                // StatusSleepingTime. With zero retries the method fails at once without reading.
                Thread.Sleep(MyConfig.StatusSleepingTime); //delay to reduce system load
                
                // open answer (Read) file
                byte[] answer = readFile(getReadFile());

                if (answer == null)
                {
                    mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Read_FileError, LogLevel.Debug);
                    // An unreadable status file stops the wait immediately instead of being
                    // retried.
                    return libPCSC.WinSCard.SCARD_F_INTERNAL_ERROR;
                }
                else
                    mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Read_PrintData + answer.Length + libPCSC.pcscWrapper.Translations.uSD_Read_PrintData2 + answer[0] + libPCSC.pcscWrapper.Translations.uSD_Read_PrintData3 + answer[1], LogLevel.Debug);

                // The first byte of the status file carries the emulator state: 0x01 means still
                // busy, 0x02 means the answer is ready, and any other value ends the wait with an
                // error.
                if (answer[0] == 0x01) // still busy
                {
                    continue; // keep waiting
                }
                else
                {
                    if (answer[0] == 0x02) // answer ready
                    {
                        return libPCSC.WinSCard.SCARD_S_SUCCESS;
                    }
                    else
                    {
                        return libPCSC.WinSCard.SCARD_F_INTERNAL_ERROR;
                    }
                }
            } // continue to wait

            mLog.Log(libPCSC.pcscWrapper.Translations.uSD_Exit_while_max, LogLevel.Debug);
            return libPCSC.WinSCard.SCARD_F_INTERNAL_ERROR;
        }

        /// <summary>
        /// Test for drive if it is connected.
        /// </summary>
        /// <returns></returns>
        private bool testUSDAvail()
        {
            if (MyUSD == null)
                return updateUSD();

            // The cached drive is checked first, and the drives are rescanned only when that check
            // fails. updateUSD clears MyUSD, so a failed rescan leaves no drive cached.
            return testDrive(MyUSD) || updateUSD();
        }

        /// <summary>
        /// Initialize the class with the configuration.
        /// Test for the uSD drive.
        /// </summary>
        /// <param name="c">The c.</param>
        public void Init(microSdConfiguration c)
        {
            MyConfig = c;
            // This performs a fresh drive search with the new configuration. The result is kept
            // only in bCardV1Present.
            bCardV1Present = updateUSD();
        }

        /// <summary>
        /// Establishes the context.
        /// </summary>
        /// <returns></returns>
        public nuint EstablishContext()
        {
            return ReadOnlyhContext;
        }

        /// <summary>
        /// Establishes the context.
        /// </summary>
        /// <param name="Scope">The scope.</param>
        /// <returns></returns>
        public nuint EstablishContext(nuint Scope)
        {
            loop = false;
            return ReadOnlyhContext;
        }

        /// <summary>
        /// Releases the context.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <returns></returns>
        public nuint ReleaseContext(nuint hContext)
        {
            // Setting loop to true makes any running watchReaders call return null on its next
            // pass.
            loop = true;
            return WinSCard.SCARD_S_SUCCESS;
        }

        /// <summary>
        /// Lists the readers.
        /// </summary>
        /// <param name="hContext"></param>
        /// <returns></returns>
        public string[] ListReaders(UIntPtr hContext)
        {
            // Only the fixed context returns the single configured reader name, and any other
            // context gets null.
            if (hContext == ReadOnlyhContext)
            {
                string[] retVal = new string[1];
                retVal[0] = MyConfig.MyName;
                return retVal;
            }
            return null;
        }

        /// <summary>
        /// Tests if the reader name exists.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <param name="ReaderName">Name of the reader.</param>
        /// <returns></returns>
        public bool ReaderExists(nuint hContext, string ReaderName)
        {
            mLog.LogSep(Translations.APDUSep, LogLevel.Debug);
            mLog.LogAsHex(Translations.LogCSPContexReaderExists, hContext, LogLevel.Debug);
            mLog.Log(Translations.uSD_ReaderNamePasssedIn + ReaderName, LogLevel.Debug);
            string[] readers = ListReaders(hContext);
            bool bRes = false;

            if (readers != null)
            {
                foreach (string r in readers)
                {
                    if (r.Equals(ReaderName))
                    {
                        bRes = true;
                        break;
                    }
                }
            }

            mLog.Log(Translations.pcscWrapperLinuxReaderExistsResult, bRes.ToString(), LogLevel.Debug);
            return bRes;
        }

        /// <summary>
        /// Tests if the reader is empty (no card).
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <param name="sReader">The s reader.</param>
        /// <returns></returns>
        public bool ReaderEmpty(nuint hContext, string sReader)
        {
            // Empty is the inverse of the availability probe, which may trigger a full drive
            // rescan.
            return !testUSDAvail();
        }

        /// <summary>
        /// Tests if the reader holds a valid card.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <param name="sReader">The s reader.</param>
        /// <returns></returns>
        public bool ReaderValidCard(nuint hContext, string sReader)
        {
            return testUSDAvail();
        }

        /// <summary>
        /// Watches the readers and reports a change of card inserted or removed.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <returns></returns>
        public readerChange[] watchReaders(nuint hContext)
        {
            readerChange[] rgReaders = new readerChange[1];
            rgReaders[0] = new readerChange();

            rgReaders[0].Reader = MyConfig.MyName;
            rgReaders[0].OldState = WinSCard.SCARD_STATE_CHANGED | WinSCard.SCARD_STATE_PRESENT | WinSCard.SCARD_STATE_INUSE;
            rgReaders[0].NewState = WinSCard.SCARD_STATE_EMPTY;

            // This call blocks, polling every 100 ms, until the card state changes or the loop is
            // stopped. It returns null only when stopped.
            if (testUSDAvail())
            {
                // loop stays false until ReleaseContext sets it to true. Only the EstablishContext
                // overload with a scope resets it to false.
                while (!loop)
                {
                    //  check communication files
                    if (!File.Exists(getWriteFile()) || !File.Exists(getReadFile()))
                    {
                        rgReaders[0].OldState = WinSCard.SCARD_STATE_CHANGED | WinSCard.SCARD_STATE_PRESENT | WinSCard.SCARD_STATE_INUSE;
                        rgReaders[0].NewState = WinSCard.SCARD_STATE_EMPTY;
                        return rgReaders;
                    }
                    System.Threading.Thread.Sleep(100); //  let us not loop too fast
                }
            }
            else
            {
                while (!loop)
                {
                    //  check if the card arrived
                    if (updateUSD())
                    {
                        rgReaders[0].OldState = WinSCard.SCARD_STATE_EMPTY;
                        rgReaders[0].NewState = WinSCard.SCARD_STATE_CHANGED | WinSCard.SCARD_STATE_PRESENT | WinSCard.SCARD_STATE_INUSE;
                        return rgReaders;
                    }
                    System.Threading.Thread.Sleep(100); //  let us not loop too fast
                }
            }

            //  loop stopped
            return null;
        }

        /// <summary>
        /// Gets the state of the reader.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <param name="sReader">The s reader.</param>
        /// <returns></returns>
        public object getReaderState(UIntPtr hContext, string sReader)
        {
            // The READERSTATE64 layout is used only on 64-bit Mono, and every other runtime gets
            // READERSTATE32. The caller receives an object and must unbox the matching type.
            if (HelperClass.IsRunningOnMono() == true && HelperClass.Is64BitRuntime() == true)
            {
                READERSTATE64 retValue = new READERSTATE64();

                if (hContext == ReadOnlyhContext && sReader == MyConfig.MyName)
                {
                    // Current and event state are set to the same value, so no pending change is
                    // ever reported. Callers learn of insertion or removal through watchReaders.
                    retValue.dwCurrentState = retValue.dwEventState = (uint)(testUSDAvail() ? WinSCard.SCARD_STATE_CHANGED | WinSCard.SCARD_STATE_PRESENT | WinSCard.SCARD_STATE_INUSE : WinSCard.SCARD_STATE_EMPTY);
                    retValue.szReader = MyConfig.MyName;
                    retValue.rgbAtr = MyConfig.MyATR;
                    retValue.cbAtr = (uint)retValue.rgbAtr.Length;
                    return retValue;
                }
                else
                    return retValue;
            }
            else
            {
                READERSTATE32 retValue = new READERSTATE32();

                if (hContext == ReadOnlyhContext && sReader == MyConfig.MyName)
                {
                    int state = testUSDAvail() ? WinSCard.SCARD_STATE_CHANGED | WinSCard.SCARD_STATE_PRESENT | WinSCard.SCARD_STATE_INUSE : WinSCard.SCARD_STATE_EMPTY;
                    retValue.dwEventState = (uint)state;
                    retValue.dwCurrentState = (uint)state;
                    retValue.szReader = MyConfig.MyName;
                    retValue.rgbAtr = MyConfig.MyATR;
                    retValue.cbAtr = (uint)retValue.rgbAtr.Length;
                    return retValue;
                }
                else
                    return retValue;
            }
        }

        /// <summary>
        /// Connects to the reader and selects a card.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <param name="sReader">The s reader.</param>
        /// <returns></returns>
        public nuint Connect(UIntPtr hContext, string sReader)
        {
            if (hContext == ReadOnlyhContext && sReader == MyConfig.MyName)
            {
                if (testUSDAvail())
                {
                    //  open card handle
                    byte[] openHandle = new byte[4];
                    // This is a 4-byte block with 0x01 in the last byte. writeFile pads it to 512
                    // bytes with zeros before writing it to the status file.
                    openHandle[3] = 0x01;
                    writeFile(getReadFile(), openHandle);
                    // The same return value carries either CardHandle or an SCARD error code, so
                    // callers must compare it with CardHandle to tell the two apart.
                    return CardHandle;
                }
                else
                    return WinSCard.SCARD_E_NO_SMARTCARD;
            }
            else
                return WinSCard.SCARD_E_UNKNOWN_READER;
        }

        /// <summary>
        /// Connects to the reader and selects a card.
        /// </summary>
        /// <param name="hContext">The h context.</param>
        /// <param name="sReader">The s reader.</param>
        /// <param name="dwShareMode">The dw share mode.</param>
        /// <param name="dwProtocol">The dw protocol.</param>
        /// <returns></returns>
        public nuint Connect(nuint hContext, string sReader, nuint dwShareMode, ref nuint dwProtocol)
        {
            // The share mode is ignored and dwProtocol is left unchanged.
            return Connect(hContext, sReader);
        }

        /// <summary>
        /// Disconnects from the selected card.
        /// </summary>
        /// <param name="hCard">The h card.</param>
        /// <param name="dwDisposition">The dw disposition.</param>
        /// <returns></returns>
        public nuint Disconnect(UIntPtr hCard, nuint dwDisposition)
        {
            if (hCard == CardHandle)
                return WinSCard.SCARD_S_SUCCESS;
            else
                return WinSCard.SCARD_E_UNKNOWN_CARD;
        }

        /// <summary>
        /// Starts an exclusive data transmission with a card.
        /// </summary>
        /// <param name="hCard">The h card.</param>
        /// <returns></returns>
        public nuint BeginTransAction(nuint hCard)
        {
            return WinSCard.SCARD_S_SUCCESS;
        }

        /// <summary>
        /// END TRANSACTION
        /// </summary>
        /// <param name="hCard"></param>
        /// <param name="dwDisposition"></param>
        /// <returns></returns>
        public nuint EndTransAction(nuint hCard, nuint dwDisposition)
        {
            return WinSCard.SCARD_S_SUCCESS;
        }

        /// <summary>
        /// Transmits the specified command.
        /// </summary>
        /// <param name="hCard">The  card handle.</param>
        /// <param name="Command">The command.</param>
        /// <param name="dwProtocol">The protocol.</param>
        /// <returns></returns>
        public byte[] Transmit(nuint hCard, byte[] Command, nuint dwProtocol)
        {
            mLog.LogSep(Translations.APDUSep, LogLevel.Debug);
            mLog.LogAsHex(Translations.LogCSPContexIsCardConnected, hCard, LogLevel.Debug);
            mLog.Log(Translations.pcscWrapperLinuxTransmitEnter, Command, LogLevel.Debug);
            mLog.LogAPDU(Command, true);

            byte[] response = null;

            // When no drive is available, the method returns null before anything is logged as a
            // response.
            if (!testUSDAvail())
                return null;

            // Commands are limited to 1..510 bytes so that the command plus its 2-byte header fits
            // in the single 512-byte block that writeFile sends.
            if (Command.Length > iMaxDataSize - 2 || Command.Length < 1)
                return null;

            //  copy Command to new buffer with len information
            byte[] uSDCMD = new byte[iMaxDataSize];
            // The length stored here includes the 2-byte header, so a 5-byte command is sent with
            // a length of 7. The response side subtracts the same 2.
            uSDCMD[0] = HelperClass.HiByte(Command.Length + 2);
            uSDCMD[1] = HelperClass.LoByte(Command.Length + 2);
            Array.Copy(Command, 0, uSDCMD, 2, Command.Length);

            nuint retStatus = WinSCard.SCARD_F_COMM_ERROR;

            mLog.Log(Translations.uSD_WriteData, LogLevel.Debug);

            if (writeFile(getWriteFile(), uSDCMD) == WinSCard.SCARD_S_SUCCESS)
            {
                mLog.Log(Translations.uSD_Write_WaitForData, LogLevel.Debug);
                retStatus = waitForAnswer();
            }

            if (retStatus == WinSCard.SCARD_S_SUCCESS)
            {
                mLog.Log(Translations.uSD_Write_Read, LogLevel.Debug);
                // The response is read back from the same data file the command was written to.
                // The status file only reports busy or ready.
                byte[] answer = readFile(getWriteFile());

                if (answer == null)
                    return null;

                // The response header counts its own two bytes, so two are subtracted to get the
                // data length. For example, a header of 0x00 0x06 gives a 4-byte response copied
                // from offset 2.
                response = new byte[(((int)answer[0]) << 8) + answer[1] - 2];

                // Anything outside 2..0x1FE (510) bytes returns null. 510 is the most that fits
                // after the 2-byte header in one 512-byte block.
                if (response.Length < 2 || response.Length > 0x1FE)
                    return null;  //  return null, only data to caller

                Array.Copy(answer, 2, response, 0, response.Length);
            }

            // The response is logged even when it is null, so failed waits are also recorded.
            mLog.LogAPDU(response, false);
            mLog.LogResult(libPCSC.ReturnValues.UIntRet(retStatus));

            return response;
        }

        /// <summary>
        /// Gets the terminal features.
        /// </summary>
        /// <param name="hCard">The h card.</param>
        /// <returns></returns>
        public TerminalFeatures getTerminalFeatures(nuint hCard)
        {
            return null;
        }

        /// <summary>
        /// SCard the control.
        /// </summary>
        /// <param name="hCard">The h card.</param>
        /// <param name="CTLCODE">The ctlcode.</param>
        /// <param name="Command">The command.</param>
        /// <param name="CommandLength">Length of the command.</param>
        /// <returns></returns>
        public byte[] SCardControl(nuint hCard, nuint CTLCODE, byte[] Command, nuint CommandLength)
        {
            return null;
        }
    }
}
