/*
 * Tests TLVObject as a BER-TLV parser and builder: finding nested children by one- and two-byte
 * tags, reading and producing short and long length fields, building tag-length-value bytes from
 * several value types, checking with WellFormed that lengths fit, and decoding DER BIT STRINGs to
 * integers. Hex inputs contain spaces only to separate the fields; HelperClass.HexStringToByte
 * turns them into bytes.
 */
using System;
using libPCSC;
using Xunit;

namespace libPCSC.Tests
{
    public class TLVObjectTests
    {
        static byte[] Hex(string s) => HelperClass.HexStringToByte(s);

        [Fact]
        public void NestedObjectsAreFoundByTag()
        {
            // FCP: 62 { 80 size, 82 descriptor, A1 { 8C 01 00 }, 83 FID }
            TLVObject fcp = new TLVObject(Hex("6213 80020100 820101 A103 8C0100 83022F02 8A0105"));

            // The parent length 0x13 = 19 is the sum of its five children: 4 + 3 + 5 + 4 + 3
            // bytes; getSubObjects counts only these direct children, not the 8C inside A1.
            Assert.True(fcp.isConstructed);
            Assert.Equal(5, fcp.getSubObjects().Length);
            Assert.Equal(Hex("2F02"), fcp.getSubObject(0x83).Value);
            // TLV gives the whole encoding with tag and length, while Value gives only the
            // content.
            Assert.Equal(Hex("8C0100"), fcp.getSubObject(0xA1).getSubObject(0x8C).TLV);
            Assert.False(fcp.hasSubObject(0x84));
            Assert.Null(fcp.getSubObject(0x84));
            Assert.True(fcp.WellFormed);

            // a child with a two-byte tag: 70 { 5F20 "AB", 5A 01 }
            TLVObject record = new TLVObject(Hex("7008 5F20024142 5A0101"));
            // 5F takes a second tag byte because its low five bits are all set, so the parser must
            // read 5F20 as one tag to reach 5A; the parent length 8 is 5 + 3.
            Assert.Equal(2, record.getSubObjects().Length);
            Assert.Equal(Hex("01"), record.getSubObject(0x5A).Value);
        }

        [Fact]
        public void LongLengthsAreReadAndGenerated()
        {
            // Lengths up to 127 fit in one byte; 128 to 255 get the 0x81 prefix and one byte, 256
            // upward 0x82 and two bytes, so 128 is the first value whose length field grows.
            Assert.Equal(Hex("00"), TLVObject.generateTLVLength(0));
            Assert.Equal(Hex("7F"), TLVObject.generateTLVLength(127));
            Assert.Equal(Hex("8180"), TLVObject.generateTLVLength(128));
            Assert.Equal(Hex("81FF"), TLVObject.generateTLVLength(255));
            Assert.Equal(Hex("820100"), TLVObject.generateTLVLength(256));

            // 30 { 04 (0x81, 200 bytes), 04 (0x82, 300 bytes) }
            byte[] inner = TLVObject.ConcateByte(TLVObject.generateTLVObject((byte)0x04, new byte[200]), TLVObject.generateTLVObject((byte)0x04, new byte[300]));
            // The first child takes 1 + 2 + 200 = 203 bytes (length 81 C8) and the second 1 + 3 +
            // 300 = 304 (length 82 01 2C), so the inner part is 507 bytes and the parent needs the
            // three-byte form 82 01 FB.
            TLVObject seq = new TLVObject(TLVObject.generateTLVObject((byte)0x30, inner));

            Assert.Equal(3, seq.LenLen);
            Assert.Equal(inner.Length, seq.Length);
            TLVObject[] subs = seq.getSubObjects(0x04);
            Assert.Equal(new[] { 2, 3 }, new[] { subs[0].LenLen, subs[1].LenLen });
            Assert.Equal(new[] { 200, 300 }, new[] { subs[0].Value.Length, subs[1].Value.Length });
            Assert.True(seq.WellFormed);
        }

        [Fact]
        public void GenerateFunctionsBuildTagLengthValue()
        {
            // A null value gives a zero length and no content; the short and ushort overloads
            // write two bytes high first (0x0123 gives 01 23); a short tag writes both tag bytes.
            Assert.Equal(Hex("8302 2F02"), TLVObject.generateTLVObject((byte)0x83, Hex("2F02")));
            Assert.Equal(Hex("8400"), TLVObject.generateTLVObject((byte)0x84, (byte[])null));
            Assert.Equal(Hex("5F20 03 414243"), TLVObject.generateTLVObject((short)0x5F20, Hex("414243")));
            Assert.Equal(Hex("8002 0123"), TLVObject.generateTLVObject((byte)0x80, (short)0x0123));
            Assert.Equal(Hex("8002 FFFE"), TLVObject.generateTLVObject((byte)0x80, (ushort)0xFFFE));
            Assert.Equal(Hex("8801 05"), TLVObject.generateTLVObject((byte)0x88, (byte)0x05));
            Assert.Equal(Hex("8C02 0102"), TLVObject.generateTLVObject((byte)0x8C, 0x01, 0x02));
            Assert.Equal(Hex("A500"), TLVObject.generateTLVObjectEmpty(0xA5));
        }

        [Theory]
        [InlineData("6206 8002 0100 8201 01")]   // sub-objects longer than the parent's length
        [InlineData("6205 8002 0100 8202 01")]   // a sub-object shorter than its length
        [InlineData("8003 0100")]                // primitive shorter than its length
        public void WellFormedRejectsWrongLengths(string tlv)
        {
            Assert.False(new TLVObject(Hex(tlv)).WellFormed);
        }

        [Fact]
        public void GetDERDecodedValueReadsBitStrings()
        {
            // key usage: 5 unused bits, bits 101 (digitalSignature, keyEncipherment)
            Assert.Equal(5, new TLVObject(Hex("030205A0")).GetDERDecodedValue());
            // 9 bits 1 0000 0001
            Assert.Equal(0x101, new TLVObject(Hex("0303078080")).GetDERDecodedValue());
            // no BIT STRING
            Assert.Equal(-1, new TLVObject(Hex("0401FF")).GetDERDecodedValue());

            // Six content bytes are the unused-bits byte 00 plus five data bytes, that is 40 bits,
            // more than the 32 an unsigned integer can hold, so the call throws and names the bit
            // count.
            InvalidOperationException e = Assert.Throws<InvalidOperationException>(() => new TLVObject(Hex("030600FFFFFFFFFF")).GetDERDecodedValue());
            Assert.Equal("Unable to convert BitString with length = 40 into a 32-bit unsigned integer", e.Message);
        }
    }
}
