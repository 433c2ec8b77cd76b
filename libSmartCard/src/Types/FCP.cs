using System.Collections.Generic;
using System.Linq;
using libPCSC;

namespace libSmartCard.Types
{
    /// <summary>
    /// File control parameters (template 62): 80 size, 82 descriptor, 83 FID, 85 proprietary, 86 ACL, 88 SFI, 8A life cycle.
    /// </summary>
    public class FCP
    {
        /// <summary>
        /// A list rather than a dictionary, so asArray keeps the tags in the order they were read
        /// or set.
        /// </summary>
        private List<KeyValuePair<byte, byte[]>> items = new List<KeyValuePair<byte, byte[]>>();

        internal FCP()
        {
        }

        /// <summary>
        /// Reads an FCP template (62) or an FCI template (6F, with or without 62 in it).
        /// </summary>
        internal FCP(byte[] Data)
        {
            TLVObject t = new TLVObject(Data);
            // A 6F without a 62 inside is read from its own sub-objects.
            if (t.Tag == 0x6F && t.hasSubObject(0x62))
            {
                t = t.getSubObject(0x62);
            }
            foreach (TLVObject o in t.getSubObjects())
            {
                // A tag with no value is kept as an empty array, so get returns null only when the
                // tag is absent.
                items.Add(new KeyValuePair<byte, byte[]>(o.Tag, o.Value ?? new byte[0]));
            }
        }

        internal byte[] get(byte Tag)
        {
            // Only the first entry with the tag counts.
            return items.Where(i => i.Key == Tag).Select(i => i.Value).FirstOrDefault();
        }

        internal void set(byte Tag, byte[] Value)
        {
            // The tag is removed and added again, so it moves to the end of asArray.
            items.RemoveAll(i => i.Key == Tag);
            items.Add(new KeyValuePair<byte, byte[]>(Tag, Value));
        }

        /// <summary>
        /// size of the file in bytes (tag 80, else 81)
        /// </summary>
        public int FileSize
        {
            get
            {
                byte[] size = get(0x80) ?? get(0x81);
                // Big-endian, e.g. 01 00 gives 256. Without tag 80 or 81 the size is 0.
                return size == null ? 0 : size.Aggregate(0, (s, b) => (s << 8) | b);
            }
            set
            {
                // Tag 81 is dropped so that it cannot give a second size next to tag 80.
                items.RemoveAll(i => i.Key == 0x81);
                set(0x80, new byte[] { HelperClass.HiByte(value), HelperClass.LoByte(value) });
            }
        }

        /// <summary>
        /// True for a transparent EF (structure bits of the descriptor byte 001)
        /// </summary>
        public bool isBinaryFile
        {
            get
            {
                byte[] fd = get(0x82);
                // Only the low three bits are compared, so the other bits of the byte don't
                // matter.
                return fd != null && (fd[0] & 0x07) == 0x01;
            }
        }

        /// <summary>
        /// the template 62 as it goes to the card
        /// </summary>
        internal byte[] asArray
        {
            get { return TLVObject.generateTLVObject((byte)0x62, SBConvert.Combine(items.Select(i => TLVObject.generateTLVObject(i.Key, i.Value)).ToArray())); }
        }
    } // End Class FCP
}
