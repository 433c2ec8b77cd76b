/*
 * Reads typed values out of JSON request tokens. The strict getters throw on a null token or a
 * value that cannot be converted, and the OrDefault, OrEmpty and OrFalse wrappers catch any
 * exception and return their fallback instead, so to their callers a missing field and a malformed
 * one look the same.
 */
using System;
using Newtonsoft.Json.Linq;
using libPCSC;

namespace TCOSBrowserGateway
{
    public class jHelper
    {
        public static string getStringOrEmpty( JToken jData )
        {
            return getStringOrDefault(jData, "");
        }

        public static string getStringOrDefault(JToken jData, string sDefault)
        {
            try
            {
                return getString(jData);
            }
            catch
            {
                return sDefault;
            }
        }

        public static string getString( JToken jData )
        {
            // Two separate checks: a missing token is null here, while a JSON null token passes
            // this test and its string cast is null.
            if (jData == null) throw new Exception("Token data is null!");
            string s = (string)jData;
            if (s == null) throw new Exception("String data is null!");
            return s;
        }

        public static int getIntOrDefault(JToken jData, int iDefault)
        {
            try
            {
                return getInt(jData);
            }
            catch
            {
                return iDefault;
            }
        }

        public static int getInt(JToken jData)
        {
            if (jData == null) throw new Exception("Token data is null!");
            // The value goes through its string form, so "12" gives 12 and non-numeric text throws
            // a FormatException that getIntOrDefault turns into its default; a JSON null casts to
            // a null string, which Convert.ToInt32 turns into 0 rather than throwing.
            return Convert.ToInt32((string)jData);
        }

        public static byte getByte(JToken jData)
        {
            if (jData == null) throw new Exception("String data is null!");
            string s = (string)jData;
            if (s == "") throw new Exception("String is empty!");
            byte[] b = HelperClass.HexStringToByte(s);
            if (b == null) throw new Exception("Not a byte String!");
            // The hex text must decode to exactly one byte, for example "0A"; longer input is
            // rejected here.
            if (b.Length != 1) throw new Exception("String is too long!");
            return b[0];
         }

        public static bool getBoolOrFalse( JToken jData ) {
            try
            {
                return getBool(jData);
            }
            catch
            {
                return false;
            }
         }

        public static bool getBool(JToken jData)
        {
            // A null token or a value that cannot be converted to bool throws, and getBoolOrFalse
            // maps that to false.
            return jData.Value<bool>();
        }

    }
}
