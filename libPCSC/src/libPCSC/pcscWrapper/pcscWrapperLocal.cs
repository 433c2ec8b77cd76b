using System;
using System.Text;
using System.Runtime.InteropServices;


namespace libPCSC.pcscWrapper
{
    /// <summary>
    /// Calls winscard.dll in this process. The protocol fields are static, so all instances and
    /// threads share the preferred protocol and the last active one.
    /// </summary>
    public class pcscWrapperLocal : MarshalByRefObject, IpcscWrapper
    {
        #region IpcscWrapper Members

        public bool IsRemotingClass
        {
            // False marks this as the in-process wrapper.
            get { return false; }
        }

        pcscLogging pcscLog;

        #region PCSC
       
        #region SetProtocol
        /// <summary>
        /// Changing this affects every instance. It is the mask each later two-argument Connect
        /// asks for.
        /// </summary>
        private static UIntPtr dPreferredProtocol = (UIntPtr)(int)Protocols.SCARD_PROTOCOL_Tx;    // default Protocol (Protocol required when card is inserted at Reader)
        /// <summary>
        /// Overwritten by every successful Connect with the protocol the reader chose.
        /// </summary>
        private static UIntPtr dProtocol = dPreferredProtocol;     // active protocol of the last connect
        public static void SetProtocol(Protocols protocol)
        {
            // Sets the preferred and the active protocol together, so GetProtocol and Transmit see
            // the new value before the next Connect.
            dProtocol = dPreferredProtocol = (UIntPtr)(int)protocol;
        }

        #endregion

        const string PCSC_LIB = "winscard.dll";

        #region constructor for class, sets up pcsc-logging
        public pcscWrapperLocal()
        {
            // setup logging
            try
            {
                // Any exception from reading the logging file is swallowed so construction still
                // succeeds. In that case pcscLog stays null.
                pcscLog = new pcscLogging();
                return;
            }
            catch (Exception)
            {
            }

        }
        #endregion
        #region P/Invoke function headers


        #region SCardEstablishContext

        /// <summary>
        /// SCardEstablishContext establishes a new context under which the specified reader may be accessed.
        /// </summary>
        /// <param name="Scope">IN  Scope of the context i.e. to local system (0), user (1) or SmartcardReaderSelector (2).</param>
        /// <param name="hReserved1">IN  Reserved for future use and must be 0.</param>
        /// <param name="hReserved2">IN  Reserved for future use and must be 0.</param>
        /// <param name="hContext">OUT Pointer to an established smartcard context.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardEstablishContext")]
        static extern UIntPtr PCSC_SCardEstablishContext(
                        [In] UIntPtr Scope,
                        [In] UIntPtr hReserved1,
                        [In] UIntPtr hReserved2,
                        [In, Out] ref UIntPtr hContext);
        #endregion
        #region SCardReleaseContext
        /// <summary>
        /// SCardReleaseContext releases the resources used by the specified context.
        /// </summary>
        /// <param name="hContext">IN  Smartcard context to free.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardReleaseContext")]
        static extern UIntPtr PCSC_SCardReleaseContext([In] UIntPtr hContext);
        #endregion
        #region SCardIsValidContext
        /// <summary>
        /// SCardIsValidContext determines whether a smart card context handle is valid.
        /// </summary>
        /// <param name="hContext">[in] The context handle supplied by the caller.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB)]
        static extern UIntPtr SCardIsValidContext([In] UIntPtr hContext);
        #endregion
        #region SCardListReaders

        /// <summary>
        /// SCardListReaders provides the list of readers within a set of named reader groups.
        /// On exit, pcbLength receives the actual length in characters of the reader 
        /// name list, including the multiple trailing nullptr characters.
        /// </summary>
        /// <param name="hContext">[in] Handle that identifies the resource manager context. The resource manager context is set by a previous call to SCardEstablishContext.</param>
        /// <param name="mszGroups">names of the reader groups defined to the system, as a multi-string. Null lists all readers.</param>
        /// <param name="Readers">buffer that receives the reader names as a multi-string.</param>
        /// <param name="pcbLength">size of the Readers buffer in characters. This parameter receives the actual length of the multi-string structure, including all trailing null characters.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardListReaders")]
        static extern UIntPtr PCSC_SCardListReaders(
                        [In] UIntPtr hContext,
                        [In] Byte[] mszGroups,
                        [Out] Byte[] Readers,
                        [In, Out] ref UIntPtr pcbLength);

        /// <summary>
        /// SCardListReaderGroups returns a list of currently available reader groups on the 
        /// system. On exit, pcbGroups receives the actual length in characters of the reader 
        /// group name list, including the multiple trailing nullptr characters.
        /// </summary>
        /// <param name="hContext">[in] Handle that identifies the resource manager context. The resource manager context is set by a previous call to SCardEstablishContext.</param>
        /// <param name="mszGroups">string containing the names of the reader groups defined to the system, as a multi-string (see the following Remarks section).</param>
        /// <param name="pcbLength">size of the mszGroups buffer in characters. This parameter receives the actual length of the multi-string structure, including all trailing null characters.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardListReaderGroups")]
        static extern UIntPtr PCSC_SCardListReaderGroups(
                        [In] UIntPtr hContext,
                        [Out] Byte[] mszGroups,
                        [In, Out] ref UIntPtr pcbLength);

        #endregion
        #region SCardConnect

