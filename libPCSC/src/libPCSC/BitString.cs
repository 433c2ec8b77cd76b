using System;

namespace libPCSC
{
    /// <summary>
    /// A string of bits, the first bit being the most significant bit of the first byte (as in a DER BIT STRING)
    /// </summary>
    public class BitString
    {
        /// <summary>
        /// The array is kept by reference, not copied.
        /// </summary>
        byte[] bits;

        int iLength;

        /// <summary>
        /// The first iLength bits of bData
        /// </summary>
        public BitString(byte[] bData, int iLength)
        {
            this.bits = bData;
            this.iLength = iLength;
        }

        /// <summary>
        /// The bits read as an unsigned number, first bit most significant
        /// </summary>
        public uint ConvertToUInt32()
        {
            // More than 32 bits cannot fit a uint. Reading past the end of bits throws
            // IndexOutOfRangeException.
            if (iLength > 32)
                throw new InvalidOperationException(ba.bl.A() + iLength + ba.bl.c());

            uint uValue = 0;
            for (int i = 0; i < iLength; i++)
                uValue = (uValue << 1) | (uint)((bits[i / 8] >> (7 - i % 8)) & 1);
            return uValue;
        }
    }
}
