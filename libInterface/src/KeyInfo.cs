using System;
using System.Collections.Generic;
using System.Linq;
using libPCSC;
using System.Data;
using System.Windows.Forms;
using libSmartCard;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Localization;

namespace libInterface
{
    /// <summary>
    /// struct containing key data in RSA
    /// </summary>
    public struct RSAKeyData
    {
        /// <summary>
        /// Public modulus
        /// </summary>
        public byte[] Modulus;
        /// <summary>
        /// Prime p
        /// </summary>
        public byte[] PrimeP;
        /// <summary>
        /// prime q
        /// </summary>
        public byte[] PrimeQ;
        /// <summary>
        /// dP = d mod (p -1) for speedup
        /// </summary>
        public byte[] CrtExponentP;
        /// <summary>
        /// dQ = d mod (q -1) for speedup
        /// </summary>
        public byte[] CrtExponentQ;
        /// <summary>
        /// q^{-1} mod p for speedup
        /// </summary>
        public byte[] invQ;
        /// <summary>
        /// public exponent
        /// </summary>
        public byte[] pubExponent;
        /// <summary>
        /// the number of bits of the key
        /// </summary>
        public int keySizeInBits;

        public byte[] PublicTLV
        {
            get {
                // The modulus goes under tag 0x81 and the exponent under 0x82, in that order,
                // wrapped together in one 0x7f49 object. A new array is built on every get.
                byte[] package1 = TLVObject.generateTLVObject(0x81, Modulus);
                byte[] package2 = TLVObject.generateTLVObject(0x82, pubExponent);
                return  TLVObject.generateTLVObject((short)0x7f49, SBConvert.Combine(new byte[][] { package1, package2}));
            } 
        }
    }
    /// <summary>
    /// The naming of the microsoft fields that do not match the DIN naming make direct struct representation impossible
    /// </summary>
    public struct ECCKeyData
    {
        /// <summary>
        /// This will be a ECDsa key including the parameters. The KeySizeInBits will reflect the curve
        /// </summary>
        public ECDsa privateKey;
        /// <summary>
        /// The public key or the precomputed public key if the key is present
        /// </summary>
        public ECPoint publicKey;

        /// <summary>
        /// The number of bits of the key
        /// </summary>
        public int keySizeInBits;

        public byte[] PublicTLV
        {
            get
            {
                // Each coordinate is appended with its byte order reversed, X first and then Y,
                // directly inside 0x7f49 with no inner tags. Enumerable.Reverse yields a reversed
                // sequence, so publicKey itself is left unchanged. Throws when publicKey was never
                // filled, because X and Y are then null.
                List<byte> content = new List<byte>();
                content.AddRange(publicKey.X.Reverse());
                content.AddRange(publicKey.Y.Reverse());
                return TLVObject.generateTLVObject(0x7f49, content.ToArray());
            }
        }
    }

    /// <summary>
    /// A Class that configures all the keys / signatures that this software can handle. 
    /// </summary>
    public class KeyInfo
    {
        //TCOS descriptions:
        public static string ECC = StringTable.GetString287();
        /// <summary>
        /// These are read once, when the class is first used. KeyType and fitsKeyType compare
        /// against them, so they must hold the same spelling as the XML configuration.
        /// </summary>
        public static string RSA = StringTable.GetString288();
        public static string DUAL = StringTable.GetString289();
        public static string secp256r1 = StringTable.GetString290();
        public static string ID_CERT = StringTable.GetString291();
        public static string InvalidFileID = StringTable.GetString292();

        /// <summary>
        /// Generates an object
        /// </summary>
        /// <param name="bRecord"></param>
        public KeyInfo(bool bRecord = false)
        {
            // This decides whether KeyDRecord writes record numbers. getKeyConfiguration passes
            // the global platform flag here.
            RecordOriented = bRecord;
        }

