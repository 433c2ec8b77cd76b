using System;
using System.Collections.Generic;
using System.Linq;
using libPCSC;
using libPCSC.pcscWrapper;
using libSmartCard.Types;
using libSmartCard.Utility;

namespace libSmartCard
{
    /// <summary>
    /// A TCOS card in a reader. All commands go through the IpcscWrapper given to the constructor.
    /// </summary>
    public class SmartCard
    {
        // most data bytes in one short APDU
        private const int MaxData = 0xFF;

        private IpcscWrapper pcsc;
        private UIntPtr hContext;
        private UIntPtr hCard;
        private UIntPtr protocol;
        private byte[] atr;

        // the file selected last by FID and its FCP (null when none came back)
        private byte[] currentFID;
        private FCP currentFCP;

        #region connection
        /// <summary>
        /// Connects to the card in the reader.
        /// </summary>
        /// <param name="pcscWrapper">PC/SC access, e.g. pcscWrapperLocal or pcscWrapperuSD</param>
        /// <param name="ReaderName">name of the reader</param>
        public SmartCard(IpcscWrapper pcscWrapper, string ReaderName)
        {
            pcsc = pcscWrapper;
            Reader = ReaderName;
            hContext = pcsc.EstablishContext();
            // Connect comes before reading the state, so the ATR is that of the card just
            // connected.
            connect();
            object state = pcsc.getReaderState(hContext, Reader);
            if (state is READERSTATE64)
            {
                READERSTATE64 s = (READERSTATE64)state;
                // rgbAtr is a fixed buffer; only its first cbAtr bytes are the ATR.
                atr = s.rgbAtr.Take((int)s.cbAtr).ToArray();
            }
            else
            {
                // Any state that is not READERSTATE64 is taken as READERSTATE32; another type
                // throws InvalidCastException.
                READERSTATE32 s = (READERSTATE32)state;
                atr = s.rgbAtr.Take((int)s.cbAtr).ToArray();
            }
        }

        private void connect()
        {
            hCard = pcsc.Connect(hContext, Reader);
            protocol = pcsc.GetProtocol();
            // A new connection has nothing selected, so no earlier FID may reach deleteFile or
            // readBinaryFile.
            currentFID = null;
            currentFCP = null;
        }

        /// <summary>name of the reader</summary>
        public string Reader { get; private set; }

        /// <summary>true while the card is connected and in the reader</summary>
        public bool Connected
        {
            // A zero hCard short-circuits, so the reader is not queried once the connection is
            // dropped.
            get { return hCard != UIntPtr.Zero && pcsc.ReaderValidCard(hContext, Reader); }
        }

        /// <summary>
        /// Resets the card and connects again; all PIN states end.
        /// </summary>
        /// <returns>true when connected again</returns>
        public bool Reconnect()
        {
            try
            {
                pcsc.Disconnect(hCard, (UIntPtr)(int)SCARD_Disposition.SCARD_RESET_CARD);
                // The handle is cleared before connecting, so a connect that throws leaves
                // Connected false.
                hCard = UIntPtr.Zero;
                connect();
                return true;
            }
            catch (pcscException)
            {
                // Only pcscException becomes false; other exceptions pass to the caller.
                return false;
            }
        }

        /// <summary>exclusive access for a series of commands</summary>
        public void BeginTransaction()
        {
            pcsc.BeginTransAction(hCard);
        }

        /// <summary>ends the exclusive access, the card stays as it is</summary>
        public void EndTransaction()
        {
            pcsc.EndTransAction(hCard, (UIntPtr)(int)SCARD_Disposition.SCARD_LEAVE_CARD);
        }

        /// <summary>
        /// Sends an APDU as it is.
        /// </summary>
        /// <returns>the response APDU with SW1 SW2</returns>
        public byte[] Transmit(byte[] APDU)
        {
            return pcsc.Transmit(hCard, APDU, protocol);
        }

        /// <summary>features of the reader (pin pad etc.)</summary>
        public TerminalFeatures getTerminalFeatures()
        {
            return pcsc.getTerminalFeatures(hCard);
        }

