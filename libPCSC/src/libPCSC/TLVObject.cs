/*
 * Wraps one BER-encoded TLV byte array and reads its header (tag class, primitive or constructed,
 * tag and length sizes, tag number, value length) directly from the stored bytes on each access,
 * with no cached state. Value bytes and child TLVs are copied out of the same array on demand, and
 * WellFormed recurses through those children to check that the declared lengths add up. Static
 * helpers build the reverse direction, encoding a length header and assembling single-tag TLVs
 * that ConcateByte can join into larger structures.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace libPCSC
{
    /// <summary>
    /// BER TLV Object ( for use in PC smart card contexts )
    /// </summary>
    public class TLVObject
    {
        /// <summary>
        /// The whole encoded object, tag first; null stands for "no object", and every reader
        /// returns 0, false or null in that case.
        /// </summary>
        byte[] t = null;

        /// <summary>
        /// constructor with TLV encoded bytearray
        /// </summary>
        /// <param name="sTLVe">encoded TLV bytearray</param>
        public TLVObject(byte[] sTLVe)
        {
            // Null and empty input both leave t null, so an object built from an empty array acts
            // as absent rather than as a zero-length TLV.
            if (sTLVe == null)
            {
                t = null;
                return;
            }

            if (sTLVe.Length == 0)
            {
                t = null;
                return;
            }

            // The caller's array itself is kept, not a copy, so later changes to it show through
            // every property.
            t = sTLVe;
        }

        /// <summary>
        /// hasPrivateTag()
        /// </summary>
        public Boolean isPrivate
        {
            get
            {
                if (t == null)
                    return false;

                // Tag class is the top two bits of the first byte: 11 is private, 10
                // context-specific and 00 universal; for 01 none of these three properties is
                // true.
                if ((t[0] & 0xC0) == 0xC0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// isContextSPecific()
        /// </summary>
        public bool isContextSpecific
        {
            get
            {
                if (t == null)
                    return false;

                if ((t[0] & 0xC0) == 0x80)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// isUniversal()
        /// </summary>
        public bool isUniversal
        {
            get
            {
                if (t == null)
                    return false;

                if ((t[0] & 0xC0) == 0x00)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// isPrimitive()
        /// </summary>
        public bool isPrimitive
        {
            get
            {
                if (t == null)
                    return false;

                // Bit 0x20 of the first tag byte separates primitive (clear) from constructed
                // (set).
                if ((t[0] & 0x20) == 0x00)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// isConstructed()
        /// </summary>
        public bool isConstructed
        {
            get
            {
                if (t == null)
                    return false;

                if ((t[0] & 0x20) == 0x20)
                    return true;


                return false;
            }
        }

        /// <summary>
        /// numberTagBytes()
        /// </summary>
        public int TagLen
        {
            get
            {
                if (t == null)
                    return 0;

                // Low five bits all set mean the tag continues in the next byte, and a set high
                // bit there adds a third; longer tags are still counted as 3. Example: 0x9F 0x01
                // gives 2, 0x5F 0x81 0x02 gives 3.
                if ((t[0] & 0x1F) != 0x1f)
                    return 1;

                if ((t[1] & 0x80) != 0x80)
                    return 2;

                return 3;
            }
        }

        public int LenLen
        {
            get
            {
                if (t == null)
                    return 0;

                // The byte after the tag is the first length byte: 0x81 and 0x82 announce one or
                // two following length bytes, any other value is a short-form length of its own.
                switch (t[TagLen])
                {
                    case 0x81:
                        return 2;

                    case 0x82:
                        return 3;
                }


                return 1;
            }
        }

        /// <summary>
        /// returns numeric tag value
        /// up to a tag word
        /// </summary>
        public int BERTAG
        {
            get
            {
                if (t == null)
                    return 0;

                // Example: tag bytes 0x5F 0x81 0x02 give (0x01 << 8) | 0x02 = 258; a single byte
                // 0x02 gives 2.
                if (TagLen == 1)
                    return t[0] & 0x1F;

                if (TagLen == 2)
                    return t[1] & 0x7F;

                return (t[1] & 0x7F) << 8 | t[2];
            }
        }

        /// <summary>
        /// hasWellFormedStructure()
        /// </summary>
        public bool WellFormed
        {
            get
            {

                // Children come from parsing the value as a run of TLVs; if that parse returns
                // null the object is judged as primitive instead. With t null the primitive check
                // is 0 == 0 and yields true.
                TLVObject[] Subs = this.getSubObjects();
                int iLenSubs = 0;

                if (Subs != null)
                    //constructed
                {
                    foreach (TLVObject t in Subs)
                    {
                        iLenSubs += t.LenTLV;
                    }

                    // For a constructed object the children's full encoded sizes must add up
                    // exactly to the declared value length, and then each child must itself be
                    // well formed.
                    if (iLenSubs != Length)
                        return false;

                    foreach (TLVObject t in Subs)
                    {
                        if (!t.WellFormed)
                            return false;
                    }
                }
                else
                //primitive
                {
                    // A primitive object is well formed only when its array holds exactly the
                    // header plus the declared length, with no bytes missing or left over.
                    return (Length == LenTLV - TagLen - LenLen);
                }




                return true;
            }


        }

        /// <summary>
        /// returns the TAG
        /// </summary>
        public byte Tag
        {
            get
            {
                if (t == null)
                    return 0;


                // Only the first tag byte is returned, so two- and three-byte tags need BERTAG for
                // their number.
                return t[0];
            }
        }

        public int Length
        {
            get
            {
                if (t == null)
                    return 0;

                // Example: 0x04 0x81 0xC8 ... has TagLen 1 and LenLen 2, so the length is t[2] =
                // 200 and the value starts at OffsetValue 3.
                int iPos = TagLen; //tag is 1, 2 or 3 bytes

                switch (LenLen)
                {
                    case 1:
                        return t[iPos];

                    case 2:
                        return t[iPos + 1];

                    case 3:
                        // Two-byte long form is big-endian: 0x82 0x01 0x2C reads as 300.
                        return (t[iPos + 1] << 8) + t[iPos + 2];
                }


                return t[iPos];
            }
        }

        /// <summary>
        /// getTLVLengthValue
        /// </summary>
        public int LenValue
        {
            get
            {
                return Length;
            }
        }

        public int OffsetValue
        {
            get
            {
                return TagLen + LenLen;
            }
        }



        /// <summary>
        /// getValue()
        /// if a value exists, the length of the value is LenValue
        /// </summary>
        public byte[] Value
        {
            get
            {
                if (t == null)
                    return null;


                // Null when not a single byte follows the header; otherwise LenValue bytes are
                // copied from OffsetValue, so the declared length, not the array size, sets the
                // result size.
                if (t.Length - LenLen - TagLen < 1)
                    return null;

                byte[] rvalue = new byte[LenValue];

                Array.Copy(t, OffsetValue, rvalue, 0, LenValue);


                return rvalue;
            }
        }

        public BERType ValueType
        {
            get
            {
                // universal tag number: without the constructed bit (0x30 SEQUENCE, 0x31 SET)
                return (BERType)Enum.Parse(typeof(BERType), (Tag & ~0x20).ToString());
            }
        }



        /// <summary>
        /// A BIT_STRING value begins with the count of unused trailing bits; the remaining bytes
        /// are handed to BitString with that many bits dropped. Example: value 0x07 0x80 leaves one
        /// byte and 8 - 7 = 1 bit. Anything that is not a BIT_STRING with a value gives -1.
        /// </summary>
        public int GetDERDecodedValue()
        {
            if (ValueType == BERType.BIT_STRING && Value != null)
            {
                int RetVal = -1;


                byte iRightInt = Value[0];

                byte[] ConsideredBytes = new byte[(Value.Length - 1)];

                Array.ConstrainedCopy(Value, 1, ConsideredBytes, 0, ConsideredBytes.Length);


                BitString b = new BitString(ConsideredBytes, ConsideredBytes.Length * 8 - iRightInt);

                // The unsigned result is cast to int, so values above int.MaxValue come back
                // negative.
                RetVal = (int)b.ConvertToUInt32();


                return RetVal;
            }
            return -1;
        }

        public byte[] TLV
        {
            get
            {
                return t;
            }
        }

        public int LenTLV
        {
            get
            {
                if (t == null)
                    return 0;

                return t.Length;
            }
        }


        /// <summary>
        /// Same as LenLen, including 0 for an absent object.
        /// </summary>
        public int getlenLen
        {
            get
            {
                if (t == null)
                    return 0;

                return LenLen;
            }
        }

        /// <summary>
        /// Matching compares only the first tag byte of each direct child; grandchildren are not
        /// searched.
        /// </summary>
        public Boolean hasSubObject(byte bTag)
        {
            return (getSubObjectsCount(bTag) > 0);
        }


        /// <summary>
        /// getSubObject()
        /// </summary>
        public TLVObject getSubObject(byte bTag)
        {
            // Gives the first direct child whose first tag byte equals bTag, or null when none
            // exists or parsing throws.
            try
            {
                TLVObject[] SubObj = getSubObjects(bTag);

                if (SubObj == null)
                {
                    return null;
                }
                if (SubObj.Length < 1)
                {
                    return null;
                }

                return getSubObjects(bTag)[0];

            }
            catch (Exception)
            {
            }

            return null;
        }

        public int getSubObjectsCount(byte bTag)
        {
            if (getSubObjects(bTag) == null)
                return 0;

            // The value is parsed a second time here to take the count.
            return getSubObjects(bTag).Length;
        }

        /// <summary>
        /// getSubObjects()
        /// </summary>
        public TLVObject[] getSubObjects(byte bTag)
        {
            return _getSubObjects(bTag, false);
        }

        public TLVObject[] getSubObjects()
        {
            return _getSubObjects(0, true);
        }

        /// <summary>
        /// Walks the value region child by child, decoding each child's tag size and length header
        /// at the current offset and jumping past it. Example: 0x30 0x06 0x02 0x01 0x05 0x04 0x01
        /// 0xAA starts at offset 2, takes 0x02 0x01 0x05, moves to 5, takes 0x04 0x01 0xAA and
        /// stops at 8. Any read past the array end is caught and the whole result becomes null.
        /// </summary>
        TLVObject[] _getSubObjects(byte bTag, bool bStoreAll)
        {
            try
            {
                if (t == null)
                    return null;

                List<TLVObject> tlist = new List<TLVObject>();

                int iOffCur = TagLen + LenLen; //Tag und Laenge der Mutter-TLV-Structure weglassen

                while (iOffCur < TagLen + LenLen + LenValue)
                {
                    int iLenLen = 0;
                    int iLenTLV = 0;
                    // A throwaway two-byte TLVObject reuses TagLen's rules to size the child's
                    // tag.
                    int iTagLen = new TLVObject(new byte[] { t[iOffCur], t[iOffCur + 1] }).TagLen; //tag is 1, 2 or 3 bytes

                    if (t[iOffCur + iTagLen] == 0x81)
                    {
                        iLenTLV += t[iOffCur + iTagLen + 1];
                        iLenLen = 2;
                    }
                    else if (t[iOffCur + iTagLen] == 0x82)
                    {
                        iLenTLV += (t[iOffCur + iTagLen + 1] << 8) + (t[iOffCur + iTagLen + 2]);
                        iLenLen = 3;
                    }
                    else
                    {
                        iLenTLV += t[iOffCur + iTagLen];
                        iLenLen = 1;
                    }

                    // bStoreAll makes every child match; otherwise only children whose first tag
                    // byte equals bTag are copied, though all are stepped over.
                    if ((t[iOffCur] == bTag) | bStoreAll)
                    {
                        byte[] btlv = new byte[iTagLen + iLenTLV + iLenLen];
                        for (int i = 0; i < iTagLen + iLenTLV + iLenLen; i++)
                        {
                            btlv[i] = t[iOffCur + i];
                        }

                        tlist.Add(new TLVObject(btlv));
                    }

                    iOffCur = iOffCur + iTagLen + iLenTLV + iLenLen;

                }

                return tlist.ToArray();

            }
            catch (Exception)
            {
            }

            return null;

        }

        public static byte[] generateTLVLength(byte[] bData)
        {
            return generateTLVLength((bData == null ? 0 : bData.Length));
        }

        /// <summary>
        /// generateTLVLength()
        /// </summary>
        public static byte[] generateTLVLength(int iLenData)
        {
            // Zero or negative sizes encode as a single 0x00 byte.
            if (iLenData <= 0)
            {
                byte[] bRetValue0 = new byte[1] { 0 };

                return bRetValue0;
            }

            // Below 128 the length fits the short form, e.g. 100 becomes 0x64; from 128 up to 0xFF
            // it takes the 0x81 prefix, e.g. 200 becomes 0x81 0xC8.
            if (iLenData < 128)
            {
                byte[] bRetValue = new byte[1] { (byte)iLenData };

                return bRetValue;
            }

            if (iLenData <= 0xFF)
            {
                byte[] bRetValue2 = new byte[2] { 0x81, (byte)iLenData };

                return bRetValue2;
            }

            // Larger sizes take the 0x82 prefix followed by the two bytes that HelperClass.HiByte
            // and LoByte give.
            byte[] bRetValue3 = new byte[3] { 0x82, HelperClass.HiByte(iLenData), HelperClass.LoByte(iLenData) };

            return bRetValue3;
        }

        /// <summary>
        /// generateTLVObject()
        /// generates a basic TLV with single tag byte
        /// </summary>
        public static byte[] generateTLVObject(byte Tag, byte[] Value)
        {
            byte[] TLVObject = null;

            // A null value still produces a complete TLV, tag plus a zero length, so callers need
            // no separate empty case.
            if (Value != null)
            {
                byte[] length = generateTLVLength(Value);

                TLVObject = new byte[1 + length.Length + Value.Length];

                TLVObject[0] = Tag;

                length.CopyTo(TLVObject, 1);

                // The value starts right after the single tag byte and the variable-size length
                // header.
                Value.CopyTo(TLVObject, length.Length + 1);
            }
            else
            {
                TLVObject = new byte[2];

                TLVObject[0] = Tag;
                TLVObject[1] = 0x00;
            }

            return TLVObject;

        }

        /// <summary>
        /// The short is written as two tag bytes, and the length header follows at offset 2; a null
        /// value gives an empty TLV.
        /// </summary>
        public static byte[] generateTLVObject(short Tag, byte[] Value)
        {

            byte[] length = generateTLVLength(Value);

            byte[] TLVObject = new byte[2 + length.Length + (Value == null ? 0 : Value.Length)];

            TLVObject[0] = HelperClass.HiByte(Tag);
            TLVObject[1] = HelperClass.LoByte(Tag);

            length.CopyTo(TLVObject, 2);

            Value?.CopyTo(TLVObject, length.Length + 2);


            return TLVObject;

        }

        /// <summary>
        /// The length is fixed at 2 and the value is the two bytes HelperClass gives for it, in the
        /// order high then low.
        /// </summary>
        public static byte[] generateTLVObject(byte Tag, short Value)
        {
            byte[] TLVObject = new byte[4];

            TLVObject[0] = Tag;
            TLVObject[1] = 0x02;
            TLVObject[2] = HelperClass.HiByte(Value);
            TLVObject[3] = HelperClass.LoByte(Value);

            return TLVObject;
        }


        public static byte[] generateTLVObject(byte Tag, ushort Value)
        {
            byte[] TLVObject = new byte[4];

            TLVObject[0] = Tag;
            TLVObject[1] = 0x02;
            TLVObject[2] = HelperClass.HiByte(Value);
            TLVObject[3] = HelperClass.LoByte(Value);

            return TLVObject;
        }

        /// <summary>
        /// Produces a three-byte TLV whose length is always 1.
        /// </summary>
        public static byte[] generateTLVObject(byte Tag, byte Value)
        {
            byte[] TLVObject = new byte[3];

            TLVObject[0] = Tag;
            TLVObject[1] = 0x01;
            TLVObject[2] = Value;

            return TLVObject;
        }

        /// <summary>
        /// Same result as generateTLVObject(byte, byte[]) with a null value.
        /// </summary>
        public static byte[] generateTLVObjectEmpty(byte Tag)
        {
            byte[] TLVObject = new byte[2];

            TLVObject[0] = Tag;
            TLVObject[1] = 0x00;

            return TLVObject;
        }

        public static byte[] generateTLVObject(byte Tag, byte Value1, byte Value2)
        {
            byte[] TLVObject = new byte[4];

            TLVObject[0] = Tag;
            TLVObject[1] = 0x02;  //varying Values are only possible with len = 2!
            TLVObject[2] = Value1;
            TLVObject[3] = Value2;

            return TLVObject;

        }

        /// <summary>
        /// Joins the arguments in order into one array; each argument must be a byte[], since the
        /// cast throws for any other type.
        /// </summary>
        public static byte[] ConcateByte(params object[] _Arrays)
        {
            MemoryStream memStream = new MemoryStream();
            for (int i = 0; i < _Arrays.Length; i++)
            {
                byte[] buffer = (byte[])_Arrays[i];
                memStream.Write(buffer, 0, buffer.Length);
            }
            return memStream.ToArray();
        }


        /// <summary>
        /// Universal tag numbers, used by ValueType through Enum.Parse of the decimal tag number.
        /// Example: tag 0x30 with 0x20 cleared is 0x10, which parses to SEQUENCE_and_SEQUENCEOF,
        /// while 0x03 gives BIT_STRING.
        /// </summary>
        public enum BERType
        {
            INTEGER = 0x02,
            BIT_STRING = 0x03,
            OCTET_STRING = 0x04,
            NULL = 0x05,
            OBJECT_IDENTIFIER = 0x06,
            SEQUENCE_and_SEQUENCEOF = 0x10,
            SET_and_SETOF = 0x11,
            PrintableString = 0x13,
            T61String = 0x14,
            IA5String = 0x16,
            UTCTime = 0x17
        }

    }
}
