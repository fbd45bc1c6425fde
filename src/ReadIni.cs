/*
 * Reads and writes MemTest.cfg beside the executable through the Win32 profile-string functions.
 * Each read that finds no value writes the given default back, so the file fills itself with
 * defaults as settings are first used. ReadSection reads the file's text directly to list every
 * section name except Config.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RunMemtest
{
    public class ReadIni
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section,string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section,string key, string def, Byte[] retVal,int size, string filePath);

        /// <summary>
        /// Fixed per instance from the startup folder; there is no way to point it at another file.
        /// </summary>
        private string sIniPath = Application.StartupPath + "\\MemTest.cfg";

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this.sIniPath);
        }
        /// <summary>
        /// Written with the "D" format, so -5 is stored as "-5".
        /// </summary>
        public void IniWriteValue(string Section, string Key, int Value)
        {
            WritePrivateProfileString(Section, Key, System.String.Format("{0:D}", Value), this.sIniPath);
        }
        /// <summary>
        /// Stored as lowercase text, which is the only form the bool reader accepts as true.
        /// </summary>
        public void IniWriteValue(string Section, string Key, bool Value)
        {
            if (Value == true)
            {
                WritePrivateProfileString(Section, Key, "true", this.sIniPath);
            }
            else
            {
                WritePrivateProfileString(Section, Key, "false", this.sIniPath);
            }
        }


        /// <summary>
        /// The size passed is in characters, so 500 UTF-16 characters fill the 1000-byte buffer;
        /// longer values are cut. With a null default, an empty value also returns 0 and gets
        /// replaced by defStr. Trim('\0') removes the zero padding left after decoding the whole
        /// buffer.
        /// </summary>
        public string IniReadValue(string Section, string Key, string defStr)
        {
            Byte[] buffer = new Byte[1000];
            int bufLen = 500;
            string sResult;
            int count = GetPrivateProfileString(Section, Key, null, buffer, bufLen, this.sIniPath);
            if (count != 0)
                sResult = System.Text.Encoding.Unicode.GetString(buffer).Trim('\0');
            else
            {
                sResult = defStr;
                IniWriteValue(Section, Key, defStr);
            }

            return sResult;
        }
        /// <summary>
        /// Reads at most 16 characters. Int32.Parse throws on non-numeric or out-of-range text,
        /// while an empty or missing value takes defInt and writes it back.
        /// </summary>
        public int IniReadValue(string Section, string Key, int defInt)
        {
            Byte[] buffer = new Byte[32];
            int bufLen = 16;
            int IniValue;
            int count = GetPrivateProfileString(Section, Key, null, buffer, bufLen, this.sIniPath);
            string sResult = System.Text.Encoding.Unicode.GetString(buffer).Trim('\0');
            if (count != 0)
                IniValue = Int32.Parse(sResult);
            else
            {
                IniValue = defInt;
                IniWriteValue(Section, Key, defInt);
            }

            return IniValue;
        }
        /// <summary>
        /// Only the exact text "true" reads as true; "True" or "1" read as false.
        /// </summary>
        public bool IniReadValue(string Section, string Key, bool bStatus)
        {
            Byte[] buffer = new Byte[32];
            int bufLen = 16;
            bool bResult;
            int count = GetPrivateProfileString(Section, Key, null, buffer, bufLen, this.sIniPath);
            string sResult = System.Text.Encoding.Unicode.GetString(buffer).Trim('\0');
            if (count != 0)
            {
                if (sResult == "true")
                    bResult = true;
                else
                    bResult = false;
            }
            else
            {
                bResult = bStatus;
                IniWriteValue(Section, Key, bStatus);
            }
            return bResult;
        }

        /// <summary>
        /// Throws when the file does not exist. A line counts as a section only if its first
        /// character is '[' and its last is ']', so trailing spaces hide it, and a repeated section
        /// is listed each time it appears.
        /// </summary>
        public List<string> ReadSection()
        {
            string text;
            StreamReader sr = new StreamReader(sIniPath);
            List<string> lngList = new List<string>();
            // Blank lines are skipped, so sections after one are listed too. The empty-line
            // check also keeps Substring from failing on blank text.
            while ((text = sr.ReadLine()) != null)
            {
                if (text != "" && text.Substring(0, 1) == "[" && text.Substring(text.Length - 1, 1) == "]")
                {
                    string str = text.Substring(1, text.Length - 2);
                    if (str != "Config")
                    {
                        lngList.Add(str);
                    }
                }

            }
            sr.Close();
            return lngList;

        } 

    }

}
