using System;
using System.Linq;
using libPCSC;

namespace libSmartCard
{
    /// <summary>
    /// Answer of the card to one command: the data, the status word and what was done.
    /// </summary>
    public class CardResponse
    {
        /// <summary>
        /// Builds a response from its parts.
        /// </summary>
        /// <param name="SW1">first status byte</param>
        /// <param name="SW2">second status byte</param>
        /// <param name="Response">data without the status word, null when there is none</param>
        /// <param name="Info">what the response means</param>
        /// <param name="Function">function that made the response</param>
        public CardResponse(byte SW1, byte SW2, byte[] Response, string Info, string Function)
        {
            // SW is packed into a signed short, so 90 00 becomes 0x9000 and is stored as -28672.
            // Readers of SW therefore mask it with 0xFFFF.
            this.SW = (short)((SW1 << 8) | SW2);
            // Response stays null when the APDU held only SW1 SW2. A raw APDU shorter than two
            // bytes throws in the constructor chain.
            this.Response = Response;
            this.Info = Info;
            this.Function = Function;
        }

        /// <summary>
        /// Builds a response from a raw response APDU (data and SW1 SW2).
        /// </summary>
        internal CardResponse(byte[] RAPDU, string Function)
            : this(RAPDU[RAPDU.Length - 2], RAPDU[RAPDU.Length - 1], RAPDU.Length > 2 ? RAPDU.Take(RAPDU.Length - 2).ToArray() : null, HelperClass.HexValuesToHexString(RAPDU, RAPDU.Length - 2, 2), Function)
        {
        }

        /// <summary>
        /// A response of no command.
        /// </summary>
        public static CardResponse Empty
        {
            // A new object on every read; its SW is 0, so Success is false.
            get { return new CardResponse(0, 0, null, "", ""); }
        }

        /// <summary>
        /// True when the card answered 90 00.
        /// </summary>
        public bool Success
        {
            // The mask undoes the short's sign extension; without it 0x9000 never compares equal.
            get { return (SW & 0xFFFF) == 0x9000; }
        }

        /// <summary>
        /// status word SW1 SW2
        /// </summary>
        public short SW { get; private set; }

        /// <summary>
        /// data of the response without the status word, null when there is none
        /// </summary>
        public byte[] Response { get; private set; }

        /// <summary>
        /// data of the response as hex string
        /// </summary>
        public string ResponseHexString
        {
            get { return Response == null ? "" : HelperClass.HexValuesToHexString(Response); }
        }

        /// <summary>
        /// what the response means
        /// </summary>
        public string Info { get; private set; }

        /// <summary>
        /// function that made the response
        /// </summary>
        public string Function { get; private set; }
    } // End Class CardResponse
}
