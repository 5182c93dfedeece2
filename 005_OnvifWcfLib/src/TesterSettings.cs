using System;
using System.Configuration;

namespace OnvifWcfLib
{
    /// <summary>
    /// Where OnvifWcfLibTester finds its cameras and on which local address its notification gate
    /// listens. Each value is read from the host program's appSettings (key "Onvif." + field
    /// name); a missing key keeps the default, the camera stand-in on this machine. A caller may
    /// also set the fields before a test runs.
    /// </summary>
    public static class TesterSettings
    {
        /// <summary>
        /// Cameras of the per-device tests: entries "uri,SecurityKind,user,password" separated by ';'.
        /// </summary>
        public static string Devices = Read("Devices", "http://127.0.0.1:8088/onvif/device_service,HttpBasic,admin,admin");

        /// <summary>
        /// Camera, user and password of TestTimeCheckingSecurity.
        /// </summary>
        public static string TimeCheckUri = Read("TimeCheckUri", "http://127.0.0.1:8088/onvif/device_service");
        public static string TimeCheckUser = Read("TimeCheckUser", "root");
        public static string TimeCheckPassword = Read("TimeCheckPassword", "root");

        /// <summary>
        /// Local address and port of the notification gate in CheckBaseNotificationService.
        /// </summary>
        public static string LocalAddress = Read("LocalAddress", "127.0.0.1");
        public static int NotificationPort = int.Parse(Read("NotificationPort", "8933"));

        static string Read(string name, string defaultValue)
        {
            return ConfigurationManager.AppSettings["Onvif." + name] ?? defaultValue;
        }
    }
}