        #region templates
        /// <summary>
        /// Generic template for the key-D record of an RSA key
        /// </summary>
        public static byte[] genericKeyDRecord
        {
            get
            {
                // A new array is built on every get, so KeyDRecord can patch its copy without
                // changing the template for later callers.
                return new byte[] {
                    0xA0, 0x3D, 0x83, 0x01, 0x83, 0x8A, 0x01, 0x05, 0x94, 0x26, 0x03, 0x00,
                    0x81, 0x40, 0x60, 0x52, 0x83, 0x01,
                    0x81, 0x40, 0x60, 0x52, 0x83, 0x02,
                    0x81, 0x40, 0x60, 0x52, 0x83, 0x03,
                    0x81, 0x40, 0x60, 0x52, 0x83, 0x04,
                    0x81, 0x40, 0x60, 0x52, 0x83, 0x05,
                    0x81, 0x08, 0x60, 0x52, 0x83, 0x06,
                    0xA1, 0x0D, 0xAB, 0x0B, 0x84, 0x01, 0x2A, 0xA4, 0x06, 0x95, 0x01, 0x08, 0x83, 0x01, 0x00,
                    0xB8, 0x0B, 0x95, 0x01, 0x40, 0x7B, 0x06, 0x80, 0x01, 0x01, 0x89, 0x01, 0x1D,
                    0xB6, 0x0B, 0x95, 0x01, 0x40, 0x7B, 0x06, 0x80, 0x01, 0x01, 0x89, 0x01, 0x02 };
            }
        }

        /// <summary>
        /// Generic template for the key-D record of an ECC key
        /// </summary>
        public static byte[] genericKeyDRecordECC
        {
            get
            {
                // This is built fresh on every get for the same reason as genericKeyDRecord:
                // KeyDRecordECC writes into the returned array.
                return new byte[] {
                    0xA0, 0x20, 0x83, 0x01, 0x87, 0x8A, 0x01, 0x05, 0x94, 0x09, 0x08, 0x40, 0x00, 0x10, 0x20, 0x60, 0x53, 0x44, 0x25,
                    0xA1, 0x0D, 0xAB, 0x0B, 0x84, 0x01, 0x2A, 0xA4, 0x06, 0x95, 0x01, 0x08, 0x83, 0x01, 0x00,
                    0xB8, 0x0B, 0x95, 0x01, 0x40, 0x7B, 0x06, 0x80, 0x01, 0x01, 0x89, 0x01, 0x47,
                    0xB6, 0x0B, 0x95, 0x01, 0x40, 0x7B, 0x06, 0x80, 0x01, 0x01, 0x89, 0x01, 0x30 };
            }
        }

        /// <summary>
        /// Fills the generic RSA key-D record template for this key
        /// </summary>
        /// <param name="iLenExponent"></param>
        /// <returns></returns>

        public byte[] KeyDRecord(int iLenExponent)
        {
            // Byte 4 takes the key ID. Then six 6-byte entries, starting at offset 12, each get a
            // length, the private key file ID and, for record oriented keys, a record number.
            byte[] key = genericKeyDRecord;

            //DF:
            key[4] = IdByte;

            // When RecordOriented is false, the record byte of each entry keeps its template
            // value. Otherwise entry i gets PrivateKeyRecordOffset parsed as decimal plus i, so
            // offset "3" gives records 3 to 8.
            for (int i = 0; i < 6; i++)
            {
                // Entry i starts at 12 + 6i: i = 0 gives 12 and i = 5 gives 42. Writes go to
                // start+1, +3, +4 and +5, so the last one lands on 47, the final byte of the
                // template.
                int startIndex = 12 + i * 6; //position of the first DF OID

                //size of IDi
                if (i != 5)
                {
                    // The size byte is the RSA bit count divided by 16, so 2048 gives 128 (0x80).
                    // The byte cast keeps only the low 8 bits, so 4096 gives 256, which becomes 0.
                    key[startIndex + 1] = (byte)(KeysizeinBitsRSA / 16);
                }
                else
                {
                    // The last entry holds the exponent length supplied by the caller instead of a
                    // value derived from the key size.
                    key[startIndex + 1] = (byte)iLenExponent;
                }

                //File ID:
                key[startIndex + 3] = (byte)((SBConvert.HexStringToInt(PrivateKeyFile) & 0xFF00) >> 8);
                key[startIndex + 4] = (byte)(SBConvert.HexStringToInt(PrivateKeyFile) & 0x00FF);

                //record number
                if(RecordOriented)
                    key[startIndex + 5] = (byte)(Convert.ToInt32(this.PrivateKeyRecordOffset) + i);
            }

            return key;
        }

        public byte[] KeyDRecordECC
        {
            get
            {
                // The ECC template has fixed positions in a fresh copy: the key ID at 4, the
                // private key file ID big-endian at 16 and 17, and the record at 18.
                byte[] key = genericKeyDRecordECC;
                key[4] = IdByte;

                key[16] = (byte)((SBConvert.HexStringToInt(PrivateKeyFile) & 0xFF00) >> 8);
                key[17] = (byte)(SBConvert.HexStringToInt(PrivateKeyFile) & 0x00FF);
                // Unlike KeyDRecord, the record offset is parsed as hex here, so "10" gives 0x10.
                // It is written whether or not RecordOriented is set.
                key[18] = Convert.ToByte(PrivateKeyRecordOffset, 16);
                return key;
            }
        }

