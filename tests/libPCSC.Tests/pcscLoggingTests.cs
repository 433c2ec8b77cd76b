/*
 * Checks that pcscLogging takes its settings from Logging.xml beside the assembly: with no such
 * file nothing is written, and with LogLevel warning only error and warning messages and failing
 * PCSC results reach the log. The test writes and deletes the XML itself and removes the old log
 * first, so the log file it reads holds only this run.
 */
using System;
using System.IO;
using Xunit;

namespace libPCSC.Tests
{
    public class pcscLoggingTests
    {
        [Fact]
        public void MessagesUpToTheLevelOfLoggingXmlAreWritten()
        {
            string dir = Path.GetDirectoryName(typeof(pcscLogging).Assembly.Location);
            string xml = Path.Combine(dir, "Logging.xml");
            string log = Path.Combine(dir, "pcscLoggingTests.log");
            File.Delete(log);

            // without Logging.xml nothing is logged
            new pcscLogging().Log("no file", LogLevel.Error);
            Assert.False(File.Exists(log));

            File.WriteAllText(xml, "<Logging><Log Name=\"pcscLogging\" LogFile=\"pcscLoggingTests.log\" Description=\"test\" LogLevel=\"warning\" /></Logging>");
            try
            {
                // This logger is built while the settings file exists, unlike the first one.
                pcscLogging logging = new pcscLogging();
                logging.Log("m-error", LogLevel.Error);
                logging.Log("m-warning", LogLevel.Warning);
                logging.Log("m-debug", LogLevel.Debug);
                logging.Log("m-nolog", LogLevel.NoLog);
                logging.LogResult(PCSC_RETURN.SCARD_E_NO_SMARTCARD);
                logging.LogResult(PCSC_RETURN.SCARD_S_SUCCESS);
            }
            finally
            {
                // The file is removed even if logging throws, so later tests start without it.
                File.Delete(xml);
            }

            string text = File.ReadAllText(log);
            // An entry holds the level, a tab, the calling class and method with parentheses, then
            // the message, so the caller named is the test method itself.
            Assert.Contains("Error\tpcscLoggingTests:MessagesUpToTheLevelOfLoggingXmlAreWritten(): m-error", text);
            Assert.Contains("m-warning", text);
            Assert.Contains("Result: SCARD_E_NO_SMARTCARD 0x8010000C", text);
            Assert.DoesNotContain("m-debug", text);
            Assert.DoesNotContain("m-nolog", text);
            Assert.DoesNotContain("SCARD_S_SUCCESS", text);
            Assert.DoesNotContain("no file", text);
        }
    }
}
