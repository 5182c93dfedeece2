/*
 * Holds the shared base address that request URLs are formatted onto, keeping any non-empty value
 * ending in a slash.
 */
namespace Valnebex.Web.Silverlight.Core.Services
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using Valnebex.Web.Silverlight.Core.Utilities.Codecs;
    
    /// <summary>
    /// The SourceHost class to manage web service
    /// </summary>
    public class SourceHost
    {
        #region General Module

        private static string m_BasicUrl = @"http://localhost";

        /// <summary>
        /// Base Url, always with the "/"
        /// </summary>
        public static string BasicUrl
        {
            get
            {
                return m_BasicUrl;
            }
            set
            {
                m_BasicUrl = value;
                // Null or empty is stored as given and returns early, since reading the last
                // character would fail.
                if (string.IsNullOrEmpty(m_BasicUrl))
                    return;
                if (m_BasicUrl[m_BasicUrl.Length - 1] != '/')
                    m_BasicUrl += "/";
            }
        }

        #endregion
    }
}
