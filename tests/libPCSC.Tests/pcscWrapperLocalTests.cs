/*
 * Drives pcscWrapperLocal against a running pcscd with two virtual readers, one holding a card and
 * one empty. The tests cover the context lifecycle and reader list, the reader state with the
 * card's ATR, a connect, transaction, transmit and disconnect sequence, the negotiated protocol,
 * and the error on connecting to the empty reader. The tests after the first release their context
 * in finally, so a failed assertion does not leave it open in pcscd.
 */
using System;
using System.Linq;
using libPCSC.pcscWrapper;
using Xunit;

namespace libPCSC.Tests
{
    /// <summary>
    /// pcscWrapperLocal against pcscd with the vpcd readers and the TCOS card stand-in (run under stubs/host.sh)
    /// </summary>
    public class pcscWrapperLocalTests
    {
        const string CardReader = "Virtual PCD 00 00";
        const string EmptyReader = "Virtual PCD 00 01";
        static readonly byte[] StandInATR = HelperClass.HexStringToByte("3BBF96008131FE5D00640411030131C073F701D00090007D");

        /// <summary>
        /// GetProtocol takes no card handle, so it is read from this wrapper after Connect.
        /// </summary>
        pcscWrapperLocal pcsc = new pcscWrapperLocal();

        [Fact]
        public void ContextAndReadersSeeTheVirtualReaders()
        {
            UIntPtr hContext = pcsc.EstablishContext();
            Assert.NotEqual(Globals.SCARD_INVALID_HANDLE, hContext);
            // IsValidContext returns the context itself while it is valid and SCARD_INVALID_HANDLE
            // once it has been released.
            Assert.Equal(hContext, pcsc.IsValidContext(hContext, UIntPtr.Zero));

            string[] readers = pcsc.ListReaders(hContext);
            Assert.Contains(CardReader, readers);
            Assert.Contains(EmptyReader, readers);
            Assert.True(pcsc.ReaderExists(hContext, CardReader));
            Assert.False(pcsc.ReaderExists(hContext, "no such reader"));

            Assert.True(ReturnValues.IsRet(pcsc.ReleaseContext(hContext), PCSC_RETURN.SCARD_S_SUCCESS));
            Assert.Equal(Globals.SCARD_INVALID_HANDLE, pcsc.IsValidContext(hContext, UIntPtr.Zero));
        }

        [Fact]
        public void ReaderStateTellsTheSlotWithTheCardFromTheEmptyOne()
        {
            UIntPtr hContext = pcsc.EstablishContext();
            try
            {
                Assert.False(pcsc.ReaderEmpty(hContext, CardReader));
                Assert.True(pcsc.ReaderValidCard(hContext, CardReader));
                Assert.True(pcsc.ReaderEmpty(hContext, EmptyReader));
                Assert.False(pcsc.ReaderValidCard(hContext, EmptyReader));

                // Mono on 64-bit Linux takes the READERSTATE64 path (pcsc-lite's DWORD is an unsigned long there)
                object state = pcsc.getReaderState(hContext, CardReader);
                byte[] atr;
                ulong eventState;
                if (HelperClass.IsRunningOnMono() && HelperClass.Is64BitRuntime())
                {
                    READERSTATE64 s64 = Assert.IsType<READERSTATE64>(state);
                    // rgbAtr is a fixed-size buffer, so only its first cbAtr bytes are compared
                    // with the expected ATR.
                    atr = s64.rgbAtr.Take((int)s64.cbAtr).ToArray();
                    eventState = s64.dwEventState;
                }
                else
                {
                    READERSTATE32 s32 = Assert.IsType<READERSTATE32>(state);
                    atr = s32.rgbAtr.Take((int)s32.cbAtr).ToArray();
                    eventState = s32.dwEventState;
                }
                Assert.Equal(StandInATR, atr);
                // SCARD_STATE_PRESENT is one bit flag within dwEventState, tested by masking.
                Assert.NotEqual(0ul, eventState & readerChange.SCARD_STATE_PRESENT);
            }
            finally
            {
                pcsc.ReleaseContext(hContext);
            }
        }

        [Fact]
        public void TransmitReadsTheCardNumberFromEfGdo()
        {
            UIntPtr hContext = pcsc.EstablishContext();
            try
            {
                UIntPtr hCard = pcsc.Connect(hContext, CardReader);
                Assert.Equal((UIntPtr)(int)Protocols.SCARD_PROTOCOL_T1, pcsc.GetProtocol());

                Assert.True(ReturnValues.IsRet(pcsc.BeginTransAction(hCard), PCSC_RETURN.SCARD_S_SUCCESS));
                // The SELECT with P2 0C asks for no file information, so the answer is the status
                // 90 00 alone; READ BINARY with Le 00 returns the file content followed by 90 00.
                byte[] select = pcsc.Transmit(hCard, HelperClass.HexStringToByte("00A4000C022F02"), pcsc.GetProtocol());
                byte[] read = pcsc.Transmit(hCard, HelperClass.HexStringToByte("00B0000000"), pcsc.GetProtocol());
                Assert.True(ReturnValues.IsRet(pcsc.EndTransAction(hCard, (UIntPtr)(int)SCARD_Disposition.SCARD_LEAVE_CARD), PCSC_RETURN.SCARD_S_SUCCESS));

                Assert.Equal(new byte[] { 0x90, 0x00 }, select);
                Assert.Equal(HelperClass.HexStringToByte("5A0A89490199000001234567 9000"), read);

                Assert.True(ReturnValues.IsRet(pcsc.Disconnect(hCard, (UIntPtr)(int)SCARD_Disposition.SCARD_LEAVE_CARD), PCSC_RETURN.SCARD_S_SUCCESS));
                // After Disconnect the handle is no longer valid, so Transmit throws pcscException
                // instead of returning bytes.
                Assert.Throws<pcscException>(() => pcsc.Transmit(hCard, HelperClass.HexStringToByte("00B0000000"), pcsc.GetProtocol()));
            }
            finally
            {
                pcsc.ReleaseContext(hContext);
            }
        }

        [Fact]
        public void ConnectTellsTheNegotiatedProtocol()
        {
            UIntPtr hContext = pcsc.EstablishContext();
            try
            {
                // Both T=0 and T=1 are offered; the ref argument comes back holding the one the
                // card and reader agreed on.
                UIntPtr protocol = (UIntPtr)(int)(Protocols.SCARD_PROTOCOL_T0 | Protocols.SCARD_PROTOCOL_T1);
                UIntPtr hCard = pcsc.Connect(hContext, CardReader, (UIntPtr)(int)SCARD_ShareMode.SCARD_SHARE_SHARED, ref protocol);
                Assert.Equal((UIntPtr)(int)Protocols.SCARD_PROTOCOL_T1, protocol);
                pcsc.Disconnect(hCard, (UIntPtr)(int)SCARD_Disposition.SCARD_LEAVE_CARD);
            }
            finally
            {
                pcsc.ReleaseContext(hContext);
            }
        }

        [Fact]
        public void ConnectToTheEmptyReaderThrows()
        {
            UIntPtr hContext = pcsc.EstablishContext();
            try
            {
                pcscException e = Assert.Throws<pcscException>(() => pcsc.Connect(hContext, EmptyReader));
                // The exception message is the PCSC_RETURN name, so it is compared with ToString
                // of the expected code.
                Assert.Equal(PCSC_RETURN.SCARD_E_NO_SMARTCARD.ToString(), e.Message);
            }
            finally
            {
                pcsc.ReleaseContext(hContext);
            }
        }
    }
}