        /// <summary>
        /// Sends a control command to the reader.
        /// </summary>
        public byte[] Control(UIntPtr ControlCode, byte[] Command)
        {
            // The length sent is the whole Command array.
            return pcsc.SCardControl(hCard, ControlCode, Command, (UIntPtr)Command.Length);
        }

        /// <summary>
        /// Sends a command, with command chaining (CLA bit 10) when the data do not fit one APDU
        /// and GET RESPONSE while the card answers 61 xx.
        /// </summary>
        /// <param name="Le">expected length, 256 = 00, -1 = none</param>
        private CardResponse send(string Function, byte CLA, byte INS, byte P1, byte P2, byte[] Data, int Le)
        {
            Data = Data ?? new byte[0];
            List<byte> rapdu;
            int offset = 0;
            while (true)
            {
                // Each part carries at most 255 bytes, the limit of a one-byte Lc. E.g. 600 bytes
                // go as 255, 255 and 90, and only the last goes without 0x10 in CLA.
                int n = Math.Min(MaxData, Data.Length - offset);
                bool last = offset + n == Data.Length;
                List<byte> apdu = new List<byte> { (byte)(last ? CLA : CLA | 0x10), INS, P1, P2 };
                // Empty Data sends one APDU with no Lc and no data.
                if (n > 0)
                {
                    apdu.Add((byte)n);
                    apdu.AddRange(Data.Skip(offset).Take(n));
                }
                if (last && Le >= 0)
                {
                    // Le 256 becomes byte 00, which asks for up to 256 bytes.
                    apdu.Add((byte)Le);
                }
                rapdu = new List<byte>(Transmit(apdu.ToArray()));
                offset += n;
                // A chained part not answered with 90 00 ends the sending; its answer is returned
                // and the rest of Data is never sent.
                if (last || rapdu[rapdu.Count - 2] != 0x90 || rapdu[rapdu.Count - 1] != 0x00)
                {
                    break;
                }
            }
            // Each 61 xx is replaced by the data of a GET RESPONSE for xx bytes (00 asks for 256).
            // The loop ends on the first other status word. Every response must hold at least SW1
            // SW2, or the index throws.
            while (rapdu[rapdu.Count - 2] == 0x61)
            {
                byte le = rapdu[rapdu.Count - 1];
                rapdu.RemoveRange(rapdu.Count - 2, 2);
                rapdu.AddRange(Transmit(new byte[] { 0x00, 0xC0, 0x00, 0x00, le }));
            }
            return new CardResponse(rapdu.ToArray(), Function);
        }
        #endregion

        #region card facts
        /// <summary>the ATR as hex string</summary>
        public string getATRAsString()
        {
            return HelperClass.HexValuesToHexString(atr);
        }

        // value of the pre-issuing data (compact TLV tag 6) in the historical bytes, e.g. 04 11 03 01:
        // the TCOS major version is its third byte, the minor version its fourth
        private byte[] preIssuingData()
        {
            // T0 and each TDi say which interface bytes follow (bits 5-8) and T0 the number of historical bytes
            int pos = 1;
            // The low nibble of T0 is K, the number of historical bytes. atr[0] is TS and is
            // skipped.
            int k = atr[1] & 0x0F;
            byte y = atr[1];
            while (true)
            {
                // Moves past this Y byte and each TA, TB, TC it announces (bits 5-7). pos then
                // lands on TDi when bit 8 is set, else on the first historical byte. E.g. T0 = 1A:
                // TA1 sits at 2, historical bytes run 3 to 12, and objects are read from 4.
                pos += 1 + ((y >> 4) & 1) + ((y >> 5) & 1) + ((y >> 6) & 1);
                if ((y & 0x80) == 0)
                {
                    break;
                }
                y = atr[pos];
            }
            // category 00 or 80: compact TLV objects follow
            for (int i = pos + 1; i < pos + k && i < atr.Length; i += 1 + (atr[i] & 0x0F))
            {
                // In a compact TLV byte the high nibble is the tag and the low nibble the length,
                // so the loop steps 1 + length to the next object.
                if ((atr[i] >> 4) == 6)
                {
                    // An object cut off by the end of the ATR gives fewer bytes; under four bytes,
                    // getMajorVersion reads that as 0.
                    return atr.Skip(i + 1).Take(atr[i] & 0x0F).ToArray();
                }
            }
            return null;
        }

