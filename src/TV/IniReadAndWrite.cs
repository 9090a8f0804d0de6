/*
 * Reads and writes string values by section and key in one INI file, fixed at construction,
 * through the Windows private-profile functions.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace TV
{
    public class IniTV
    {
        public string path;

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniTV(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // If the key or file is missing, this returns an empty string because the default
            // passed is empty. Longer values are cut to fit the 255-character buffer, including
            // its terminator.
            GetPrivateProfileString(Section, Key, "", temp, 255, path);
            return temp.ToString();
        }
    }
}
