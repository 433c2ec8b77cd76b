/*
 * Declares the operations a PC/SC wrapper offers: context setup and release, reader listing and
 * watching, card connection, transactions, control commands and APDU transmission. Most calls take
 * a context handle (hContext) or card handle (hCard) first, passed as pointer-sized UIntPtr.
 */
using System;
using System.Runtime.Remoting;
using System.Xml.Serialization;

namespace libPCSC.pcscWrapper
{
	public interface IpcscWrapper
	{	
		bool IsRemotingClass { get; }

		UIntPtr EstablishContext();
		UIntPtr EstablishContext(UIntPtr Scope);
		UIntPtr ReleaseContext(UIntPtr hContext);
		UIntPtr IsValidContext(UIntPtr hContext, UIntPtr hCard);
		string[] ListReaders(UIntPtr hContext);
		bool ReaderExists(UIntPtr hContext, string ReaderName);
		bool ReaderEmpty(UIntPtr hContext, string sReader);
		bool ReaderValidCard(UIntPtr hContext, string sReader);
		TerminalFeatures getTerminalFeatures(UIntPtr hCard);
		byte[] SCardControl(UIntPtr hCard, UIntPtr CTLCODE, byte[] Command, UIntPtr CommandLength);
		readerChange[] watchReaders(UIntPtr hContext);
		object getReaderState(UIntPtr hContext, string sReader);
		UIntPtr Connect(UIntPtr hContext, string sReader);
		/// <summary>
		/// dwProtocol is by ref, so an implementation can write a protocol value back to the
		/// caller.
		/// </summary>
		UIntPtr Connect(UIntPtr hContext, string sReader, UIntPtr dwShareMode, ref UIntPtr dwProtocol);
		UIntPtr Disconnect(UIntPtr hCard, UIntPtr dwDisposition);
		UIntPtr BeginTransAction(UIntPtr hCard);
		UIntPtr EndTransAction(UIntPtr hCard, UIntPtr dwDisposition);
		byte[] Transmit(UIntPtr hCard, byte[] Command, UIntPtr dwProtocol);
		void ReaderPoll(UIntPtr hCard);
		UIntPtr GetProtocol();
	}
}
