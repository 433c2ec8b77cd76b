/*
 * Each fixed text comes from its own numbered method, so callers fetch a string by number. The
 * numbering has gaps, and several numbers return the same text.
 */
namespace Localization
{
    /// <summary>
    /// The texts of libInterface: XML and table names, OpenSSL command lines and temp files, log and error texts
    /// </summary>
    internal static class StringTable
    {
        public static string GetString0() { return "D2760000030102"; }
        /// <summary>
        /// This is the lower-case pair of GetString197. GetString266 and GetString272 hold
        /// upper-case TRUE instead, which is a different string under ordinal comparison.
        /// </summary>
        public static string GetString5() { return "true"; }
        public static string GetString7() { return "version"; }
        public static string GetString11() { return ""; }
        /// <summary>
        /// Separator for joining list items, as in "a, b".
        /// </summary>
        public static string GetString20() { return ", "; }
        public static string GetString33() { return "invalid key data"; }
        public static string GetString34() { return "insertKeys failed"; }
        public static string GetString38() { return "Open PKCS#12 file"; }
        /// <summary>
        /// Modulus and Exponent, together with P, Q, DP, DQ, InverseQ and D further down, are the
        /// element names of the RSA key XML that .NET's RSA ToXmlString and FromXmlString use.
        /// </summary>
        public static string GetString108() { return "Modulus"; }
        public static string GetString109() { return "Exponent"; }
        /// <summary>
        /// The three pwdchange names cover a password change: the input PKCS#12 file, an
        /// intermediate PEM file and the output PKCS#12 file.
        /// </summary>
        public static string GetString134() { return "pwdchange_in.p12"; }
        /// <summary>
        /// Read in order, GetString135 to GetString138 spell a pkcs12 command that unpacks
        /// pwdchange_in.p12 into pwdchange.pem. Each fragment ending in an opening quote leaves
        /// room for a folder before the file name, and each password goes right after pass:.
        /// </summary>
        public static string GetString135() { return "pkcs12 -in \""; }
        public static string GetString136() { return "pwdchange_in.p12\" -out \""; }
        public static string GetString137() { return "pwdchange.pem\" -passin pass:"; }
        public static string GetString138() { return " -passout pass:"; }
        /// <summary>
        /// GetString139 to GetString141 spell the export back into pwdchange_out.p12, with
        /// PBE-SHA1-3DES for key and certificate and a SHA-1 MAC. The last fragment stops at pass:
        /// so a password can follow.
        /// </summary>
        public static string GetString139() { return "pkcs12 -export -in \""; }
        public static string GetString140() { return "pwdchange.pem\" -out \""; }
        public static string GetString141() { return "pwdchange_out.p12\" -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passin pass:"; }
        public static string GetString142() { return "pwdchange_out.p12"; }
        public static string GetString143() { return "pwdchange.pem"; }
        public static string GetString144() { return "> "; }
        /// <summary>
        /// These are upper-case and lower-case forms of the program name and two version numbers.
        /// GetString148 and GetString150 return the same text.
        /// </summary>
        public static string GetString145() { return "OPENSSL"; }
        public static string GetString146() { return "openssl 1.0"; }
        public static string GetString147() { return "1.0"; }
        public static string GetString148() { return "openssl"; }
        public static string GetString149() { return "1.1"; }
        public static string GetString150() { return "openssl"; }
        public static string GetString151() { return "Select the OpenSSL program"; }
        public static string GetString152() { return "OpenSSL"; }
        public static string GetString153() { return "Path"; }
        /// <summary>
        /// GetString154 to GetString161 are long-form distinguished-name lines. Each ends in " = "
        /// so the value follows directly, and GetString155 supplies the CRLF line end.
        /// </summary>
        public static string GetString154() { return "countryName = "; }
        public static string GetString155() { return "\r\n"; }
        public static string GetString156() { return "stateOrProvinceName = "; }
        public static string GetString157() { return "localityName = "; }
        public static string GetString158() { return "organizationName = "; }
        public static string GetString159() { return "organizationalUnitName = "; }
        public static string GetString160() { return "commonName = "; }
        public static string GetString161() { return "emailAddress = "; }
        /// <summary>
        /// The [ v3_req ] block marks the certificate as not a CA. GetString174 is the same block
        /// without the leading and trailing line breaks.
        /// </summary>
        public static string GetString162() { return "\r\n[ v3_req ]\r\nbasicConstraints = CA:FALSE\r\n"; }
        /// <summary>
        /// Header of an OpenSSL req configuration. prompt = no makes req take the subject from the
        /// file instead of asking for it. The distinguished_name entry names the [
        /// req_distinguished_name ] section that closes this string, so the long-form lines go
        /// after it.
        /// </summary>
        public static string GetString163() { return "[ req ]\r\ndistinguished_name = req_distinguished_name\r\nreq_extensions = v3_req\r\nprompt = no\r\n\r\n[ req_distinguished_name ]\r\n"; }
        public static string GetString164() { return "request.cnf"; }
        /// <summary>
        /// GetString165 to GetString172 are the short-form names C, ST, L, O, OU and CN.
        /// GetString173 keeps emailAddress in its long name, the same text as GetString161.
        /// </summary>
        public static string GetString165() { return "C = "; }
        public static string GetString166() { return "\r\n"; }
        public static string GetString167() { return "ST = "; }
        public static string GetString168() { return "\r\n"; }
        public static string GetString169() { return "L = "; }
        public static string GetString170() { return "O = "; }
        public static string GetString171() { return "OU = "; }
        public static string GetString172() { return "CN = "; }
        public static string GetString173() { return "emailAddress = "; }
        public static string GetString174() { return "[ v3_req ]\r\nbasicConstraints = CA:FALSE"; }
        /// <summary>
        /// Same header as GetString163, but the subject section is named [ dn ].
        /// </summary>
        public static string GetString175() { return "[ req ]\r\ndistinguished_name = dn\r\nreq_extensions = v3_req\r\nprompt = no\r\n\r\n[ dn ]\r\n"; }
        public static string GetString176() { return "\r\n"; }
        /// <summary>
        /// GetString177 to GetString179, with GetString191, split that header into separate lines.
        /// string_mask = utf8only makes OpenSSL encode the subject strings as UTF-8.
        /// </summary>
        public static string GetString177() { return "[ req ]\r\n"; }
        public static string GetString178() { return "distinguished_name = dn\r\nreq_extensions = v3_req\r\nprompt = no\r\n"; }
        public static string GetString179() { return "string_mask = utf8only\r\n"; }
        /// <summary>
        /// The extendedKeyUsage and subjectKeyIdentifier lines each already end in CRLF, unlike
        /// GetString174, which has none.
        /// </summary>
        public static string GetString180() { return "extendedKeyUsage = clientAuth, emailProtection\r\n"; }
        public static string GetString181() { return "subjectKeyIdentifier = hash\r\n"; }
        /// <summary>
        /// openssl_conf makes OpenSSL load the pkcs11 engine at start-up. The string stops after
        /// dynamic_path = so a folder can follow, and GetString185 ends that line. MODULE_PATH and
        /// INIT_ARGS likewise take a folder before the DLL name of GetString187 and the conf file
        /// of GetString189.
        /// </summary>
        public static string GetString182() { return "openssl_conf = openssl_init\r\n\r\n[ openssl_init ]\r\nengines = engine_section\r\n\r\n[ engine_section ]\r\npkcs11 = pkcs11_section\r\n\r\n[ pkcs11_section ]\r\nengine_id = pkcs11\r\ndynamic_path = "; }
        /// <summary>
        /// Backslash and forward slash. GetString185 puts its DLL name after a forward slash, while
        /// GetString187 and GetString189 use a backslash.
        /// </summary>
        public static string GetString183() { return "\\"; }
        public static string GetString184() { return "/"; }
        public static string GetString185() { return "/pkcs11.dll\r\n"; }
        public static string GetString186() { return "MODULE_PATH = "; }
        public static string GetString187() { return "\\tcospkcs11.dll\r\n"; }
        public static string GetString188() { return "INIT_ARGS = "; }
        public static string GetString189() { return "\\pkcs11.conf\r\n"; }
        public static string GetString190() { return "init = 0\r\n\r\n"; }
        public static string GetString191() { return "\r\n[ dn ]\r\n"; }
        /// <summary>
        /// GetString195 ends in a comma and a space so that one of these values can follow it,
        /// giving for example "keyUsage = critical, keyEncipherment". GetString196 then ends the
        /// line.
        /// </summary>
        public static string GetString192() { return "digitalSignature, nonRepudiation"; }
        public static string GetString193() { return "keyEncipherment"; }
        public static string GetString194() { return "dataEncipherment"; }
        public static string GetString195() { return "keyUsage = critical, "; }
        public static string GetString196() { return "\r\n"; }
        public static string GetString197() { return "false"; }
        /// <summary>
        /// Upper-case names. PIN, PINNAME, AID and GLOBALPIN line up with the four fields of
        /// PinInfo.
        /// </summary>
        public static string GetString198() { return "PLUGIN"; }
        public static string GetString199() { return "READER"; }
        public static string GetString200() { return "AID"; }
        public static string GetString201() { return "PIN"; }
        public static string GetString202() { return "PINNAME"; }
        public static string GetString203() { return "GLOBALPIN"; }
        public static string GetString204() { return "MESSAGE"; }
        public static string GetString205() { return "NODE"; }
        /// <summary>
        /// The private-key element names of the same RSA key XML; D is GetString422.
        /// </summary>
        public static string GetString206() { return "P"; }
        public static string GetString207() { return "Q"; }
        public static string GetString208() { return "DP"; }
        public static string GetString209() { return "DQ"; }
        public static string GetString210() { return "InverseQ"; }
        /// <summary>
        /// File dialog filter made of two description|pattern pairs. The first pair matches both
        /// .p12 and .pfx files.
        /// </summary>
        public static string GetString211() { return "PKCS#12 files (*.p12;*.pfx)|*.p12;*.pfx|All files (*.*)|*.*"; }
        public static string GetString212() { return "Please enter the password of the PKCS#12 file"; }
        /// <summary>
        /// GetString213 to GetString224 spell OpenSSL steps for an ECC PKCS#12 file. They extract
        /// the key without certificates to ecc_key.pem and convert it to ecc_key.der. They extract
        /// only the client certificate to ecc_cert.pem and convert it to ecc_cert.der. Finally they
        /// derive the public key in DER from ecc_key.der. The file names those steps use follow.
        /// </summary>
        public static string GetString213() { return "\" -nocerts -out \""; }
        public static string GetString214() { return "ecc_key.pem\" -passin pass:"; }
        public static string GetString215() { return "ec -in \""; }
        public static string GetString216() { return "ecc_key.pem\" -outform DER -out \""; }
        public static string GetString217() { return "ecc_key.der\" -passin pass:"; }
        public static string GetString218() { return "\" -clcerts -nokeys -out \""; }
        public static string GetString219() { return "ecc_cert.pem\" -passin pass:"; }
        public static string GetString220() { return "x509 -in \""; }
        public static string GetString221() { return "ecc_cert.pem\" -outform DER -out \""; }
        public static string GetString222() { return "ecc_cert.der\""; }
        public static string GetString223() { return "ec -inform DER -in \""; }
        public static string GetString224() { return "ecc_key.der\" -pubout -outform DER"; }
        public static string GetString225() { return "ecc_cert.pem"; }
        public static string GetString226() { return "ecc_cert.der"; }
        public static string GetString227() { return "ecc_pub.der"; }
        public static string GetString228() { return "ecc_key.der"; }
        public static string GetString229() { return "Extracting the certificate from the PKCS#12 file failed"; }
        public static string GetString230() { return "Extracting the private key from the PKCS#12 file failed"; }
        public static string GetString231() { return "ecc_key.pem"; }
        public static string GetString232() { return "2A8648CE3D030107"; }
        public static string GetString233() { return "Certificate written"; }
        public static string GetString234() { return "Writing the certificate failed"; }
        public static string GetString235() { return "Keys inserted"; }
        public static string GetString236() { return "Inserting the keys failed"; }
        /// <summary>
        /// Log texts of importP12. The failure prefix ends in a colon and a space so the error text
        /// can follow.
        /// </summary>
        public static string GetString237() { return "importP12: no key information or no certificate"; }
        public static string GetString238() { return "TCOS 3.0 version 1.4: keys can not be imported"; }
        public static string GetString239() { return "importP12: writing the certificate"; }
        public static string GetString240() { return "importP12: inserting the keys"; }
        public static string GetString241() { return "importP12 failed: "; }
        /// <summary>
        /// A key container name and a cryptographic service provider name.
        /// </summary>
        public static string GetString242() { return "TCOSKeyContainer"; }
        public static string GetString243() { return "Microsoft Enhanced Cryptographic Provider v1.0"; }
        public static string GetString244() { return "No key information"; }
        /// <summary>
        /// Halves of messages built around a name. "Application " + AID + " could not be selected"
        /// is one example; the key and certificate file texts end with " could not be deleted" in
        /// the same way.
        /// </summary>
        public static string GetString245() { return "Application "; }
        public static string GetString246() { return " could not be selected"; }
        public static string GetString247() { return "Key file "; }
        public static string GetString248() { return " could not be deleted"; }
        public static string GetString249() { return "Certificate file "; }
        public static string GetString250() { return "Keys and certificate deleted"; }
        public static string GetString251() { return "Certificate deleted"; }
        public static string GetString252() { return "Keys deleted"; }
        public static string GetString253() { return "Deleting the keys failed"; }
        public static string GetString254() { return "key-D record could not be set up"; }
        public static string GetString255() { return "keyDRecordSetup failed"; }
        public static string GetString256() { return "No public key data"; }
        public static string GetString257() { return "insertKeysKeyDFile failed"; }
        public static string GetString258() { return "NONE"; }
        public static string GetString259() { return " - "; }
        /// <summary>
        /// The configuration file name and the element and attribute names of its product and key
        /// entries. VersionInformation.PathToConfig gives the file's folder.
        /// </summary>
        public static string GetString260() { return "ProductInfo.xml"; }
        public static string GetString261() { return "Product"; }
        public static string GetString262() { return "Product_Id"; }
        public static string GetString263() { return "TCOSMajor"; }
        public static string GetString264() { return "TCOSMinor"; }
        public static string GetString265() { return "GlobalPlatform"; }
        public static string GetString266() { return "TRUE"; }
        public static string GetString267() { return "AID"; }
        public static string GetString268() { return "CardPin"; }
        public static string GetString269() { return "ResetPin"; }
        public static string GetString270() { return "NullPin"; }
        public static string GetString271() { return "CertDeletable"; }
        public static string GetString272() { return "TRUE"; }
        public static string GetString273() { return "Key"; }
        public static string GetString274() { return "Name"; }
        public static string GetString275() { return "KeysizeRSA"; }
        public static string GetString276() { return "KeysizeECC"; }
        public static string GetString277() { return "Decrypt"; }
        public static string GetString278() { return "Signature"; }
        public static string GetString279() { return "Deletable"; }
        public static string GetString280() { return "ID"; }
        public static string GetString281() { return "PinToUse"; }
        public static string GetString282() { return "KeyDFile"; }
        public static string GetString283() { return "PublicKeyFile"; }
        public static string GetString284() { return ":"; }
        public static string GetString285() { return "PrivateKeyFile"; }
        public static string GetString286() { return "CertificateFile"; }
        /// <summary>
        /// Key kinds ECC, RSA and DUAL, and the curve name secp256r1.
        /// </summary>
        public static string GetString287() { return "ECC"; }
        public static string GetString288() { return "RSA"; }
        public static string GetString289() { return "DUAL"; }
        public static string GetString290() { return "secp256r1"; }
        public static string GetString291() { return "FF"; }
        public static string GetString292() { return "FFFF"; }
        /// <summary>
        /// Title and text pairs for the two Codes values, ReaderNotConnected first and then
        /// UnknownError.
        /// </summary>
        public static string GetString293() { return "Reader not connected"; }
        public static string GetString294() { return "The card reader is not connected. Please connect the reader and insert the card."; }
        public static string GetString295() { return "Unknown error"; }
        public static string GetString296() { return "An unknown error occurred."; }
        /// <summary>
        /// Hex format for one byte: with X2, a byte of 10 gives 0A and 255 gives FF, always two
        /// upper-case digits.
        /// </summary>
        public static string GetString302() { return "X2"; }
        /// <summary>
        /// The same dot that AppParams puts between section and key.
        /// </summary>
        public static string GetString304() { return "."; }
        /// <summary>
        /// Titles in the same order as NotifyImages: Info, Ok, Warning, Error, Question.
        /// </summary>
        public static string GetString362() { return "Info"; }
        public static string GetString363() { return "Ok"; }
        public static string GetString364() { return "Warning"; }
        public static string GetString365() { return "Error"; }
        public static string GetString366() { return "Question"; }
        /// <summary>
        /// Suffixes that start with a space or with space-dash-space, so they can follow a name
        /// directly.
        /// </summary>
        public static string GetString367() { return " (deactivated)"; }
        public static string GetString368() { return " - Documentation"; }
        public static string GetString369() { return "DISABLED"; }
        /// <summary>
        /// Read in the order GetString423, GetString419, GetString424, they give "Please enter the
        /// Card PIN on the PIN pad of the reader."
        /// </summary>
        public static string GetString419() { return "Card PIN"; }
        /// <summary>
        /// GetString421 is the short title for this same transport-state case.
        /// </summary>
        public static string GetString420() { return "The PIN is still in its transport state (NullPIN). Please set a PIN first."; }
        public static string GetString421() { return "PIN not set"; }
        public static string GetString422() { return "D"; }
        public static string GetString423() { return "Please enter the "; }
        public static string GetString424() { return " on the PIN pad of the reader."; }
        public static string GetString425() { return "The PIN is wrong."; }
    }
}
