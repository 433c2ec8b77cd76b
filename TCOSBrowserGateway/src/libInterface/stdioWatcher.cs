using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace libInterface
{
    // #############################################################
    // ######## class stdioWatcher
    // #############################################################
    class stdioWatcher
    {
        #region Private data
		#endregion

        #region public member variables
        /// <summary>
        /// Checked only between messages. Setting it does not interrupt a read that is still
        /// waiting for input.
        /// </summary>
        public bool stopThread = false;
#endregion

        #region events
        /// <summary>
        /// Raised with a null request once standard input has ended.
        /// </summary>
        public event EventHandler<JObject> onCmdReceived;
		#endregion

        // #############################################################
        // ######## private methods
        // #############################################################
		#region private helper methods
        static private int le2int(byte[] data)
        {
            // Little-endian: bytes 10 01 00 00 give 0x0110 = 272.
            return (data[3] << 24) | (data[2] << 16) | (data[1] << 8) | data[0];
        } // End Function le2int

        /// <summary>
        /// Inverse of le2int: 272 becomes 10 01 00 00.
        /// </summary>
        static private byte[] int2le(int data)
        {
            byte[] bytes = new byte[4];

            bytes[0] = (byte)data;
            bytes[1] = (byte)((uint)data >> 8);
            bytes[2] = (byte)((uint)data >> 16);
            bytes[3] = (byte)((uint)data >> 24);

            return bytes;
        } // End Function int2le
        #endregion

        // #############################################################
        // ######## public methods
        // #############################################################
		#region public void watchSTDIN()
        static public char[] ReadStdIN()
        {
            // Set input encoding to UTF8 manually because Console.OpenStandardInput has a buggy implementation
            // https://github.com/mono/mono/blob/578cb185ccefcd76d4043a137c2fe0c60f4d734d/mcs/class/corlib/System/Console.cs#L230
            byte[] inbuffer = new byte[8192];
            Stream stdin = Console.OpenStandardInput(inbuffer.Length);
            Console.SetIn(new StreamReader(stdin, Console.InputEncoding, false, inbuffer.Length));

            // read message length
            byte[] buf = new byte[4];
            int recv = 0, r;
            // Stream.Read may return fewer bytes than asked for, so the header is read in a loop
            // until it has 4 bytes or the input ends.
            while (recv < 4 && (r = stdin.Read(buf, recv, 4 - recv)) > 0)
            {
                recv += r;
            }
            // No header byte at all means the input is closed. Null tells watchSTDIN to stop.
            if (recv == 0)
            {
                return null;
            } // End if (recv == 0) 

            int len = le2int(buf);

            // read exactly the message: a next message may already be waiting behind it
            byte[] readBuffer = new byte[len];
            int i = 0, n;
            // If the input ends early, only the bytes received so far are decoded.
            while (i < len && (n = stdin.Read(readBuffer, i, len - i)) > 0)
            {
                i += n;
            }

            // The length prefix counts UTF-8 bytes, not characters.
            return Encoding.UTF8.GetChars(readBuffer, 0, i);
        } // End Function ReadStdIN 



        /// <summary>
        /// Each message is a 4-byte little-endian byte count followed by compact UTF-8 JSON. For
        /// example, {"a":"ä"} is 10 bytes, so its header is 0A 00 00 00.
        /// </summary>
        static public void WriteStdOUT(JObject jData)
        {
            string strData = jData.ToString(Formatting.None);

            byte[] response = Encoding.UTF8.GetBytes(strData);
            byte[] len = int2le(response.Length);

            Stream stdout = Console.OpenStandardOutput();
            stdout.Write(len, 0, len.Length);
            stdout.Write(response, 0, response.Length);
            // Flushed so the reader gets the whole message without waiting for more output.
            stdout.Flush();
        } // End WriteStdOUT


        public void watchSTDIN()
        {
            // Any exception ends the watching loop without notifying listeners.
            try
            {
                while (!this.stopThread)
                {
                    char[] buffer = ReadStdIN();
                    if (buffer == null)
                    {
                        // Listeners receive a null request when the input has ended, and the loop
                        // stops.
                        this.stopThread = true;
                        onCmdReceived(this, null);
                        return;
                    } // End if (buffer == null) 

                    // a message that is no JSON object is skipped, the next one is read
                    JObject request;
                    try
                    {
                        request = JObject.Parse(new string(buffer));
                    }
                    catch (JsonReaderException)
                    {
                        continue;
                    } // End Catch

                    // Only text that parses as a JSON object reaches listeners. With no
                    // subscriber, the message is dropped.
                    onCmdReceived?.Invoke(this, request);
                }  // Whend 


            } // End Try
            catch (System.Exception ex)
            {
            } // End Catch

        } // End Sub watchSTDIN
        #endregion

    } // End Class stdioWatcher 

} // End Namespace libInterface 
