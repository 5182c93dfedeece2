using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace AutoArchiver
{
    /// <summary>
    /// An INI file of key=value lines under [section] headers, read and written in managed code.
    /// Keys go to the section named after the executable. Values are kept whole, whatever their
    /// length.
    /// </summary>
    class IniFile
    {
        string _path;
        string _exe = Assembly.GetExecutingAssembly().GetName().Name;

        /// <summary>
        /// A null path means the executable's name plus ".ini" in the current folder.
        /// </summary>
        public IniFile(string iniPath = null)
        {
            _path = new FileInfo(iniPath ?? _exe + ".ini").FullName;
        }

        /// <summary>
        /// The value of the key, or "" when the file, the section or the key is missing.
        /// </summary>
        public string Read(string key)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, key, out sectionEnd);
            return i == -1 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        /// <summary>
        /// Sets the key in its section, adding the key, the section, the file and its folder
        /// when missing.
        /// </summary>
        public void Write(string key, string value)
        {
            List<string> lines = ReadLines();
            int sectionEnd;
            int i = Find(lines, key, out sectionEnd);
            if (i != -1)
            {
                lines[i] = key + "=" + value;
            }
            else
            {
                if (sectionEnd == -1)
                {
                    lines.Add("[" + _exe + "]");
                    sectionEnd = lines.Count;
                }
                lines.Insert(sectionEnd, key + "=" + value);
            }
            Save(lines);
        }

        /// <summary>
        /// True when the key holds a non-empty value.
        /// </summary>
        public bool KeyExists(string key)
        {
            return Read(key).Length > 0;
        }

        /// <summary>
        /// The line of the key in the section, or -1. sectionEnd is the line after the section's
        /// last non-empty line (-1 without the section), where a new key goes.
        /// </summary>
        int Find(List<string> lines, string key, out int sectionEnd)
        {
            string current = null;
            sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string s = lines[i].Trim();
                if (s.StartsWith("[") && s.EndsWith("]"))
                {
                    current = s.Substring(1, s.Length - 2).Trim();
                    if (String.Equals(current, _exe, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionEnd = i + 1;
                    }
                }
                else if (String.Equals(current, _exe, StringComparison.OrdinalIgnoreCase))
                {
                    int eq = s.IndexOf('=');
                    if (eq > 0 && String.Equals(s.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return i;
                    }
                    if (s.Length > 0)
                    {
                        sectionEnd = i + 1;
                    }
                }
            }
            return -1;
        }

        List<string> ReadLines()
        {
            if (!File.Exists(_path))
            {
                return new List<string>();
            }
            return new List<string>(File.ReadAllLines(_path, Encoding.UTF8));
        }

        void Save(List<string> lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllLines(_path, lines, new UTF8Encoding(false));
        }
    }
}
