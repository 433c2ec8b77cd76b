using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using libPCSC;
using libSmartCard;
using libSmartCard.Types;
using libSmartCard.UI;
using Languages = libSmartCard.UI.Languages;

namespace libInterface
{
    /// <summary>
    /// Instance wrapper that passes its card and language to the static methods. The static methods
    /// can also be called directly with any card.
    /// </summary>
    public class CertificateManager
    {
        private SmartCard myCard;
        private Languages language;
        private Control parent;

        /// <summary>
        /// Read on each call, so a change affects the dialogs of every later call made through this
        /// instance.
        /// </summary>
        public Languages MyLanguage
        {
            set { language = value; }
            get { return language; }
        }


        public CertificateManager(SmartCard Card, Languages l, Control p)
        {
            myCard = Card;
            language = l;
            parent = p;
        }


        public X509Certificate2 LoadCert(KeyInfo k, byte[] cert = null)
        {
            // The record number is passed only for record-oriented keys; "" makes LoadCert read
            // the whole transparent file. If cert is given, it is parsed directly instead of
            // reading the card.
            return LoadCert(myCard, k.Aid, k.CertificateFile, k.RecordOriented ? k.CertificateRecord : "", cert);
        }

        public X509Certificate2 LoadCert(string AID, string FID)
        {
            return LoadCert(myCard, AID, FID);
        }

        public X509Certificate2 LoadCert(string Path)
        {
            return LoadCert(myCard, Path);
        }


        public bool Overwrite(string AID, string FID)
        {
            return Overwrite(language, myCard, AID, FID);
        }

        /// <summary>
        /// Öffnen des CertFileDialogs und Einlesen dieses Zertifikats
        /// </summary>
        /// <returns>Geladenes oder nulll</returns>
        public X509Certificate2 getCertificateFromFile()
        {
            return getCertificateFromFile(language);
        }

        public CardResponse writeCertificateToExistingFile(X509Certificate2 Cert, string AID, string FID)
        {
            return writeCertificateToExistingFile(Cert, myCard, AID, FID);
        }

        public CardResponse writeCertificateToNewFile(X509Certificate2 Cert, string AID, string FID, FCP FileFCP)
        {
            return writeCertificateToNewFile(Cert, myCard, AID, FID, FileFCP);
        }

        public bool importCert(string AID, string FID, string FIDPublic, string RNR, bool deletable, KeyInfo kInfo)
        {
            return importCert(language, myCard, AID, FID, FIDPublic, RNR, deletable, kInfo);
        }

        public bool importCert(X509Certificate2 Cert, string AID, string FID, string FIDPublic, string RNR, bool deletable)
        {
            return importCert(Cert, language, myCard, AID, FID, FIDPublic, RNR, deletable);
        }

        public void saveCert(X509Certificate2 myX509Cert)
        {
            saveCert(language, myX509Cert);
        }

        public bool DeleteCert(string AID, string FID, string RNR, bool CertDeletable)
        {
            // Not silent, so confirmation and result dialogs are shown.
            return DeleteCert(AID, FID, RNR, CertDeletable, false);
        }

        public bool DeleteCert(string AID, string FID, string RNR, bool CertDeletable, bool bSilent)
        {
            return DeleteCert(language, myCard, AID, FID, RNR, CertDeletable, bSilent);
        }

        /// <summary>
        /// Ausschneiden des CN-Feldes aus dem Subject
        /// </summary>
        /// <param name="Subject">Subject des Zertifikats</param>
        /// <returns>CN-Feld mit CN=</returns>
        public static string getCNFromSubject(string Subject)
        {
            // Returns the text after the first "CN=", without that prefix. It stops at the next
            // comma, or takes the part between two '#'. Example: "CN=Test User, O=Org" gives "Test
            // User". Without "CN=", or on null, Subject is returned unchanged.
            try
            {
                if ((Subject != null) && Subject.Contains("CN="))
                {
                    string strPart;

                    //Kompletten bis zum nächsten Bereich abschneiden
                    int i = Subject.IndexOf("CN=");
                    //Start des CN
                    strPart = Subject.Substring(i + 3);

                    //OID Feld ermitteln
                    if (strPart.StartsWith("#"))
                    {
                        strPart = strPart.Substring(1);

                        // If no closing '#' is found, Substring throws, and the catch returns the
                        // whole Subject.
                        int j = strPart.IndexOf('#');
                        strPart = strPart.Substring(0, j);

                        return strPart;
                    }
                    else //Normales CN-Feld
                    {
                        //Bis zum Delimiter suchen
                        if (strPart.Contains(","))
                        {
                            int j = strPart.IndexOf(',');
                            strPart = strPart.Substring(0, j);
                        }
                    }
                    return strPart;
                }
            }
            catch (Exception)
            {
            }
            return Subject;
        }


        /// <summary>
        /// Überschreiben eines Basiszertifkats mit einem Zertifikat aus einem Dialog
        /// </summary>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>

        public static bool Overwrite(Languages l, SmartCard myCard, string AID, string FID)
        {
            // Always recreates the file, so the certificate length is not limited by the old file
            // size.
            return OverwriteEx(l, myCard, AID, FID, true);
        }

