using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Gartetix.GartetixX.Crypto
{
    /// <summary>
    /// Encrypts strings with AES-256 (CBC, PKCS7). Key and IV are derived from the pass phrase
    /// with PBKDF2 (HMAC-SHA1, 10000 rounds, salt from the SHA-256 of the pass phrase), so the same
    /// text and pass phrase always give the same cipher text and a stored value can be compared
    /// with a new one to see whether it changed. The result is Base64.
    /// </summary>
    public static class StringCipher
    {
        private const int Iterations = 10000;

        public static string Encrypt(string aPlainText, string aPassPhrase)
        {
            using (Aes lAes = CreateAes(aPassPhrase))
            using (ICryptoTransform lEncryptor = lAes.CreateEncryptor())
            {
                byte[] lPlain = Encoding.UTF8.GetBytes(aPlainText ?? "");
                return Convert.ToBase64String(lEncryptor.TransformFinalBlock(lPlain, 0, lPlain.Length));
            }
        }

        private static Aes CreateAes(string aPassPhrase)
        {
            if (string.IsNullOrEmpty(aPassPhrase))
            {
                throw new ArgumentException("No pass phrase given.", nameof(aPassPhrase));
            }

            byte[] lSalt;
            using (SHA256 lSha = SHA256.Create())
            {
                lSalt = lSha.ComputeHash(Encoding.UTF8.GetBytes(aPassPhrase));
            }

            using (var lDerive = new Rfc2898DeriveBytes(aPassPhrase, lSalt, Iterations))
            {
                Aes lAes = Aes.Create();
                lAes.Mode = CipherMode.CBC;
                lAes.Padding = PaddingMode.PKCS7;
                lAes.Key = lDerive.GetBytes(32);
                lAes.IV = lDerive.GetBytes(16);
                return lAes;
            }
        }
    }

    public static class CryptoTools
    {
        /// <summary>
        /// The pass phrase the internal licence values are encrypted with. It is not part of the
        /// program: it comes from the application's configuration (appSetting
        /// "InternalLicencePassPhrase"), and is null or empty when none is configured.
        /// </summary>
        public static string GetInternalLicencePassPhrase()
        {
            return ConfigurationManager.AppSettings["InternalLicencePassPhrase"];
        }
    }
}
