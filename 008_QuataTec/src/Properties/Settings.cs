namespace QuataTec.Properties
{
    /// <summary>
    /// The application settings, read from the &lt;applicationSettings&gt; section of
    /// QuataTec.exe.config (app.config); the defaults below apply where the file leaves one out.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// A <see cref="QuataTec.TestType"/> value: which form Program.Main runs.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TestType
        {
            get { return ((int)(this["TestType"])); }
        }

        /// <summary>
        /// Connections allowed to the server after login: every stream row, both polls and one
        /// more for the single requests.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("24")]
        public uint ServicePointConnectionLimit
        {
            get { return ((uint)(this["ServicePointConnectionLimit"])); }
        }

        /// <summary>
        /// The MobileServerTestInfo file the QuickMobile test runs, relative to the program's folder.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MobileServerTestInfo.xml")]
        public string MobileTestFile
        {
            get { return ((string)(this["MobileTestFile"])); }
        }

        /// <summary>
        /// The host the panel starts with.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string NucleusIP
        {
            get { return ((string)(this["NucleusIP"])); }
        }

        /// <summary>
        /// The server's port; the host box takes a host name only.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8087")]
        public int ServerPort
        {
            get { return ((int)(this["ServerPort"])); }
        }
    }
}
