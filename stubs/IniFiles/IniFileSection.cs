// Stand-in for Gajatko.IniFiles.IniFileSection: one [section] of an IniFile, keyed by name.
using IniParser.Model;

namespace Gajatko.IniFiles
{
    public class IniFileSection
    {
        private readonly KeyDataCollection m_keys;

        internal IniFileSection(KeyDataCollection keys)
        {
            m_keys = keys;
        }

        /// <summary>
        /// Adds the key with this value, or replaces its value.
        /// </summary>
        public string this[string key]
        {
            set { m_keys[key] = value; }
        }

        /// <summary>
        /// The value of the key, or defaultValue when the key is missing or its value is empty.
        /// </summary>
        public string this[string key, string defaultValue]
        {
            get
            {
                string value = m_keys[key];
                return string.IsNullOrEmpty(value) ? defaultValue : value;
            }
        }
    }
}