        /// <summary>
        /// Überschreiben eines Basiszertifkats mit einem Zertifikat aus einem Dialog
        /// </summary>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="bReCreate">Wenn True wird die EF-Datei neu erstellt um die Längenproblematik zu lösen-- aktuell muss das Überschreiben des best Zertifikats False haben.
        /// Wichtig wg Prüfung ob richtiges  Zertifikat eingelesen wurde</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>
        public static bool OverwriteEx(Languages l, SmartCard myCard, string AID, string FID, bool bReCreate)
        {
            // Prüfung, ob richtiges  Zertifikat eingelesen wurde. auch wichtig für best/fw/ev-fw
            // Lese den öffentlichen Schüssel des Zertifikats aus der Karte
            X509Certificate2 CardCert = LoadCert(myCard, AID, FID);
            // Die gewünschte Zertifikatsdatei soll eingelesen werden
            X509Certificate2 Cert = getCertificateFromFile(l);

            // Both certificates are needed. If the card file cannot be read or the dialog is
            // cancelled, false is returned without a message.
            if ((Cert != null) && (CardCert != null))
            {
                //Prüfung ob der öffentliche Schlüssel überschrieben wird ist bei der star_starKarte natürlich Sinnvoll
                if (!CertHelper.equalByteArray(Cert.PublicKey.EncodedKeyValue.RawData, CardCert.PublicKey.EncodedKeyValue.RawData))
                {
                    // Only German and English ask for confirmation. For any other language,
                    // writing goes ahead without a prompt.
                    if (l == Languages.German)
                    {
                        if (MessageBox.Show(@"Achtung: Ihr neues Zertifikat hat offenbar einen neuen öffentlichen Schlüssel. " +
                                            @"Durch das Einspielen eines Zertifikats mit einem neuen Schlüssel erhalten Sie alle bisher verschlüsselten Informationen unbrauchbar." +
                                            @"(Anders als ggf. beim Überschreiben des Zertifikats mit dem zuvor auf der star_star-Karte befindlichen Zertifikat.)" +
                                            @"Wollen Sie das eingelesene Zertifikat in Ihre star_star-Karte einspielen?",
                                            @"Achtung", MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) != DialogResult.OK)
                        {
                            return false;
                        }
                    }
                    else if (l == Languages.English)
                    {
                        if (
                            MessageBox.Show(
                                @"Attention: Your new certificate appears to have a new public key.  Loading a certificate with a new key will render all previously encrypted information unusable." +
                                @"(Unlike, for example, overwriting the card´s certificate with the certificate that was already loaded onto star_star-card previously.)" +
                                @"Do you really want to load this certificate onto your star_star-card?",
                                @"Attention",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Hand) != DialogResult.OK)
                        {
                            return false;
                        }
                    }
                }
                //auf die Karte schreiben
                CardResponse cr;
                // With bReCreate the file is written through writeBinaryFileResize. Without it,
                // the certificate is zero-padded to 4095 bytes and written into the existing file;
                // a longer certificate is refused.
                if (bReCreate)
                {
                    cr = writeCertificateToExistingFile(Cert, myCard, AID, FID);
                }
                else
                {
                    cr = OverwriteCertificateToExistingFile(Cert, myCard, AID, FID, 4095);
                }
                if (cr.Success)
                {
                    if (l == Languages.German)
                    {
                        MessageBox.Show(@"Das Zertifikat wurde erfolgreich auf die Karte geschrieben.");
                    }
                    else if (l == Languages.English)
                    {
                        MessageBox.Show(@"The certificate has been written successfully to the card.");
                    }
                    return true;
                }
                else
                {
                    if (l == Languages.German)
                    {
                        // Shows the card response's Info and Function text as the error.
                        MessageBox.Show(cr.Info + cr.Function, @"Zertifikat Einspielen");
                    }
                    else if (l == Languages.English)
                    {
                        MessageBox.Show(cr.Info + cr.Function, @"Write certificate");
                    }
                }
            }


            //mit Fehler zurückkehren
            return false;
        }

        public static X509Certificate2 LoadCert(SmartCard myCard, string sPath)
        {
            // No card or an empty path gives null, without opening a transaction.
            if ((myCard == null) || (sPath == ""))
            {
                return null;
            }
            //Das Zertifikat von der Karte laden
            try
            {
                // EndTransaction in finally also runs on the early returns and on exceptions. Any
                // failure gives null.
                myCard.BeginTransaction();
                //Die zu lesende Datei selektieren
                if (!myCard.SelectFilePath(sPath, eFileInfo.FileInfo_FMD).Success)
                {
                    return null;
                }
                //Die ganze Datei einlesen
                CardResponse cr = myCard.readBinaryFile();
                //Bei einem Fehler mit null zurück kehren
                if (!cr.Success)
                {
                    return null;
                }
                //Das X509-Zertifikat erstellen
                return CertGenerator(cr.Response);
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }
            return null;
        }

        public static X509Certificate2 LoadCert(SmartCard myCard, string AID, string FID, byte[] cert)
        {
            return LoadCert(myCard, AID, FID, "", cert);
        }

        public static X509Certificate2 LoadCert(SmartCard myCard, string AID, string FID)
        {
            return LoadCert(myCard, AID, FID, "", null);
        }

