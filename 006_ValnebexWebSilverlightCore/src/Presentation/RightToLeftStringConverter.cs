using System;
using System.Windows.Data;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    /// <summary>
    /// Reverses RTL text per token between the delimiters below, so it is one-way only; ConvertBack
    /// throws. The value must be a non-null string, or the cast or IndexOf throws.
    /// </summary>
    public class RightToLeftStringConverter : IValueConverter
    {
        private static string[] _aDelimiters = new[] { " ", ".", ",", "-", "_" };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string[] aStrings;
            string sString;
            string sOriginalValue = (string)value;

            bool foundKeyword = false;
            bool foundDelimiter = false;
            bool bStartsInRtl = false;

            string sStringLine = string.Empty;
            string sNewString = string.Empty;

            // Only checks whether any delimiter is present. With none, the whole value is treated
            // as one token.
            foreach (string sDelimiter in _aDelimiters)
            {
                if (sOriginalValue.IndexOf(sDelimiter) != -1)
                {
                    foundDelimiter = true;
                    break;
                }
            }

            // no delimiters, no more work, so send back straight up
            if (!foundDelimiter)
                return ConvertToRtl(sOriginalValue);

            // if something went wrong, just send back what we got
            sNewString = sOriginalValue;

            // find out if the whole string should start with an rtl char
            if (sNewString.Length > 0)
                bStartsInRtl = IsRtl(sNewString[0]);

            // since we don't know the number of delimiters in advance, iterate through our list of delims and then do our thing
            // there are as many delimiters as there are elements in _aDelimiters
            foreach (string sDelimiter in _aDelimiters)
            {
                // find out if there are any delimiters on this string
                if (sNewString.IndexOf(sDelimiter) != -1)
                {
                    // process it
                    sStringLine = string.Empty;
                    // StringSplitOptions.None keeps empty pieces, and a delimiter goes between every
                    // two pieces, so "-5" and "a--b" keep all their delimiters.
                    aStrings = sNewString.Split(new string[] { sDelimiter }, StringSplitOptions.None);

                    // Set here to mean no piece has been written yet, so no delimiter goes before
                    // the first one.
                    foundKeyword = true;

                    // Decided from the first character of this value; each piece decides its own
                    // for the remaining delimiters. Pieces x, y, z are then written as z y x.
                    if (bStartsInRtl)
                    {
                        for (int iIndex = aStrings.Length - 1; iIndex >= 0; iIndex--)
                        {
                            sString = aStrings[iIndex];
                            if (!foundKeyword)
                                sStringLine += sDelimiter;
                            foundKeyword = false;
                            if (sString.Length > 0)
                            {
                                sStringLine += (string)Convert(sString, targetType, parameter, culture);
                            }
                            else
                            {
                                sStringLine += sString;
                            }
                        }
                    }
                    else //should just be any number of single lines, where some empty
                    {
                        for (int iIndex = 0; iIndex < aStrings.Length; iIndex++)
                        {
                            sString = aStrings[iIndex];
                            if (!foundKeyword)
                                sStringLine += sDelimiter;
                            foundKeyword = false;
                            if (sString.Length > 0)
                            {
                                sStringLine += (string)Convert(sString, targetType, parameter, culture);
                            }
                            else
                            {
                                sStringLine += sString;
                            }
                        }
                    }
                    // Each piece was already handled for the remaining delimiters, so no further pass.
                    sNewString = sStringLine;
                    break;
                }
            }
            return sNewString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only a token whose first character is RTL is reversed. One starting with a Latin letter
        /// or digit is returned unchanged, even if RTL characters follow.
        /// </summary>
        private string ConvertToRtl(string sOriginalString)
        {
            string sNewValue = string.Empty;

            if (sOriginalString.Length == 0) 
                return sOriginalString;

            //if the first char is >= 0590 && <= 077F: hebrew or arabic, we should flip so that the numbers are right, too
            if (IsRtl(sOriginalString[0]))
            {
                return FlipString(sOriginalString);
            }
            else
            {
                sNewValue = sOriginalString;
                return sNewValue;
            }
        }

        private bool IsRtl(char c)
        {
            // Both bounds are inclusive, and only this one UTF-16 character is tested.
            return c >= 0x0590 && c <= 0x77F;
        }

        private string FlipString(string sOriginalString)
        {
            string sNewValue = string.Empty;

            for (int iIndex = sOriginalString.Length - 1; iIndex >= 0; iIndex--)
                sNewValue += sOriginalString[iIndex];

            return sNewValue;
        }
    }
}
