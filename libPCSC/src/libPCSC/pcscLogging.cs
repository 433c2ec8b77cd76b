using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;

namespace libPCSC
{
    /// <summary>
    /// Log of the PC/SC layer. Logging.xml beside libPCSC.dll names the log file and the level, e.g.
    /// &lt;Logging&gt;&lt;Log Name="pcscLogging" LogFile="pcsc.log" Description="PC/SC" LogLevel="debug" /&gt;&lt;/Logging&gt;
    /// (LogLevel: nolog, error, warning, debug, info or all; LogFile relative to the folder of libPCSC.dll).
    /// Without that file nothing is logged. A message is written when its level is not NoLog and not above the level of the file.
    /// </summary>
    public class pcscLogging
    {
        /// <summary>
        /// One lock for all instances, so lines written from several threads of this process never
        /// interleave within the file.
        /// </summary>
        static readonly object oLock = new object();

        /// <summary>
        /// A value type: its fields are set directly, without creating it first.
        /// </summary>
        LogInfo info;

        public pcscLogging()
        {
            // Logging stays off until the file names a level. A missing file, or one with no
            // matching element, logs nothing.
            info.Level = LogLevel.NoLog;

            string sDir = Path.GetDirectoryName(typeof(pcscLogging).Assembly.Location);
            string sXml = Path.Combine(sDir, ba.bl.M());
            if (!File.Exists(sXml))
                return;

            XmlDocument doc = new XmlDocument();
            // A malformed file throws out of this constructor.
            doc.Load(sXml);
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                // Comments and text nodes are skipped, and only elements whose attribute matches
                // are used. If several match, the last one decides the file and the level.
                if (e == null || e.GetAttribute(ba.bl.m()) != ba.bl.r())
                    continue;

                // Path.Combine keeps a rooted LogFile unchanged. A relative one ends up in the
                // folder of the assembly.
                info.LogFileName = Path.Combine(sDir, e.GetAttribute(ba.bl.N()));
                // Case is ignored, so debug and Debug both work. An unknown or empty level throws.
                info.Level = (LogLevel)Enum.Parse(typeof(LogLevel), e.GetAttribute(ba.bl.O()), true);
            }
        }

        public void Log(string sText, LogLevel Level)
        {
            Write(sText, Level, false);
        }

        public void Log(string sText, string sValue, LogLevel Level)
        {
            Write(sText + sValue, Level, false);
        }

        public void Log(string sText, string[] sValues, LogLevel Level)
        {
            Write(sText + string.Join(ba.bl.U(), sValues), Level, false);
        }

        public void Log(string sText, byte[] bData, LogLevel Level)
        {
            Write(sText + Hex(bData), Level, false);
        }

        /// <summary>
        /// Writes a separator line and the text (the start of a call)
        /// </summary>
        public void LogSep(string sText, LogLevel Level)
        {
            Write(sText, Level, true);
        }

        public void LogAsHex(string sText, UIntPtr Value, LogLevel Level)
        {
            // ToUInt64 logs a 64-bit handle in full on either bitness.
            Write(sText + ba.bl.aA() + Value.ToUInt64().ToString(ba.bl.aa()), Level, false);
        }

        /// <summary>
        /// Logs a command APDU (bSend) or a response APDU
        /// </summary>
        public void LogAPDU(byte[] bAPDU, bool bSend)
        {
            Write((bSend ? ba.bl.u() : ba.bl.z()) + Hex(bAPDU), LogLevel.Info, false);
        }

        /// <summary>
        /// Logs a winscard return code: success as Debug, any other code as Error
        /// </summary>
        public void LogResult(PCSC_RETURN Ret)
        {
            Write(ba.bl.z() + Ret + ba.bl.aA() + ((uint)Ret).ToString(ba.bl.aa()), Ret == PCSC_RETURN.SCARD_S_SUCCESS ? LogLevel.Debug : LogLevel.Error, false);
        }

        static string Hex(byte[] bData)
        {
            // A null array is logged without throwing. BitConverter gives pairs like 0A-1B, and
            // the separator is then replaced.
            return bData == null ? ba.bl.h() : BitConverter.ToString(bData).Replace(ba.bl.T(), ba.bl.Y());
        }

        void Write(string sText, LogLevel Level, bool bSeparator)
        {
            // Relies on LogLevel being ordered from fewest to most messages: a message whose level
            // lies above the configured one is dropped.
            if (Level == LogLevel.NoLog || Level > info.Level)
                return;

            // the calling method: the first one outside this class
            MethodBase caller = null;
            // The first frame outside this class names the caller. If every frame is inside this
            // class, the last one is used.
            foreach (StackFrame frame in new StackTrace().GetFrames())
            {
                caller = frame.GetMethod();
                if (caller.DeclaringType != typeof(pcscLogging))
                    break;
            }

            // DateTime.Now is formatted with the current culture, so the time format follows the
            // machine settings.
            string sLine = (bSeparator ? ba.bl.x() + ba.bl.t() : ba.bl.h()) + ba.bl.y() + DateTime.Now + ba.bl.Z() + Level + ba.bl.aB()
                + caller.DeclaringType?.Name + ba.bl.ab() + caller.Name + ba.bl.aC() + ba.bl.Y() + sText + ba.bl.t();

            // The file is opened and closed again for every line.
            lock (oLock)
                File.AppendAllText(info.LogFileName, sLine);
        }
    }
}