        /// <summary>
        /// An empty RNR reads the whole transparent file. Otherwise RNR is parsed as a decimal
        /// record number, and a non-numeric value throws and gives null. If cert is given, the card
        /// is not selected or read; only the transaction is opened.
        /// </summary>
        public static X509Certificate2 LoadCert(SmartCard myCard, string AID, string FID, string RNR, byte[] cert = null)
        {
            if ((myCard == null) || (AID == "") || (FID == ""))
            {
                return null;
            }

            //Das Zertifikat von der Karte laden
            try
            {
                myCard.BeginTransaction();

                if (cert == null)
                {
                    //Die richtige Applikation wählen
                    if (!myCard.SelectApplicationbyAppID(SBConvert.HexStringToByte(AID)).Success)
                    {
                        // The AID is selected before the FID, because the FID is looked up inside
                        // the current application.
                        return null;
                    }
                    //Die zu lesende Datei selektieren
                    if (!myCard.SelectFilebyID(SBConvert.HexStringToByte(FID)).Success)
                    {
                        return null;
                    }
                    //Die ganze Datei einlesen
                    CardResponse cr;
                    if (RNR.Length == 0)
                    {
                        cr = myCard.readBinaryFile();
                    }
                    else
                    {
                        cr = myCard.readRecord(Convert.ToInt32(RNR));
                    }

                    //Bei einem Fehler mit null zurück kehren
                    if (!cr.Success)
                    {
                        return null;
                    }
                    //Das X509-Zertifikat erstellen
                    return CertGenerator(cr.Response);
                }
                else
                {
                    return CertGenerator(cert);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }
            return null;
        }

        /// <summary>
        /// Prüft wenn die Datei auf der Karte ein Zertifikat enthält
        /// </summary>
        /// <param name="myCard">Kartenleser in dem die Daten liegen</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der zu prüfenden Datei</param>
        /// <returns>True wenn ein Zertifikatsheader gefunden wurde, sonst false</returns>
        public static bool CertThere(SmartCard myCard, string AID, string FID)
        {
            // Reads the whole file, but only its header is checked by CertOK.
            if ((myCard == null) || (AID == "") || (FID == ""))
            {
                return false;
            }

            //Das Zertifikat von der Karte laden
            try
            {
                myCard.BeginTransaction();

                //Die richtige Applikation wählen
                if (!myCard.SelectApplicationbyAppID(SBConvert.HexStringToByte(AID)).Success)
                {
                    return false;
                }
                //Die zu lesende Datei selektieren
                if (!myCard.SelectFilebyID(SBConvert.HexStringToByte(FID)).Success)
                {
                    return false;
                }
                //Die ersten Bytes einlesen
                CardResponse cr = myCard.readBinaryFile();
                //Bei einem Fehler mit null zurück kehren
                if (!cr.Success)
                {
                    return false;
                }
                //Das X509-Zertifikat erstellen
                return CertOK(cr.Response);
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }

            return false;
        }

        /// <summary>
        /// Prüft den Zertifikatsheader
        /// </summary>
        /// <param name="bCert">bCert	</param>
        /// <returns>True wenn alles okay, sonst false</returns>
        public static bool CertOK(byte[] bCert)
        {
            // Header check on DER data. The first byte must be 30. The length is taken from bytes
            // 2 and 3 (two-byte length form) plus 4 header bytes. Example: 30 82 03 1A gives
            // 0x031A + 4 = 798. Fewer bytes than that make the copy throw and give false; more
            // bytes pass.
            if (bCert == null)
            {
                return false;
            }

            try
            {
                int iLength = 0;
                //überprüfe ob es sich um ein X509-Zertifikat handelt
                if (bCert[0] != 0x30)
                {
                    return false;
                }
                //erweitere die Returnarray
                iLength += (bCert[2] << 8) + bCert[3] + 4;
                //überprüfe ob len des array größer als das Zertifikat ist
                if (bCert.Length != iLength)
                {
                    var bR = new byte[iLength];
                    for (int i = 0; i < bR.Length; i++)
                    {
                        bR[i] = bCert[i];
                    }
                    bCert = bR;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// Erzeugt ein neues X509-Zertifikatsobjekt aus dem Array
        /// </summary>
        /// <param name="bCert">Die gelesenen Zertifikatsdaten</param>
        /// <returns>Zertifikat wenn das Einlesen erfolgreich war, sonst null</returns>
        public static X509Certificate2 CertGenerator(byte[] bCert)
        {
            // Cuts the data to the length in its header, so a file with trailing padding still
            // parses. Example: a 4095-byte file starting 30 82 03 1A keeps its first 798 bytes.
            // Data shorter than the header length throws and gives null.
            if (bCert == null)
            {
                return null;
            }

            try
            {
                int iLength = 0;
                //überprüfe ob es sich um ein X509-Zertifikat handelt
                if (bCert[0] != 0x30)
                {
                    return null;
                }
                //erweitere die Returnarray
                iLength += (bCert[2] << 8) + bCert[3] + 4;
                //überprüfe ob len des array größer als das Zertifikat ist
                if (bCert.Length != iLength)
                {
                    var bR = new byte[iLength];
                    for (int i = 0; i < bR.Length; i++)
                    {
                        bR[i] = bCert[i];
                    }
                    bCert = bR;
                }
                //Verstecktes Zertifikat verwendet
                if (bCert[4] == 0x06 && bCert[5] == 0x03 && bCert[6] == 0x55 && bCert[7] == 0x04 && bCert[8] == 0x24)
                {
                    iLength = (bCert[11] << 8) + bCert[12] + 4;
                    var bR = new byte[iLength];
                    for (int i = 0; i < bR.Length; i++)
                    {
                        bR[i] = bCert[9 + i];
                    }
                    bCert = bR;
                }

                // Any parse failure is caught and gives null.
                return new X509Certificate2(bCert);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Schreibt ein Zertifikat an di ersten X Bytes in die entsprechende AID/FID
        /// </summary>
        /// <param name="Cert">Zertifikat welches geschriebne werden soll</param>
        /// <param name="myCard">gwünschter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="iLenBytes">Länge die mit Nullen gefüllt werden soll</param>
        /// <returns>Erfolg wird zurück gegeben</returns>
        public static CardResponse OverwriteCertificateToExistingFile(X509Certificate2 Cert, SmartCard myCard, string AID, string FID, int iLenBytes)
        {
            // The certificate fills the start of a zero-filled buffer of iLenBytes, and the whole
            // buffer is written. Bytes left over from an older, longer certificate are therefore
            // zeroed. A certificate longer than iLenBytes is refused before the card is used.
            try
            {
                byte[] bNullArray = new byte[iLenBytes];
                if (Cert.RawData.Length <= iLenBytes)
                {
                    Cert.RawData.CopyTo(bNullArray, 0);
                }
                else
                {
                    return new CardResponse(0, 0, null, "trying to fill more bytes than certificate contains.", "trying to fill more bytes than certificate contains");
                }
                //Beginn der Transaction
                myCard.BeginTransaction();
                //Select der AID
                CardResponse suc = myCard.SelectApplicationbyAppID(AID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Selektion der FID in der richtigen AID
                suc = myCard.SelectFilebyID(FID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Schreiben des Zertifkats in die Datei
                CardResponse myResp = myCard.writeBinaryFile(bNullArray);
                return myResp;
            }
            catch (Exception)
            {
                return new CardResponse(0, 0, null, "OverwriteCert failed", "OverwriteCert failed");
            }
            finally
            {
                myCard.EndTransaction();
            }
        }


        /// <summary>
        /// Schreibt ein Zertifikat an di ersten X Bytes in die entsprechende AID/FID
        /// </summary>
        /// <param name="Cert">Zertifikat welches geschriebne werden soll</param>
        /// <param name="myCard">gwünschter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <returns>Erfolg wird zurück gegeben</returns>
        public static CardResponse writeCertificateToExistingFile(X509Certificate2 Cert, SmartCard myCard, string AID, string FID)
        {
            // Selects the AID, then the FID within it, and writes the certificate with
            // writeBinaryFileResize. The first failing step's response is returned; exceptions
            // give an error response.
            try
            {
                //Beginn der Transaction
                myCard.BeginTransaction();
                //Select der AID
                CardResponse suc = myCard.SelectApplicationbyAppID(AID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Selektion der FID in der richtigen AID
                suc = myCard.SelectFilebyID(FID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Schreiben des Zertifkats in die Datei
                CardResponse cr = myCard.writeBinaryFileResize(Cert.RawData, SBConvert.HexStringToByte(FID));
                return cr;
            }
            catch (Exception)
            {
                return new CardResponse(0, 0, null, "writeCertificateToExistingFile failed", "writeCertificateToExistingFile failed");
            }
            finally
            {
                myCard.EndTransaction();
            }
        }

        /// <summary>
        /// Schreibt ein Zertifikat an di ersten X Bytes in die entsprechende AID/FID
        /// </summary>
        /// <param name="Cert">Zertifikat welches geschriebne werden soll</param>
        /// <param name="myCard">gwünschter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="FileFCP">Zu verwendendes FCP bei neuem Cert</param>
        /// <returns>Erfolg wird zurück gegeben</returns>
        public static CardResponse writeCertificateToNewFile(X509Certificate2 Cert, SmartCard myCard, string AID, string FID, FCP FileFCP)
        {
            // Order: check the arguments, select the AID, make sure FID does not exist, create the
            // file from FileFCP, then write.
            CardResponse cr = null;
            try
            {
                if ((Cert == null) || (myCard == null) || (FileFCP == null))
                {
                    return new CardResponse(0, 0, null, "writeCertificateToNewFile failed - missing cert or file", "writeCertificateToNewFile failed");
                }
                //Beginn der Transaction
                myCard.BeginTransaction();
                //Select der AID
                CardResponse suc = myCard.SelectApplicationbyAppID(AID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Zertifizierungsplatz frei?
                suc = myCard.SelectFilebyID(FID);
                // A successful select means the file already exists. In that case it is left
                // untouched and an error is returned, so this method never overwrites an existing
                // certificate.
                if (suc.Success)
                {
                    return new CardResponse(0xa4, 0, null, "No space for new cert - existing cert must be deleted first", "writeCertificateToNewFile failed");
                }
                suc = myCard.createFile(FileFCP);
                if (!suc.Success)
                {
                    return suc;
                }
                cr = myCard.writeBinaryFileResize(Cert.RawData, SBConvert.HexStringToByte(FID));
                return cr;
            }
            catch (Exception)
            {
                return new CardResponse(0, 0, null, "writeCertificateToNewFile failed", "writeCertificateToNewFile failed");
            }
            finally
            {
                myCard.EndTransaction();
            }
        }

        /// <summary>
        /// Schreibt ein Zertifikat in einen existierenden Record in die entsprechende AID/FID
        /// </summary>
        /// <param name="Cert">Zertifikat welches geschriebne werden soll</param>
        /// <param name="myCard">gwünschter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="RNR">Der zu beschreibende Record</param>
        /// <returns>Erfolg wird zurück gegeben</returns>
        public static CardResponse writeCertificateToExistingRecord(X509Certificate2 Cert, SmartCard myCard, string AID, string FID, string RNR)
        {
            // RNR is handed to updateRecordIntNr as a string. The record must already exist in the
            // selected file.
            try
            {
                //Beginn der Transaction
                myCard.BeginTransaction();
                //Select der AID
                CardResponse suc = myCard.SelectApplicationbyAppID(AID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Selektion der FID in der richtigen AID
                suc = myCard.SelectFilebyID(FID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Schreiben des Zertifkats in die Datei
                return myCard.updateRecordIntNr(RNR, Cert.RawData);
            }
            catch (Exception)
            {
                return new CardResponse(0, 0, null, "write failed", "writeCertificateToExistingRecord failed");
            }
            finally
            {
                myCard.EndTransaction();
            }
        }

        /// <summary>
        /// Schreibt ein Zertifikat an di ersten X Bytes in die entsprechende AID/FID
        /// </summary>
        /// <param name="Cert">Zertifikat welches geschriebne werden soll</param>
        /// <param name="myCard">gwünschter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <returns>Erfolg wird zurück gegeben</returns>
        public static CardResponse writeCertificateToNewRecord(X509Certificate2 Cert, SmartCard myCard, string AID, string FID)
        {
            // appendRecord adds the certificate as a new record of the selected file instead of
            // replacing one.
            try
            {
                //Beginn der Transaction
                myCard.BeginTransaction();
                //Select der AID
                CardResponse suc = myCard.SelectApplicationbyAppID(AID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Selektion der FID in der richtigen AID
                suc = myCard.SelectFilebyID(FID);
                if (!suc.Success)
                {
                    return suc;
                }
                //Schreiben des Zertifkats in die Datei
                return myCard.appendRecord(Cert.RawData);
            }
            catch (Exception)
            {
                return new CardResponse(0, 0, null, "write failed", "writeCertificateToNewRecord failed");
            }
            finally
            {
                myCard.EndTransaction();
            }
        }

        /// <summary>
        /// Dialog zum Laden eines Zertifikats von der Platte
        /// </summary>
        /// <param name="l">Gewählte Sprache</param>
        /// <returns>Geladenes oder nulll</returns>
        public static X509Certificate2 getCertificateFromFile(Languages l)
        {
            // Cancelling the dialog, or a file that cannot be read or parsed, gives null. The
            // filter offers .cer files but allows any file.
            try
            {
                var ofd = new OpenFileDialog();
                if (l == Languages.German)
                {
                    ofd.Title = @"Zertifikat von Datei einlesen";
                    ofd.Filter = @"Zertifikatsdatei(*.cer)|*.cer|Alle Dateien(*.*)|*.*";
                }
                else
                {
                    ofd.Title = @"Retrieve Certificate from File";
                    ofd.Filter = @"Certificate-File(*.cer)|*.cer|All Files(*.*)|*.*";
                }
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    //Zertifikat direkt von der Platte lesen
                    byte[] bCert = File.ReadAllBytes(ofd.FileName);
                    //X509Zertifikat erstellen
                    return new X509Certificate2(bCert);
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Ersetzt/Leert das Zertifikat auf der Karte
        /// </summary>
        /// <param name="myCard">Kartenleser</param>
        /// <param name="AID">AID auf der Karte</param>
        /// <param name="FID">FID auf der Karte</param>
        /// <param name="RNR">RecordNr wenn RecordOriented</param>
        /// <param name="CertDeletable">Ausgelesee Deletable Eigenschaft</param>
        /// <returns>Erfolg wird zurück gegeben</returns>
        public static CardResponse deleteCertificate(SmartCard myCard, string AID, string FID, string RNR, bool CertDeletable)
        {
            // Null RNR means a transparent file. For a record, the record is overwritten with a
            // single 00 byte, and eraseRecord is tried if that fails. For a file, it is deleted,
            // and emptied instead if deletion fails. If the AID cannot be selected, that response
            // is returned.
            CardResponse cr;
            try
            {
                //Null ist Dateioperation
                if (RNR == null)
                {
                    RNR = "";
                }
                myCard.BeginTransaction();
                //Select der AID
                cr = myCard.SelectApplicationbyAppID(AID);
                if (cr.Success)
                {
                    //Selektion der FID in der richtigen AID
                    //Mit Records
                    if (RNR.Length > 0)
                    {
                        cr = myCard.SelectFilebyID(FID);
                        if (cr.Success)
                        {
                            cr = myCard.updateRecordIntNr(RNR, new byte[] { 0x00 });
                            if (!cr.Success)
                            {
                                cr = myCard.eraseRecord(RNR);
                            }
                        }
                    }
                    //Mit Dateien
                    else
                    {
                        cr = myCard.deleteFile(FID);
                        if (!cr.Success)
                        {
                            cr = myCard.emptyFile(FID);
                        }
                    }
                }
                return cr;
            }
            catch (Exception)
            {
                cr = new CardResponse(0, 0, null, "erasing failed", "deleteCertificate failed");
            }
            finally
            {
                myCard.EndTransaction();
            }
            return cr;
        }


        /// <summary>
        /// Prüfung ob das Objekt ein Zertifikat beinhaltet
        /// </summary>
        /// <param name="AID">AID of FID/RNR</param>
        /// <param name="FID">FID/RNR</param>
        /// <param name="myCard">Das Kartenobjekt mit der bestehenden Verbindung zur Karte</param>
        /// <returns>false wenn nichts gefunden</returns>
        private static bool TryReadCert(string AID, string FID, SmartCard myCard)
        {
            // Here AID holds the file to check and FID the record number. True means the slot
            // counts as free.
            CardResponse cResp = null;
            if (FID == null)
            {
                FID = "";
            }
            // A record that cannot be selected counts as occupied (false), while a transparent
            // file that cannot be selected counts as free (true). For a transparent file only the
            // first 5 bytes are read.
            if (FID.Length > 0)
            {
                if (!myCard.SelectFilebyID(AID).Success)
                {
                    return false;
                }
                cResp = myCard.readRecordIntNr(FID);
            }
            else
            {
                if (!myCard.SelectFilebyID(AID).Success)
                {
                    return true;
                }
                cResp = myCard.readBinaryFile(5);
            }
            if (cResp == null)
            {
                return true;
            }

            // A failed read, or a first byte of 00 or FF, counts as empty. A record cleared by
            // deleteCertificate starts with 00.
            if (!cResp.Success || (cResp.Response[0] == 0x00) || (cResp.Response[0] == 0xFF))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Gibt einen noch nicht gespeicherten KeyInfo dessen KeyInfo.asString == "" gesetzt ist
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="myKeys"></param>
        /// <param name="myCard"></param>
        /// <returns>KeyInfo->richtiger KeyInfo oder null mit KeyInfo.asString==""</returns>
        public static KeyInfo getFreeKeySlot(ECCBundle ec, KeyInfo[] myKeys, SmartCard myCard)
        {
            // Returns the first key, in array order, whose ECC size matches and whose public-key
            // slot reads as free. The AID is selected again only when it changes between keys, and
            // a failed AID select is not checked. The whole search runs in one transaction;
            // exceptions or no match give null.
            string strAID = "";
            try
            {
                myCard.BeginTransaction();

                foreach (KeyInfo k in myKeys)
                {
                    //Das Zertifikat hat die richtige KeyLänge
                    if (k.KeysizeinBitsECC == ec.KeySizeInBits)
                    {
                        //AID wechseln wenn benötigt
                        if (strAID != k.Aid)
                        {
                            myCard.SelectApplicationbyAppID(k.Aid);
                            strAID = k.Aid;
                        }

                        //Ist schon ein Schlüssel vorhanden ankommendes Zertifikat zum Börschen so verwenden
                        if (TryReadCert(k.PublicKeyFile, k.PublicKeyRecord, myCard))
                        {
                            return k;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }
            return null;
        }

        /// <summary>
        /// Gibt einen noch nicht gespeicherten KeyInfo dessen KeyInfo.asString == "" gesetzt ist
        /// </summary>
        /// <param name="myKeys"></param>
        /// <param name="myCard"></param>
        /// <returns>KeyInfo->richtiger KeyInfo oder null mit KeyInfo.asString==""</returns>
        public static KeyInfo getFreeKeySlot(KeyInfo[] myKeys, SmartCard myCard)
        {
            // Same search as above, without the key size filter.
            string strAID = "";
            try
            {
                myCard.BeginTransaction();

                foreach (KeyInfo k in myKeys)
                {
                    //AID wechseln wenn benötigt
                    if (strAID != k.Aid)
                    {
                        myCard.SelectApplicationbyAppID(k.Aid);
                        strAID = k.Aid;
                    }

                    //Ist schon ein Schlüssel vorhanden ankommendes Zertifikat zum Börschen so verwenden
                    if (TryReadCert(k.PublicKeyFile, k.PublicKeyRecord, myCard))
                    {
                        return k;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }
            return null;
        }

        /// <summary>
        /// Gibt einen freien Zertifikatsplatz zurück bzw überschreibt einen vorhanden falschen
        /// </summary>
        /// <param name="ec"></param>
        /// <param name="myKeys"></param>
        /// <param name="myCard"></param>
        /// <returns>KeyInfo wenn ein Zertifikatsslot gefunden wurde,sonst null wenn keiner gefunden wurde </returns>
        public static KeyInfo getFreeCertSlot(ECCBundle ec, KeyInfo[] myKeys, SmartCard myCard)
        {
            // Returns the first key whose certificate slot reads as free and whose public key from
            // the card appears somewhere inside ec.bPublicKey. Containment, not equality, is
            // tested.
            string strAID = "";
            try
            {
                myCard.BeginTransaction();

                foreach (KeyInfo k in myKeys)
                {
                    //AID wechseln wenn benötigt
                    if (strAID != k.Aid)
                    {
                        myCard.SelectApplicationbyAppID(k.Aid);
                        strAID = k.Aid;
                    }

                    //Passt auf der Karte liegendes Zertifikat zum Schlüssel auf der Karte?
                    if (TryReadCert(k.CertificateFile, k.CertificateRecord, myCard))
                    {
                        byte[] bKeyPublic = KeyManager.getPublicKeyData(myCard, k, false);
                        if ((bKeyPublic != null) && CertHelper.ContainsByteArray(ec.bPublicKey, bKeyPublic))
                        {
                            return k;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }
            return null;
        }


        /// <summary>
        /// Gibt einen freien Zertifikatsplatz zurück bzw überschreibt einen vorhanden falschen
        /// </summary>
        /// <param name="Cert">Bestehende Zertifikat</param>
        /// <param name="myKeys"></param>
        /// <param name="myCard"></param>
        /// <returns>KeyInfo wenn ein Zertifikatsslot gefunden wurde,sonst null wenn keiner gefunden wurde </returns>
        public static KeyInfo getFreeCertSlot(X509Certificate2 Cert, KeyInfo[] myKeys, SmartCard myCard)
        {
            // Same as above, but the card key must appear inside the public key of Cert.
            string strAID = "";
            try
            {
                myCard.BeginTransaction();

                foreach (KeyInfo k in myKeys)
                {
                    //AID wechseln wenn benötigt
                    if (strAID != k.Aid)
                    {
                        myCard.SelectApplicationbyAppID(k.Aid);
                        strAID = k.Aid;
                    }

                    //Passt auf der Karte liegendes Zertifikat zum Schlüssel auf der Karte?
                    if (TryReadCert(k.CertificateFile, k.CertificateRecord, myCard))
                    {
                        byte[] bKeyPublic = KeyManager.getPublicKeyData(myCard, k, false);
                        if (bKeyPublic != null)
                        {
                            byte[] bInCert = Cert.PublicKey.EncodedKeyValue.RawData;
                            if (CertHelper.ContainsByteArray(bInCert, bKeyPublic))
                            {
                                return k;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                myCard.EndTransaction();
            }
            return null;
        }


        /// <summary>
        /// Öffnet den Einleseorgang zum Laden eines Zertifikats und schreibt dieses in die Übergebene Datei ein
        /// </summary>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="FIDPublic">FID of public key</param>
        /// <param name="RNR">RNR</param>
        /// <param name="deletable">True wenn das Zertifikat deletable ist, sonst false</param>
        /// <param name="kInfo">KeyInfo description of key</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>
        public static bool importCert(Languages l, SmartCard myCard, string AID, string FID, string FIDPublic, string RNR, bool deletable, KeyInfo kInfo = null)
        {
            //Zertifikat einlesen
            X509Certificate2 NewCert = getCertificateFromFile(l);
            // The certificate comes from a file dialog. Cancelling gives false.
            if (NewCert != null)
            {
                //Zertifikat in Kartenzwischenspeicher schreiben
                return importCert(NewCert, l, myCard, AID, FID, FIDPublic, RNR, deletable, kInfo);
            }
            return false;
        }


        /// <summary>
        /// Legt das Zertifikat in die Basisdatei
        /// </summary>
        /// <param name="NewCert">Das zu importierende Zertifikat</param>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="FIDPublic">FID of public key</param>
        /// <param name="RNR">RNR</param>
        /// <param name="deletable">True wenn das Zertifikat deletable ist, sonst false</param>
        /// <param name="kInfo">KeyInfo description of key</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>
        public static bool importCert(X509Certificate2 NewCert, Languages l, SmartCard myCard, string AID, string FID, string FIDPublic, string RNR, bool deletable, KeyInfo kInfo = null)
        {
            // importCertEnveloped catches its own exceptions, so EndTransaction is reached without
            // try/finally.
            myCard.BeginTransaction();
            bool bRet = importCertEnveloped(NewCert, l, myCard, AID, FID, FIDPublic, RNR, deletable, kInfo);
            myCard.EndTransaction();
            return bRet;
        }

        /// <summary>
        /// Legt das Zertifikat in die Basisdatei
        /// </summary>
        /// <param name="NewCert">Das zu importierende Zertifikat</param>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="RNR">RNR</param>
        /// <param name="deletable">True wenn das Zertifikat deletable ist, sonst false</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>
        public static bool importCertonly(X509Certificate2 NewCert, Languages l, SmartCard myCard, string AID, string FID, string RNR, bool deletable)
        {
            myCard.BeginTransaction();
            bool bRet = importCertOnly(NewCert, l, myCard, AID, FID, RNR, deletable);
            myCard.EndTransaction();
            return bRet;
        }


        /// <summary>
        /// Legt das Zertifikat in die Basisdatei "Envelope"
        /// </summary>
        /// <param name="NewCert">Das zu importierende Zertifikat</param>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="FIDPublic">FID of public key</param>
        /// <param name="RNR">Der Record von FID/RNR</param>
        /// <param name="deletable">True wenn das Zertifikat deletable ist, sonst false</param>
        /// <param name="KINFO">If the info is supplied, the correct key is found in the card</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>
        public static bool importCertEnveloped(X509Certificate2 NewCert, Languages l, SmartCard myCard, string AID, string FID, string FIDPublic, string RNR, bool deletable, KeyInfo KINFO = null)
        {
            // Steps: select the AID, read the card's public key, compare it with the certificate,
            // ask if they differ, then write the certificate to FID. Any failure or exception
            // gives false.
            try
            {
                if (RNR == null)
                {
                    RNR = "";
                }

                //Überprüfe ob das eingelesene Zertifikat okay ist
                if ((NewCert == null))
                {
                    return false;
                }

                //select aid
                if (!myCard.SelectApplicationbyAppID(AID).Success)
                {
                    return false;
                }

                //select public key

                CardResponse cResp = myCard.SelectFilebyID(FIDPublic, eFileInfo.FileInfo_FCI);
                if (!cResp.Success)
                {
                    return false;
                }

                //Hole public key
                string sKeyType = "";//nützlich bei RSA
                // Upper-cased friendly name of the key algorithm. It stays "" when it is not
                // available, and "" is then handled like ECC.
                if ((NewCert != null) && (NewCert.PublicKey != null) && (NewCert.PublicKey.Oid != null) && (NewCert.PublicKey.Oid.FriendlyName != null))
                {
                    sKeyType = NewCert.PublicKey.Oid.FriendlyName.ToUpper();
                }

                byte[] bKeyPublic;
                // With KINFO, the key is read as described by the KeyInfo; otherwise it is read
                // from FIDPublic.
                if (KINFO != null)
                {
                    bKeyPublic = KeyManager.getPublicKeyData(myCard, KINFO, false);
                }
                else
                {
                    bKeyPublic = KeyManager.ReadPublicKeyData(myCard, FIDPublic, sKeyType, AID, RNR, true, 0);
                }


                //Wir benötigen nur den Rohdaten cont. anderenfalls kommt "80" mit auf die Karte
                if ((sKeyType == KeyInfo.ECC) || (sKeyType == ""))
                {
                    if (bKeyPublic != null)
                    {
                        TLVObject tVal = new TLVObject(bKeyPublic);
                        if (tVal != null)
                        {
                            tVal = tVal.getSubObject(0x86);
                            if (tVal != null)
                            {
                                bKeyPublic = tVal.Value;
                            }
                        }
                    }
                }
                else
                {
                    TLVObject t = new TLVObject(bKeyPublic);
                    if (t.getSubObject(0x81) != null)
                    {
                        bKeyPublic = t.getSubObject(0x81).Value;
                    }
                }


                //Prüfe, ob der public schlüssel der Karte im Zertifikat vorkommt
                bool bUpdate = true;
                byte[] bInCert = null;
                if ((NewCert != null) && (NewCert.PublicKey != null) && (NewCert.PublicKey.EncodedKeyValue != null) && (NewCert.PublicKey.EncodedKeyValue.RawData != null))
                {
                    bInCert = NewCert.PublicKey.EncodedKeyValue.RawData;
                }
                if ((bKeyPublic == null) || (bInCert == null))
                {
                    return false;
                }
                string txtError = "Zertifikat überschreibt öffentlichen Schlüssel\nFortsetzen?";
                string strTitle = "Information";

                if (l == Languages.English)
                {
                    txtError = "Certificate overwrites Public key\nContinue?";
                    strTitle = "Information";
                }
                // If the card key does not occur in the certificate key, the user must answer Yes.
                // No or Cancel gives false. Every language except English gets the German text.
                if (!CertHelper.ContainsByteArray(bInCert, bKeyPublic))
                {
                    bUpdate = MessageBox.Show(txtError, strTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes;
                }
                if (bUpdate)
                {
                    bool bRetVal = false;
                    // The target file is selected with FCI to learn its size. The success of this
                    // select is used again below to decide whether to delete the file.
                    cResp = myCard.SelectFilebyID(FID, eFileInfo.FileInfo_FCI);
                    if (cResp == null) { return false; }
                    //Dateigröße bestimmen
                    FCP fcp = myCard.getFCPFromData(cResp.Response);
                    if (fcp == null) { return false; }

                    int iFileSize = fcp.FileSize;
                    //Das Zertifikat der verwendet Receipt wird gelöscht auf true setzen
                    if (deletable && (RNR == ""))
                    {
                        FCP fcpCert;
                        if (myCard.getMajorVersion() == 3)
                        {
                            fcpCert = myCard.createBinaryFCP((short)NewCert.RawData.Length, (ushort)SBConvert.HexStringToInt(FID), 0, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.Certificate_TCOS3);
                        }
                        else if (myCard.getMajorVersion() == 2)
                        {
                            fcpCert = myCard.createBinaryFCP((short)NewCert.RawData.Length, (ushort)SBConvert.HexStringToInt(FID), 0, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.Certificate_TCOS2);
                        }
                        else
                        {
                            return false;
                        }
                        if (cResp.Success)
                        {
                            // Relies on FID being the current file after the select above.
                            myCard.deleteFile();

                        }
                        // writeCertificateToNewFile opens its own transaction and selects the AID
                        // again. It refuses if FID still exists, so a failed delete ends in false.
                        bRetVal = writeCertificateToNewFile(NewCert, myCard, AID, FID, fcpCert).Success;
                    }
                    //Transparent neu schreiben
                    else if (RNR.Length <= 0)
                    {
                        // The certificate must fit the existing file. The rest of the file is
                        // filled with zeros. Example: a 2048-byte file and a 1200-byte certificate
                        // give 848 trailing zero bytes, which CertGenerator cuts off when reading.
                        if (iFileSize < NewCert.RawData.Length)
                        {
                            return false;
                        }
                        byte[] bA = new byte[iFileSize];
                        Array.Copy(NewCert.RawData, bA, NewCert.RawData.Length);
                        bRetVal = myCard.writeBinaryFile(bA).Success;
                    }
                    //Datei mit records überschreiben
                    else
                    {
                        bRetVal = myCard.updateRecordIntNr(RNR, NewCert.RawData).Success;
                    }

                    return bRetVal;
                }
                return false;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Legt das Zertifikat in die Basisdatei
        /// </summary>
        /// <param name="NewCert">Das zu importierende Zertifikat</param>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myCard">gewählter Kartenleser</param>
        /// <param name="AID">Die AID in der die FID liegt</param>
        /// <param name="FID">Die FID der Datei zu der das Zertifikat geschrieben werden soll</param>
        /// <param name="RNR">RNR</param>
        /// <param name="deletable">True wenn das Zertifikat deletable ist, sonst false</param>
        /// <returns>True im Erfolgsfall, sonst false</returns>
        public static bool importCertOnly(X509Certificate2 NewCert, Languages l, SmartCard myCard, string AID, string FID, string RNR, bool deletable)
        {
            // Unlike importCertEnveloped, there is no public key comparison and no prompt. Only a
            // public key in the certificate is required. The write paths are the same as in
            // importCertEnveloped.
            if (RNR == null)
            {
                RNR = "";
            }
            //Überprüfe ob das eingelesene Zertifikat okay ist
            if ((NewCert == null))
            {
                return false;
            }

            //select aid
            if (!myCard.SelectApplicationbyAppID(AID).Success)
            {
                return false;
            }


            bool bUpdate = true;
            byte[] bInCert = null;
            if ((NewCert != null) && (NewCert.PublicKey != null) && (NewCert.PublicKey.EncodedKeyValue != null) && (NewCert.PublicKey.EncodedKeyValue.RawData != null))
            {
                bInCert = NewCert.PublicKey.EncodedKeyValue.RawData;
            }
            if (bInCert == null)
            {
                return false;
            }
            //Zertifikatskontrolle beendet
            if (bUpdate)
            {
                bool bRetVal = false;
                CardResponse cResp = myCard.SelectFilebyID(FID, eFileInfo.FileInfo_FCI);
                if (cResp == null) { return false; }
                //Dateigröße bestimmen
                FCP fcp = myCard.getFCPFromData(cResp.Response);
                if (fcp == null) { return false; }

                int iFileSize = fcp.FileSize;
                //Das Zertifikat der verwendet Receipt wird gelöscht auf true setzen
                if (deletable && (RNR == ""))
                {
                    FCP fcpCert;
                    if (myCard.getMajorVersion() == 3)
                    {
                        fcpCert = myCard.createBinaryFCP((short)NewCert.RawData.Length, (ushort)SBConvert.HexStringToInt(FID), 0, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.Certificate_TCOS3);
                    }
                    else if (myCard.getMajorVersion() == 2)
                    {
                        fcpCert = myCard.createBinaryFCP((short)NewCert.RawData.Length, (ushort)SBConvert.HexStringToInt(FID), 0, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.Certificate_TCOS2);
                    }
                    else
                    {
                        return false;
                    }
                    if (cResp.Success)
                    {
                        myCard.deleteFile();

                    }
                    bRetVal = writeCertificateToNewFile(NewCert, myCard, AID, FID, fcpCert).Success;
                }
                //Transparent neu schreiben
                else if (RNR.Length <= 0)
                {
                    if (iFileSize < NewCert.RawData.Length)
                    {
                        return false;
                    }
                    byte[] bA = new byte[iFileSize];
                    Array.Copy(NewCert.RawData, bA, NewCert.RawData.Length);
                    bRetVal = myCard.writeBinaryFile(bA).Success;
                }
                //Datei mit records überschreiben
                else
                {
                    bRetVal = myCard.updateRecordIntNr(RNR, NewCert.RawData).Success;
                }

                return bRetVal;
            }
            return false;
        }


        /// <summary>
        /// Löscht das Zertifikat (== Überschreibt mit 00)
        /// </summary>
        /// <param name="myCard">Kartenleser</param>
        /// <param name="k">KeyInfo</param>
        public static bool DeleteCert(SmartCard myCard, KeyInfo k)
        {
            // Silent, so no dialogs appear whatever the language.
            return DeleteCert(Languages.Whatever, myCard, k.Aid, k.CertificateFile, k.CertificateRecord, k.CertDeletable, true);
        }

        /// <summary>
        /// Löscht das Zertifikat (== Überschreibt mit 00)
        /// </summary>
        /// <param name="l">Sprache</param>
        /// <param name="myCard">Kartenleser</param>
        /// <param name="AID">AID</param>
        /// <param name="FID">FID/RNR</param>
        /// <param name="RNR">RNR</param>
        /// <param name="CertDeletable">Zertifikat Deletable</param>
        public static bool DeleteCert(Languages l, SmartCard myCard, string AID, string FID, string RNR, bool CertDeletable)
        {
            return DeleteCert(l, myCard, AID, FID, RNR, CertDeletable, false);
        }

        /// <summary>
        /// Löscht das Zertifikat (== Überschreibt mit 00)
        /// </summary>
        /// <param name="l">Sprache</param>
        /// <param name="myCard">Kartenleser</param>
        /// <param name="AID">AID</param>
        /// <param name="FID">FID/RNR</param>
        /// <param name="RNR">RNR</param>
        /// <param name="bSilent">no dialogs</param>
        /// <param name="CertDeletable">Zertifikat Deletable</param>
        public static bool DeleteCert(Languages l, SmartCard myCard, string AID, string FID, string RNR, bool CertDeletable, bool bSilent)
        {
            //Sicherheitsabfrage
            bool bRet = true;
            // For languages other than German and English, no confirmation is shown and deletion
            // goes ahead.
            if (!bSilent)
            {
                if (l == Languages.German)
                {
                    bRet = MessageBox.Show(@"Zertifikat löschen? (Dies überschreibt das Zertifikat durch 00 Werte?)", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
                }
                else if (l == Languages.English)
                {
                    bRet = MessageBox.Show(@"Delete certificate? (This operation overwrites the Certificate with nought bytes)", "", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
                }
            }
            if (bRet)
            {
                if (deleteCertificate(myCard, AID, FID, RNR, CertDeletable).Success)
                {
                    if (!bSilent)
                    {
                        if (l == Languages.German)
                        {
                            MessageBox.Show(@"Zertifikat wurde gelöscht");
                        }
                        else if (l == Languages.English)
                        {
                            MessageBox.Show(@"certificate was deleted");
                        }
                    }
                    return true;
                }
                else
                {
                    if (!bSilent)
                    {
                        if (l == Languages.German)
                        {
                            MessageBox.Show(@"Die Zertifikatsdatei konnte nicht gelöscht werden");
                        }
                        else if (l == Languages.English)
                        {
                            MessageBox.Show(@"Certificatefile could not be deleted");
                        }
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Öffnet ein SaveFile-Dialog und schreibt das gelesene Zertifikat in die vom Benutzer bestimmte Datei
        /// </summary>
        /// <param name="l">Gewählte Sprache</param>
        /// <param name="myX509Cert">Zertifikatobjekt</param>
        /// <returns>void, there is no Return Value</returns>
        public static void saveCert(Languages l, X509Certificate2 myX509Cert)
        {
            // For languages other than German and English, the dialog gets no title or filter. The
            // certificate is checked before ShowDialog, so a null certificate opens no dialog. The
            // raw DER bytes are saved.
            var ofd = new SaveFileDialog();
            if (l == Languages.German)
            {
                ofd.Title = @"Zertifikat von Datei einlesen";
                ofd.Filter = @"Zertifikatsdatei(*.cer)|*.cer";
            }
            else if (l == Languages.English)
            {
                ofd.Title = @"Retrieve Certificate from File";
                ofd.Filter = @"Certificate-File(*.cer)|*.cer";
            }

            if ((myX509Cert != null) && (ofd.ShowDialog() == DialogResult.OK))
            {
                File.WriteAllBytes(ofd.FileName, myX509Cert.RawData);
            }
        }


        /// <summary>
        /// Prüft das Zertifikat ob es im Usertore zu finden ist
        /// </summary>
        /// <param name="Cert">X509Zertifikat</param>
        /// <returns>True wenn das Zertifikat vorhanden ist, sonst false</returns>
        public static bool CertInPrivateStore(X509Certificate2 Cert)
        {
            // Looks in the current user's personal store.
            return CertFind(Cert, StoreLocation.CurrentUser, StoreName.My);
        }

        /// <summary>
        /// Prüft das Zertifikat ob es im Usertore zu finden ist
        /// </summary>
        /// <param name="Cert">X509Zertifikat</param>
        /// <returns>True wenn das Zertifikat vorhanden ist, sonst false</returns>
        public static bool CertInMachineStore(X509Certificate2 Cert)
        {
            // Looks in the local machine's personal store.
            return CertFind(Cert, StoreLocation.LocalMachine, StoreName.My);
        }


        /**
         * Ende der öffentlichen Methoden
         **/


        /// <summary>
        /// PArameterloser Zertifikatsvergleich
        /// </summary>
        /// <param name="cert">Zertifikatsobjekt</param>
        /// <param name="location">StoreLocation</param>
        /// <param name="name">StoreName</param>
        /// <returns>True wenn das Zertifikat vorhanden ist, sonst false</returns>
        private static bool CertFind(X509Certificate2 cert, StoreLocation location, StoreName name)
        {
            //Überprüfe ob ein gültiges Zertifikat übergeben wurde
            if (cert == null)
            {
                return false;
            }


            // Opening the store can throw, and that exception is passed on. The store is closed on
            // both return paths.
            X509Store store = new X509Store(name, location);

            store.Open(OpenFlags.ReadOnly);
            //hole den Zertifikatsstore
            var csEnumerator = store.Certificates.GetEnumerator();
            while (csEnumerator.MoveNext())
            {
                X509Certificate2 myClientCert = csEnumerator.Current;
                // Compares the raw encoded bytes, so only a byte-identical certificate counts as
                // found.
                if (CertHelper.equalByteArray(myClientCert.RawData, cert.RawData))
                {
                    store.Close();
                    return true;
                }
            }
            store.Close();
            return false;
        }
    }
}