        /// <summary>
        /// SCardConnect establishes a connection between the calling application and a smart card contained
        /// by a specific reader. If no card exists in the specified reader, an error is returned.
        /// </summary>
        /// <param name="hContext">[in] Handle that identifies the resource manager context. The resource manager context is set by a previous call to SCardEstablishContext.</param>
        /// <param name="szReader">[in] Pointer to a null-terminated string that specifies the name of the reader to use for verification.</param>
        /// <param name="dwShareMode">[in] Flag that indicates whether other applications may form connections to the card. This can be one of the following values:
		/// SCARD_SHARE_SHARED - This application is willing to share this card with other applications. 
		/// SCARD_SHARE_EXCLUSIVE - This application demands direct control of the smart card. 
		/// SCARD_SHARE_DIRECT Allow direct control of the reader, even without a card. SCardControl can be used once the handle is obtained.</param>
        /// <param name="dwPreferredProtocols">[in] Bitmask of acceptable protocols for the connection. This can be a combination of the following values:
		/// SCARD_PROTOCOL_T0 -  	T=0 as the active protocol. 
		/// SCARD_PROTOCOL_T1 -  	T=1 as the active protocol. 
		/// SCARD_PROTOCOL_RAW -  	Raw as the active protocol. 
		/// SCARD_PROTOCOL_OPTIMAL -  	SCARD_PROTOCOL_T0 or SCARD_PROTOCOL_T1. This flag is not supported by the kernel mode version of this API, and should not be used by kernel mode drivers.
        /// </param>
        /// <param name="phCard">[out] The handle of the connection.</param>
        /// <param name="pdwActiveProtocol">Pointer to a DWORD in which the established active protocol is returned. This can be one of the following values:
		/// SCARD_PROTOCOL_T0 -  	T=0 is the active protocol. 
		/// SCARD_PROTOCOL_T1 -  	T=1 is the active protocol. 
		/// SCARD_PROTOCOL_RAW -  	Raw is the active protocol.
        /// </param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardConnect")]
        static extern UIntPtr PCSC_SCardConnect(
                        [In] UIntPtr hContext,
                        [In, MarshalAs(UnmanagedType.LPStr)] string szReader,
                        [In] UIntPtr dwShareMode,
                        [In] UIntPtr dwPreferredProtocols,
                        [In, Out] ref UIntPtr phCard,
                        [In, Out] ref UIntPtr pdwActiveProtocol);
        #endregion
        #region SCardReconnect

        /// <summary>
        /// SCardReconnect re-establish an existing connection between the calling application and a smart card.
        /// </summary>
        /// <param name="hCard">[in] Reference value obtained from a previous call to SCardConnect.</param>
        /// <param name="dwShareMode">[in] Flag that indicates whether other applications can form connections to the card. This parameter can take one of the following values.
		/// SCARD_SHARE_SHARED, SCARD_SHARE_EXCLUSIVE</param>
        /// <param name="dwPreferredProtocols">[in] Bitmask of acceptable protocols for the connection. This can be a combination of the following values.
		/// SCARD_PROTOCOL_T0, SCARD_PROTOCOL_T1, SCARD_PROTOCOL_RAW</param>
        /// <param name="dwInitialization">[in] Type of initialization that should be performed on the card. This parameter can take one of the following values.
		/// 
		/// SCARD_LEAVE_CARD - Do not do anything special on connect/reconnect. 
		/// SCARD_RESET_CARD - Reset the card (warm reset). 
		/// SCARD_UNPOWER_CARD - Power down the card (cold reset). 
		/// SCARD_EJECT_CARD - Eject the card.
        /// </param>
        /// <param name="pdwActiveProtocol">[out] Pointer to a DWORD in which the new established active protocol is returned. </param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardReconnect")]
        static extern UIntPtr PCSC_SCardReconnect(
            [In] UIntPtr hCard, 
            [In] UIntPtr dwShareMode,
            [In] UIntPtr dwPreferredProtocols,
            [In] UIntPtr dwInitialization,
            [In, Out] ref UIntPtr pdwActiveProtocol);
        #endregion
        #region SCardDisconnect

        /// <summary>
        /// SCardDisconnect terminates a connection previously opened between the caller and a smart card in a given reader.
        /// </summary>
        /// <param name="hCard">[in]Reference value obtained from a previous call to SCardConnect.</param>
        /// <param name="dwDisposition">[in]Action to take on the card in the connected reader on close. This can be one of the following values.
		/// 
		/// SCARD_LEAVE_CARD - Do nothing. 
		/// SCARD_RESET_CARD - Reset the card. 
		/// SCARD_UNPOWER_CARD - Power down the card. 
		/// SCARD_EJECT_CARD - Eject the card.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardDisconnect")]
        static extern UIntPtr PCSC_SCardDisconnect([In] UIntPtr hCard, [In] UIntPtr dwDisposition);
        #endregion
        #region SCardBeginTransaction

        /// <summary>
        /// SCardBeginTransaction establishes a temporary exclusive access mode for doing a series of
        /// commands in or with a smart card.
        /// </summary>
        /// <param name="hCard">[in] Smart card handle, which was obtained by a previous call to SCardConnect. </param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardBeginTransaction")]
        static extern UIntPtr SCardBeginTransaction([In] UIntPtr hCard);
        #endregion
        #region SCardEndTransaction

        /// <summary>
        /// SCardEndTransaction completes a previously declared transaction, allowing other applications to resume interactions with the card.
        /// </summary>
        /// <param name="hCard">[in] Smart card handle, which was obtained by a previous call to SCardConnect.</param>
        /// <param name="dwDisposition">[in] Action to take on the card in the connected reader on transaction end. This can be one of the following values.
		/// 
		/// SCARD_LEAVE_CARD - Do not do anything special.
		/// SCARD_RESET_CARD - Reset the card. 
		/// SCARD_UNPOWER_CARD - Power down the card. 
		/// SCARD_EJECT_CARD - Eject the card.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardEndTransaction")]
        static extern UIntPtr SCardEndTransaction([In] UIntPtr hCard, [In] UIntPtr dwDisposition);
        #endregion
        #region SCardTransmit

        /// <summary>
        /// SCardTransmit sends a service request to the smart card and expects to receive data back from the card.
        /// </summary>
        /// <param name="hCard">[in] Reference value obtained from a previous call to SCardConnect. </param>
        /// <param name="pioSendPci">[in] Pointer to the protocol header structure for the instruction. This is usually one of the standard structure SCARD_PCI_T0, SCARD_PCI_T1, or SCARD_PCI_RAW. </param>
        /// <param name="pbSendBuffer">[in] Pointer to the actual protocol command being sent to the card. </param>
        /// <param name="cbSendLength">[in] Length, in bytes, of the command being sent.</param>
        /// <param name="pioRecvPci">[in]Pointer to the protocol header structure for the instruction, followed by a buffer in which to receive any returned protocol control information (PCI) specific to the protocol in use.</param>
        /// <param name="pbRecvBuffer">[out] Pointer to the buffer for the response from the card.</param>
        /// <param name="pcbRecvLength">[in, out] Pointer to the length, in bytes, of the pbRecvBuffer buffer and the number of bytes returned in it.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardTransmit")]
        static extern UIntPtr PCSC_SCardTransmit(
                                        [In] UIntPtr hCard,
                                        [MarshalAs(UnmanagedType.Struct)] ref SCARD_IO_REQUEST pioSendPci,
                                        [In] Byte[] pbSendBuffer,
                                        [In] UIntPtr cbSendLength,
                                        [MarshalAs(UnmanagedType.Struct)] ref SCARD_IO_REQUEST pioRecvPci,
                                        [Out] Byte[] pbRecvBuffer,
                                        [In, Out] ref UIntPtr pcbRecvLength);
        #endregion
        #region SCardControl

