/*
 * Holds test settings for one mobile server: display and log flags, server name, credentials, and
 * a list of sites, each listing cameras with a URI, name and instance count. The static Serialize
 * and Deserialize methods save and load this whole tree as XML through XmlSerializer. When
 * serialization fails, they report it both to TestConsole and in a warning message box. Serialize
 * then returns false and Deserialize returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButton = System.Windows.Forms.MessageBoxButtons;
using MessageBoxImage = System.Windows.Forms.MessageBoxIcon;

namespace QuataTec
{
    [Serializable]
    public class MobileServerTestInfo
    {
        [Serializable]
        public class MobileCameraTestInfo
        {

            public string CameraUri = "";
            public string CameraName = "";
            public uint CameraInstances = 0;

            /// <summary>
            /// XmlSerializer needs a public parameterless constructor on each serialized class,
            /// including the nested ones.
            /// </summary>
            public MobileCameraTestInfo()
            {
            }

        }

        [Serializable]
        public class MobileSiteTestInfo
        {

            public string SiteUri = "";
            public string SiteName = "";
            /// <summary>
            /// Starts as an empty list, so a site built in code serializes with an empty Cameras
            /// element rather than failing on null.
            /// </summary>
            public List<MobileCameraTestInfo> Cameras = new List<MobileCameraTestInfo>();

            public MobileSiteTestInfo()
            {
            }
        }

        public bool ShouldDisplay = false;
        public bool ShouldLog = false;
        public string ServerName = "";
        public string UserName = "";
        public string UserPassword = "";
        /// <summary>
        /// Like Cameras, this list starts empty so a new server object can be filled by adding
        /// sites directly.
        /// </summary>
        public List<MobileSiteTestInfo> Sites = new List<MobileSiteTestInfo>();

        public MobileServerTestInfo()
        {
        }

        public static bool Serialize(MobileServerTestInfo serverInfo, string strFile)
        {
            // FileMode.Create replaces any existing file's contents. Exceptions from File.Open
            // occur outside the try block, so they reach the caller instead of producing the
            // message.
            using (Stream stream = File.Open(strFile, FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                XmlSerializer formatter = new XmlSerializer(typeof(MobileServerTestInfo));

                try
                {
                    formatter.Serialize(stream, serverInfo);
                }
                catch
                {
                    string strMessage = String.Format("Could not serialize test info to <{0}>!", strFile);
                    TestConsole.Write(strMessage, TestConsole.StringType.eError);
                    MessageBox.Show(strMessage, "WebServer Test application", MessageBoxButton.OK, MessageBoxImage.Warning);
                    // Returning inside the using block still disposes the stream.
                    return false;
                }
            }

            return true;
        }

        public static MobileServerTestInfo Deserialize(string strFile)
        {
            // This stays null when deserialization throws, which is how callers detect the
            // failure.
            MobileServerTestInfo serverInfo = null;

            using (Stream stream = File.Open(strFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                XmlSerializer formatter = new XmlSerializer(typeof(MobileServerTestInfo));

                try
                {
                    serverInfo = (MobileServerTestInfo)formatter.Deserialize(stream);
                }
                catch
                {
                    string strMessage = String.Format("Could not deserialize test info from <{0}>!", strFile);
                    TestConsole.Write(strMessage, TestConsole.StringType.eError);
                    MessageBox.Show(strMessage, "WebServer Test application", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }

            return serverInfo;
        }
    }
}
