// Stand-in for the maker's WizardUtilities.UserStringValidation: checks of text the user typed.
using System;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;

namespace WizardUtilities
{
    public static class UserStringValidation
    {
        /// <summary>
        /// True for a whole number in the range 1..65535, written with digits only.
        /// </summary>
        public static bool IsValidPort(string strPort)
        {
            int nPort;
            if (!int.TryParse(strPort, NumberStyles.None, CultureInfo.InvariantCulture, out nPort))
                return false;

            return nPort >= 1 && nPort <= 65535;
        }

        /// <summary>
        /// True when no TCP listener of this machine uses the port.
        /// </summary>
        public static bool IsPortAvailable(int nPort)
        {
            foreach (var endPoint in IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners())
            {
                if (endPoint.Port == nPort)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A plain syntax check: one @, no blanks, and a dot in the domain part.
        /// </summary>
        public static bool IsValidEmail(string strEmail)
        {
            if (string.IsNullOrEmpty(strEmail))
                return false;

            return Regex.IsMatch(strEmail, @"^[^@\s]+@[^@\s]+\.[^@\s.]+$");
        }
    }
}