        /// <summary>
        /// SCardControl gives you direct control over the reader.
        /// </summary>
        /// <param name="hCard"></param>
        /// <param name="controlCode"></param>
        /// <param name="inBuffer"></param>
        /// <param name="inBufferLength"></param>
        /// <param name="outBuffer"></param>
        /// <param name="outBufferLength"></param>        
        /// <param name="bytesReturned"></param>
        [DllImport(PCSC_LIB, EntryPoint = "SCardControl")]
        static extern UIntPtr PCSC_SCardControl(
                                        [In] UIntPtr hCard,
                                        [In] UIntPtr controlCode,
                                        [In] Byte[] inBuffer,
                                        [In] UIntPtr inBufferLength,
                                        [Out] Byte[] outBuffer,
                                        [In] UIntPtr outBufferLength,
                                        [In, Out] ref UIntPtr bytesReturned);



        #endregion
        #region SCardStatus

        /// <summary>
        /// SCardStatus provides the current status of a smart card within a reader. 
        /// You can use it to retrieve information about a reader, the smart card present in the reader, and the current I/O state.
        /// </summary>
        /// <param name="hCard">[in] Handle obtained from a previous call to SCardConnect. </param>
        /// <param name="szReaderName">[out] String that receives a list of display names for the connected reader. </param>
        /// <param name="pcchReaderLen">[in, out] On input, supplies the length in characters of the mszReaderName buffer.On output, receives the length in characters of the list of reader names returned.</param>
        /// <param name="pdwState">[out] DWORD that receives a set of bit flags indicating the current state of the reader.</param>
        /// <param name="pdwProtocol">[out] DWORD that receives the current protocol. This can be zero (no protocol), or one of the defined constants, such as SCARD_PROTOCOL_T0, SCARD_PROTOCOL_T1, or SCARD_PROTOCOL_RAW.</param>
        /// <param name="pbAtr">[out] Pointer to a buffer that receives the ATR string of the currently inserted card, if available.</param>
        /// <param name="pcbATRLen">[in, out] On input, supplies the length in bytes of the pbAtr buffer.On output, receives the number of bytes in the ATR string returned (32 bytes maximum).</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardStatus")]
        static extern UIntPtr PCSC_SCardStatus(
                                        [In] UIntPtr hCard,
                                        [In, Out] StringBuilder szReaderName,
                                        [In, Out] ref UIntPtr pcchReaderLen,
                                        [In, Out] ref UIntPtr pdwState,
                                        [In, Out] ref UIntPtr pdwProtocol,
                                        [Out] Byte[] pbAtr,
                                        [In, Out] ref UIntPtr pcbATRLen);
        #endregion
        #region SCardGetStatusChange

        /// <summary>
        /// SCardGetStatusChange blocks execution until the current availability of the cards in a specific set of readers changes.
        /// </summary>
        /// <param name="hContext"> [in] Handle that identifies the resource manager context. The resource manager context is set by a previous call to SCardEstablishContext </param>
        /// <param name="dwTimeout">[in] Maximum amount of time, in milliseconds, to wait for an action.Use INFINITE if no time-out is desired</param>
        /// <param name="p2">[in, out] Pointer to an array of SCARD_READERSTATE structures. </param>
        /// <param name="cReaders">[in] Number of elements in the rgReaderStates array.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardGetStatusChange")]
        static extern UIntPtr PCSC_SCardGetStatusChange(
                                        [In] UIntPtr   hContext,
                                        [In] UIntPtr   dwTimeout,
                                        [In, Out] READERSTATE32[] p2,
                                        [In] UIntPtr   cReaders);

        /// <summary>
        /// SCardGetStatusChange blocks execution until the current availability of the cards in a specific set of readers changes.
        /// </summary>
        /// <param name="hContext"> [in] Handle that identifies the resource manager context. The resource manager context is set by a previous call to SCardEstablishContext </param>
        /// <param name="dwTimeout">[in] Maximum amount of time, in milliseconds, to wait for an action.Use INFINITE if no time-out is desired</param>
        /// <param name="p2">[in, out] Pointer to an array of SCARD_READERSTATE structures. </param>
        /// <param name="cReaders">[in] Number of elements in the rgReaderStates array.</param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardGetStatusChange")]
        static extern UIntPtr PCSC_SCardGetStatusChange(
                                        [In] UIntPtr hContext,
                                        [In] UIntPtr dwTimeout,
                                        [In, Out] READERSTATE64[] p2,
                                        [In] UIntPtr cReaders);
        #endregion
        #region SCardCancel
        /// <summary>
        /// SCardCancel terminates all outstanding actions within a specific resource manager context.
        /// </summary>
        /// <param name="hContext">[in] Handle that identifies the resource manager context. The resource manager context is set by a previous call to SCardEstablishContext </param>
        /// <returns>
        /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardCancel")]
        static extern UIntPtr SCardCancel([In] UIntPtr hContext);
        #endregion
        #region SCardGetAttrib

        /// <summary>
        /// SCardGetAttrib gets the current reader attributes for the given handle. It is a wrapper for SCardControl with the
        /// control code SCARD_CTL_CODE(3409).
        /// </summary>
        /// <param name="hCard">[in] Reference value returned from SCardConnect.</param>
        /// <param name="dwAttrId">[in] Identifier for the attribute to get.</param>
        /// <param name="pbAttr">Pointer to a buffer that receives the attribute. If this value is NULL, SCardGetAttrib ignores the buffer length supplied in pcbAttrLen, writes the length of the buffer that would have been returned if this call had specified a non-NULL pbAttr to pcbAttrLen, and returns a success code. </param>
        /// <param name="pcbAttrLen">[in, out] Length of the pbAttr buffer in bytes, and receives the actual length of the received attribute.</param>
        /// <returns>
       /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardGetAttrib")]
        static extern System.UIntPtr PCSC_SCardGetAttrib(
                                        [In]       UIntPtr   hCard,
                                        [In]       UIntPtr   dwAttrId,
                                        [Out]      Byte[]    pbAttr,
                                        [In, Out]  ref UIntPtr   pcbAttrLen);
        
        
        
        #endregion
        #region SCardSetAttrib

