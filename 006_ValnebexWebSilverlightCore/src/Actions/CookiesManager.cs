/*
 * GetCookie parses the document's single cookie string back into the escaped values that SetCookie
 * writes, and DeleteCookie overwrites a key with an empty value dated a day in the past.
 */
using System;
using System.Windows.Browser;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Reads and writes the hosting page's cookies; values are escaped, and a set cookie lasts a
    /// year.
    /// </summary>
    public static class CookiesManager
    {
        public static string GetCookie(string key)
        {
            string[] cookies = HtmlPage.Document.Cookies.Split(';');
            foreach (string cookie in cookies)
            {
                // Splitting at the first '=' only keeps values that contain '=' whole: "a=b=c"
                // gives key "a" and value "b=c".
                string[] keyValue = cookie.Split(new[] { '=' }, 2);
                // Trim drops the space the browser puts after each ';'.
                if (keyValue.Length == 2 && keyValue[0].Trim() == key)
                    return Uri.UnescapeDataString(keyValue[1]);
            }
            return null;
        }

        public static void SetCookie(string key, string value)
        {
            DateTime expires = DateTime.UtcNow.AddYears(1);
            HtmlPage.Document.Cookies = string.Format("{0}={1};expires={2}", key, Uri.EscapeDataString(value ?? string.Empty), expires.ToString("R"));
        }

        public static void DeleteCookie(string key)
        {
            DateTime expired = DateTime.UtcNow.AddDays(-1);
            HtmlPage.Document.Cookies = string.Format("{0}=;expires={1}", key, expired.ToString("R"));
        }
    }
}
