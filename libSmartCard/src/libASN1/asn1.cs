using System.Linq;
using libPCSC;
using libSmartCard;

namespace libASN1
{
    /// <summary>
    /// A DER encoded ASN.1 object.
    /// </summary>
    public abstract class asn1
    {
        /// <summary>
        /// the object DER encoded (tag, length, value)
        /// </summary>
        public abstract byte[] asArray { get; }

        /// <summary>
        /// length of the encoded object
        /// </summary>
        public int Length
        {
            // The object is encoded afresh on every read, so Length costs a full encoding.
            get { return asArray.Length; }
        }

        /// <summary>
        /// True when bit Bit (0 = lowest) of b is set.
        /// </summary>
        public static bool CheckBitSet(byte b, int Bit)
        {
            return (b & (1 << Bit)) != 0;
        }
    } // End Class asn1

    /// <summary>
    /// ASN.1 INTEGER from big-endian unsigned bytes.
    /// </summary>
    public class asn1Integer : asn1
    {
        private byte[] value;

        public asn1Integer(byte[] Value)
        {
            value = Value;
            // In DER a set top bit means a negative number, so one 00 byte is put in front: 80 01
            // becomes 00 80 01. An empty array throws here, and leading zeros are kept as given.
            if (CheckBitSet(Value[0], 7))
            {
                // keep the number positive
                value = new byte[Value.Length + 1];
                Value.CopyTo(value, 1);
            }
        }

        public override byte[] asArray
        {
            get { return TLVObject.generateTLVObject((byte)0x02, value); }
        }
    } // End Class asn1Integer

    /// <summary>
    /// ASN.1 SEQUENCE of objects.
    /// </summary>
    public class asn1Sequence : asn1
    {
        private asn1[] items;

        public asn1Sequence(params asn1[] Items)
        {
            items = Items;
        }

        public override byte[] asArray
        {
            // The items are encoded and concatenated in the order given to the constructor, which
            // a SEQUENCE must keep.
            get { return TLVObject.generateTLVObject((byte)0x30, SBConvert.Combine(items.Select(i => i.asArray).ToArray())); }
        }
    } // End Class asn1Sequence
}