        /// <summary>true for a TCOS 2 or 3 card</summary>
        public bool TCOS
        {
            // Versions other than 2 and 3, including 0 from a missing object, make getCardType say
            // unknown.
            get { return getMajorVersion() == 2 || getMajorVersion() == 3; }
        }

        /// <summary>TCOS major version from the ATR (0 if none)</summary>
        public int getMajorVersion()
        {
            byte[] v = preIssuingData();
            return v == null || v.Length < 4 ? 0 : v[2];
        }

        /// <summary>TCOS minor version (version of the release) from the ATR (0 if none)</summary>
        public int getMinorVersion()
        {
            byte[] v = preIssuingData();
            return v == null || v.Length < 4 ? 0 : v[3];
        }

        /// <summary>true for the Signature Card 2.0 (TCOS 3.0 version 1.4)</summary>
        public bool IsSignatureCard2
        {
            get { return getMajorVersion() == 3 && getMinorVersion() == 4; }
        }

        /// <summary>name of the card's operating system</summary>
        public string getCardType()
        {
            return TCOS ? "TCOS " + getMajorVersion() + ".0" : "unknown";
        }

        /// <summary>
        /// Card serial number: tag 5A of EF.GDO (2F02 in the MF).
        /// </summary>
        /// <returns>the number as hex string, "" when it cannot be read</returns>
        public string getCardNumber()
        {
            // Selecting with FCP lets readBinaryFile read exactly the size stated.
            CardResponse cr = SelectFilePath("3F002F02", eFileInfo.FileInfo_FCP);
            if (cr.Success)
            {
                cr = readBinaryFile();
            }
            if (!cr.Success || cr.Response == null)
            {
                return "";
            }
            TLVObject t = new TLVObject(cr.Response);
            // Only the first TLV object of the file is looked at; any other tag gives "".
            return t.Tag == 0x5A ? HelperClass.HexValuesToHexString(t.Value) : "";
        }
        #endregion

        #region select
        /// <summary>SELECT of an application by its AID (hex)</summary>
        public CardResponse SelectApplicationbyAppID(string AID)
        {
            return SelectApplicationbyAppID(SBConvert.HexStringToByte(AID));
        }

        /// <summary>SELECT of an application by its AID</summary>
        public CardResponse SelectApplicationbyAppID(byte[] AID)
        {
            // P2 0C asks for no data back, so no FCP comes. The old FID is dropped so deleteFile
            // cannot act on a file of the earlier DF.
            currentFID = null;
            currentFCP = null;
            return send("SelectApplicationbyAppID", 0x00, 0xA4, 0x04, 0x0C, AID, -1);
        }

        /// <summary>SELECT of a file by its FID (hex); the FCP says its size for readBinaryFile</summary>
        public CardResponse SelectFilebyID(string FID, eFileInfo Info = eFileInfo.FileInfo_FCP)
        {
            return SelectFilebyID(SBConvert.HexStringToByte(FID), Info);
        }

        /// <summary>SELECT of a file by its FID; Info chooses what comes back (FCP, FCI, FMD or none)</summary>
        public CardResponse SelectFilebyID(byte[] FID, eFileInfo Info = eFileInfo.FileInfo_FCP)
        {
            return select(0x00, FID, Info, FID);
        }

        /// <summary>SELECT by path from the MF, e.g. "3F002F02" (the MF itself may be left out)</summary>
        public CardResponse SelectFilePath(string Path, eFileInfo Info)
        {
            if (Path.StartsWith("3F00", StringComparison.OrdinalIgnoreCase))
            {
                // With P1 08 the path starts below the MF, so a leading 3F00 is removed;
                // "3F002F02" sends 2F 02.
                Path = Path.Substring(4);
            }
            byte[] bPath = SBConvert.HexStringToByte(Path);
            // The last two bytes of the path are the FID kept for deleteFile.
            return select(0x08, bPath, Info, bPath.Skip(bPath.Length - 2).ToArray());
        }