        #endregion templates

        /// <summary>
        /// Returns the appropriate key type as a string: ECC, RSA, DUAL.
        /// </summary>
        public string KeyType
        {
            get
            {
                // The else below pairs with the inner if. Both sizes give DUAL, RSA only gives
                // RSA, ECC only gives ECC, and neither gives the fallback string.
                if (KeysizeinBitsRSA > 0)
                    if (KeysizeinBitsECC > 0)
                        return DUAL;
                    else
                        return RSA;
                else if (KeysizeinBitsECC > 0)
                    return ECC;
                return StringTable.GetString258();
            }
        }

        /// <summary>
        /// Checks whether a certificate could in principle be imported into this key, i.e. whether a private key is present, whether
        /// the key is deletable and whether the key type fits.
        /// </summary>
        /// <param name="CertificateToImport"></param>
        /// <returns></returns>
        public bool Importable(X509Certificate2 CertificateToImport) // as key has the X509Certificate2 method to get the correct keysize
        {
            //has we a private key
            if (!CertificateToImport.HasPrivateKey)
                return false;
            
            //is the key deletable?
            if (!Deletable)
                return false;

            //key type right?
            if (!fitsKeyType(CertificateToImport))
                return false;

            // This is reached only when the certificate carries a private key, the key is
            // deletable, and both type and size match exactly. The checks run in that order, so
            // the certificate's key size is never read for a non-deletable key.
            return true;
        }

        /// <summary>
        /// Returns TRUE if the global platform Aid is not empty, i.e. if this application will need to be selected locally.
        /// </summary>
        public bool Local
        {
            get
            {
                // An empty Aid means not local. Throws NullReferenceException when Aid was never
                // set.
                return Aid.Length > 0;
            }
        }

        /// <summary>
        /// Returns TRUE if the MSE: Set Algorithm ID needs to be changed to setup this key-pair.
        /// </summary>
        public bool setMSEAlgoID
        {
            get
            {
                // True only for the application whose Aid equals this configured value (ignoring
                // case), and only for decryption keys.
                bool bSetAlgoId = this.Aid.Equals(StringTable.GetString0(), StringComparison.CurrentCultureIgnoreCase) && Decrypt;
                return bSetAlgoId;
            }
        }
        /// <summary>
        /// Returns the file identifier (without global platform identifier prefix)
        /// </summary>
        public byte IdByte
        {
            get
            {
                // Id is parsed as hex, so "04" gives 4 and "1A" gives 26. A value above FF throws
                // OverflowException.
                return Convert.ToByte(Id, 16);
            }
        }

        /// <summary>
        /// Returns a byte identifying the file that can be selected using a local or the global platform selection method
        /// </summary>
        public byte IdLocal
        {
            get
            {
                // Local keys get bit 0x80 set: Id "04" gives 0x84 when Local and 0x04 otherwise.
                // An Id already at 0x80 or above is left unchanged, so the sum never exceeds a
                // byte.
                return (byte)((Local && IdByte < 0x80 ? 0x80 : 0) + Convert.ToByte(Id, 16));
            }
        }

        /// <summary>
        /// Returns TRUE if the private key file is valid, i.e. not the invalid file ID
        /// </summary>
        public bool PrivateKeyFileValid
        {
            get
            {
                // This is an ordinal, case-sensitive compare against the configured invalid ID.
                // Throws when PrivateKeyFile is null.
                return ! PrivateKeyFile.Equals(InvalidFileID);
            }
        }

        /// <summary>
        /// Returns the file identifier of the public key file in bytes
        /// </summary>
        public byte[] PublicKeyFileBytes
        {
            get 
            {
                // PublicKeyFile stays null for global platform rows whose entry does not split
                // into two parts.
                return SBConvert.HexStringToByte(PublicKeyFile);
            }
        }

