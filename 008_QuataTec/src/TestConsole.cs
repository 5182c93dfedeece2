using System;
using System.IO;

namespace QuataTec
{
    /// <summary>
    /// Defines a class used to print content on the
    /// console window.
    /// </summary>
    public class TestConsole
    {
        /// <summary>
        /// Controls console output only; the log file is written regardless.
        /// </summary>
        static bool m_bWriteToConsole = true;

        static StreamWriter m_writerLog = null;

        /// <summary>
        /// Defines the diferent types of string that can be
        /// output to the console screen.
        /// </summary>
        public enum StringType
        {
            eDefault,
            eRequest,
            eResponse,
            eError,
        };

        /// <summary>
        /// Turn on console output.
        /// </summary>
        static public void TurnOn()
        {
            m_bWriteToConsole = true;
        }

        /// <summary>
        /// Turn off console output.
        /// </summary>
        static public void TurnOff()
        {
            m_bWriteToConsole = false;
        }

        /// <summary>
        /// Write-only; null turns file logging off. The writer is neither flushed nor closed here.
        /// </summary>
        static public StreamWriter ExternalLog
        {
            set { m_writerLog = value; }
        }

        /// <summary>
        /// Writes a string in the console window.
        /// </summary>
        /// <param name="str">The string to write.</param>
        /// <param name="type">The type of string to write.</param>
        static public void Write(string str, StringType type)
        {
            // Let it always go to the log file...
            if (m_writerLog != null)
            {
                // Every message is logged whatever its type and the console switch, without the
                // XML line breaks added below.
                m_writerLog.WriteLine("{0}    \n{1}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"), str);
            }

            if (!m_bWriteToConsole)
                return;

            ConsoleColor color;
            switch (type)
            {
                case StringType.eDefault:
                    color = ConsoleColor.White;
                    break;
                case StringType.eRequest:
                    color = ConsoleColor.Cyan;
                    break;
                case StringType.eResponse:
                    color = ConsoleColor.Green;
                    // Puts each XML tag on its own line: "<a><b/>" becomes "<a>" and "<b/>" on
                    // separate lines.
                    str = str.Replace("><", ">\r\n<");
                    break;
                case StringType.eError:
                    color = ConsoleColor.Red;
                    break;
                default:
                    color = ConsoleColor.White;
                    break;
            }

            // Colour is reset after every message so later console output is unaffected.
            Console.ForegroundColor = color;
            Console.WriteLine("\n\n");
            Console.WriteLine("{0}\n{1}", DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss.fff"), str);
            Console.ResetColor();
        }
    }
}
