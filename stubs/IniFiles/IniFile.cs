// Stand-in for Gajatko.IniFiles.IniFile (an INI library no registry serves): only the members that
// 003_RennoNo calls. Reading and writing are handed on to the served package ini-parser.
using System.IO;
using System.Text;
using IniParser;
using IniParser.Model;

namespace Gajatko.IniFiles
{
    public class IniFile
    {
        private readonly IniData m_data;

        public IniFile()
            : this(new IniData())
        {
        }

        private IniFile(IniData data)
        {
            m_data = data;
            // written as key=value, the way the file is read back
            m_data.Configuration.AssigmentSpacer = string.Empty;
        }

        /// <summary>
        /// Reads the file; a missing or unreadable file throws.
        /// </summary>
        public static IniFile FromFile(string path)
        {
            return new IniFile(new FileIniDataParser().ReadFile(path, Encoding.UTF8));
        }

        /// <summary>
        /// The named section; it is added when it isn't there yet.
        /// </summary>
        public IniFileSection this[string sectionName]
        {
            get
            {
                if (!m_data.Sections.ContainsSection(sectionName))
                    m_data.Sections.AddSection(sectionName);

                return new IniFileSection(m_data.Sections[sectionName]);
            }
        }

        public void Save(string path)
        {
            File.WriteAllText(path, m_data.ToString(), new UTF8Encoding(false));
        }
    }
}