        //fields:
        private string fieldKeyDFile;
        private string fieldCertificateFile;
        private string fieldCertificateRecord;
        private int fieldKeysizeRSA;
        private int fieldKeysizeECC;
        private bool fieldDeletable;
        private bool fieldDecrypt;
        private bool fieldSignature;
        private bool fieldPrivateFileThere;
        private bool fieldPublicFileThere;
        private bool fieldCertthere;
        private bool fieldKeyfileEmpty;
        private string fieldApplication;
        private string fieldAid;
        private string fieldname;
        private string fieldid;
        private string fieldPrivateKeyFile;
        private string fieldPublicKeyFile;
        private string fieldPintoUse;
        private string fieldNullPinString;
        private string fieldPublicKeyRecord;
        private string fieldPrivateKeyRecordOffset;
        private byte fieldPrimaryCardPin;
        private byte fieldPrimaryResetPin;
        private bool fieldCertDeletable;
        private bool fieldRecordOriented;

        /// <summary>
        /// Returns the File ID of the key-D file
        /// </summary>
        public string KeyDFile
        {
            get
            {
                return fieldKeyDFile;
            }
            set
            {
                fieldKeyDFile = value;
            }
        }

        /// <summary>
        /// Returns th File ID of the certificate file in
        /// </summary>
        public string CertificateFile
        {
            get
            {
                return fieldCertificateFile;
            }
            set
            {
                fieldCertificateFile = value;
            }
        }

        /// <summary>
        /// Returns the file ID of the certificate file as bytes.
        /// </summary>
        public byte[] CertificateFileBytes
        {
            get
            {
                // CertificateFile stays null for global platform rows whose entry does not split
                // into two parts.
                return SBConvert.HexStringToByte(CertificateFile);
            }
        }

        /// <summary>
        /// Returns the record number of the certificate in a record oriented file
        /// </summary>
        public string CertificateRecord
        {
            get
            {
                return fieldCertificateRecord;
            }
            set
            {
                fieldCertificateRecord = value;
            }
        }

        /// <summary>
        /// Returns the record as a byte.
        /// </summary>
        public byte CertificateRecordByte
        {
            get
            {
                // The record is parsed as decimal, so "12" gives 12, unlike the hex parse of the
                // private key offset in KeyDRecordECC. A value above 255 throws OverflowException.
                return Convert.ToByte(CertificateRecord);
            }
        }

