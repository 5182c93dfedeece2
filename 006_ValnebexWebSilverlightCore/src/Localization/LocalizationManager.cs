using System.Globalization;
using System.Resources;

namespace Valnebex.Web.Silverlight.Core.Localization
{
    /// <summary>
    /// The user-visible strings of the client (Strings.resx); error strings are keyed by the
    /// server's Result code.
    /// </summary>
    public sealed class LocalizationManager
    {
        private static readonly LocalizationManager _instance = new LocalizationManager();
        private readonly ResourceManager _resources =
            new ResourceManager("Valnebex.Web.Silverlight.Core.Localization.Strings", typeof(LocalizationManager).Assembly);

        public static LocalizationManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The string of the key, formatted with the arguments; null for an unknown key.
        /// </summary>
        public string LoadString(string key, params object[] args)
        {
            string text = _resources.GetString(key, CultureInfo.CurrentUICulture);
            if (text == null || args == null || args.Length == 0)
                return text;
            return string.Format(text, args);
        }

        /// <summary>
        /// The text of an error code.
        /// </summary>
        public string LoadErrorString(int errorCode)
        {
            return LoadString(errorCode.ToString(CultureInfo.InvariantCulture)) ?? LoadString("ErrorUnknown", errorCode);
        }
    }
}