        private CardResponse select(byte P1, byte[] Data, eFileInfo Info, byte[] FID)
        {
            bool none = Info == eFileInfo.FileInfo_NONE;
            // Info goes into P2 as it stands. Le 00 (256) asks for the template, and no Le is sent
            // when nothing is wanted.
            CardResponse cr = send("SelectFile", 0x00, 0xA4, P1, (byte)Info, Data, none ? -1 : 256);
            // A failed select leaves nothing selected, so later calls do not act on a stale FID or
            // size.
            currentFID = cr.Success ? FID : null;
            currentFCP = cr.Success ? getFCPFromData(cr.Response) : null;
            return cr;
        }
        #endregion

        #region transparent files
        /// <summary>
        /// Reads the whole selected file: as many bytes as its FCP says, else up to its end.
        /// </summary>
        public CardResponse readBinaryFile()
        {
            // Only a transparent file's size is used; otherwise reading goes to the end.
            return readBinaryFile(currentFCP != null && currentFCP.isBinaryFile ? currentFCP.FileSize : -1);
        }

        /// <summary>
        /// Reads Length bytes from the start of the selected file (-1: up to its end).
        /// </summary>
        public CardResponse readBinaryFile(int Length)
        {
            List<byte> data = new List<byte>();
            CardResponse cr = CardResponse.Empty;
            while (Length < 0 || data.Count < Length)
            {
                // Each READ BINARY asks for at most 255 bytes at offset data.Count in P1 P2. E.g.
                // Length 600 reads 255 at 0, 255 at 255 and 90 at 510.
                int le = Length < 0 ? MaxData : Math.Min(MaxData, Length - data.Count);
                cr = send("readBinaryFile", 0x00, 0xB0, HelperClass.HiByte(data.Count), HelperClass.LoByte(data.Count), null, le);
                if (cr.Response != null)
                {
                    data.AddRange(cr.Response);
                }
                // A short answer ends the loop; for Length -1 this is how the end of the file is
                // found.
                if (!cr.Success || cr.Response == null || cr.Response.Length < le)
                {
                    break;
                }
            }
            // an end found while reading up to the end is no error
            bool end = Length < 0 && data.Count > 0 && ((cr.SW & 0xFFFF) == 0x6B00 || (cr.SW & 0xFFFF) == 0x6282);
            // Length 0 sends nothing and still reports 90 00 with null data. Otherwise the status
            // is 90 00 or the last failing one.
            bool ok = end || cr.Success || Length == 0;
            return new CardResponse((byte)(ok ? 0x90 : cr.SW >> 8), (byte)(ok ? 0x00 : cr.SW), data.Count > 0 ? data.ToArray() : null, cr.Info, "readBinaryFile");
        }

        /// <summary>
        /// Writes Data from the start of the selected file (UPDATE BINARY).
        /// </summary>
        public CardResponse writeBinaryFile(byte[] Data)
        {
            CardResponse cr = CardResponse.Empty;
            // Empty Data sends nothing and returns Empty, whose Success is false. Writes go in
            // 255-byte parts at offsets 0, 255, 510 and stop on the first failure.
            for (int offset = 0; offset < Data.Length; offset += MaxData)
            {
                cr = send("writeBinaryFile", 0x00, 0xD6, HelperClass.HiByte(offset), HelperClass.LoByte(offset), Data.Skip(offset).Take(MaxData).ToArray(), -1);
                if (!cr.Success)
                {
                    break;
                }
            }
            return cr;
        }

