/*
 * Drives an external OpenSSL executable as a child process and writes the configuration files it
 * reads. Every operation goes through startSSL, which runs the executable at a given path with an
 * argument string, waits for it to exit and returns the exit code. Output and error lines are
 * collected in the shared static sbOutput, or standard output in sbSTDOut when grabbing is
 * requested. checkSSL and GetVersion read sbOutput right after their own startSSL call, so runs
 * must not overlap. The executable path lives in openSSLPath, adopted by SelectOpenSSLEXE or
 * validateSSL only after checkSSL accepts it, and genConfig picks its config layout from the
 * detected version.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using rg = Localization.StringTable;

namespace libInterface
{
    public class OpenSSLManager
    {
        /// <summary>
        /// Starts as a string-table default. It is replaced when a candidate passes checkSSL in
        /// SelectOpenSSLEXE or validateSSL, or when this field or OpenSSLPath is assigned directly.
        /// </summary>
        public static string openSSLPath = rg.GetString11();
        /// <summary>
        /// Per-user application data folder plus separator. It is also the working directory for
        /// every OpenSSL process and the folder for every temporary and config file written here.
        /// </summary>
        public static string TempPath = Application.UserAppDataPath + VersionInformation.Separator;
        /// <summary>
        /// Recreated at the start of each startSSL call. It always receives error lines, and
        /// receives output lines unless grabSTDOut is set.
        /// </summary>
        private static StringBuilder sbOutput;
        /// <summary>
        /// Receives output lines joined with no separator, only for runs started with grabSTDOut
        /// true. It keeps the text of the last grabbed run until the next one replaces it.
        /// </summary>
        public static StringBuilder sbSTDOut;
        private static EventHandler<OpenSSLManagerLogEventArgs> logEventHandler;

        /// <summary>
        /// Custom add and remove swap the delegate with a compare-exchange loop. Each pass combines
        /// or removes against a snapshot and retries if another thread changed the field in
        /// between, so concurrent subscriptions are not lost.
        /// </summary>
        public static event EventHandler<OpenSSLManagerLogEventArgs> LogEvent
        {
            add
            {
                EventHandler<OpenSSLManagerLogEventArgs> eventHandler = logEventHandler;
                EventHandler<OpenSSLManagerLogEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<OpenSSLManagerLogEventArgs> value2 = (EventHandler<OpenSSLManagerLogEventArgs>)Delegate.Combine(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref logEventHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
            remove
            {
                EventHandler<OpenSSLManagerLogEventArgs> eventHandler = logEventHandler;
                EventHandler<OpenSSLManagerLogEventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    EventHandler<OpenSSLManagerLogEventArgs> value2 = (EventHandler<OpenSSLManagerLogEventArgs>)Delegate.Remove(eventHandler2, value);
                    eventHandler = System.Threading.Interlocked.CompareExchange(ref logEventHandler, value2, eventHandler2);
                }
                while ((object)eventHandler != eventHandler2);
            }
        }

        public static string OpenSSLPath { get => openSSLPath; set => openSSLPath = value; }

        /// <summary>
        /// Shorthand that uses the configured path with logging off, so output lines go to
        /// sbOutput.
        /// </summary>
        public static int startSSL(string Argument)
        {
            bool logging = false;
            return startSSL(Argument, openSSLPath, logging, false);
        }

        /// <summary>
        /// Same shorthand, but lets the caller route output into sbSTDOut instead.
        /// </summary>
        public static int startSSL(string Argument, bool grabSTDOut)
        {
            bool logging = false;
            return startSSL(Argument, openSSLPath, logging, grabSTDOut);
        }

        /// <summary>
        /// Changes the password of a PKCS#12 file
        /// </summary>
        public static bool ChangeP12Password(ECCBundle bundle, string NewPassword)
        {

            // Write the file out
            File.WriteAllBytes(TempPath + rg.GetString134(), bundle.P12File);
            // The first command line uses the old password followed by the new one. The second
            // uses only the new password, twice. Both read and write files under TempPath.
            string argExtract = rg.GetString135() + TempPath + rg.GetString136() + TempPath + rg.GetString137() + bundle.P12Password + rg.GetString138() + NewPassword;
            string argExport = rg.GetString139() + TempPath + rg.GetString140() + TempPath + rg.GetString141() + NewPassword + rg.GetString138() + NewPassword;

            // Acquire the private key
            if (startSSL(argExtract) != 0)
                return false;

            // Write out the new PKCS#12
            if (startSSL(argExport) != 0)
                return false;

            // Read in the new P12 file
            bundle.P12File = File.ReadAllBytes(TempPath + rg.GetString142());
            // The bundle changes only after both runs exit with 0. On an earlier false return, its
            // file bytes and password stay as they were.
            bundle.P12Password = NewPassword;

            // The three temporary files are deleted here, after the new bytes are already held in
            // the bundle.
            File.Delete(TempPath + rg.GetString134());
            File.Delete(TempPath + rg.GetString143());
            File.Delete(TempPath + rg.GetString142());
            return true;
        }

        /// <summary>
        /// Runs Path with Argument in TempPath and returns its exit code. Recreating sbOutput first
        /// means that checkSSL and GetVersion see only the output of their own run.
        /// </summary>
        public static int startSSL(string Argument, string Path, bool logging, bool grabSTDOut)
        {
            sbOutput = new StringBuilder(rg.GetString11());
            Process process = new Process
            {
                StartInfo =
                {
                    WorkingDirectory = TempPath,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardInput = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    FileName = Path,
                    Arguments = Argument
                },
                EnableRaisingEvents = false
            };

            // With grabbing, output goes to a fresh sbSTDOut and never reaches sbOutput. Error
            // lines are appended to sbOutput either way.
            if (grabSTDOut)
            {
                sbSTDOut = new StringBuilder();
                process.OutputDataReceived += new DataReceivedEventHandler(OnOutputDataGrabbed);
            }
            else
            {
                process.OutputDataReceived += new DataReceivedEventHandler(OnOutputDataReceived);
            }

            process.ErrorDataReceived += new DataReceivedEventHandler(OnErrorDataReceived);

            // With logging on, the argument is recorded before the run and the whole buffer goes
            // to Log once after exit. The line handlers call Log for every line regardless of this
            // flag.
            if (logging)
            {
                sbOutput.Append(Environment.NewLine + rg.GetString144() + Argument);
            }
            // The async readers must start after Start and before WaitForExit. The parameterless
            // WaitForExit also waits for redirected async output to finish, so the buffers are
            // complete once it returns.
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.WaitForExit();

            if (logging)
            {
                Log(sbOutput.ToString());
            }

            // The exit code is read before Dispose, which releases the process it comes from.
            // Exceptions from Start, such as a missing executable, propagate to the caller.
            int exitCode = process.ExitCode;
            process.Dispose();
            return exitCode;
        }

        /// <summary>
        /// A path counts as valid only when the probe run exits with 0 and its upper-cased output
        /// contains the string-table marker. A nonzero exit or a missing marker both give false.
        /// </summary>
        public static bool checkSSL(string Path)
        {
            int returnValue = startSSL(rg.GetString7(), Path, false, false);

            if (returnValue == 0)
            {
                string str = sbOutput.ToString();
                if (str.ToUpper().Contains(rg.GetString145()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the lower-cased output for two substrings in order and returns the label of the
        /// first match. Unmatched output or a nonzero exit returns the rg.GetString11 default.
        /// </summary>
        public static string GetVersion(string Path)
        {
            int returnValue = startSSL(rg.GetString7(), Path, false, false);

            if (returnValue == 0)
            {
                string V = sbOutput.ToString();
                string result = rg.GetString11();

                if (V.ToLower().Contains(rg.GetString146())) result = rg.GetString147();
                else if (V.ToLower().Contains(rg.GetString148())) result = rg.GetString149();

                return result;
            }

            return rg.GetString11();
        }

        /// <summary>
        /// Nothing changes if the dialog is cancelled, the file no longer exists or checkSSL
        /// rejects it. Only an accepted file is saved through AppParams and adopted as openSSLPath.
        /// </summary>
        public static void SelectOpenSSLEXE()
        {
            OpenFileDialog ofdOpenFile = new OpenFileDialog
            {
                FileName = rg.GetString150(),
                Title = rg.GetString151()
            };

            if (ofdOpenFile.ShowDialog() == DialogResult.OK)
            {
                if (File.Exists(ofdOpenFile.FileName))
                {
                    if (checkSSL(ofdOpenFile.FileName))
                    {
                        AppParams.setString(rg.GetString152(), rg.GetString153(), ofdOpenFile.FileName);
                        openSSLPath = ofdOpenFile.FileName;
                    }
                }
            }
        }

        /// <summary>
        /// Checks the stored path again on each call. On failure, openSSLPath keeps its previous
        /// value and false is returned.
        /// </summary>
        public static bool validateSSL()
        {
            string Path = AppParams.getParam(rg.GetString152(), rg.GetString153());

            if (File.Exists(Path))
            {
                if (checkSSL(Path))
                {
                    openSSLPath = Path;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Log sees every callback, including the last one, whose null Data marks end of stream.
        /// Only non-empty lines reach the buffer, under a lock because output and error callbacks
        /// can run on different threads.
        /// </summary>
        private static void OnOutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            Log(e.Data);

            if (!string.IsNullOrEmpty(e.Data))
            {
                lock (sbOutput) sbOutput.Append(Environment.NewLine + rg.GetString144() + e.Data);
            }
        }

        /// <summary>
        /// Shares sbOutput and its lock with the output handler, so lines from both streams appear
        /// in arrival order.
        /// </summary>
        private static void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            Log(e.Data);

            if (!string.IsNullOrEmpty(e.Data))
            {
                lock (sbOutput) sbOutput.Append(Environment.NewLine + rg.GetString144() + e.Data);
            }
        }

        /// <summary>
        /// Only this handler writes sbSTDOut, and it adds each line with no separator between
        /// lines.
        /// </summary>
        private static void OnOutputDataGrabbed(object sender, DataReceivedEventArgs e)
        {
            Log(e.Data);

            if (!string.IsNullOrEmpty(e.Data))
            {
                sbSTDOut.Append(e.Data);
            }
        }

        /// <summary>
        /// Subscribers receive a null sender. With no subscribers the message is dropped.
        /// </summary>
        public static void Log(string LogString)
        {
            if (logEventHandler != null)
            {
                logEventHandler(null, new OpenSSLManagerLogEventArgs(LogString));
            }
        }

        /// <summary>
        /// Starts one OpenSSL run to detect the version. Only the label rg.GetString149 selects the
        /// 1.1 layout, so an unrecognised version or a failed probe falls back to the 1.0 layout.
        /// </summary>
        public static void genConfig(string co, string sn, string ln, string on, string ou, string cn, string ea, bool Signature, bool KeyEnc, bool DataEnc)
        {
            if (GetVersion(openSSLPath) == rg.GetString149())
            {
                genConfigOpenSSL11(co, sn, ln, on, ou, cn, ea, Signature, KeyEnc, DataEnc);
            }
            else
            {
                genConfigOpenSSL10(co, sn, ln, on, ou, cn, ea, Signature, KeyEnc, DataEnc);
            }
        }

        private static void genConfigOpenSSL10(string co, string sn, string ln, string on, string ou, string cn, string ea, bool Signature, bool KeyEnc, bool DataEnc)
        {
            // Each subject field is wrapped in its prefix and rg.GetString155 only when its
            // argument is non-null and differs from rg.GetString11. Otherwise it contributes that
            // default string.
            string country = rg.GetString11();
            if (co != null && co != rg.GetString11())
            {
                country = rg.GetString154() + co + rg.GetString155();
            }

            string state = rg.GetString11();
            if (sn != null && sn != rg.GetString11())
            {
                state = rg.GetString156() + sn + rg.GetString155();
            }

            string locality = rg.GetString11();
            if (ln != null && ln != rg.GetString11())
            {
                locality = rg.GetString157() + ln + rg.GetString155();
            }

            string organization = rg.GetString11();
            if (on != null && on != rg.GetString11())
            {
                organization = rg.GetString158() + on + rg.GetString155();
            }

            string unit = rg.GetString11();
            if (ou != null && ou != rg.GetString11())
            {
                unit = rg.GetString159() + ou + rg.GetString155();
            }

            string commonName = rg.GetString11();
            if (cn != null && cn != rg.GetString11())
            {
                commonName = rg.GetString160() + cn + rg.GetString155();
            }

            string email = rg.GetString11();
            if (ea != null && ea != rg.GetString11())
            {
                email = rg.GetString161() + ea + rg.GetString155();
            }

            string extensions = rg.GetString162();
            // Key usage is appended after the extensions block. Every genConfig variant writes the
            // same file name, so each call overwrites the previous config.
            string config = rg.GetString163() + country + state + locality + organization + unit + commonName + email + extensions + buildKeyUsage(Signature, KeyEnc, DataEnc);
            File.WriteAllText(TempPath + rg.GetString164(), config);
        }

        private static void genConfigOpenSSL11(string co, string sn, string ln, string on, string ou, string cn, string ea, bool Signature, bool KeyEnc, bool DataEnc)
        {
            // Unlike the 1.0 layout, every subject line is written unconditionally. A null
            // argument concatenates as an empty value.
            string country = rg.GetString165() + co + rg.GetString166();
            string state = rg.GetString167() + sn + rg.GetString168();
            string locality = rg.GetString169() + ln + rg.GetString168();
            string organization = rg.GetString170() + on + rg.GetString168();
            string unit = rg.GetString171() + ou + rg.GetString168();
            string commonName = rg.GetString172() + cn + rg.GetString168();
            string email = rg.GetString173() + ea + rg.GetString168();
            string extensions = rg.GetString174();
            // rg.GetString176 separates the subject, extensions and key-usage blocks.
            string config = rg.GetString175() + country + state + locality + organization + unit + commonName + email + rg.GetString176() + extensions + rg.GetString176() + buildKeyUsage(Signature, KeyEnc, DataEnc);
            File.WriteAllText(TempPath + rg.GetString164(), config);
        }

        public static void genConfigTCKeyPKCS11(string co, string sn, string ln, string on, string ou, string cn, string ea, bool Signature, bool KeyEnc, bool DataEnc)
        {
            string country = rg.GetString165() + co + rg.GetString166();
            string state = rg.GetString167() + sn + rg.GetString168();
            string locality = rg.GetString169() + ln + rg.GetString168();
            string organization = rg.GetString170() + on + rg.GetString168();
            string unit = rg.GetString171() + ou + rg.GetString168();
            string commonName = rg.GetString172() + cn + rg.GetString168();
            string email = rg.GetString173() + ea + rg.GetString168();
            string extensions = rg.GetString174();
            string section1 = rg.GetString177();
            string section2 = rg.GetString178();
            string section3 = rg.GetString179();
            string section4 = rg.GetString180();
            string section5 = rg.GetString181();
            // Header holds the OpenSSL directory and two paths under the application startup
            // folder, each passed through the same Replace pair, then five fixed sections around
            // the subject and key usage. If OpenSSLPath is null or a root, GetDirectoryName
            // returns null and Replace throws.
            string config = rg.GetString182() + Path.GetDirectoryName(OpenSSLPath).Replace(rg.GetString183(), rg.GetString184()) + rg.GetString185() + (rg.GetString186() + Application.StartupPath + rg.GetString187()).Replace(rg.GetString183(), rg.GetString184()) + (rg.GetString188() + Application.StartupPath + rg.GetString189()).Replace(rg.GetString183(), rg.GetString184()) + rg.GetString190() + section1 + section2 + section3 + rg.GetString191() + country + state + locality + organization + unit + commonName + email + rg.GetString168() + extensions + rg.GetString168() + buildKeyUsage(Signature, KeyEnc, DataEnc) + section4 + section5;
            File.WriteAllText(TempPath + rg.GetString164(), config);
        }

        public static void genConfigCSRPKCS11(string co, string sn, string ln, string on, string ou, string cn, string ea, bool Signature, bool KeyEnc, bool DataEnc)
        {
            string country = rg.GetString165() + co + rg.GetString166();
            string state = rg.GetString167() + sn + rg.GetString168();
            string locality = rg.GetString169() + ln + rg.GetString168();
            string organization = rg.GetString170() + on + rg.GetString168();
            string unit = rg.GetString171() + ou + rg.GetString168();
            string commonName = rg.GetString172() + cn + rg.GetString168();
            string email = rg.GetString173() + ea + rg.GetString168();
            string extensions = rg.GetString174();
            string section1 = rg.GetString177();
            string section2 = rg.GetString178();
            string section3 = rg.GetString179();
            string section4 = rg.GetString180();
            string section5 = rg.GetString181();
            // Builds exactly the same config as genConfigTCKeyPKCS11 for the same arguments, so a
            // layout change to one does not reach the other.
            string config = rg.GetString182() + Path.GetDirectoryName(OpenSSLPath).Replace(rg.GetString183(), rg.GetString184()) + rg.GetString185() + (rg.GetString186() + Application.StartupPath + rg.GetString187()).Replace(rg.GetString183(), rg.GetString184()) + (rg.GetString188() + Application.StartupPath + rg.GetString189()).Replace(rg.GetString183(), rg.GetString184()) + rg.GetString190() + section1 + section2 + section3 + rg.GetString191() + country + state + locality + organization + unit + commonName + email + rg.GetString168() + extensions + rg.GetString168() + buildKeyUsage(Signature, KeyEnc, DataEnc) + section4 + section5;
            File.WriteAllText(TempPath + rg.GetString164(), config);
        }

        /// <summary>
        /// Collects the selected usages and wraps them in rg.GetString195 and rg.GetString196.
        /// </summary>
        private static string buildKeyUsage(bool signature, bool keyEnc, bool dataEnc)
        {
            string result = rg.GetString11();

            if (signature)
            {
                result += rg.GetString192();
            }

            if (keyEnc)
            {
                // The separator rg.GetString20 is added only when result is already longer than
                // one character. So when signature was appended earlier, signature plus dataEnc
                // gives signature text, separator, dataEnc text.
                if (result.Length > 1)
                {
                    result += rg.GetString20();
                }
                result += rg.GetString193();
            }

            if (dataEnc)
            {
                if (result.Length > 1)
                {
                    result += rg.GetString20();
                }

                result += rg.GetString194();
            }

            return rg.GetString195() + result + rg.GetString196();
        }
    }
}
