/*
 * Parses a command string of '&'-separated segments into an ID, an APDU given as hex text, a
 * target and a hash, and records whether the result is usable. Segment prefixes come from bl
 * accessors and are matched after upper-casing. Any exception during parsing leaves Valid false.
 */
using libPCSC.pcscRemote;
using System;

namespace libPCSC.pcscRemote
{
    public class CommandArgs : EventArgs
    {
        private string sDecryptCommand = ba.bl.h();

        private int iID = -1;

        private string sAPDUasString = ba.bl.h();

        private string sHash = ba.bl.h();

        private Target dad;

        private bool bValid = false;

        public bool Valid => bValid;

        public string Command => sDecryptCommand;

        public string APDUasString => sAPDUasString;

        public byte[] APDU
        {
            get
            {
                if (bValid)
                {
                    // Converts the hex text again on every read.
                    return HelperClass.HexStringToByte(sAPDUasString);
                }
                return null;
            }
        }

        public string Hash => sHash;

        public int ID => iID;

        public string DADasString => dad.ToString();

        public Target DAD => dad;

        public CommandArgs(string sCommand)
        {
            try
            {
                sDecryptCommand = sCommand;
                string[] parts = sCommand.Split(new char[1]
                {
                    '&'
                });
                // A repeated key overwrites the earlier value, and segments with no known prefix
                // are ignored.
                foreach (string text in parts)
                {
                    if (text.ToUpper().StartsWith(ba.bl.aj()))
                    {
                        // A non-numeric value throws here and falls through to the catch, which
                        // leaves Valid false.
                        iID = Convert.ToInt32(text.Substring(3));
                    }
                    else if (text.ToUpper().StartsWith(ba.bl.aK()))
                    {
                        sAPDUasString = text.Substring(6);
                    }
                    else if (text.ToUpper().StartsWith(ba.bl.ak()))
                    {
                        dad = (Target)Convert.ToInt32(text.Substring(4));
                    }
                    else if (text.ToUpper().StartsWith(ba.bl.aL()))
                    {
                        sHash = text.Substring(5);
                    }
                }
                // Valid needs hex bytes that are not null, an APDU string that differs from the
                // h() default, a target between ICC and DRIVER, and a non-negative ID.
                bValid = (HelperClass.HexStringToByte(sAPDUasString) != null && !(sAPDUasString == ba.bl.h()) && dad >= Target.ICC && dad <= Target.DRIVER && iID >= 0);
            }
            catch (Exception)
            {
                bValid = false;
            }
        }
    }
}
