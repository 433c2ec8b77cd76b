using System;
using System.Globalization;
using System.Text;

namespace libPCSC
{
    /// <summary>
    /// Conversions and runtime checks shared by the libraries and the gateway
    /// </summary>
    public static class HelperClass
    {
        /// <summary>
        /// Converts a hex string (blanks allowed) into a byte array.
        /// </summary>
        /// <param name="sHex">hex string, e.g. "00A4040C"</param>
        /// <returns>the bytes, or null if the string is no hex string</returns>
        public static byte[] HexStringToByte(string sHex)
        {
            if (sHex == null)
                return null;

            // The Replace runs before the length check, so the odd-length test counts only what is
            // left. An empty string gives an empty array.
            sHex = sHex.Replace(ba.bl.Y(), ba.bl.h());
            if (sHex.Length % 2 != 0)
                return null;

            byte[] bResult = new byte[sHex.Length / 2];
            for (int i = 0; i < bResult.Length; i++)
            {
                // AllowHexSpecifier accepts neither a "0x" prefix nor a sign. Any pair that is not
                // hex yields null; for example "0A" gives 10.
                if (!byte.TryParse(sHex.Substring(i * 2, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out bResult[i]))
                    return null;
            }
            return bResult;
        }

        /// <summary>
        /// Converts a byte array into a hex string without blanks, e.g. "9000".
        /// </summary>
        public static string HexValuesToHexString(byte[] bData)
        {
            // A null bData throws here.
            return HexValuesToHexString(bData, 0, bData.Length);
        }

        /// <summary>
        /// Converts iLength bytes from iOffset on into a hex string without blanks.
        /// </summary>
        public static string HexValuesToHexString(byte[] bData, int iOffset, int iLength)
        {
            StringBuilder sb = new StringBuilder(iLength * 2);
            // There is no range check: iOffset + iLength beyond the array throws
            // IndexOutOfRangeException.
            for (int i = iOffset; i < iOffset + iLength; i++)
                sb.Append(bData[i].ToString(ba.bl.I()));
            return sb.ToString();
        }

        /// <summary>
        /// Lowest byte of a value
        /// </summary>
        public static byte LoByte(int iValue)
        {
            return (byte)(iValue & 0xFF);
        }

        /// <summary>
        /// Second lowest byte of a value
        /// </summary>
        public static byte HiByte(int iValue)
        {
            return (byte)((iValue >> 8) & 0xFF);
        }

        /// <summary>
        /// Removes the leading bTrim bytes of bData (e.g. the zero padding of a number).
        /// </summary>
        public static byte[] Trim(byte bTrim, byte[] bData)
        {
            // Example: Trim(0x00, {00 00 12 00}) gives {12 00}. Only leading bytes are removed,
            // and an array made only of bTrim becomes empty.
            int iStart = 0;
            while (iStart < bData.Length && bData[iStart] == bTrim)
                iStart++;

            byte[] bResult = new byte[bData.Length - iStart];
            Array.Copy(bData, iStart, bResult, 0, bResult.Length);
            return bResult;
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes of a text
        /// </summary>
        public static string Base64Encode(string sText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(sText));
        }

        /// <summary>
        /// true when the code runs on Mono
        /// </summary>
        public static bool IsRunningOnMono()
        {
            // The result rests only on whether the runtime can resolve the named type.
            return Type.GetType(ba.bl.k()) != null;
        }

        /// <summary>
        /// true in a 64-bit process
        /// </summary>
        public static bool Is64BitRuntime()
        {
            return IntPtr.Size == 8;
        }

        /// <summary>
        /// Control code for SCardControl. Windows builds it as CTL_CODE(DeviceType, Function, Method, Access);
        /// pcsc-lite (Mono on Linux / macOS) uses SCARD_CTL_CODE(Function) = 0x42000000 + Function.
        /// </summary>
        public static UIntPtr CTL_CODE(int DeviceType, int Function, int Method, int Access)
        {
            // On the pcsc-lite branch DeviceType, Method and Access are ignored. Example: Function
            // 3500 gives 0x42000DAC.
            if (IsRunningOnMono())
                return (UIntPtr)(uint)(0x42000000 + Function);

            // Example: DeviceType 0x31, Function 3400, Method 0, Access 0 gives 0x310000 | 0x3520
            // = 0x313520.
            return (UIntPtr)(uint)((DeviceType << 16) | (Access << 14) | (Function << 2) | Method);
        }
    }
}
