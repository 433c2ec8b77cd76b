/*
 * Each call reads and scans the whole file. A lookup returns the text after the first line that
 * starts with section, dot, key and equals. A write drops every line with that prefix, then
 * appends the new line.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace libInterface
{
    /// <summary>
    /// Parameters kept between runs in a plain settings file (one "section.key=value" line each) in the user's application data folder
    /// </summary>
    public static class AppParams
    {
        public static string FileName = Path.Combine(Application.UserAppDataPath, "AppParams.txt");

        public static string getParam(string section, string key)
        {
            // With section OpenSSL and key Path, the prefix is "OpenSSL.Path=". The trailing
            // equals sign keeps key PathX from matching.
            string prefix = section + "." + key + "=";
            if (File.Exists(FileName))
            {
                foreach (string line in File.ReadAllLines(FileName))
                {
                    if (line.StartsWith(prefix))
                    {
                        return line.Substring(prefix.Length);
                    }
                }
            }
            // A missing file and a missing key both give an empty string.
            return "";
        }

        public static void setString(string section, string key, string value)
        {
            string prefix = section + "." + key + "=";
            List<string> lines = new List<string>();
            if (File.Exists(FileName))
            {
                lines.AddRange(File.ReadAllLines(FileName));
            }
            // Removing every earlier copy before adding leaves exactly one line for the key, at
            // the end of the file.
            lines.RemoveAll(line => line.StartsWith(prefix));
            lines.Add(prefix + value);
            File.WriteAllLines(FileName, lines);
        }
    }
}