        /// <summary>
        /// Writes Data into the file FID (in the current DF) after making the file exactly as long as Data
        /// (a file of another size is deleted and created again with its FCP and the new size).
        /// </summary>
        public CardResponse writeBinaryFileResize(byte[] Data, byte[] FID)
        {
            CardResponse cr = SelectFilebyID(FID);
            if (!cr.Success)
            {
                return cr;
            }
            // With no FCP from the select, the size cannot be compared and Data is written as it
            // is.
            if (currentFCP != null && currentFCP.FileSize != Data.Length)
            {
                FCP fcp = currentFCP;
                // fcp is the same object as currentFCP, so the cached FCP changes too. The new
                // file gets the old FCP with only the size changed.
                fcp.FileSize = Data.Length;
                // Delete, create and select must run in this order. A failure after the delete
                // leaves the file deleted, and the failing response is returned.
                if (!(cr = deleteFile()).Success || !(cr = createFile(fcp)).Success || !(cr = SelectFilebyID(FID)).Success)
                {
                    return cr;
                }
            }
            return writeBinaryFile(Data);
        }
        #endregion

        #region record files
        /// <summary>READ RECORD of record number Nr</summary>
        public CardResponse readRecord(int Nr)
        {
            // P2 04 makes P1 a record number; an Nr above 255 is cut to its low byte. Le 00 asks
            // for the whole record.
            return send("readRecord", 0x00, 0xB2, (byte)Nr, 0x04, null, 256);
        }

        /// <summary>READ RECORD of the record number given as decimal string</summary>
        public CardResponse readRecordIntNr(string Nr)
        {
            return readRecord(Convert.ToInt32(Nr));
        }

        /// <summary>UPDATE RECORD of record number Nr</summary>
        public CardResponse updateRecord(int Nr, byte[] Data)
        {
            return send("updateRecord", 0x00, 0xDC, (byte)Nr, 0x04, Data, -1);
        }

        /// <summary>UPDATE RECORD of the record number given as decimal string</summary>
        public CardResponse updateRecordIntNr(string Nr, byte[] Data)
        {
            return updateRecord(Convert.ToInt32(Nr), Data);
        }

        /// <summary>APPEND RECORD to the selected file</summary>
        public CardResponse appendRecord(byte[] Data)
        {
            return send("appendRecord", 0x00, 0xE2, 0x00, 0x00, Data, -1);
        }

        /// <summary>ERASE RECORD of the record number given as decimal string</summary>
        public CardResponse eraseRecord(string Nr)
        {
            // Nr is read as decimal, as in readRecordIntNr.
            return send("eraseRecord", 0x00, 0x0C, (byte)Convert.ToInt32(Nr), 0x04, null, -1);
        }

        /// <summary>
        /// SEARCH RECORD from record 1 on for records that hold Pattern.
        /// </summary>
        /// <returns>Response: the numbers of the records found (one byte each), null when none</returns>
        public CardResponse searchRecord(byte[] Pattern)
        {
            // P1 01 starts the search at record 1.
            return send("searchRecord", 0x00, 0xA2, 0x01, 0x04, Pattern, 256);
        }
        #endregion

        #region file management
        /// <summary>
        /// Reads an FCP (or FCI) template, null when there is none.
        /// </summary>
        public FCP getFCPFromData(byte[] Data)
        {
            return Data == null ? null : new FCP(Data);
        }

        /// <summary>
        /// FCP of a transparent EF.
        /// </summary>
        /// <param name="FileSize">size in bytes</param>
        /// <param name="FID">file identifier</param>
        /// <param name="SFI">short file identifier, 0 for none</param>
        /// <param name="LCS">life cycle status</param>
        /// <param name="FileType">file category</param>
        /// <param name="Sensitive">contents never leave the card (TCOS proprietary tag 85)</param>
        /// <param name="Shareable">shareable between channels</param>
        /// <param name="Rules">access rules</param>
        public FCP createBinaryFCP(short FileSize, ushort FID, byte SFI, LifeCycleStatus LCS, InternalFileType FileType, bool Sensitive, bool Shareable, ACL Rules)
        {
            // Descriptor byte 01 marks a transparent EF; FileType and 40 for Shareable are ORed
            // in.
            return createFCP(FileSize, new byte[] { (byte)(0x01 | (byte)FileType | (Shareable ? 0x40 : 0)) }, FID, SFI, LCS, Sensitive, Rules);
        }

