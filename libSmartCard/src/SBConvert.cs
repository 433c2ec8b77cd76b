using System;
using System.Linq;
using libPCSC;

namespace libSmartCard
{
    /// <summary>
    /// Conversions between strings and bytes.
    /// </summary>
    public static class SBConvert
    {
        /// <summary>
        /// "3F00" -> { 0x3F, 0x00 }
        /// </summary>
        public static byte[] HexStringToByte(string HexString)
        {
            return HelperClass.HexStringToByte(HexString);
        }

        /// <summary>
        /// "2F02" -> 0x2F02
        /// </summary>
        public static int HexStringToInt(string HexString)
        {
            // Non-hex text throws FormatException. Eight digits above 7FFFFFFF wrap to negative,
            // e.g. "FFFFFFFF" gives -1.
            return Convert.ToInt32(HexString, 16);
        }

        /// <summary>
        /// The arrays one after the other in one array.
        /// </summary>
        public static byte[] Combine(params byte[][] Arrays)
        {
            // A null inner array throws.
            return Arrays.SelectMany(a => a).ToArray();
        }

        /// <summary>
        /// Data with Pad bytes in front up to Length bytes, e.g. 01 00 01 -> 00 00 00 00 00 01 00 01.
        /// </summary>
        public static byte[] LeftPad(this byte[] Data, int Length, byte Pad)
        {
            // Data of Length bytes or more comes back unchanged, never cut.
            return Enumerable.Repeat(Pad, Math.Max(0, Length - Data.Length)).Concat(Data).ToArray();
        }
    } // End Class SBConvert
}
