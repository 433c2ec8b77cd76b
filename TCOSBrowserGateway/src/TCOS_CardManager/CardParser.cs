using System.Collections.Generic;
using System.Xml;
using libSmartCard;
using libSmartCard.Types;
using libPCSC;

namespace TCOS_CardManager
{
    /// <summary>
    /// reads the directory tree of a TCOS card (LIST and SELECT) into XML
    /// </summary>
    public class CardParser
    {
        private SmartCard myCard;
        private bool readContent;

        /// <summary>
        /// parser for the card, with the content of each EF if withContent is set
        /// </summary>
        public CardParser(SmartCard myCard, bool withContent)
        {
            this.myCard = myCard;
            this.readContent = withContent;
        }

        /// <summary>
        /// node of the DF fid with its EFs and DFs; path holds the FIDs from the MF down to its parent
        /// </summary>
        public XmlNode getDirectoryNode(string fid, XmlDocument xmlDocument, List<string> path)
        {
            // Copy the path so that the caller's list, which all sibling DFs share, is not
            // extended by this call.
            List<string> myPath = new List<string>(path);
            myPath.Add(fid);
            XmlElement dfNode = xmlDocument.CreateElement("DF");
            dfNode.SetAttribute("fid", fid);
            // The whole path from the MF is selected again for every DF, because the previous
            // recursive call leaves the card inside another DF. If any step fails, the DF node is
            // returned with no children.
            foreach (string sPathFid in myPath)
            {
                if (!myCard.SelectFilebyID(sPathFid).Success)
                {
                    return dfNode;
                }
            }
            // DFs are listed first, while this DF is still the current one. Subdirectories are
            // walked only after the EFs, since each recursive call moves the selection away.
            List<string> lDFs = listFiles(0x01);
            foreach (string sEF in listFiles(0x02))
            {
                XmlElement efNode = xmlDocument.CreateElement("EF");
                efNode.SetAttribute("fid", sEF);
                if (readContent)
                {
                    readEF(sEF, efNode);
                }
                dfNode.AppendChild(efNode);
            }
            foreach (string sDF in lDFs)
            {
                dfNode.AppendChild(getDirectoryNode(sDF, xmlDocument, myPath));
            }
            return dfNode;
        } // End Function getDirectoryNode

        /// <summary>
        /// LIST of the current DF: P1 01 DFs, 02 EFs; 2 bytes per FID, 6A82 if there is none
        /// </summary>
        private List<string> listFiles(byte bKind)
        {
            List<string> lFids = new List<string>();
            // LIST command: CLA 80, INS AA, P1 = kind, P2 00, Le 00 for the longest short
            // response.
            byte[] rapdu = myCard.Transmit(new byte[] { 0x80, 0xAA, bKind, 0x00, 0x00 });
            if (rapdu == null || rapdu.Length < 2 || rapdu[rapdu.Length - 2] != 0x90 || rapdu[rapdu.Length - 1] != 0x00)
            {
                return lFids;
            }
            // Only the data before the two status bytes is split, and a trailing odd byte is
            // ignored. Example: 50 01 50 02 90 00 gives two FIDs.
            for (int i = 0; i + 1 < rapdu.Length - 2; i += 2)
            {
                lFids.Add(HelperClass.HexValuesToHexString(rapdu, i, 2));
            }
            return lFids;
        } // End Function listFiles

        /// <summary>
        /// puts the content of the EF into its node: the data of a transparent file, or its records
        /// </summary>
        private void readEF(string sEF, XmlElement efNode)
        {
            CardResponse cResp = myCard.SelectFilebyID(sEF);
            if (!cResp.Success)
            {
                return;
            }
            // The FCP in the select response decides between a single transparent read and a
            // record-by-record read.
            FCP fcp = myCard.getFCPFromData(cResp.Response);
            if (fcp.isBinaryFile)
            {
                cResp = myCard.readBinaryFile();
                if (cResp.Success)
                {
                    efNode.InnerText = cResp.ResponseHexString;
                }
                return;
            }
            // Records are read from number 1 until the first read fails, which normally happens
            // just past the last record. A file with no readable record keeps an empty node.
            for (int iRecord = 1; (cResp = myCard.readRecord(iRecord)).Success; iRecord++)
            {
                XmlElement recNode = efNode.OwnerDocument.CreateElement("Record");
                recNode.SetAttribute("nr", iRecord.ToString());
                recNode.InnerText = cResp.ResponseHexString;
                efNode.AppendChild(recNode);
            }
        } // End Sub readEF

    } // End Class CardParser

} // End Namespace TCOS_CardManager
