using System;
using System.Security.Cryptography;
using System.Text;

namespace QwikTouchProControls
{
    /// <summary>
    /// The file format of every .qtt, .qtc, .qtp, .qtpds, .qme, .qma and .qmc file: the XML text
    /// as UTF-8, encrypted with AES under the fixed key and IV below, written as Base64 on one
    /// line. The text is kept exactly, a leading U+FEFF included; Decrypt accepts the trailing
    /// line break that ReadToEnd returns with the file.
    /// </summary>
    public static class QTPFileOps
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("QTP-Template-File-Format-Key-256");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("QTP-Template-IV!");

        public static string Encrypt(string PlainText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(Key, IV))
            {
                byte[] plainBytes = Encoding.UTF8.GetBytes(PlainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length));
            }
        }

        public static string Decrypt(string CipherText)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                // FromBase64String skips white space, so the line break after the text is ignored.
                byte[] cipherBytes = Convert.FromBase64String(CipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
            }
        }
    }
}