        public bool CertDeletable
        {
            get
            {
                return fieldCertDeletable;
            }
            set
            {
                fieldCertDeletable = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the files are extended EFs and should be read in a record oriented read
        /// </summary>
        public bool RecordOriented
        {
            get
            {
                // Set at construction from the global platform flag of the product row.
                return fieldRecordOriented;
            }
            set
            {
                fieldRecordOriented = value;
            }
        }

        /// <summary>
        /// The Application AID of this key. This is overwritten when the key is imported by the AID of the importer.
        /// </summary>
        public string Aid
        {
            get
            {
                return fieldAid;
            }
            set
            {
                fieldAid = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the key file does not hold a private key yet.
        /// </summary>
        public bool KeyfileEmpty
        {
            get
            {
                return fieldKeyfileEmpty;
            }
            set
            {
                fieldKeyfileEmpty = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the certificate is already found on the card.
        /// </summary>
        public bool Certthere
        {
            get
            {
                return fieldCertthere;
            }
            set
            {
                fieldCertthere = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the card contains a public key file.
        /// </summary>
        public bool PublicFileThere
        {
            get
            {
                return fieldPublicFileThere;
            }
            set
            {
                fieldPublicFileThere = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the card contains a private key file (not the private key itself)
        /// </summary>
        public bool PrivateFileThere
        {
            get
            {
                return fieldPrivateFileThere;
            }
            set
            {
                fieldPrivateFileThere = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the key is a signature key.
        /// </summary>
        public bool Signature
        {
            get
            {
                return fieldSignature;
            }
            set
            {
                fieldSignature = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the key is a decryption key
        /// </summary>
        public bool Decrypt
        {
            get
            {
                return fieldDecrypt;
            }
            set
            {
                fieldDecrypt = value;
            }
        }

        /// <summary>
        /// Returns TRUE if the key pair can be deleted in principle
        /// </summary>
        public bool Deletable
        {
            get
            {
                return fieldDeletable;
            }
            set
            {
                fieldDeletable = value;
            }
        }

        /// <summary>
        /// returns a string indicating the CHV that needs to be entered before this key can be used
        /// </summary>
        public string PintoUse
        {
            get
            {
                return fieldPintoUse;
            }
            set
            {
                fieldPintoUse = value;
            }
        }

        /// <summary>
        /// returns the key-application directory file name
        /// </summary>
        public string Application
        {
            get
            {
                return fieldApplication;
            }
            set
            {
                fieldApplication = value;
            }
        }

        /// <summary>
        /// returns a more human readable name for the key application
        /// </summary>
        public string Name
        {
            get
            {
                return fieldname;
            }
            set
            {
                fieldname = value;
            }
        }

        /// <summary>
        /// Returns the file identifier of the key in TCOS notation as a hex string (like 04)
        /// </summary>
        public string Id
        {
            get
            {
                return fieldid;
            }
            set
            {
                fieldid = value;
            }
        }

        /// <summary>
        /// Returns the File-ID of the private key file
        /// </summary>
        public string PrivateKeyFile
        {
            get
            {
                return fieldPrivateKeyFile;
            }
            set
            {
                fieldPrivateKeyFile = value;
            }
        }

        /// <summary>
        /// Returns the File-ID of the public key file
        /// </summary>
        public string PublicKeyFile
        {
            get
            {
                return fieldPublicKeyFile;
            }
            set
            {
                fieldPublicKeyFile = value;
            }
        }

        /// <summary>
        /// Returns the record offset of the public key data in a record oriented file.
        /// </summary>
        public string PublicKeyRecord
        {
            get
            {
                return fieldPublicKeyRecord;
            }
            set
            {
                fieldPublicKeyRecord = value;
            }
        }

        /// <summary>
        /// Returns the public key record as a byte
        /// </summary>
        public byte PublicKeyRecordByte
        {
            get
            {
                // Parsed as decimal like CertificateRecordByte. The value is only set for global
                // platform rows that split into file and record.
                return Convert.ToByte(PublicKeyRecord);
            }
        }

        /// <summary>
        /// Returns the NullPin string configured for this key.
        /// </summary>
        public string NullPinString
        {
            get
            {
                return fieldNullPinString;
            }
            set
            {
                fieldNullPinString = value;
            }
        }

        /// <summary>
        /// Returns the record offset of the private key in a record oriented file
        /// </summary>
        public string PrivateKeyRecordOffset
        {
            get
            {
                return fieldPrivateKeyRecordOffset;
            }
            set
            {
                fieldPrivateKeyRecordOffset = value;
            }
        }

        /// <summary>
        /// The Pin required to use private keys of type RSA. Can also be used for ECC if the keys are stored in a separate directory
        /// </summary>
        public byte PrimaryCardPin
        {
            get
            {
                return fieldPrimaryCardPin;
            }
            set
            {
                fieldPrimaryCardPin = value;
            }
        }

        /// <summary>
        /// The PUK corresponding to the PrimaryCardPin
        /// </summary>
        public byte PrimaryResetPin
        {
            get
            {
                return fieldPrimaryResetPin;
            }
            set
            {
                fieldPrimaryResetPin = value;
            }
        }

        /// <summary>
        /// Returns the number of bits of the ECC keysize.
        /// </summary>
        public int KeysizeinBitsECC
        {
            get
            {
                return fieldKeysizeECC;
            }
            set
            {
                fieldKeysizeECC = value;
            }
        }


        /// <summary>
        /// Returns the size of the RSA keys.
        /// </summary>
        public int KeysizeinBitsRSA
        {
            get
            {
                return fieldKeysizeRSA;
            }
            set
            {
                fieldKeysizeRSA = value;
            }
        }

        public bool OnlyCertificate
        {
            get
            {
                // Id is upper-cased before the compare, so ID_CERT must be configured in upper
                // case to ever match. Throws when Id is null.
                return Id.ToUpper() == ID_CERT;
            }
        }

        /// <summary>
        /// Returns TRUE if the current key details support ECC operations
        /// </summary>
        public bool canECC
        {
            get
            {
                return KeysizeinBitsECC > 0;
            }
        }

        /// <summary>
        /// Returns TRUE if the current key details support RSA operations
        /// </summary>
        public bool isRSA
        {
            get
            {
                return KeysizeinBitsRSA > 0;
            }
        }

        /// <summary>
        /// The rank of the key. Used for automatic key selection
        /// </summary>
        private int fieldRank;
        public int Rank
        {
            get
            {
                // getKeyConfiguration numbers the entries 0, 1, 2 and so on, in the order it adds
                // them.
                return fieldRank;
            }
            set
            {
                fieldRank = value;
            }

        }

        public override string ToString()
        {
            return Aid + StringTable.GetString259() + Id;
        }

        /// <summary>
        /// This function generates a system-wide list of all the keys that are configure by the xml files.
        /// </summary>
        /// <param name="myVersion"></param>
        /// <returns></returns>
        public static KeyInfo[] getKeyConfiguration(VersionInformation myVersion)
        {
            // Returns null, not an empty array, when the version has no application list or when
            // anything below throws. An empty array means no product matched.
            List<KeyInfo> KeyArray = new List<KeyInfo>();

            // Any exception lands in the empty catch, and the entries collected so far are
            // discarded. This includes an unreadable file, a missing column, a failed cast or a
            // number that does not parse.
            try
            {
                if (myVersion.Applications == null)
                    return null;
                DataSet setXML = new DataSet();
                setXML.ReadXml(myVersion.PathToConfig + StringTable.GetString260()); //get data from last product info file
                // Rank counts across all products and applications, so it reflects the order in
                // the file.
                int rank = 0;
                KeyArray.Clear();
                // Every application of the card is tested against every product row. A product
                // that matches several applications adds its keys once per match.
                foreach (DataRow productinfo in setXML.Tables[StringTable.GetString261()].Rows) //search in the last File
                {
                    int idProduct = (int)productinfo[StringTable.GetString262()];

                    foreach (Applications apps in myVersion.Applications)//search for applications installed on the card
                    {
                        // Declared inside the loop so each product and application pair starts
                        // from the same defaults: card PIN 0, reset PIN 1, certificate deletable.
                        int cardTcosMajVersion = 0;
                        int cardTcosMinVersion = 0;
                        bool globalpform = false;
                        bool CertDeletable = true;
                        byte usedCardPin = 0;
                        byte usedCardResetPin = 1;
                        string defaultNullPin = StringTable.GetString11();

                        // A missing value leaves the major version at 0. Unlike the optional
                        // columns below, this column must exist in the table, because it is read
                        // without a Contains check.
                        if (productinfo[StringTable.GetString263()] != DBNull.Value) //this key-information in the last file means that there is a "X.Y" card to match 
                        {
                            cardTcosMajVersion = Convert.ToInt32((string)productinfo[StringTable.GetString263()]);
                        }

                        if (productinfo.Table.Columns.Contains(StringTable.GetString264()) && productinfo[StringTable.GetString264()] != DBNull.Value) //this key-information in the last file exists but is empty, which means that there is a "0.Y" card to match.
                        {
                            cardTcosMinVersion = Convert.ToInt32((string)productinfo[StringTable.GetString264()]);
                        }

                        // The flag is true only when the upper-cased value equals the configured
                        // string. A missing column or an empty value leaves it false.
                        if (productinfo.Table.Columns.Contains(StringTable.GetString265()) && productinfo[StringTable.GetString265()] != DBNull.Value)
                        {
                            globalpform = ((string)productinfo[StringTable.GetString265()]).ToUpper() == StringTable.GetString266();
                        }

                        // A match needs an equal AID and an equal major version. The minor version
                        // is compared only when the major version is 3 or higher, so a row with
                        // major version 2 matches any 2.x card.
                        if ((string)productinfo[StringTable.GetString267()] == apps.AID && cardTcosMajVersion == myVersion.TcosMajorVersion && (cardTcosMinVersion == myVersion.TcosMinorVersion || cardTcosMajVersion < 3)) //if the cards application matches then we can continue
                        {
                            // The optional product-level PIN and reset PIN values replace the
                            // defaults. They pass through HelperClass.LoByte to fit the byte
                            // fields.
                            if (setXML.Tables[StringTable.GetString261()].Columns.Contains(StringTable.GetString268()) && productinfo[StringTable.GetString268()] != DBNull.Value) //value needs to be set for this product in local file......
                                usedCardPin = HelperClass.LoByte(Convert.ToInt32((string)productinfo[StringTable.GetString268()]));  //this ID is specifically used for this card now

                            if (setXML.Tables[StringTable.GetString261()].Columns.Contains(StringTable.GetString269()) && productinfo[StringTable.GetString269()] != DBNull.Value) //value needs to be set for this product in local file......
                                usedCardResetPin = HelperClass.LoByte(Convert.ToInt32((string)productinfo[StringTable.GetString269()]));  //this ID is specifically used for this card now

                            if (setXML.Tables[StringTable.GetString261()].Columns.Contains(StringTable.GetString270()) && productinfo[StringTable.GetString270()] != DBNull.Value)
                                defaultNullPin = (string)productinfo[StringTable.GetString270()];

                            // The certificate becomes non-deletable only when the value differs
                            // from the configured string after upper-casing.
                            if (setXML.Tables[StringTable.GetString261()].Columns.Contains(StringTable.GetString271()) && productinfo[StringTable.GetString271()] != DBNull.Value)
                                CertDeletable = ((string)productinfo[StringTable.GetString271()]).ToUpper() == StringTable.GetString272();

                            // Key rows are linked to the product by the same ID column. Every key
                            // row of that product becomes one entry.
                            foreach (DataRow keydetails in setXML.Tables[StringTable.GetString273()].Rows)
                            {
                                if ((int)keydetails[StringTable.GetString262()] == idProduct)
                                {
                                    KeyInfo entry = new KeyInfo(globalpform);

                                    entry.PrimaryCardPin = usedCardPin;
                                    entry.PrimaryResetPin = usedCardResetPin;
                                    entry.NullPinString = (string)defaultNullPin.Clone();
                                    entry.KeysizeinBitsRSA = 0;
                                    entry.KeysizeinBitsECC = 0;
                                    entry.Rank = rank++;

                                    entry.Aid = (string)productinfo[StringTable.GetString267()]; //this one might be overwritten by the local install
                                    entry.Application = (string)productinfo[StringTable.GetString274()];

                                    // Product-level key sizes are applied first, and the key row's
                                    // own value overrides them when present. Both default to 0,
                                    // which canECC and isRSA treat as unsupported.
                                    if (setXML.Tables[StringTable.GetString261()].Columns.Contains(StringTable.GetString275()) && productinfo[StringTable.GetString275()] != DBNull.Value) //value needs to be set for this product in local file......
                                        entry.KeysizeinBitsRSA = Convert.ToInt32((string)productinfo[StringTable.GetString275()]);

                                    if (keydetails.Table.Columns.Contains(StringTable.GetString275()) && keydetails[StringTable.GetString275()] != DBNull.Value) //value needs to be set for this product in local file......
                                        entry.KeysizeinBitsRSA = Convert.ToInt32((string)keydetails[StringTable.GetString275()]);


                                    if (setXML.Tables[StringTable.GetString261()].Columns.Contains(StringTable.GetString276()) && productinfo[StringTable.GetString276()] != DBNull.Value) //value needs to be set for this product in local file......
                                        entry.KeysizeinBitsECC = Convert.ToInt32((string)productinfo[StringTable.GetString276()]);

                                    if (keydetails.Table.Columns.Contains(StringTable.GetString276()) && keydetails[StringTable.GetString276()] != DBNull.Value) //value needs to be set for this product in local file......
                                        entry.KeysizeinBitsECC = Convert.ToInt32((string)keydetails[StringTable.GetString276()]);

                                    entry.CertDeletable = CertDeletable;
                                    // These flags are true only for an exact, case-sensitive match
                                    // with the configured string. Any other value, including a
                                    // different case, gives false.
                                    entry.Decrypt = (string)keydetails[StringTable.GetString277()] == StringTable.GetString5();
                                    entry.Signature = (string)keydetails[StringTable.GetString278()] == StringTable.GetString5();
                                    entry.Deletable = (string)keydetails[StringTable.GetString279()] == StringTable.GetString5();

                                    entry.Id = (string)keydetails[StringTable.GetString280()];
                                    entry.Name = (string)keydetails[StringTable.GetString274()];

                                    entry.PintoUse = (string)keydetails[StringTable.GetString281()];
                                    entry.KeyDFile = (string)keydetails[StringTable.GetString282()];

                                    //check if the global platform indicator matches. If so we need to read the file id and record reference from the corresponding xml file
                                    if (globalpform)
                                    {
                                        // Global platform rows hold a file and a record in one
                                        // value. A split into exactly two parts fills both;
                                        // otherwise the public key file and record stay null.
                                        string[] separator = ((string)keydetails[StringTable.GetString283()]).Split(new string[] { StringTable.GetString284() }, StringSplitOptions.None);

                                        if (separator.Length == 2) //check if file orientation is used
                                        {
                                            entry.PublicKeyFile = separator[0];
                                            entry.PublicKeyRecord = separator[1];
                                        }

                                        // Without a separator, the whole value is the private key
                                        // file and the record offset stays null.
                                        separator = ((string)keydetails[StringTable.GetString285()]).Split(new string[] { StringTable.GetString284() }, StringSplitOptions.None);
                                        if (separator.Length == 2) //check if file orientation is used
                                        {
                                            entry.PrivateKeyFile = separator[0];
                                            entry.PrivateKeyRecordOffset = separator[1];
                                        }
                                        else
                                        {
                                            entry.PrivateKeyFile = (string)keydetails[StringTable.GetString285()];
                                        }

                                        // Without a separator, CertificateFile and
                                        // CertificateRecord both stay null.
                                        separator = ((string)keydetails[StringTable.GetString286()]).Split(new string[] { StringTable.GetString284() }, StringSplitOptions.None);
                                        if (separator.Length == 2) //check if file orientation is used
                                        {
                                            entry.CertificateFile = separator[0];
                                            entry.CertificateRecord = separator[1];
                                        }
                                    }
                                    else //otherwise proceed as normal
                                    {
                                        // Record values are never set on this path, so the record
                                        // properties stay null and RecordOriented is false.
                                        entry.PrivateKeyFile = (string)keydetails[StringTable.GetString285()];
                                        entry.PublicKeyFile = (string)keydetails[StringTable.GetString283()];
                                        entry.CertificateFile = (string)keydetails[StringTable.GetString286()];
                                    }
                                    KeyArray.Add(entry);
                                }
                            }
                        }
                    }
                }

                return KeyArray.ToArray();
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// For a given X509Certificate, this function checks whether there is a Key corresponding to the File structure that can be used to store the Certificate.
        /// </summary>
        /// <param name="myCert">The certificate to store</param>
        /// <returns></returns>
        public bool fitsKeyType(X509Certificate2 myCert)
        {
            // Certificates whose friendly name equals the ECC string are taken as 256 bits, and
            // PublicKey.Key is not read for them. Every other type takes its size from the key.
            // The name is compared case-sensitively here but case-insensitively in the overload.
            string keytype = myCert.PublicKey.Oid.FriendlyName;
            int keysize = 256;
            if(keytype != StringTable.GetString287())
                keysize = myCert.PublicKey.Key.KeySize;
            return fitsKeyType(keytype, keysize);
        }

        /// <summary>
        /// For a given key type as a string and as said in the xml configuration and the key size in bits this tests whether there is this key size is storable.
        /// </summary>
        /// <param name="keytype">the type as in the xml configuration</param>
        /// <param name="iKeySizeBits">the keysize in bits, e.g. 1024</param>
        /// <returns></returns>
        public bool fitsKeyType(string keytype, int iKeySizeBits)
        {
            // Sizes must match exactly: a 2048-bit certificate fits only a key configured with
            // 2048 RSA bits. Any type other than RSA or ECC gives false. Throws when keytype is
            // null.
            if(keytype.Equals(KeyInfo.RSA, StringComparison.OrdinalIgnoreCase))
            {
                return KeysizeinBitsRSA == iKeySizeBits;
            }
            if (keytype.Equals(KeyInfo.ECC, StringComparison.OrdinalIgnoreCase))
            {
                return KeysizeinBitsECC == iKeySizeBits;
            }
            return false;
        }
    }

    /// <summary>
    /// For convenience there is a bundle for ECC Keys
    /// </summary>
    public class ECCBundle
    {
        public byte[] bPrivateKey;
        public byte[] bPublicKey;
        public byte[] bCertificate;

        public byte[] P12File;
        public string P12Password;

        /// <summary>
        /// Constructor that initializes all the fields
        /// </summary>
        /// <param name="bprivate"></param>
        /// <param name="bpublic"></param>
        /// <param name="cert"></param>
        /// <param name="p12"></param>
        /// <param name="p12PWD"></param>
        public ECCBundle(byte[] bprivate, byte[] bpublic, byte[] cert, byte[] p12, string p12PWD)
        {
            bPrivateKey = bprivate;
            bPublicKey = bpublic;

            bCertificate = cert;

            P12File = p12;
            P12Password = p12PWD;
        }

        /// <summary>
        /// constructor that sets only the key pair, the certificate and the P12 data stay null
        /// </summary>
        /// <param name="bprivate"></param>
        /// <param name="bpublic"></param>
        public ECCBundle(byte[] bprivate, byte[] bpublic)
        {
            bPrivateKey = bprivate;
            bPublicKey = bpublic;
        }

        /// <summary>
        /// checks if a certificate is set and returns TRUE if one exists, FALSE otherwise.
        /// </summary>
        public bool CertThere
        {
            get
            {
                return bCertificate != null;
            }
        }

        /// <summary>
        /// The keysize of the entire bundle
        /// </summary>
        public int KeySizeInBits
        {
            get
            {
                // The private key length in bytes times 8, so 32 bytes give 256. Throws when
                // bPrivateKey is null.
                return bPrivateKey.Length * 8;
            }
        }

    }
}