        /// <summary>
        /// SCardSetAttrib sets the given reader attribute for the given handle.
        /// </summary>
        /// <param name="hCard">[in] Reference value returned from SCardConnect.</param>
        /// <param name="dwAttrId">[in] Identifier for the attribute to set.</param>
        /// <param name="pbAttr">Pointer to a buffer that holds the new value of the attribute.</param>
        /// <param name="cbAttrLen">[in] Length of the pbAttr buffer in bytes.</param>
        /// <returns>
       /// If successful, returns SCARD_S_SUCCESS. Otherwise a SCARD_? error code is returned.
        /// </returns>
        [DllImport(PCSC_LIB, EntryPoint = "SCardSetAttrib")]
        extern static UIntPtr PCSC_SCardSetAttrib(
                                        [In]       UIntPtr   hCard,
                                        [In]       UIntPtr   dwAttrId,
                                        [In]       Byte[]    pbAttr,
                                        [In]       UIntPtr   cbAttrLen);

        #endregion
        #endregion

        #region EstablishContext (wrapper for SCardEstablishContext())
        /// <summary>
        /// Establishes the resource manager context (the scope) within which database operations are performed.
        /// </summary>
        /// <returns>
        /// Connection handle if connection can be established. 
        /// Otherwise, SCARD_INVALID_HANDLE.
        /// </returns>
		public UIntPtr EstablishContext()    
        {
            // Scope 0 is passed unchanged to SCardEstablishContext.
            return this.EstablishContext(UIntPtr.Zero);
        }
        #endregion
        #region IsValidContext (wrapper for SCardIsValidContext())


        /// <summary>
        /// IsValidContext determines whether a smart card context handle is valid.
        /// </summary>
        /// <param name="hContext">connection handle</param>
        /// <param name="hCard">state: smart card inserted</param>
        /// <returns>
        /// hContext if the context is valid. Otherwise, SCARD_INVALID_HANDLE is returned.
        /// </returns>
        public UIntPtr IsValidContext(UIntPtr hContext,UIntPtr hCard)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);