        /// <summary>
        /// FCP of a record EF.
        /// </summary>
        /// <param name="FileSize">size in bytes</param>
        /// <param name="FID">file identifier</param>
        /// <param name="MaxRecordLength">longest record</param>
        /// <param name="Records">number of records</param>
        /// <param name="SFI">short file identifier, 0 for none</param>
        /// <param name="Descriptor">structure of the records</param>
        /// <param name="LCS">life cycle status</param>
        /// <param name="FileType">file category</param>
        /// <param name="Sensitive">contents never leave the card (TCOS proprietary tag 85)</param>
        /// <param name="Shareable">shareable between channels</param>
        /// <param name="Rules">access rules</param>
        public FCP createRecordFCP(short FileSize, ushort FID, short MaxRecordLength, byte Records, byte SFI, FileDescriptor Descriptor, LifeCycleStatus LCS, InternalFileType FileType, bool Sensitive, bool Shareable, ACL Rules)
        {
            byte fdb = (byte)((byte)Descriptor | (byte)FileType | (Shareable ? 0x40 : 0));
            // After the descriptor byte come 21, the longest record as two bytes, and the record
            // count.
            return createFCP(FileSize, new byte[] { fdb, 0x21, HelperClass.HiByte(MaxRecordLength), HelperClass.LoByte(MaxRecordLength), Records }, FID, SFI, LCS, Sensitive, Rules);
        }

        private FCP createFCP(short FileSize, byte[] Descriptor, ushort FID, byte SFI, LifeCycleStatus LCS, bool Sensitive, ACL Rules)
        {
            FCP fcp = new FCP();
            fcp.FileSize = FileSize;
            fcp.set(0x82, Descriptor);
            fcp.set(0x83, new byte[] { HelperClass.HiByte(FID), HelperClass.LoByte(FID) });
            if (Sensitive)
            {
                fcp.set(0x85, new byte[] { 0x01 });
            }
            fcp.set(0x86, Rules.Rules);
            // An SFI of 0 leaves tag 88 out.
            if (SFI != 0)
            {
                fcp.set(0x88, new byte[] { SFI });
            }
            fcp.set(0x8A, new byte[] { (byte)LCS });
            return fcp;
        }

        /// <summary>CREATE FILE in the current DF; the new file is selected</summary>
        public CardResponse createFile(FCP FileFCP)
        {
            CardResponse cr = send("createFile", 0x80, 0xE0, 0x00, 0x00, FileFCP.asArray, -1);
            // The selection comes from the FCP given, not from the card, so currentFCP holds
            // exactly what was sent.
            currentFID = cr.Success ? FileFCP.get(0x83) : null;
            currentFCP = cr.Success ? FileFCP : null;
            return cr;
        }

        /// <summary>DELETE FILE of the file selected last</summary>
        public CardResponse deleteFile()
        {
            // Uses the FID kept by the last select or createFile. With none, DELETE goes without
            // data. The FID stays set after the delete.
            return send("deleteFile", 0x80, 0xE4, 0x00, 0x00, currentFID, -1);
        }

        /// <summary>DELETE FILE of the file FID (hex) in the current DF</summary>
        public CardResponse deleteFile(string FID)
        {
            return send("deleteFile", 0x80, 0xE4, 0x00, 0x00, SBConvert.HexStringToByte(FID), -1);
        }

        /// <summary>
        /// Overwrites the file FID (hex) with zeros: a transparent file over its size, a record file record by record.
        /// </summary>
        public CardResponse emptyFile(string FID)
        {
            CardResponse cr = SelectFilebyID(FID);
            if (!cr.Success || currentFCP == null)
            {
                return cr;
            }
            if (currentFCP.isBinaryFile)
            {
                // A new byte array is all zeros, FileSize bytes long.
                return writeBinaryFile(new byte[currentFCP.FileSize]);
            }
            int nr = 1;
            // Each record is overwritten with zeros of its present length. E.g. three records are
            // read and updated as 1, 2, 3, and then reading 4 gives 6A 83.
            while ((cr = readRecord(nr)).Success && (cr = updateRecord(nr, new byte[cr.Response == null ? 0 : cr.Response.Length])).Success)
            {
                nr++;
            }
            // 6A 83: no record nr, all records are done
            return (cr.SW & 0xFFFF) == 0x6A83 ? new CardResponse(0x90, 0x00, null, cr.Info, "emptyFile") : cr;
        }

