/*
 * Moves RSA and elliptic-curve key material and certificates between .NET key objects, PKCS#12
 * files and a smart card, and reads public keys back from the card. To import, the code first
 * splits keys into byte parts (RSAKeyData, ECCKeyData or ECCBundle). It then selects the
 * application by KeyInfo.Aid and writes a certificate file, the private and public key files or
 * records, and a key-description record in the KeyD file. Each write comes right after the select
 * of its target file, so most methods chain select and write calls and stop at the first failed
 * CardResponse. Reading goes the other way: ReadPublicKeyData returns a 7F49 template, and
 * getPublicFromTCOSPublicKey turns it into an ASN.1 key body. Several entry points wrap their card
 * work in BeginTransaction and EndTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using libSmartCard;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using libASN1;
using libSmartCard.Utility;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using Microsoft.Win32;
using libPCSC;
using Localization;

namespace libInterface
{
  public class KeyManager
  {
    
    /// <summary>
    /// Card that every instance method sends its commands to; the static card methods take a
    /// SmartCard argument instead.
    /// </summary>
    private SmartCard card;
    /// <summary>
    /// Language passed on when GenerateAndInsertRSA builds a further KeyManager for the same card.
    /// </summary>
    private libSmartCard.UI.Languages language;

    public libSmartCard.UI.Languages MyLanguage
    {
      get { return language; }
      set { language = value; }
    }

    public KeyManager(SmartCard Card, libSmartCard.UI.Languages l)
    {
      card = Card;
      language = l;
    }

    #region helpers

    /// <summary>
    /// Returns the certificate's ECDsa private key, its public point Q and its key size. A
    /// certificate without a private key yields a bare new ECCKeyData; insertKeys rejects results
    /// whose keySizeInBits is 0.
    /// </summary>
    public static ECCKeyData getSecretfromCertificateECC(X509Certificate2 Cert)
    {
      if (!Cert.HasPrivateKey)
        return new ECCKeyData();

      ECDsa ek = Cert.GetECDsaPrivateKey();

      return new ECCKeyData()
      {
        privateKey = ek,
        publicKey = ek.ExportParameters(false).Q,
        keySizeInBits = ek.KeySize
      };
    }


    /// <summary>
    /// Relies on X509Certificate2.PrivateKey, so the certificate must carry an RSA private key
    /// whose parameters can be exported; otherwise the XML export in getSecretfromPrivateKey
    /// throws.
    /// </summary>
    public static RSAKeyData getSecretfromCertificate(X509Certificate2 Cert)
    {
      return getSecretfromPrivateKey(Cert.PrivateKey);
    }

    /// <summary>
    /// Splits an RSA private key into the byte arrays the card layout needs. The key is exported
    /// with its private parameters as XML. For each of seven tag names, the Base64 text of the
    /// first matching element is decoded into one RSAKeyData field. A missing element makes Item(0)
    /// null, and the method throws.
    /// </summary>
    public static RSAKeyData getSecretfromPrivateKey(AsymmetricAlgorithm PrivateKey)
    {
      RSAKeyData key = new RSAKeyData();
      XmlNodeList keyParts;
      XmlDocument xmlDoc = new XmlDocument();
      xmlDoc.LoadXml(PrivateKey.ToXmlString(true));
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString108());
      // The key size comes from the algorithm, not from the decoded modulus, e.g. 2048 for a
      // 256-byte modulus.
      key.keySizeInBits = PrivateKey.KeySize;
      key.Modulus = Convert.FromBase64String(keyParts.Item(0).InnerText);
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString109());
      key.pubExponent = Convert.FromBase64String(keyParts.Item(0).InnerText);
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString206());
      key.PrimeP = Convert.FromBase64String(keyParts.Item(0).InnerText);
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString207());
      key.PrimeQ = Convert.FromBase64String(keyParts.Item(0).InnerText);
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString208());
      key.CrtExponentP = Convert.FromBase64String(keyParts.Item(0).InnerText);
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString209());
      key.CrtExponentQ = Convert.FromBase64String(keyParts.Item(0).InnerText);
      keyParts = xmlDoc.GetElementsByTagName(StringTable.GetString210());
      key.invQ = Convert.FromBase64String(keyParts.Item(0).InnerText);
      return key;
    }

    /// <summary>
    /// Builds ECCKeyData from the private key alone; the public point Q is exported from it with
    /// the false argument, which leaves out the private part.
    /// </summary>
    public static ECCKeyData getSecretfromPrivateKeyECC(ECDsa PrivateKey, ECDsa PublicKey)
    {
      ECCKeyData key = new ECCKeyData();
      key.privateKey = PrivateKey;
      key.publicKey = PrivateKey.ExportParameters(false).Q;
      key.keySizeInBits = PrivateKey.KeySize;

      return key;
    }

    /// <summary>
    /// Extracts an EC key pair and certificate from a PKCS#12 file. It runs the OpenSSL executable
    /// through OpenSSLManager with five command lines and reads the files those commands leave
    /// under OpenSSLManager.TempPath. It returns an ECCBundle of private scalar, public point,
    /// certificate bytes, the whole file and the password, or null when any step fails or throws.
    /// </summary>
    public static ECCBundle LoadP12ECC(string fileName, string p12password)
    {
      try
      {
        // When fileName equals StringTable.GetString11(), the user picks the file in a dialog; if
        // the dialog is cancelled, fileName keeps that value.
        if (fileName == StringTable.GetString11())
        {
          OpenFileDialog opensmart = new OpenFileDialog();
          opensmart.Multiselect = false;
          opensmart.Title = StringTable.GetString38();
          opensmart.Filter = StringTable.GetString211();
          if (opensmart.ShowDialog() == DialogResult.OK)
          {
            fileName = opensmart.FileName;
          }
        }


        // Same rule for the password: a PasswordEnter dialog asks for it when p12password equals
        // StringTable.GetString11().
        if (p12password == StringTable.GetString11())
        {
          libSmartCard.UI.PasswordEnter pin = new libSmartCard.UI.PasswordEnter(StringTable.GetString212());
          if (pin.ShowDialog() == DialogResult.OK)
          {
            p12password = pin.MyPasswordAsString;
          }
        }
        ECCBundle result = null;
        // The five argument strings are put together from string-table fragments, the file name,
        // TempPath and the password. They run below in order arg1 to arg5, each only after the
        // previous one returned 0.
        string arg1 = StringTable.GetString135() + fileName + StringTable.GetString213() + OpenSSLManager.TempPath + StringTable.GetString214() + p12password + StringTable.GetString138() + p12password;
        string arg2 = StringTable.GetString215() + OpenSSLManager.TempPath + StringTable.GetString216() + OpenSSLManager.TempPath + StringTable.GetString217() + p12password;
        string arg3 = StringTable.GetString135() + fileName + StringTable.GetString218() + OpenSSLManager.TempPath + StringTable.GetString219() + p12password;
        string arg4 = StringTable.GetString220() + OpenSSLManager.TempPath + StringTable.GetString221() + OpenSSLManager.TempPath + StringTable.GetString222();
        string arg5 = StringTable.GetString223() + OpenSSLManager.TempPath + StringTable.GetString224();
        // If no OpenSSL path is set, the user chooses the executable. If checkSSL then rejects the
        // path, no command runs, result stays null and only the cleanup follows.
        if (OpenSSLManager.OpenSSLPath == StringTable.GetString11())
          OpenSSLManager.SelectOpenSSLEXE();
        if (OpenSSLManager.checkSSL(OpenSSLManager.openSSLPath) == true)
        {
          // The return value of this first call is ignored; only arg1 to arg5 gate the extraction.
          OpenSSLManager.startSSL(StringTable.GetString7());
          if (OpenSSLManager.startSSL(arg1) == 0)
          {
            if (OpenSSLManager.startSSL(arg2) == 0)
            {
              // arg3 must return 0 and also leave the file named by GetString225 in TempPath;
              // otherwise the failure is logged and result stays null.
              if (OpenSSLManager.startSSL(arg3) == 0 && (File.Exists(OpenSSLManager.TempPath + StringTable.GetString225()) == true))
              {
                if (OpenSSLManager.startSSL(arg4) == 0)
                {
                  if (File.Exists(OpenSSLManager.TempPath + StringTable.GetString226()) == true)
                  {
                    // arg5 runs with true, and its standard output, collected in
                    // OpenSSLManager.sbSTDOut, is saved as a temp file for the fallback below.
                    if (OpenSSLManager.startSSL(arg5, true) == 0)
                    {
                      File.WriteAllBytes(OpenSSLManager.TempPath + StringTable.GetString227(), Encoding.ASCII.GetBytes(OpenSSLManager.sbSTDOut.ToString()));
                      byte[] tlvPubKey = File.ReadAllBytes(OpenSSLManager.TempPath + StringTable.GetString228());
                      TLVObject tlvMessage = new TLVObject(tlvPubKey);
                      // The 0x04 sub-object of the parsed TLV gives the private scalar. If a 0xA1
                      // sub-object exists, its 0x03 BIT STRING holds the public point. The first
                      // byte of that value is the unused-bits count and is dropped, so a 66-byte
                      // value gives a 65-byte point.
                      byte[] privateKey = tlvMessage.getSubObject(0x04).Value;
                      byte[] publicKey;
                      if (tlvMessage.getSubObject(0xa1) != null)
                      {
                        byte[] temp = tlvMessage.getSubObject(0xa1).getSubObject(0x03).Value;
                        publicKey = new byte[temp.Length - 1];
                        for (int i = 0; i < publicKey.Length; i++)
                        {
                          publicKey[i] = temp[i + 1];
                        }
                      }
                      else
                      {
                        // Without 0xA1, the public key is the value of the TLV stored from arg5's
                        // standard output.
                        byte[] xall = File.ReadAllBytes(OpenSSLManager.TempPath + StringTable.GetString227());
                        TLVObject tlvMessageX = new TLVObject(xall);
                        publicKey = tlvMessageX.Value;

                      }
                      byte[] cert = File.ReadAllBytes(OpenSSLManager.TempPath + StringTable.GetString226());
                      byte[] p12data = File.ReadAllBytes(fileName);
                      result = new ECCBundle(privateKey, publicKey, cert, p12data, p12password);
                    }
                  }
                }
              }
              else
              {
                OpenSSLManager.Log(StringTable.GetString229());
              }
            }
          }
          else
          {
            OpenSSLManager.Log(StringTable.GetString230());
          }
        }
        // The temp files are removed whether extraction succeeded or not, so nothing OpenSSL wrote
        // stays in TempPath after a normal return.
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString231());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString227());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString228());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString225());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString226());
        return result;
      }
      catch (Exception ex)
      {
        // On any exception the temp files are removed and null is returned; the exception itself
        // is discarded.
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString231());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString228());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString225());
        File.Delete(OpenSSLManager.TempPath + StringTable.GetString226());
        return null;
      }
    }
      /// <summary>
      /// Shared logger that the import and key-insertion methods use for debug, info and error
      /// entries.
      /// </summary>
      private static pcscLogging FL = new pcscLogging();
      internal enum ResultCode : int
    {
      ResultCode1 = 827016005,
      ResultCode2 = 843793221,
      ResultCode3 = 860570437,
      ResultCode4 = 877347653,
      ResultCode5 = 894124869,
      ResultCode6 = 910902085,
      ResultCode7 = 827540293,
      ResultCode8 = 844317509,
      ResultCode9 = 861094725,
      ResultCode10 = 877871941,
      ResultCode11 = 894649157,
      ResultCode12 = 911426373
    }
    #endregion
    /// <summary>
    /// Writes an EC key pair, plus the certificate if the bundle has one, into the application
    /// given by myKeyInfo.Aid inside a card transaction, then records the key in the KeyD file. The
    /// steps run in the order certificate, public key, private key, KeyD record. The &amp;&amp;
    /// chain stops at the first failure and returns false, and earlier writes stay on the card. A
    /// null bundle returns false before any card access.
    /// </summary>
    public bool importECC(KeyInfo myKeyInfo, ECCBundle pKeyData)
    {
      bool result = false;
      if (pKeyData == null)
        return result;

      // The curve OID bytes come from a hex string in the string table; the curve parameters
      // passed alongside are secp256r1 in both import calls.
      byte[] eccCurveOID = SBConvert.HexStringToByte(StringTable.GetString232());
      card.BeginTransaction();
      if (card.SelectApplicationbyAppID(myKeyInfo.Aid).Success == true)
      {
        //import certificate
        if (pKeyData.CertThere == true)
        {
          if (!card.SelectFilebyID(myKeyInfo.CertificateFileBytes).Success)
          {
            card.EndTransaction();
            return false;
          }
          // The certificate is copied into a zero-filled 2048-byte buffer, so the bytes after it
          // are written as zeros. A certificate longer than 2048 bytes makes CopyTo throw.
          byte[] file = new byte[2048];
          pKeyData.bCertificate.CopyTo(file, 0);
          if (!card.writeBinaryFile(file).Success)
          {
            card.EndTransaction();
            return false;
          }
        }

        // The public point goes to record PublicKeyRecord of the public key file. The private
        // scalar goes to the private key file at PrivateKeyRecordOffset under key ID IdByte.
        // setKeyDRecordECC runs last, so the KeyD entry is written only after both key parts are
        // stored.
        if (
            card.SelectFilebyID(myKeyInfo.PublicKeyFileBytes).Success &&
            card.ImportPublicKeyData(eccCurveOID, pKeyData.bPublicKey,libSmartCard.Utility.ECParams.secp256r1, myKeyInfo.PublicKeyRecord).Success &&
            card.SelectFilebyID(myKeyInfo.PrivateKeyFile).Success &&
            card.ImportKeyData(myKeyInfo.IdByte, eccCurveOID, pKeyData.bPrivateKey,libSmartCard.Utility.ECParams.secp256r1, myKeyInfo.PrivateKeyRecordOffset).Success &&
            setKeyDRecordECC(myKeyInfo))
          result = true;
      }
      // Reached on success, on a failed key chain, and when the application cannot be selected;
      // the last two return false.
      card.EndTransaction();
      return result;
    }

    /// <summary>
    /// Writes only a certificate, zero-padded to 2048 bytes as in importECC, into the certificate
    /// file of the key's application, and returns false at the first failing step. Unlike
    /// importECC, it opens no transaction of its own.
    /// </summary>
    public bool importCertificateECC(KeyInfo myKeyInfo, X509Certificate2 pCertData)
    {
      if (pCertData == null)
        return false;
      if (!card.SelectApplicationbyAppID(myKeyInfo.Aid).Success)
        return false;
      if (!card.SelectFilebyID(myKeyInfo.CertificateFileBytes).Success)
      {
        return false;
      }
      byte[] file = new byte[2048];
      pCertData.RawData.CopyTo(file, 0);
      if (!card.writeBinaryFile(file).Success)
      {
        return false;
      }
      return true;
    }



    /// <summary>
    /// Stores the certificate in one of three ways. When CertDeletable is set, it creates a new
    /// binary file of the certificate's exact length under CertificateFile, with the TCOS2 ACL on
    /// major version 2 and the TCOS3 ACL on any other version. Otherwise it overwrites record
    /// CertificateRecord of a record-oriented file, or the existing binary file. Success and
    /// failure are both logged.
    /// </summary>
    bool writeCert(KeyInfo myKeyInfo, X509Certificate2 pCertificate)
    {
      bool result = false;
      CardResponse res;
      if (myKeyInfo.CertDeletable) //certificate in key file
      {
        libSmartCard.Types.FCP fcp = card.createBinaryFCP((short)pCertificate.RawData.Length,
                                                                (ushort)SBConvert.HexStringToInt(myKeyInfo.CertificateFile),
                                                                0,
                                                                libSmartCard.Types.LifeCycleStatus.Operational_Activated,
                                                                libSmartCard.Types.InternalFileType.WorkEF,
                                                                false,
                                                                false,
                                                                card.getMajorVersion() == 2 ? libSmartCard.Types.ACL.TCOS2_ALL : libSmartCard.Types.ACL.TCOS3_ALL);

        if ((res = CertificateManager.writeCertificateToNewFile(pCertificate, card, myKeyInfo.Aid, myKeyInfo.CertificateFile, fcp)).Success)
        {
          FL.Log(StringTable.GetString233(), LogLevel.Debug);
          result = true;
        }
        else
        {
          FL.Log(StringTable.GetString234(), LogLevel.Error);
        }
      }
      else //other file
      {
        if (myKeyInfo.RecordOriented)
          res = CertificateManager.writeCertificateToExistingRecord(pCertificate, card, myKeyInfo.Aid, myKeyInfo.CertificateFile, myKeyInfo.CertificateRecord);
        else
          res = CertificateManager.writeCertificateToExistingFile(pCertificate, card, myKeyInfo.Aid, myKeyInfo.CertificateFile);

        if (res.Success)
        {
          FL.Log(StringTable.GetString233(), LogLevel.Debug);
          result = true;
        }
        else
        {
          FL.Log(StringTable.GetString234(), LogLevel.Error);
        }
      }
      return result;
    }

    /// <summary>
    /// Takes the private key from the certificate and writes it to the key slot, choosing RSA or
    /// ECC by myKeyInfo.isRSA. Record-oriented slots get existing records updated through
    /// insertKeysKeyDFile; other RSA slots get fresh files through insertKeys(KeyInfo, RSAKeyData).
    /// When the key write fails, deleteCertificate is called to remove the certificate that
    /// writeCert stored before.
    /// </summary>
    bool insertKeys(KeyInfo myKeyInfo, X509Certificate2 pCertificate)
    {

      bool result = false;

      CardResponse res;
      if (myKeyInfo.isRSA)
      {
        RSAKeyData myKeys = new RSAKeyData();
        myKeys = getSecretfromCertificate(pCertificate);
        if (myKeyInfo.RecordOriented)
          res = insertKeysKeyDFile(myKeyInfo, myKeys, new ECCKeyData(), pCertificate.PublicKey);
        else
          res = insertKeys(myKeyInfo, myKeys);

        if (res.Success)
        {
          FL.Log(StringTable.GetString235(), LogLevel.Debug);
          result = true;
        }
        else
        {
          FL.Log(StringTable.GetString236(), LogLevel.Error);
          deleteCertificate(myKeyInfo);
        }
      }
      else
      {
        ECCKeyData myKeys = new ECCKeyData();
        myKeys = getSecretfromCertificateECC(pCertificate);
        // When keySizeInBits is 0 there is no usable key; the method returns false without logging
        // and without deleting the certificate.
        if (myKeys.keySizeInBits == 0)
          return false;

        if (myKeyInfo.RecordOriented)
        {
          res = insertKeysKeyDFile(myKeyInfo, new RSAKeyData(), myKeys, null);
          if (res.Success == true)
          {
            FL.Log(StringTable.GetString235(), LogLevel.Debug);
            result = true;
          }
          else
          {
            FL.Log(StringTable.GetString236(), LogLevel.Error);
            deleteCertificate(myKeyInfo);
          }
        }
        else
        {
          // ECC keys are written only to record-oriented slots; for any other ECC slot, the
          // failure is logged and the certificate removed.
          FL.Log(StringTable.GetString236(), LogLevel.Error);
          deleteCertificate(myKeyInfo);
        }
      }
      return result;
    }


    /// <summary>
    /// Import certificate and key into a card.
    /// </summary>
    /// <param name="k"></param>
    /// <param name="myP12"></param>
    /// <returns></returns>
    public bool importP12(KeyInfo k, X509Certificate2 myP12)
    {
      // A null key slot or certificate is logged and rejected before the card is touched.
      if (k == null || myP12 == null)
      {
        FL.Log(StringTable.GetString237(), LogLevel.Error);
        return false;
      }

      bool res = false;
      try
      {
        // One transaction covers the version check, the certificate write and the key insertion.
        // The finally block ends it also after an exception; exceptions are logged and leave the
        // result false.
        card.BeginTransaction();
        //// Check if TCOS 3.0 Version 1.4
        if (card.getMajorVersion() == 3 && card.getMinorVersion() == 4)
        {
          FL.Log(StringTable.GetString238(), LogLevel.Info);
        }
        else
        {
          FL.Log(StringTable.GetString239(), LogLevel.Debug);
          FL.Log(StringTable.GetString240(), LogLevel.Debug);
          // Importable decides whether this certificate fits the slot, and keys are inserted only
          // after the certificate write succeeded.
          if (k.Importable(myP12) == true)
          {
            res = writeCert(k, myP12);
            if (res == true)
            {
              res = insertKeys(k, myP12);
            }
          }
        }
      }
      catch (Exception e)
      {
        FL.Log(StringTable.GetString241() + e.Message, LogLevel.Error);
      }
      finally
      {
        card.EndTransaction();
      }
      return res;
    }

    /// <summary>
    /// Generates a new keypair
    /// </summary>
    public static byte[] GenerateKeyPair(int length)
    {
      // The RSA key is opened in a CSP container whose name and provider come from the string
      // table; UseMachineKeyStore places it in the machine-wide key store instead of the user's.
      CspParameters cspParams = new CspParameters(1);
      cspParams.KeyContainerName = StringTable.GetString242();
      cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
      cspParams.ProviderName = StringTable.GetString243();
      RSA rsa1 = new RSACryptoServiceProvider(cspParams);
      string privateKeyText = rsa1.ToXmlString(true);
      string publicKeyText = rsa1.ToXmlString(false);
      KeyInfo k = new KeyInfo(false);
      return null;
    }

    /// <summary>
    /// Creates a new software RSA key of kTarget.KeysizeinBitsRSA bits, splits it with
    /// getSecretfromPrivateKey and writes it to the slot. Record-oriented slots get their existing
    /// records overwritten; other slots get their public and private key files recreated. No
    /// transaction is opened here and no certificate is written.
    /// </summary>
    public bool GenerateAndInsertRSA(KeyInfo kTarget)
    {
      KeyManager manager = new KeyManager(card, language);
      RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(kTarget.KeysizeinBitsRSA);
      RSAKeyData d = getSecretfromPrivateKey(rsa);

      bool result = false;

      CardResponse res;

      if (kTarget.RecordOriented)
        res = insertKeysKeyDFile(kTarget, d);
      else
        res = insertKeys(kTarget, d);

      if (res.Success)
      {
        FL.Log(StringTable.GetString235(), LogLevel.Debug);
        result = true;
      }
      else
      {
        FL.Log(StringTable.GetString236(), LogLevel.Error);
      }
        return result;
    }



    /// <summary>
    /// Generates an EC key with CNG, exports it as raw blobs, converts them to the point and scalar
    /// that importECC expects, and imports them into the slot. The key is created as a persisted
    /// key named kTarget.Name with OverwriteExistingKey, so a key of that name in the software
    /// provider is replaced. It is deleted from the store right after export. Any exception, from
    /// CNG or from the card, yields false.
    /// </summary>
    public  bool GenerateAndInsertECC(KeyInfo kTarget, CngAlgorithm ECCAlgo)
    {

        try
      {
        CngKeyCreationParameters creationparameters = new CngKeyCreationParameters()
        {
          ExportPolicy = CngExportPolicies.AllowPlaintextExport,
          KeyCreationOptions = CngKeyCreationOptions.OverwriteExistingKey,
          KeyUsage = CngKeyUsages.AllUsages,
          Provider = CngProvider.MicrosoftSoftwareKeyStorageProvider,
          UIPolicy = new CngUIPolicy(CngUIProtectionLevels.None)
        };
        var key = CngKey.Create(ECCAlgo, kTarget.Name, creationparameters);
        byte[] privateKey = key.Export(CngKeyBlobFormat.EccPrivateBlob);
        byte[] publicKey = key.Export(CngKeyBlobFormat.EccPublicBlob);
        key.Delete();
        // CNG ECC blobs start with an 8-byte header: a 4-byte magic value and a 4-byte key length
        // cbKey. The public blob then holds X and Y, so skipping 8 bytes and putting 0x04 in front
        // gives an uncompressed point; for P-256 (cbKey 32), a 72-byte blob becomes 65 bytes.
        List<byte> dpubarray = new List<byte>();
        dpubarray.Add(0x04);
        dpubarray.AddRange(publicKey.Skip(8));
        publicKey = dpubarray.ToArray();
        // The private blob is header, X, Y and then D, so skipping 8 + 2 * cbKey leaves only the
        // scalar: with cbKey 32 the offset is 72, and 32 bytes remain.
        var dprivarray = new List<byte>();
        dprivarray.AddRange(privateKey.Skip(8 + 2 * BitConverter.ToInt32(privateKey, 4)));
        privateKey = dprivarray.ToArray();
        ECCBundle k = new ECCBundle(privateKey, publicKey);
        return importECC(kTarget, k);
      }
      catch (Exception ex)
      {
        return false;

      }
    }



    /// <summary>
    /// Deletes the public key, private key and certificate files of a slot, in that order, and
    /// returns a message string instead of a bool. A failed delete is reported only when the file
    /// can still be selected afterwards, so a file that is already absent counts as deleted. The
    /// first file that cannot be removed stops the method. No transaction is used.
    /// </summary>
    public string deleteComplete(KeyInfo k)
    {
      if (k == null)
        return StringTable.GetString244();
      if (card.SelectApplicationbyAppID(k.Aid).Success == false)
        return StringTable.GetString245() + k.Aid + StringTable.GetString246();
      if (card.deleteFile(k.PublicKeyFile).Success == false)
        if (card.SelectFilebyID(k.PublicKeyFile).Success == true)
          return StringTable.GetString247() + k.PublicKeyFile + StringTable.GetString248();
      if (card.deleteFile(k.PrivateKeyFile).Success == false)
        if (card.SelectFilebyID(k.PrivateKeyFile).Success == true)
          return StringTable.GetString247() + k.PrivateKeyFile + StringTable.GetString248();
      if (card.deleteFile(k.CertificateFile).Success == false)
        if (card.SelectFilebyID(k.CertificateFile).Success == true)
          return StringTable.GetString249() + k.CertificateFile + StringTable.GetString248();
      return StringTable.GetString250();
    }

    /// <summary>
    /// Same rule as deleteComplete, applied to the certificate file only; success returns the
    /// GetString251 message.
    /// </summary>
    public string deleteCertificate(KeyInfo k)
    {
      if (k == null)
        return StringTable.GetString244();
      if (card.SelectApplicationbyAppID(k.Aid).Success == false)
        return StringTable.GetString245() + k.Aid + StringTable.GetString246();
      if (card.deleteFile(k.CertificateFile).Success == false)
        if (card.SelectFilebyID(k.CertificateFile).Success == true)
          return StringTable.GetString249() + k.CertificateFile + StringTable.GetString248();
      return StringTable.GetString251();
    }

    /// <summary>
    /// Removes the key material of a slot. Record-oriented slots keep their files: the public key
    /// record and six consecutive private key records from PrivateKeyRecordOffset are each
    /// overwritten with one zero byte, e.g. offset "3" clears records 3 to 8. Other slots have
    /// their public and private key files deleted. An offset that Convert.ToInt32 cannot parse
    /// throws before any card access.
    /// </summary>
    public static string deleteKeys(SmartCard myCard, KeyInfo k)
    {
      if (k == null)
        return StringTable.GetString244();
      byte[] eraseArray = new byte[1];
      int RecordNr = Convert.ToInt32(k.PrivateKeyRecordOffset);

      if (myCard.SelectApplicationbyAppID(k.Aid).Success == false)
        return StringTable.GetString245() + k.Aid + StringTable.GetString246();

      if (k.RecordOriented)
      {
        // The && chain stops clearing at the first failed command and returns the GetString253
        // message; records cleared before that stay cleared.
        if ((myCard.SelectFilebyID(k.PublicKeyFile).Success) &&
            (myCard.updateRecordIntNr(k.PublicKeyRecord, eraseArray).Success) &&
            (myCard.SelectFilebyID(k.PrivateKeyFile).Success) &&
            (myCard.updateRecord(RecordNr++, eraseArray).Success) &&
            (myCard.updateRecord(RecordNr++, eraseArray).Success) &&
            (myCard.updateRecord(RecordNr++, eraseArray).Success) &&
            (myCard.updateRecord(RecordNr++, eraseArray).Success) &&
            (myCard.updateRecord(RecordNr++, eraseArray).Success) &&
            (myCard.updateRecord(RecordNr++, eraseArray).Success)
            )
          return StringTable.GetString252();
        else
          return StringTable.GetString253();
      }
      else
      {
        // If deleting the public key file fails, emptyFile is tried. When that succeeds on an
        // IsSignatureCard2 card, the success message is returned at once and the private key file
        // is left alone. Otherwise, a public key file that can still be selected produces an error
        // message.
        if (myCard.deleteFile(k.PublicKeyFile).Success == false)
          if ((myCard.emptyFile(k.PublicKeyFile).Success == true) && (myCard.IsSignatureCard2))
            return StringTable.GetString252();
          else
            if (myCard.SelectFilebyID(k.PublicKeyFile).Success == true)
            return StringTable.GetString247() + k.PublicKeyFile + StringTable.GetString248();
        if (myCard.deleteFile(k.PrivateKeyFile).Success == false)
          if (myCard.SelectFilebyID(k.PrivateKeyFile).Success == true)
            return StringTable.GetString247() + k.PrivateKeyFile + StringTable.GetString248();
      }
      return StringTable.GetString252();
    }

    /// <summary>
    /// Instance shortcut to the static deleteKeys, using this manager's card.
    /// </summary>
    public string deleteKeys(KeyInfo k)
    {
      return deleteKeys(card, k);
    }

    /// <summary>
    /// Writes the RSA key-description record built by k.KeyDRecord into the KeyD file. The search
    /// pattern 83 01 plus the first byte of k.Id finds an existing entry, which is overwritten. If
    /// there is none, a record containing A0 03 83 01 FE is reused when the search reports 9000 and
    /// a hit. Only when neither exists is a new record appended. The first byte of the searchRecord
    /// response serves as the record number.
    /// </summary>
    private bool keyDRecordSetup(KeyInfo k, int PrivateKeySize, int PublicModulusSize)
    {

      if (card.SelectFilebyID(k.KeyDFile).Success == false)
        return false;


      // build Key-Record
      byte searchstring = SBConvert.HexStringToByte(k.Id)[0];
      byte[] message = k.KeyDRecord(PrivateKeySize);

      byte[] comparebytes = new byte[] { 0x83, 0x01, searchstring };
      CardResponse response = card.searchRecord(comparebytes);

      // A failed search aborts; a successful search with a null Response means no record matched
      // the key ID.
      if (response.Success == false)
        return false;
      else
        if (response.Response == null)
        {
          comparebytes = new byte[] { 0xA0, 0x03, 0x83, 0x01, 0xFE };
          response = card.searchRecord(comparebytes);
          if (response.Success == true && (response.SW & 0xFFFF) == 0x9000 && response.Response != null)
            return card.updateRecord(response.Response[0], message).Success;
          return card.appendRecord(message).Success;
        }
        else
          return card.updateRecord(response.Response[0], message).Success;
    }

    /// <summary>
    /// ECC counterpart of keyDRecordSetup. It searches the KeyD file for 83 01 IdByte and
    /// overwrites the matching record with k.KeyDRecordECC, or appends the record when none
    /// matches. Unlike the RSA variant, it does not look for a record with ID 0xFE to reuse.
    /// </summary>
    public bool setKeyDRecordECC(KeyInfo k)
    {
      if (card.SelectFilebyID(k.KeyDFile).Success == false)
        return false;
      // build Key-Record

      byte searchstring = k.IdByte;
      byte[] message = k.KeyDRecordECC;

      byte[] comparebytes = new byte[] { 0x83, 0x01, searchstring };
      CardResponse response = card.searchRecord(comparebytes);

      if (response.Success == false)
        return false;
      else
        if (response.Response == null)
        return card.appendRecord(message).Success;
      else
        return card.updateRecord(response.Response[0], message).Success;
    }


    /// <summary>
    /// Appends the RSA private parts to the existing private key file, in the order insertKeys
    /// uses, and activates that file. The public key is then written either as one binary write of
    /// r.PublicTLV (bPublicTransparent) or as modulus and exponent records. Each step runs only if
    /// the previous one succeeded, and RCount keeps the last response, so the caller gets the first
    /// failing CardResponse or the final one. No files are created or deleted and no KeyD record is
    /// written.
    /// </summary>
    public CardResponse updateKeys(KeyInfo k, RSAKeyData r,bool bPublicTransparent)
    {
      card.BeginTransaction();
      CardResponse RCount;

      if ((RCount = card.SelectApplicationbyAppID(k.Aid)).Success)
        if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success)
          if ((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success)
            if ((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success)
              if ((RCount = card.appendRecord(r.PrimeQ)).Success)
                if ((RCount = card.appendRecord(r.PrimeP)).Success)
                  if ((RCount = card.appendRecord(r.invQ)).Success)
                    if ((RCount = card.appendRecord(r.CrtExponentQ)).Success)
                      if ((RCount = card.appendRecord(r.CrtExponentP)).Success)
                        if ((RCount = card.appendRecord(r.pubExponent.LeftPad(8, (byte)0))).Success)
                          if ((RCount = card.activateFile()).Success)
                            if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success)
                            {
                              if (bPublicTransparent)
                              {
                                RCount = card.writeBinaryFile(r.PublicTLV);
                              }
                            else
                               if ((RCount = card.appendRecord(r.Modulus)).Success)
                            RCount = card.appendRecord(r.pubExponent);
                        }
      
      card.EndTransaction();
      return RCount;
    }

    /// <summary>
    /// Recreates the key files of a slot that is not record-oriented. It deletes the current files,
    /// writes the KeyD record, then creates the private key file and appends PrimeQ, PrimeP, invQ,
    /// CrtExponentQ, CrtExponentP and the exponent before activating it. The public key file
    /// follows the same way with the modulus and exponent. Returns the first failing CardResponse
    /// or the activation response of the public file.
    /// </summary>
    private CardResponse insertKeys(KeyInfo k, RSAKeyData r)
    {
      if (k == null)
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString34());
      CardResponse RCount;
      if ((RCount = card.SelectApplicationbyAppID(k.Aid)).Success == false)
        return RCount;
      // A failed select is taken to mean the file is absent and is not an error; only a failed
      // delete of a selected file aborts.
      if (((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == true) && ((RCount = card.deleteFile()).Success == false))
        return RCount;
      if (((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success == true) && ((RCount = card.deleteFile()).Success == false))
        return RCount;
      // The private-size argument is the padded exponent length, at least 8, so a 3-byte exponent
      // 01 00 01 gives 8.
      if (!keyDRecordSetup(k, Math.Max(r.pubExponent.Length, 8), r.keySizeInBits))
        return new CardResponse(0, 0, null, StringTable.GetString254(), StringTable.GetString255());

      // Both files are created in personalization mode and switched by activateFile only after
      // their records are written; the private key file is created before the public one.
      libSmartCard.Types.FCP fcp = card.createRecordFCP(1552,
                                                        (ushort)SBConvert.HexStringToInt(k.PrivateKeyFile),
                                                        128,
                                                        0x06, 0x00,
                                                        libSmartCard.Types.FileDescriptor.RSAKey,
                                                        libSmartCard.Types.LifeCycleStatus.PersonalizationMode,
                                                        libSmartCard.Types.InternalFileType.WorkEF,
                                                        true,
                                                        false,
                                                        new libSmartCard.Types.ACL(new byte[] { 0x84, 0x01, 0xE4, 0x90, 0x00 }));
      if ((RCount = card.createFile(fcp)).Success == false)
        return RCount;
      if ((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success == false)
        return RCount;

      if ((RCount = card.appendRecord(r.PrimeQ)).Success == false)
        return RCount;
      if ((RCount = card.appendRecord(r.PrimeP)).Success == false)
        return RCount;
      if ((RCount = card.appendRecord(r.invQ)).Success == false)
        return RCount;
      if ((RCount = card.appendRecord(r.CrtExponentQ)).Success == false)
        return RCount;
      if ((RCount = card.appendRecord(r.CrtExponentP)).Success == false)
        return RCount;
      // LeftPad(8, 0) stores exponent 01 00 01 as 00 00 00 00 00 01 00 01; the same padded value
      // goes into the public file below.
      if ((RCount = card.appendRecord(r.pubExponent.LeftPad(8, (byte)0))).Success == false)
        return RCount;
      if ((RCount = card.activateFile()).Success == false)
        return RCount;
      fcp = card.createRecordFCP(528,
                                                        (ushort)SBConvert.HexStringToInt(k.PublicKeyFile),
                                                        258,
                                                        0x06, 0x00,
                                                        libSmartCard.Types.FileDescriptor.RSAKey,
                                                        libSmartCard.Types.LifeCycleStatus.PersonalizationMode,
                                                        libSmartCard.Types.InternalFileType.WorkEF,
                                                        false,
                                                        false,
                                                        new libSmartCard.Types.ACL(new byte[] { 0x84, 0x01, 0xB2, 0x84, 0x01, 0xB3, 0x84, 0x01, 0xE4, 0x90, 0x00 }));
      if ((RCount = card.createFile(fcp)).Success == false)
        return RCount;
      if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == false)
        return RCount;
      if ((RCount = card.appendRecord(r.Modulus)).Success == false)
        return RCount;
      if ((RCount = card.appendRecord(r.pubExponent.LeftPad(8, (byte)0))).Success == false)
        return RCount;
      return card.activateFile();
    }

    /// <summary>
    /// A null key or a missing EncodedKeyValue gives null; otherwise the encoded key bytes go to
    /// the byte-array overload.
    /// </summary>
    public static byte[] getTCOSPublicFromPublicKey(PublicKey KeyPublic)
    {
      if (KeyPublic != null && KeyPublic.EncodedKeyValue != null)
        return getTCOSPublicFromPublicKey(KeyPublic.EncodedKeyValue.RawData);
      return null;
    }

    /// <summary>
    /// Turns a DER SEQUENCE of exactly two elements, such as an RSA key's modulus and exponent
    /// INTEGERs, into the 7F49 template stored on the card. Each element's TLV is copied and its
    /// tag byte replaced by 0x81 and 0x82. Both are then wrapped under 7F 49 with a length covering
    /// their full TLVs, e.g. a 261-byte modulus TLV and a 5-byte exponent TLV give 266. Any other
    /// element count returns null.
    /// </summary>
    public static byte[] getTCOSPublicFromPublicKey(byte[] bKeyPublicRawData)
    {
      if (bKeyPublicRawData != null)
      {
        List<byte> inputList = new List<byte>();
        TLVObject apdu = new TLVObject(bKeyPublicRawData);
        var ttt = apdu.getSubObjects();
        if (ttt.Length == 2)
        {
          inputList.Add(0x7f);
          inputList.Add(0x49);
          inputList.AddRange(TLVObject.generateTLVLength(ttt[0].LenTLV + ttt[1].LenTLV));
          var ttxs = (byte[])ttt[0].TLV.Clone();
          ttxs[0] = 0x81;
          inputList.AddRange(ttxs);
          ttxs = (byte[])ttt[1].TLV.Clone();
          ttxs[0] = 0x82;
          inputList.AddRange(ttxs);
          return inputList.ToArray();
        }
      }
      return null;
    }

    /// <summary>
    /// Converts the public key from TCOS Format to TLV Format if available
    /// </summary>
    /// <param name="bKeyData"></param>
    /// <returns></returns>
    /// <exception cref="System.Exception"></exception>
    public static byte[] getPublicFromTCOSPublicKey(byte[] bKeyData, KeyInfo kInfo, bool bWithPaddingIndikator)
    {
      // Turns a card public key template into the body of an ASN.1 public key. For an ECC-capable
      // slot with a 0x86 object, the result is that object's value. Otherwise, with 0x81 and 0x82
      // present, it is a DER SEQUENCE of two INTEGERs built from them. Any other input comes back
      // unchanged and without the padding byte.
      byte[] bD7F49 = (byte[])bKeyData.Clone();
      TLVObject apdu = new TLVObject(bD7F49);

      if (apdu == null)
        return null;

      bool ECCDetected = kInfo.canECC && apdu.hasSubObject(0x86);
      if (ECCDetected)
        bD7F49 = apdu.getSubObject(0x86).Value;
      else if (apdu.hasSubObject(0x81) && apdu.hasSubObject(0x82))
      {
        byte[] p = apdu.getSubObject(0x81).Value;
        byte[] q = apdu.getSubObject(0x82).Value;
        asn1Sequence asn1Seq = new asn1Sequence(new asn1Integer(p), new asn1Integer(q));
        bD7F49 = (byte[])asn1Seq.asArray.Clone();
      }
      else
        return bD7F49;

      // With bWithPaddingIndikator, one 0x00 byte is put in front, e.g. a 65-byte value becomes 66
      // bytes; the new array starts zero-filled, so copying at offset 1 is enough.
      if (!bWithPaddingIndikator)
        return bD7F49;

      if (bD7F49 == null)
      {
        throw new Exception(StringTable.GetString256());
      }

      byte[] withpl = new byte[bD7F49.Length + 1];
      bD7F49.CopyTo(withpl, 1);
      return withpl;
    }


    /// <summary>
    /// Identifies the curve of an EC public key template. When explicit parameters 81, 82, 83, 84,
    /// 85 and 87 are all present, they are compared with secp256r1 and then brainpoolP256r1, and
    /// the matching OID is returned; parameters matching neither give null. Without them, the value
    /// of a 0x06 object is returned as the OID. A slot whose KeyInfo lacks canECC always gives
    /// null.
    /// </summary>
    public static byte[] getCurveIDTCOSPublicKey(byte[] bKeyData, KeyInfo kInfo)
    {
      TLVObject apdu = new TLVObject(bKeyData);

      if (apdu == null)
        return null;
      if (kInfo.canECC &&
            apdu.hasSubObject(0x81) &&
                 apdu.hasSubObject(0x82) &&
                 apdu.hasSubObject(0x83) &&
                 apdu.hasSubObject(0x84) &&
                 apdu.hasSubObject(0x85) &&
                 apdu.hasSubObject(0x87))
      {
        byte[] tagP = apdu.getSubObject(0x81).Value;
        byte[] tagA = apdu.getSubObject(0x82).Value;
        byte[] tagB = apdu.getSubObject(0x83).Value;
        byte[] tagX = apdu.getSubObject(0x84).Value;
        byte[] tagY = apdu.getSubObject(0x85).Value;
        byte[] tagN = apdu.getSubObject(0x87).Value;
        //compare them
        if (libSmartCard.Utility.ECParams.secp256r1.EqualCurve(tagP,tagA,tagB,tagX,tagY,tagN))
          return libSmartCard.Utility.ECParams.secp256r1.OID;

        if (libSmartCard.Utility.ECParams.brainpoolP256r1.EqualCurve(tagP, tagA, tagB, tagX, tagY, tagN))
          return libSmartCard.Utility.ECParams.brainpoolP256r1.OID;
      }
      
      else if (kInfo.canECC &&
            apdu.hasSubObject(0x06)) //test for Curve OID of ECpublic Key
        return apdu.getSubObject(0x06).Value;
      return null;
    }

    /// <summary>
    /// Reads the slot's public key from the card and converts it. Data shorter than 2 bytes counts
    /// as absent, and the padding byte is added unless the caller turns it off.
    /// </summary>
    public static byte[] getPublicKeyData(SmartCard myCard, KeyInfo kInfo, bool bWithPaddingIndikator = true)
    {
      byte[] keydata = ReadPublicKeyData(myCard, kInfo);
      if ((keydata == null) || (keydata.Length < 2))
        return null;
      return getPublicFromTCOSPublicKey(keydata, kInfo, bWithPaddingIndikator);
    }

    /// <summary>
    /// Reads the public key template and extracts the curve OID from it; the result is null when
    /// nothing usable was read.
    /// </summary>
    public static byte[] getCurveOID(SmartCard myCard, KeyInfo kInfo)
    {
      byte[] keydata = ReadPublicKeyData(myCard, kInfo);
      if ((keydata == null) || (keydata.Length < 2))
        return null;
      return getCurveIDTCOSPublicKey(keydata, kInfo);
    }

    /// <summary>
    /// Reads the public key from the card, selecting the application first, and decides on that
    /// data.
    /// </summary>
    public static bool isECCKey(SmartCard myCard, KeyInfo kInfo)
    {
      byte[] keydata = ReadPublicKeyData(myCard, kInfo);
      return isECCKey(myCard, kInfo, keydata);
    }


    /// <summary>
    /// ECC is assumed only when the slot allows ECC and the template has a 0x86 object; null data
    /// or data shorter than 2 bytes is not ECC.
    /// </summary>
    public static bool isECCKey(SmartCard myCard, KeyInfo kInfo, byte[] bPublicKeyData)
    {
      if (bPublicKeyData == null)
        return false;
      if (bPublicKeyData.Length < 2)
        return false;
      TLVObject apdu = new TLVObject(bPublicKeyData);
      if (apdu == null)
        return false;
      return kInfo.canECC && apdu.hasSubObject(0x86);
    }

    /// <summary>
    /// Reads from the currently selected application, without an AID select. Lenght limits a binary
    /// read, and record-oriented slots read only their PublicKeyRecord.
    /// </summary>
    public static byte[] ReadPublicKeyDataCurrent(SmartCard myCard, KeyInfo kInfo, int Lenght)
    {
     return ReadPublicKeyData(myCard, kInfo.PublicKeyFile, kInfo.KeyType, kInfo.Aid, kInfo.RecordOriented ? kInfo.PublicKeyRecord : StringTable.GetString11(), false, Lenght);      
    }
    /// <summary>
    /// Selects the application first unless bSelectAID is false. Record-oriented slots pass their
    /// PublicKeyRecord as RNR, other slots pass GetString11().
    /// </summary>
    public static byte[] ReadPublicKeyData(SmartCard myCard,KeyInfo kInfo,bool bSelectAID = true)
    {
      return ReadPublicKeyData(myCard, kInfo.PublicKeyFile, kInfo.KeyType, kInfo.Aid, kInfo.RecordOriented ? kInfo.PublicKeyRecord : StringTable.GetString11(), bSelectAID);      
    }
    /// <summary>
    /// Reads public key data from PublicKeyFile inside a transaction, and the file's FCP decides
    /// the path. A binary file's content is returned as read, whole or Length bytes. In a record
    /// file, a given RNR returns that record raw. When RNR equals GetString11(), records 1 and 2,
    /// the order insertKeys writes modulus and exponent, are rebuilt into a 7F49 template. Any
    /// failure or exception returns null, and EndTransaction always runs.
    /// </summary>
    public static byte[] ReadPublicKeyData(SmartCard myCard, string PublicKeyFile, string KeyType, string AID, string RNR, bool bSelectAID = true, int Length = 0)
    {
      try
      {
        myCard.BeginTransaction();
        CardResponse result = CardResponse.Empty;
        if (bSelectAID)
          result = myCard.SelectApplicationbyAppID(AID);
        if (!bSelectAID || result.Success)
        {
          result = myCard.SelectFilebyID(PublicKeyFile, libPCSC.eFileInfo.FileInfo_FCP);
          if (result.Success)
          {
            libSmartCard.Types.FCP FCP = myCard.getFCPFromData(result.Response);
            if (FCP.isBinaryFile)
            {
              if (Length == 0)
              {
                result = myCard.readBinaryFile();
              }
              else
              {
                result = myCard.readBinaryFile(Length);
              }
              if (result.Success)
              {
                return result.Response;
              }
            }
            else//else its a recordfile
            {

              byte[] valen = null;
              byte[] prlen = null;
              byte[] tmp;
              result = myCard.readRecord(RNR == StringTable.GetString11() ? 0x01 : Convert.ToInt32(RNR));
              if (result.Success)
              {
                if (RNR != StringTable.GetString11())
                {
                  return result.Response;
                }
                else
                {
                  // A first byte with bit 7 set would read as negative in a DER INTEGER, so a 0x00
                  // byte is put in front: a 256-byte modulus starting with 0xC5 becomes 257 bytes.
                  if (asn1.CheckBitSet(result.Response[0], 7))
                  {
                    valen = new byte[result.Response.Length + 1];
                    result.Response.CopyTo(valen, 1);
                  }
                  else
                    valen = (byte[])result.Response.Clone();

                  result = myCard.readRecord(0x02);
                  if (result.Success)
                  {
                    // insertKeys stores the exponent zero-padded, so 0x00 bytes are trimmed before
                    // the same sign check.
                    tmp = HelperClass.Trim((byte)0x00, result.Response);
                    if (asn1.CheckBitSet(tmp[0], 7))
                    {
                      prlen = new byte[tmp.Length + 1];
                      tmp.CopyTo(prlen, 1);
                    }
                    else
                      prlen = (byte[])tmp.Clone();
                  }
                }
              }
              // If either record could not be read, no template is built.
              if ((valen == null) || (prlen == null))
                return null;

              List<Byte> TEMP = new List<Byte>();
              asn1Integer VALEN = new asn1Integer(valen);
              asn1Integer PRLEN = new asn1Integer(prlen);
              TEMP.Add(0x7F);
              TEMP.Add(0x49);
              TEMP.AddRange(TLVObject.generateTLVLength((VALEN.Length + PRLEN.Length)));
              // The INTEGER tag of each encoding is replaced by 0x81 and 0x82 so that
              // getPublicFromTCOSPublicKey can find them by those tags.
              tmp = VALEN.asArray;
              tmp[0] = 0x81;
              TEMP.AddRange(tmp);
              tmp = PRLEN.asArray;
              tmp[0] = 0x82;
              TEMP.AddRange(tmp);
              return TEMP.ToArray();
            }
          }
        }
      }
      catch (Exception ex)
      {
        return null;
      }
      finally
      {
        myCard.EndTransaction();
      }
      return null;
    }

    /// <summary>
    /// Writes a key into existing records of record-oriented files. The public record comes from
    /// the certificate's public key for RSA or from e.PublicTLV for ECC. A record number that
    /// cannot be parsed, or a missing public record, returns an error response. RSA writes six
    /// consecutive private records, then the KeyD record, then the public record. ECC writes one
    /// private record and the public record. Returns the first failing CardResponse or the response
    /// of the last write.
    /// </summary>
    private CardResponse insertKeysKeyDFile(KeyInfo k, RSAKeyData r, ECCKeyData e, PublicKey pKey)
    {
      int recordnr, RecordNrKeyD;
      byte[] PubKeyRecord = null;
      try
      {
        if (k.isRSA)
          PubKeyRecord = getTCOSPublicFromPublicKey(pKey);
        else
          PubKeyRecord = e.PublicTLV;
        recordnr = Convert.ToInt32(k.PrivateKeyRecordOffset);
        RecordNrKeyD = Convert.ToInt32(k.PublicKeyRecord);
      }
      catch (Exception ex)
      {
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString257());
      }
      if (PubKeyRecord == null)
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString257());

      if (k == null)
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString257());
      CardResponse RCount;
      if ((RCount = card.SelectApplicationbyAppID(k.Aid)).Success == false)
        return RCount;
      if (k.isRSA)
      {
        if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == false)
          return RCount;
        if ((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success == false)
          return RCount;
        // The record order matches the file-based layout, e.g. offset 3 puts PrimeQ in record 3
        // and the padded exponent in record 8.
        if ((RCount = card.updateRecord(recordnr++, r.PrimeQ)).Success == false)
          return RCount;
        if ((RCount = card.updateRecord(recordnr++, r.PrimeP)).Success == false)
          return RCount;
        if ((RCount = card.updateRecord(recordnr++, r.invQ)).Success == false)
          return RCount;
        if ((RCount = card.updateRecord(recordnr++, r.CrtExponentQ)).Success == false)
          return RCount;
        if ((RCount = card.updateRecord(recordnr++, r.CrtExponentP)).Success == false)
          return RCount;
        if ((RCount = card.updateRecord(recordnr++, r.pubExponent.LeftPad(8, (byte)0))).Success == false)
          return RCount;
        // The KeyD entry is written only after all six private records succeeded.
        if (!keyDRecordSetup(k, Math.Max(r.pubExponent.Length, 8), r.keySizeInBits))
          return new CardResponse(0, 0, null, StringTable.GetString254(), StringTable.GetString255());
        if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == false)
          return RCount;
        return card.updateRecord(RecordNrKeyD, PubKeyRecord);
      }
      else
      {
        if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == false)
          return RCount;
        if ((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success == false)
          return RCount;
        // The private scalar D is exported big-endian and reversed before writing, so the record
        // holds it least significant byte first; a 32-byte P-256 scalar stays 32 bytes.
        if ((RCount = card.updateRecord(recordnr++, e.privateKey.ExportExplicitParameters(true).D.Reverse().ToArray())).Success == false)
          return RCount;
        return card.updateRecord(RecordNrKeyD, PubKeyRecord);
      }
    }

    /// <summary>
    /// Variant for generated RSA keys: same record layout and order as the RSA path above, but the
    /// public record comes from r.PublicTLV instead of a certificate.
    /// </summary>
    private CardResponse insertKeysKeyDFile(KeyInfo k, RSAKeyData r)
    {
      int recordnr, RecordNrKeyD;
      byte[] PubKeyRecord = null;
      try
      {
        recordnr = Convert.ToInt32(k.PrivateKeyRecordOffset);
        RecordNrKeyD = Convert.ToInt32(k.PublicKeyRecord);
        PubKeyRecord = r.PublicTLV;
      }
      catch (Exception ex)
      {
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString257());
      }
      if (PubKeyRecord == null)
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString257());

      if (k == null)
        return new CardResponse(0, 0, null, StringTable.GetString33(), StringTable.GetString257());
      CardResponse RCount;
      if ((RCount = card.SelectApplicationbyAppID(k.Aid)).Success == false)
        return RCount;
      if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == false)
        return RCount;
      if ((RCount = card.SelectFilebyID(k.PrivateKeyFile)).Success == false)
        return RCount;

      // The array order fixes the record order: offset n gets PrimeQ, and n+5 gets the padded
      // exponent.
      byte[][] privateParts = new byte[][] { r.PrimeQ, r.PrimeP, r.invQ, r.CrtExponentQ, r.CrtExponentP, r.pubExponent.LeftPad(8, (byte)0) };
      foreach (byte[] part in privateParts)
      {
        if ((RCount = card.updateRecord(recordnr++, part)).Success == false)
          return RCount;
      }

      if (!keyDRecordSetup(k, Math.Max(r.pubExponent.Length, 8), r.keySizeInBits))
        return new CardResponse(0, 0, null, StringTable.GetString254(), StringTable.GetString255());
      if ((RCount = card.SelectFilebyID(k.PublicKeyFile)).Success == false)
        return RCount;
      return card.updateRecord(RecordNrKeyD, PubKeyRecord);
    }


  }
}
