/*
 * String extensions that encrypt and decrypt text with the Windows Data Protection API. They
 * convert between UTF-8 text and Base64, so the ciphertext can be stored as an ordinary string.
 * Unprotect needs the same entropy and scope that Protect used.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace AutoArchiver
{
	static class DataProtectionExtensions
	{
		public static string Protect(this string clearText, string optionalEntropy = null,
			DataProtectionScope scope = DataProtectionScope.CurrentUser)
		{
			if (clearText == null)
			{
				throw new ArgumentNullException("clearText");
			}

			byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
			// Null and empty entropy both mean no entropy, so either can be given when decrypting
			// text protected with the other.
			byte[] entropyBytes = string.IsNullOrEmpty(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);
			byte[] encryptedBytes = ProtectedData.Protect(clearBytes, entropyBytes, scope);
			return Convert.ToBase64String(encryptedBytes);
		}

		public static string Unprotect(this string encryptedText, string optionalEntropy = null,
			DataProtectionScope scope = DataProtectionScope.CurrentUser)
		{
			if (encryptedText == null)
			{
				throw new ArgumentNullException("encryptedText");
			}

			// Invalid Base64 throws FormatException here. ProtectedData.Unprotect throws
			// CryptographicException when the data, entropy or scope does not match.
			byte[] encryptedBytes = Convert.FromBase64String(encryptedText);
			byte[] entropyBytes = string.IsNullOrEmpty(optionalEntropy) ? null : Encoding.UTF8.GetBytes(optionalEntropy);
			byte[] clearBytes = ProtectedData.Unprotect(encryptedBytes, entropyBytes, scope);
			return Encoding.UTF8.GetString(clearBytes);
		}
	}
}