        /// <summary>ACTIVATE FILE of the selected file</summary>
        public CardResponse activateFile()
        {
            return send("activateFile", 0x00, 0x44, 0x00, 0x00, null, -1);
        }
        #endregion

        #region PIN and keys
        /// <summary>
        /// State of PIN PinID (bit 7 set: local PIN) from a VERIFY without data.
        /// </summary>
        public PinStatus getPinStatus(byte PinID)
        {
            // A VERIFY with no data asks only for the state; its SW is all PinStatus gets.
            return new PinStatus(send("getPinStatus", 0x00, 0x20, 0x00, PinID, null, -1).SW);
        }

        /// <summary>
        /// MSE SET: Tag 01 KeyRef (e.g. 84 = key reference) and, if WithAlgo, 80 01 Algo.
        /// </summary>
        /// <param name="P1">e.g. 41 (set for computation)</param>
        /// <param name="P2">B6 signing, B8 deciphering</param>
        public CardResponse MSESet(byte Algo, byte KeyRef, byte Tag, byte P1, byte P2, bool WithAlgo)
        {
            // E.g. Tag 84, KeyRef 02 and Algo 13 give 84 01 02 80 01 13.
            byte[] data = WithAlgo ? new byte[] { Tag, 0x01, KeyRef, 0x80, 0x01, Algo } : new byte[] { Tag, 0x01, KeyRef };
            return send("MSESet", 0x00, 0x22, P1, P2, data, -1);
        }

        /// <summary>
        /// PSO COMPUTE DIGITAL SIGNATURE of Data, or with Decryption PSO DECIPHER (padding indicator 00 before Data).
        /// </summary>
        public CardResponse SignData(byte[] Data, bool Decryption)
        {
            if (Decryption)
            {
                // P1 80 P2 86 returns the deciphered data; the padding indicator 00 goes in front
                // of the cryptogram.
                return send("SignData", 0x00, 0x2A, 0x80, 0x86, SBConvert.Combine(new byte[] { 0x00 }, Data), 256);
            }
            // P1 9E P2 9A returns the signature of Data.
            return send("SignData", 0x00, 0x2A, 0x9E, 0x9A, Data, 256);
        }

        /// <summary>
        /// Writes an EC public key in TCOS form (7F49: 06 OID, 81 p, 82 a, 83 b, 84 Gx, 85 Gy, 86 point, 87 n)
        /// into record Record (decimal) of the selected public key file.
        /// </summary>
        public CardResponse ImportPublicKeyData(byte[] OID, byte[] PublicKey, ECParams Curve, string Record)
        {
            // 7F49 is a two-byte tag, so the short overload is used. The inner objects are sent in
            // this order.
            byte[] key = TLVObject.generateTLVObject((short)0x7F49, SBConvert.Combine(
                TLVObject.generateTLVObject((byte)0x06, OID),
                TLVObject.generateTLVObject((byte)0x81, Curve.P),
                TLVObject.generateTLVObject((byte)0x82, Curve.A),
                TLVObject.generateTLVObject((byte)0x83, Curve.B),
                TLVObject.generateTLVObject((byte)0x84, Curve.X),
                TLVObject.generateTLVObject((byte)0x85, Curve.Y),
                TLVObject.generateTLVObject((byte)0x86, PublicKey),
                TLVObject.generateTLVObject((byte)0x87, Curve.N)));
            return updateRecordIntNr(Record, key);
        }

        /// <summary>
        /// Writes the EC private key into the record of the selected private key file that the key-D record of key KeyID names
        /// (RecordOffset, hex as there).
        /// </summary>
        public CardResponse ImportKeyData(byte KeyID, byte[] OID, byte[] PrivateKey, ECParams Curve, string RecordOffset)
        {
            // RecordOffset is read as hex, unlike the decimal number of updateRecordIntNr; "1A"
            // gives record 26.
            return updateRecord(Convert.ToInt32(RecordOffset, 16), PrivateKey);
        }
        #endregion
    } // End Class SmartCard
}