            UIntPtr Rec = SCardIsValidContext(hContext);
            // Any failure turns into Globals.SCARD_INVALID_HANDLE. The winscard code itself is
            // neither returned nor logged.
            if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
                hContext = Globals.SCARD_INVALID_HANDLE;
            return hContext;
        }

        #endregion
        #region EstablishContext (wrapper for SCardEstablishContext())

        /// <summary>
        /// Establishes the resource manager context (the scope) within which database operations are performed.
        /// </summary>
        /// <param name="Scope">Scope of the resource manager context. Scope for user, system or terminal (SmartcardReaderSelector).</param>
        /// <returns>
        /// Connection handle if connection can be established. 
        /// Otherwise, SCARD_INVALID_HANDLE.
        /// </returns>
		public UIntPtr EstablishContext(UIntPtr Scope)
		{
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);

			// The handle is logged below before the result is checked, so a failed call logs
			// whatever winscard left in it.
			UIntPtr hContext = UIntPtr.Zero;
			UIntPtr Rec = PCSC_SCardEstablishContext(Scope, UIntPtr.Zero, UIntPtr.Zero, ref hContext);

            // logger
            pcscLog.LogAsHex(rmPCSC.SCEC_Handle, hContext, LogLevel.Debug);
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));

			// Failure is reported by the handle value, not by an exception. Callers must compare
			// it with Globals.SCARD_INVALID_HANDLE.
			if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
				hContext = Globals.SCARD_INVALID_HANDLE;                 
			return hContext;

		}
		#endregion
		#region ReleaseContext (wrapper for SCardReleaseContext())
		/// <summary>
		/// Closes an established resource manager context, freeing any resources allocated under that context, 
		/// including SCARD_READERSTATE values.
		/// </summary>
		/// <param name="hContext">Connection handle obtained by EstablishContext</param>
		/// <returns></returns>
		public UIntPtr ReleaseContext(UIntPtr hContext)    
		{
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            
            // cancel outstanding actions before releasing the context
            SCardCancel(hContext);
            // The release comes after SCardCancel, so a watchReaders call blocked without a
            // timeout on this context returns first. The result of the cancel is not checked.
            UIntPtr Rec = PCSC_SCardReleaseContext(hContext);
            
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));
            
            // Returns the winscard code instead of throwing. The caller decides what a failure
            // means.
            return Rec;
		}
        #endregion
        #region ListReaders (wrapper for SCardListReaders())
        /// <summary>
        /// List software readers that are installed or connected to this computer
        /// </summary>
        /// <param name="hContext">Connection handle obtained by EstablishContext</param>
        /// <returns>Array containing all readers. If no reader was found null will be returned.</returns>
        public string[] ListReaders(UIntPtr hContext)
        {


            // start pcscLog

            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            
            // SCardListReader is capable of determining the amount of memory needed
            UIntPtr nReaderBytes = UIntPtr.Zero;
            
            // With a null buffer the call only reports the size needed in nReaderBytes. The ANSI
            // entry point counts characters as bytes.
            UIntPtr Rec = PCSC_SCardListReaders(hContext, null, null, ref nReaderBytes);
            // No readers is not an error here. Callers get null and must handle it.
            if (ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_E_NO_READERS_AVAILABLE))
            {
                    pcscLog.Log(rmPCSC.NR, LogLevel.Debug);
                    pcscLog.LogResult(ReturnValues.UIntRet(Rec));

                    return null;
            }
            else
            if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
            {
                pcscLog.LogResult(ReturnValues.UIntRet(Rec));
                // throw exception
                throw new pcscException(Rec);
            }
            // emoty byte array of length with reader names
            byte[] Readers = new byte[(int)nReaderBytes.ToUInt32()];
              // second call SCardListReader
            Rec = PCSC_SCardListReaders(hContext, null, Readers, ref nReaderBytes);
            // A reader attached between the two calls can make this call fail. That is thrown like
            // any other failure.
            if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
            {
                pcscLog.LogResult(ReturnValues.UIntRet(Rec));
                // throw exception
                throw new pcscException(Rec);
            }
            else // if no exception was thrown read temporar paramters
            {
                ASCIIEncoding encoding = System.Text.Encoding.ASCII as ASCIIEncoding;
                // The multi-string holds names separated by NUL and ends in an extra NUL.
                // RemoveEmptyEntries drops the trailing empties, so "A\0B\0\0" gives two names.
                // Bytes above 0x7F decode as '?'.
                string[] sReaders = encoding.GetString(Readers).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                pcscLog.Log(rmPCSC.LRL, sReaders, LogLevel.Debug);
                pcscLog.LogResult(ReturnValues.UIntRet(Rec));

                return sReaders;
            }


        }
        #endregion

        /// <summary>
        /// Function wrapper for ListReaders.
        /// Return true if the reader exists.
        /// </summary>
        /// <param name="ReaderName">name of the reader</param>
        /// <param name="hContext">handle to the context</param>
        /// <returns>true if sReader available</returns>
        public bool ReaderExists(UIntPtr hContext, string ReaderName)
        {

            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            pcscLog.Log(rmPCSC.CRSc + ReaderName, LogLevel.Debug);
            
            // find out wheter the reader exists
            String[] sReaders = this.ListReaders(hContext);
            // ListReaders throws on any failure other than no readers, and that exception leaves
            // this method.
            Boolean bReaderExists = false;
            if (sReaders != null)
            {
                // iterate over array and test each entry       
                foreach (String r in sReaders)
                {
                    // Ordinal, case-sensitive comparison: the name must match the listed one
                    // exactly.
                    if (r.Equals(ReaderName))
                    {
                        bReaderExists = true;
                        break;
                    }
                }
            }

            pcscLog.Log(rmPCSC.ec, bReaderExists.ToString(), LogLevel.Debug);
            return bReaderExists;

        }




        /// <summary>
        /// Function wrapper for GetStatusChange.
        /// Return an array of all available readers and pnp-reader with their states.
        /// </summary>
        /// <param name="hContext">Handle to the context</param>
        /// <returns>Array of type readerChange</returns>
        public readerChange[] watchReaders(UIntPtr hContext)
        {



            // Under Mono nothing is watched and null is returned at once. Only the READERSTATE32
            // layout is used below.
            if (!HelperClass.IsRunningOnMono())
            {
                pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
                pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);


                // fill rgReaderState with available reader names
                int CntRdr = 0;
                string[] sReaders = ListReaders(hContext);
                if (sReaders != null)
                {
                    CntRdr = sReaders.Length;
                }
                // One slot more than there are readers: index 0 is the PnP entry, so a reader
                // being attached also ends the wait. With no readers the array holds only that
                // entry.
                READERSTATE32[] rgReaderStates = new READERSTATE32[CntRdr + 1];

                // first insert the PnP Reader
                rgReaderStates[0].cbAtr = 0;
                // A current state of 0 makes the first call report every reader's present state at
                // once instead of waiting.
                rgReaderStates[0].dwCurrentState = 0;
                rgReaderStates[0].dwEventState = 0;
                rgReaderStates[0].pvUserData = System.IntPtr.Zero;
                rgReaderStates[0].szReader = rmPCSC.p;

                if (sReaders != null)
                {
                    // insert readers from ListReader
                    for (int i = 0; i < sReaders.Length; i++)
                    {
                        rgReaderStates[i + 1].szReader = sReaders[i];
                        // The readers' other fields keep their default zeros.
                        rgReaderStates[i + 1].dwCurrentState = 0;
                    }
                }

                // prepare parameters for call
                UIntPtr Timeout = UIntPtr.Zero;
                // The count includes the PnP slot.
                UIntPtr cReaders = (UIntPtr)rgReaderStates.Length;

                // first call: return with current state ...

                UIntPtr Rec = PCSC_SCardGetStatusChange(hContext, Timeout, rgReaderStates, cReaders);

                // With timeout 0, SCARD_E_TIMEOUT is also accepted, so the method goes on to the
                // waiting call.
                if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS) &&
                    !ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_E_TIMEOUT))
                {
                    pcscLog.LogResult(ReturnValues.UIntRet(Rec));
                    return null;
                }

                // set current state to event state ... 

                for (int i = 0; i < rgReaderStates.Length; i++)
                {
                    // Without this copy the second call would see a difference at once and return
                    // immediately. With it, the call waits for a change from what was just
                    // reported.
                    rgReaderStates[i].dwCurrentState = rgReaderStates[i].dwEventState;
                }

                // ... second call: wait until either the timeout ellapsed or an event occured

                Rec = PCSC_SCardGetStatusChange(hContext, Globals.SCARD_INFINITE, rgReaderStates, cReaders);
                // This call blocks the thread until a reader or card changes, or until SCardCancel
                // on the context; ReleaseContext calls it. A cancelled or failed wait returns null
                // without logging.
                if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
                {
                    return null;
                }

                // One entry per slot, with the PnP entry at index 0.
                readerChange[] rc = new readerChange[rgReaderStates.Length];

                // convert SCARD_READERSTATE to readerChange
                for (int i = 0; i < rgReaderStates.Length; i++)
                {
                    rc[i] = new readerChange();

                    // cbAtr is the ATR length reported for this slot. Only those bytes are copied,
                    // so an empty reader gives an empty array.
                    rc[i].ATR = new byte[(int)rgReaderStates[i].cbAtr];
                    for (int ii = 0; ii < (long)rgReaderStates[i].cbAtr; ii++)
                        rc[i].ATR[ii] = rgReaderStates[i].rgbAtr[ii];
                    rc[i].Reader = rgReaderStates[i].szReader;
                    // OldState is the state from the first call, copied in before the wait.
                    // NewState is what the wait reported.
                    rc[i].OldState = rgReaderStates[i].dwCurrentState;
                    rc[i].NewState = rgReaderStates[i].dwEventState;
                }

                return rc;
                
            }
            else
                return null;
        }

        /// <summary>
        /// This function gets the current reader state of a reader using SCardGetStateChange().
        /// </summary>
        /// <param name="hContext">Connection handle</param>
        /// <param name="sReader">Name of the reader</param>
        /// <returns>READERSTATE</returns>
        public object getReaderState(UIntPtr hContext, string sReader)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            pcscLog.Log(rmPCSC.gsr, sReader, LogLevel.Debug);
            // 64-bit Mono uses the READERSTATE64 layout and every other runtime uses
            // READERSTATE32. Callers must unbox the returned object with the same test.
            if (HelperClass.IsRunningOnMono() && HelperClass.Is64BitRuntime())
            {
                READERSTATE64[] rgReaderStates64 = new READERSTATE64[1];
                rgReaderStates64[0].szReader = sReader;
                // State 0 with timeout 0 returns the present state without waiting.
                rgReaderStates64[0].dwCurrentState = 0;

                UIntPtr Rec64 = PCSC_SCardGetStatusChange(hContext, UIntPtr.Zero, rgReaderStates64, (UIntPtr)rgReaderStates64.Length);

                if (!ReturnValues.IsRet(Rec64, PCSC_RETURN.SCARD_S_SUCCESS))
                {
                    // On failure the event state is set to SCARD_STATE_UNKNOWN so callers do not
                    // read zeros as a real state. The error code is neither returned nor logged.
                    rgReaderStates64[0].dwEventState = readerChange.SCARD_STATE_UNKNOWN;
                }

                // Returned boxed, as a copy of the struct.
                return rgReaderStates64[0];

            }
            READERSTATE32[] rgReaderStates = new READERSTATE32[1];
            rgReaderStates[0].szReader = sReader;
            rgReaderStates[0].dwCurrentState = 0;

            UIntPtr Timeout = UIntPtr.Zero;
            UIntPtr cReaders = (UIntPtr)rgReaderStates.Length;

            UIntPtr Rec = PCSC_SCardGetStatusChange(hContext, Timeout, rgReaderStates, cReaders);

            if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
            {
                 rgReaderStates[0].dwEventState = readerChange.SCARD_STATE_UNKNOWN;
            }

            return rgReaderStates[0];

        }


        /// <summary>
        /// This function obtains an name wether a specified reader is empty.
        /// </summary>
        /// <param name="hContext">Connection handle</param>
        /// <param name="sReader">Name of the reader</param> 
        /// <returns></returns>
        public Boolean ReaderEmpty(UIntPtr hContext, string sReader)
        {

            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            pcscLog.Log(rmPCSC.gsr, sReader, LogLevel.Debug);
            if (HelperClass.IsRunningOnMono() && HelperClass.Is64BitRuntime())
            {
                // The unboxing type has to match what getReaderState chose for this runtime, or
                // the cast throws InvalidCastException.
                READERSTATE64 rgReaderStates = (READERSTATE64)getReaderState(hContext, sReader);

                pcscLog.LogResult(PCSC_RETURN.SCARD_S_SUCCESS);
                if (HelperClass.Is64BitRuntime())
                {
                    ulong dwEventState = rgReaderStates.dwEventState;

                    ulong dwCurrentState = rgReaderStates.dwCurrentState;
                    // Empty means the PRESENT bit is clear in the event state. The current state
                    // is not consulted.
                    return (dwEventState & readerChange.SCARD_STATE_PRESENT) == 0;
                }
                else
                {
                    uint dwEventState = (uint)rgReaderStates.dwEventState;

                    uint dwCurrentState = (uint)rgReaderStates.dwCurrentState;
                    return (dwEventState & readerChange.SCARD_STATE_PRESENT ) == 0;
                }

            }

            READERSTATE32 rgReaderStates2 = (READERSTATE32)getReaderState(hContext, sReader);

            pcscLog.LogResult(PCSC_RETURN.SCARD_S_SUCCESS);
            {
                UInt32 dwEventState2 = rgReaderStates2.dwEventState;

                UInt32 dwCurrentState2 = rgReaderStates2.dwCurrentState;
                // Same rule on the 32-bit layout: empty when PRESENT is clear.
                return (dwEventState2 & readerChange.SCARD_STATE_PRESENT) == 0;
            }
        }

        /// <summary>
        /// This function can be used to obtain the active protocoll handle.
        /// </summary>
        /// <returns>Protocol Handle</returns>
        public UIntPtr GetProtocol()
        {
            // Returns the preferred protocol until a Connect succeeds, then the protocol the
            // reader chose. Shared by all instances.
            return dProtocol;

        }

        /// <summary>
        /// Check if a reader has a valid card. 
        /// </summary>
        /// <param name="hContext">connection handle</param>
        /// <param name="sReader">reader name</param>
        /// <returns>True if card found. Otherwise false.</returns>
        public Boolean ReaderValidCard(UIntPtr hContext, string sReader)
        {

            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            pcscLog.Log(rmPCSC.gsr, sReader, LogLevel.Debug);
            if (HelperClass.IsRunningOnMono() && HelperClass.Is64BitRuntime())
            {
                READERSTATE64 rgReaderStates = (READERSTATE64)getReaderState(hContext, sReader);

                pcscLog.LogResult(PCSC_RETURN.SCARD_S_SUCCESS);
                
                if (HelperClass.Is64BitRuntime())
                {
                    ulong dwEventState = rgReaderStates.dwEventState;
                    ulong dwCurrentState = rgReaderStates.dwCurrentState;
                    ulong dwReaderStatus = dwEventState & readerChange.SCARD_STATE_MUTE;
                    ulong dwCardStatus = dwEventState & readerChange.SCARD_STATE_PRESENT;
                    // A card counts as valid only when it is present and not mute. For example, an
                    // event state with both PRESENT and MUTE set gives false.
                    return dwReaderStatus == 0 && dwCardStatus != 0;
                }
                else
                {
                    uint dwEventState = (uint)rgReaderStates.dwEventState;

                    uint dwCurrentState = (uint)rgReaderStates.dwCurrentState;
                    uint dwReaderStatus = dwEventState & readerChange.SCARD_STATE_MUTE;
                    uint dwCardStatus = dwEventState & readerChange.SCARD_STATE_PRESENT;
                    return dwReaderStatus == 0 && dwCardStatus != 0;
                }

            }

            READERSTATE32 rgReaderStates2 = (READERSTATE32)getReaderState(hContext, sReader);

            pcscLog.LogResult(PCSC_RETURN.SCARD_S_SUCCESS);
            {
                UInt32 dwEventState2 = rgReaderStates2.dwEventState;

                UInt32 dwCurrentState2 = rgReaderStates2.dwCurrentState;
                UInt32 dwReaderStatus2 = dwEventState2 & readerChange.SCARD_STATE_MUTE;
                UInt32 dwCardStatus2 = dwEventState2 & readerChange.SCARD_STATE_PRESENT;
                // Same rule on the 32-bit layout: present and not mute.
                return dwReaderStatus2 == 0 && dwCardStatus2 != 0;
            }
        }

        #region Connect (Wrapper for SCardConnect())
        /// <summary>
        /// Connecting to a card
        /// </summary>
        /// <param name="hContext">Handle of card context</param>
        /// <param name="sReader">Name of reader</param>
        /// <returns>Handle to context</returns>
        public UIntPtr Connect(UIntPtr hContext, string sReader)
        {
            // veriable for protocol
            UIntPtr dProtocol = dPreferredProtocol;

            // The local dProtocol declared above hides the static field of the same name, so the
            // static one is named by its class below.
            UIntPtr ret;
            // try to connect in appropriate protocol
            ret = this.Connect(hContext, sReader, (UIntPtr)(int)SCARD_ShareMode.SCARD_SHARE_SHARED, ref dProtocol);

            // ret holds the card handle from the four-argument Connect, which has already thrown
            // if the connect failed.
            if (ReturnValues.IsRet(ret, PCSC_RETURN.SCARD_S_SUCCESS))
            {
                pcscWrapperLocal.dProtocol = dProtocol;
            }

            // The result is the card handle, not a winscard code.
            return ret;
        }
        /// <summary>
        /// Connecting to a card
        /// </summary>
        /// <param name="hContext">Handle of card context</param>
        /// <param name="sReader">Name of reader</param>
        /// <param name="dwShareMode">Flag that indicates whether other applications may form connections to the card.</param>
        /// <param name="dwProtocol">Bitmask of acceptable protocols for the connection. 
        /// This can be a combination of the following values:   
        /// T=0 as the active protocol.
        /// T=1 as the active protocol.
        /// Raw as the active protocol.
        /// T=0 or T=1. This flag is not supported by the kernel mode version of this API, and should not be used by kernel mode drivers.
        ///</param>
        /// <returns>Handle to context</returns>
        public UIntPtr Connect(UIntPtr hContext, string sReader, UIntPtr dwShareMode, ref UIntPtr dwProtocol)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRC_Handle, hContext, LogLevel.Debug);
            pcscLog.Log(rmPCSC.gsr, sReader, LogLevel.Debug);

            // veriables
            UIntPtr hCard = UIntPtr.Zero;               // card handle
            // This local only receives the active protocol. The mask in dwProtocol is what is sent
            // to SCardConnect.
            UIntPtr dProtocol = GetProtocol();            // dProtocol

            // connect to reader
            UIntPtr Rec = PCSC_SCardConnect(hContext, sReader, dwShareMode, dwProtocol, ref hCard, ref dProtocol);

            // log SCardConnect()
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));

            // throw an exception if SCARD_S_NO_SUCCESS is returned
            if (ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
            {
                // On success the static field and the caller's ref both get the protocol the
                // reader chose. On failure neither changes, and pcscException carries the code.
                pcscWrapperLocal.dProtocol = dwProtocol = dProtocol;
                return hCard;
            }
            else
                throw new pcscException(Rec);


        }

        #endregion
        #region Transmit (Wrapper for SCardTransmit())
        /// <summary>
        /// Wrapper for pcsc function SCardTransmit
        /// Sends a command to card / reader / driver and retrieves response. Do not attempt to call from multiple threads, it is not thread safe, e.g. use lock.
        /// Observe: the receive buffer has a size of 8k. Make sure your amount of data does not exceed 8k.
        /// </summary>
        /// <param name="hCard">Identifies a smart card reader.</param>
        /// <param name="Command">Command byte array</param>
        /// <returns>Byte array of response from card / reader / driver</returns>
        public Byte[] Transmit(UIntPtr hCard, Byte[] Command, UIntPtr dwProtocol)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRT_Handle, hCard, LogLevel.Debug);
            pcscLog.Log(rmPCSC.stdAD, Command, LogLevel.Debug);

            // log command as APDU
            pcscLog.LogAPDU(Command, true);

            // initialize interface structures
            SCARD_IO_REQUEST sSend;
            sSend = new SCARD_IO_REQUEST();
            sSend.dwProtocol = UIntPtr.Zero;

            // buffer with 8192 byte handles response from card, reader etc. ..
            byte[] RecvBuffer = new byte[8192];
            // On input this is the room in RecvBuffer. On return it is the number of bytes
            // received.
            UIntPtr RecvBufferLength = (UIntPtr)8192;

            sSend.cbPciLength = 8192;

            // select the protocol control information for the active protocol
            SCARD_IO_REQUEST sRecv;
            // RAW is sent with the T1 protocol header as well. Any other value, such as a mask of
            // several protocols, is refused before anything is sent.
            if (dwProtocol == (UIntPtr)(int)Protocols.SCARD_PROTOCOL_T1 || dwProtocol == (UIntPtr)(int)Protocols.SCARD_PROTOCOL_RAW)
            {
                sSend = SCARD_IO_REQUEST.T1;
                sRecv = SCARD_IO_REQUEST.T1;
            }
            else if (dwProtocol == (UIntPtr)(int)Protocols.SCARD_PROTOCOL_T0)
            {
                sSend = SCARD_IO_REQUEST.T0;
                sRecv = SCARD_IO_REQUEST.T0;

            }
            else
            {
                // log error
                pcscLog.Log(rmPCSC.eV, LogLevel.Error);

                // Notify the user that the protocol is not supported.
                throw new pcscException((UIntPtr)(uint)PCSC_RETURN.SCARD_E_UNSUPPORTED_FEATURE);

            }

            // Command must not be null; its length is taken here.
            UIntPtr dSendLength = (UIntPtr)Command.Length;

            // send command to card
            UIntPtr Rec = PCSC_SCardTransmit(hCard, ref sSend, Command, dSendLength, ref sRecv, RecvBuffer, ref RecvBufferLength);


            // RecvBufferLength now holds the amount of bytes received. Also all received bytes are in the byte array
            // log PCSC response
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));

            // if trasmit was successful return byte array
            if (ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
            {
                // create byte array with specified size
                Byte[] dRecvBuffer = new byte[(int)(uint)RecvBufferLength];

                // copy received bytes
                for (int i = 0; i < (int)(uint)RecvBufferLength; i++)
                {
                    // Only the bytes actually received are returned, not the whole 8192-byte
                    // buffer.
                    dRecvBuffer[i] = RecvBuffer[i];
                }

                // log command as APDU
                pcscLog.Log(rmPCSC.st_1, dRecvBuffer, LogLevel.Debug);
                pcscLog.LogAPDU(dRecvBuffer, false);

                // return byte array
                return dRecvBuffer;
            }
            else
            {
                // if an exception occured throw it. It is up to the user to decide what to do
                throw new pcscException(Rec);
            }
        }

        #endregion
        #region ReaderPoll
        public void ReaderPoll(UIntPtr hCard)
        {
            StringBuilder mszReaderNames = new StringBuilder();
            UIntPtr cchReaderLen = UIntPtr.Zero;
            UIntPtr pdwState = UIntPtr.Zero;
            UIntPtr dwProtocol = UIntPtr.Zero;
            Byte[] pbAtr = new byte[256];
            UIntPtr cbAtrLen = UIntPtr.Zero;

            UIntPtr Rec = PCSC_SCardStatus(hCard, mszReaderNames, ref cchReaderLen, ref pdwState, ref dwProtocol, pbAtr, ref cbAtrLen);

        }
        #endregion




        #region BeginTransAction (wrapper for SCardBeginTransaction)

        /// <summary>
        /// This function establish a temporary exclusive access mode for doing a series of
        /// commands in or with a smart card. This function waits for any existing transaction to complete before it returns.
        /// </summary>
        /// <param name="hCard">Connection handle obtained by SCardConnect.</param>
        /// <returns></returns>
        public UIntPtr BeginTransAction(UIntPtr hCard)
        {
            // Blocks while another application holds a transaction on the card. Each successful
            // call must be paired with EndTransAction on the same handle, or other applications
            // stay locked out. Nothing is logged here.
            UIntPtr Rec = SCardBeginTransaction(hCard);

            if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
                throw new pcscException(Rec);

            return Rec;

        }
        #endregion
        #region EndTransAction (wrapper for SCardEndTransaction())
        /// <summary>
        /// SCardEndTransaction completes a previously declared transaction, allowing other applications to resume interactions with the card.
        /// </summary>
        /// <param name="hCard">Connection handle obtained by SCardConnect.</param>
        /// <param name="dwDisposition">
        /// Action to take on the card in the connected reader on close. This can be one of the following values.
        /// 
        /// SCARD_LEAVE_CARD - Do nothing. The application is finished with the card.
        /// SCARD_RESET_CARD - Reset the card when closing the handle.
        /// SCARD_UNPOWER_CARD - Power down the card when closing the handle.
        /// SCARD_EJECT_CARD - Eject the card in the connected reader.
        ///</param>
        /// <returns></returns>
        public UIntPtr EndTransAction(UIntPtr hCard, UIntPtr dwDisposition)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRT_Handle, hCard, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.p1, dwDisposition, LogLevel.Debug);

            // Returns the code without throwing. The caller checks it.
            UIntPtr Rec = SCardEndTransaction(hCard, dwDisposition);           
            
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));

            return Rec;
        }
        #endregion 
        #region Disconnect (wrapper for SCardDisconnect)
        /// <summary>
        /// This function terminates a connection previously opened between the caller 
        /// and a smart card in the given reader.
        /// </summary>
        /// <param name="hCard">connection handle obtained by SCardConnect</param>
        /// <param name="dwDisposition">
        /// Action to take on the card in the connected reader on close. This can be one of the following values.
        /// 
        /// SCARD_LEAVE_CARD - Do nothing. The application is finished with the card.
        /// SCARD_RESET_CARD - Reset the card when closing the handle.
        /// SCARD_UNPOWER_CARD - Power down the card when closing the handle.
        /// SCARD_EJECT_CARD - Eject the card in the connected reader.
        ///</param>
        /// <returns></returns>
        public UIntPtr Disconnect(UIntPtr hCard, UIntPtr dwDisposition)
        {

            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRT_Handle, hCard, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.p1, dwDisposition, LogLevel.Debug);

            UIntPtr Rec = PCSC_SCardDisconnect(hCard, dwDisposition);
            
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));

            ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS);
            // Returns the code without throwing. After a successful call hCard must not be used
            // again.
            return Rec;
        }
        #endregion

        #region getTerminalFeatures (wrapper for SCardControl)
        public TerminalFeatures getTerminalFeatures(UIntPtr hCard)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRT_Handle, hCard, LogLevel.Debug);
		
			try
			{
				// A 2048-byte answer buffer; a longer answer fails the call and ends in the empty
				// features below.
				Byte[] Response = new byte[2048];
                UIntPtr ResponseLength = (UIntPtr)2048;
                // No input bytes are sent. 49 is FILE_DEVICE_SMARTCARD, so the code equals the
                // Windows SCARD_CTL_CODE(3400) used for the feature request. ResponseLength is
                // passed by value as the buffer size, 2048, before the same variable receives the
                // bytes returned.
                UIntPtr inBufferLength = (UIntPtr)0;

                // try to retrieve Terminal Features
	            UIntPtr Rec = PCSC_SCardControl(
                        hCard,
                        HelperClass.CTL_CODE(49, 3400, 0, 0),
                        null, 
                        inBufferLength,
                        Response,
                        ResponseLength,
                        ref ResponseLength);

                pcscLog.LogResult(ReturnValues.UIntRet(Rec));

                // A reader that fails the request gets empty features, with VerifyPinDirect zero,
                // instead of an exception.
                if (!ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS))
                    return new TerminalFeatures();

                // The returned length, not the 2048-byte array, limits the parse.
                return new TerminalFeatures(Response,ResponseLength);
            }
			catch (Exception) // if not successful, return empty features
			{
				// Any exception during the call or the parse also ends in empty features.
				return new TerminalFeatures();
			}
        }
        #endregion
        #region SCardControl (wrapper for SCardControl())
        public Byte[] SCardControl(UIntPtr hCard, UIntPtr CTLCODE, Byte[] Command, UIntPtr CommandLength)
        {
            pcscLog.LogSep(rmPCSC.ep, LogLevel.Debug);
            pcscLog.LogAsHex(rmPCSC.SRT_Handle, hCard, LogLevel.Debug);
            // Same 2048-byte limit as getTerminalFeatures. ResponseLength passes 2048 by value and
            // gets the bytes returned by ref.
            Byte[] Response = new byte[2048];
            UIntPtr ResponseLength = (UIntPtr)2048;
            UIntPtr inBufferLength = (UIntPtr)0;

            // send the control command to the reader
            UIntPtr Rec = PCSC_SCardControl(
                        hCard,          //hCard
                        CTLCODE,        //controlCode
                        Command,        //inBuffer
                        CommandLength,    //inBufferLength
                        Response,       //outBuffer
                        ResponseLength, //outBufferLength
                        ref ResponseLength);//bytesReturned

            //return true or false
            pcscLog.LogResult(ReturnValues.UIntRet(Rec));

            // Null both for a failure and for a successful call with no answer bytes, so callers
            // cannot tell the two apart. The error appears only in the log.
            if (ReturnValues.IsRet(Rec, PCSC_RETURN.SCARD_S_SUCCESS) && (ResponseLength != UIntPtr.Zero))
            {
                //convert the response into a Byte[]
                Byte[] resArray = new Byte[(int)((uint)ResponseLength)];
                for (int i = 0; i < (int)((uint)ResponseLength); i++)
                {
                    resArray[i] = Response[i];
                }

                //return success
                return resArray;
            }
            


            //otherwise
            return null;
        }
        #endregion
        #endregion
        #endregion
    }
}
