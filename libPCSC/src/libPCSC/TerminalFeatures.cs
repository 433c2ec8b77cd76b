using System;

namespace libPCSC
{
    /// <summary>
    /// Features of a reader, read from its answer to GET_FEATURE_REQUEST (PC/SC part 10):
    /// a list of tag (1 byte), length (1 byte, 4), control code (4 bytes, big endian).
    /// </summary>
    public class TerminalFeatures
    {
        const byte FEATURE_VERIFY_PIN_DIRECT = 0x06;

        /// <summary>
        /// Control code for PIN verification on the reader's pin pad, UIntPtr.Zero if the reader has none
        /// </summary>
        public UIntPtr VerifyPinDirect = UIntPtr.Zero;

        /// <summary>
        /// A reader without features
        /// </summary>
        public TerminalFeatures()
        {
        }

        /// <summary>
        /// Features from the answer to GET_FEATURE_REQUEST
        /// </summary>
        /// <param name="Response">answer of the reader</param>
        /// <param name="ResponseLength">number of bytes in Response</param>
        public TerminalFeatures(byte[] Response, UIntPtr ResponseLength)
        {
            // ResponseLength, not Response.Length, limits the parse, so buffer bytes beyond the
            // reader's answer are never read as entries.
            int iLength = (int)(uint)ResponseLength;

            // Each entry is tag, length and value, so the next tag sits 2 + length bytes further
            // on. With 6-byte entries the tags are at 0, 6 and 12. A single trailing byte ends the
            // loop.
            for (int i = 0; i + 1 < iLength; i += 2 + Response[i + 1])
            {
                // Only 4-byte values are control codes. An entry whose value would run past the
                // answer is skipped, and its length byte still sets the step.
                if (Response[i + 1] != 4 || i + 6 > iLength)
                    continue;

                // Big endian: 42 00 00 0D gives 0x4200000D. The int is negative when the first
                // byte is 0x80 or more, and the uint cast turns it back into the 32-bit code.
                UIntPtr code = (UIntPtr)(uint)((Response[i + 2] << 24) | (Response[i + 3] << 16) | (Response[i + 4] << 8) | Response[i + 5]);

                // Other tags are ignored. If the tag appears twice, the later code wins.
                if (Response[i] == FEATURE_VERIFY_PIN_DIRECT)
                    VerifyPinDirect = code;
            }
        }
    }
}
