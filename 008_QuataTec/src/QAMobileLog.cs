/*
 * Writes timestamped lines to a text log file named after a title and the time the file was
 * opened. Open must be called before Write, because Write does nothing while no file is open. Open
 * closes any file already open before creating a new one.
 */
using System;
using System.IO;

namespace QuataTec
{
    public class QAMobileLog
    {
        public void Open(string strTitle)
        {
            Close();

            // Set the log file path
            string strLogFile = AppDomain.CurrentDomain.BaseDirectory;
            // If a Logs folder exists in the parent of the base directory, the path is made
            // absolute by switching the current directory there and back. Otherwise the file goes
            // into the base directory itself.
            if (Directory.Exists(strLogFile + @"..\Logs"))
            {
                string strDirectory = Directory.GetCurrentDirectory();
                strLogFile += @"..\Logs";
                Directory.SetCurrentDirectory(strLogFile);
                strLogFile = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(strDirectory);
            }

            strLogFile += @"\";

            // A null title falls back to "MobileClient"; an empty string is kept as given.
            if (strTitle == null)
                strTitle = "MobileClient";

            strLogFile += strTitle + "_";
            strLogFile += DateTime.Now.ToString("dd-MM-yyyy_HH_mm_ss") + "_log.txt";

            m_swLogFile = new StreamWriter(strLogFile);

        }

        public void Close()
        {
            if (m_swLogFile != null)
            {
                m_swLogFile.Flush();
                m_swLogFile.Close();
                m_swLogFile = null;
            }
        }

        public void Write(string strLine)
        {
            if (m_swLogFile != null)
            {
                m_swLogFile.WriteLine("{0}\t{1}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"), strLine);
            }
        }

        protected StreamWriter m_swLogFile = null;
    }
}
