using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace AutoArchiver
{
    /// <summary>
    /// An INI file of key=value lines under [section] headers, read and written in managed code.
    /// Keys go to the section named after the executable unless a section is given. Values are
    /// kept whole, whatever their length.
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
        public string Read(string key, string section = null)
        {
            section = section ?? _exe;
            string current = null;
            foreach (string line in ReadLines())
            {
                string s = line.Trim();
                if (s.StartsWith("[") && s.EndsWith("]"))
                {
                    current = s.Substring(1, s.Length - 2).Trim();
                }
                else if (String.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int eq = s.IndexOf('=');
                    if (eq > 0 && String.Equals(s.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return s.Substring(eq + 1).Trim();
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Sets the key in its section, adding the key, the section, the file and its folder
        /// when missing.
        /// </summary>
        public void Write(string key, string value, string section = null)
        {
            section = section ?? _exe;
            List<string> lines = ReadLines();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string s = lines[i].Trim();
                if (s.StartsWith("[") && s.EndsWith("]"))
                {
                    current = s.Substring(1, s.Length - 2).Trim();
                    if (String.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionEnd = i + 1;
                    }
                }
                else if (String.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    int eq = s.IndexOf('=');
                    if (eq > 0 && String.Equals(s.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        lines[i] = key + "=" + value;
                        Save(lines);
                        return;
                    }
                    if (s.Length > 0)
                    {
                        sectionEnd = i + 1;
                    }
                }
            }
            if (sectionEnd == -1)
            {
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            lines.Insert(sectionEnd, key + "=" + value);
            Save(lines);
        }

        /// <summary>
        /// True when the key holds a non-empty value.
        /// </summary>
        public bool KeyExists(string key, string section = null)
        {
            return Read(key, section).Length > 0;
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
