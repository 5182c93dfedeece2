/*
 * Holds one base URL for the whole process. The setter adds a trailing slash: "abc" becomes
 * "abc/", while "abc/" stays the same.
 */
using System;

namespace QuataTec.Services
{
    public class SourceHost
    {
        private static string m_BasicUrl = @"http://localhost";

        public static string BasicUrl
        {
            set
            {
                m_BasicUrl = value;

                // Null and empty values are stored unchanged; the length check comes after them,
                // since indexing an empty string would throw.
                if (!String.IsNullOrEmpty(m_BasicUrl))
                    if (m_BasicUrl[m_BasicUrl.Length-1] != '/')
                        m_BasicUrl += '/';
            }
            get
            {
                return m_BasicUrl;
            }
        }

    }


}
