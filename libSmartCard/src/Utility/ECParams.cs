using System.Linq;

namespace libSmartCard.Utility
{
    /// <summary>
    /// Domain parameters of an elliptic curve over a prime field and its OID.
    /// </summary>
    public class ECParams
    {
        /// <summary>NIST P-256 (1.2.840.10045.3.1.7)</summary>
        public static readonly ECParams secp256r1 = new ECParams(
            "2A8648CE3D030107",
            "FFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFF",
            "FFFFFFFF00000001000000000000000000000000FFFFFFFFFFFFFFFFFFFFFFFC",
            "5AC635D8AA3A93E7B3EBBD55769886BC651D06B0CC53B0F63BCE3C3E27D2604B",
            "6B17D1F2E12C4247F8BCE6E563A440F277037D812DEB33A0F4A13945D898C296",
            "4FE342E2FE1A7F9B8EE7EB4A7C0F9E162BCE33576B315ECECBB6406837BF51F5",
            "FFFFFFFF00000000FFFFFFFFFFFFFFFFBCE6FAADA7179E84F3B9CAC2FC632551");

        /// <summary>brainpoolP256r1 (1.3.36.3.3.2.8.1.1.7, RFC 5639)</summary>
        public static readonly ECParams brainpoolP256r1 = new ECParams(
            "2B2403030208010107",
            "A9FB57DBA1EEA9BC3E660A909D838D726E3BF623D52620282013481D1F6E5377",
            "7D5A0975FC2C3057EEF67530417AFFE7FB8055C126DC5C6CE94A4B44F330B5D9",
            "26DC5C6CE94A4B44F330B5D9BBD77CBF958416295CF7E1CE6BCCDC18FF8C07B6",
            "8BD2AEB9CB7E57CB2C4B482FFC81B7AFB9DE27E1E3BD23C23A4453BD9ACE3262",
            "547EF835C3DAC4FD97F8461A14611DC9C27745132DED8E545C1D54C72F046997",
            "A9FB57DBA1EEA9BC3E660A909D838D718C397AA3B561A6F7901E0E82974856A7");

        /// <summary>
        /// The constructor is private, so the two static instances above are the only ones. Each
        /// curve string has 64 hex digits, which is 32 bytes for these 256-bit curves.
        /// </summary>
        private ECParams(string oid, string p, string a, string b, string x, string y, string n)
        {
            OID = SBConvert.HexStringToByte(oid);
            P = SBConvert.HexStringToByte(p);
            A = SBConvert.HexStringToByte(a);
            B = SBConvert.HexStringToByte(b);
            X = SBConvert.HexStringToByte(x);
            Y = SBConvert.HexStringToByte(y);
            N = SBConvert.HexStringToByte(n);
        }

        /// <summary>OID of the curve (value of the DER OBJECT IDENTIFIER)</summary>
        public byte[] OID { get; private set; }
        /// <summary>prime p</summary>
        public byte[] P { get; private set; }
        /// <summary>coefficient a</summary>
        public byte[] A { get; private set; }
        /// <summary>coefficient b</summary>
        public byte[] B { get; private set; }
        /// <summary>x of the base point G</summary>
        public byte[] X { get; private set; }
        /// <summary>y of the base point G</summary>
        public byte[] Y { get; private set; }
        /// <summary>order n of G</summary>
        public byte[] N { get; private set; }

        /// <summary>
        /// True when the given parameters are those of this curve.
        /// </summary>
        public bool EqualCurve(byte[] p, byte[] a, byte[] b, byte[] x, byte[] y, byte[] n)
        {
            // The comparison is byte by byte, so lengths and leading zeros must match the stored
            // values exactly. A 33-byte p with a leading 00, as an ASN.1 INTEGER carries it, does
            // not match. A null argument throws ArgumentNullException once the chain reaches it.
            return P.SequenceEqual(p) && A.SequenceEqual(a) && B.SequenceEqual(b) && X.SequenceEqual(x) && Y.SequenceEqual(y) && N.SequenceEqual(n);
        }
    } // End Class ECParams
}
