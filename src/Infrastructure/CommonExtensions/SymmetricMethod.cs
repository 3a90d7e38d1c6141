/*
 * Turns text into Base64 AES ciphertext and back with one static key and IV for every call, so any
 * instance can decrypt what another produced.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Valravia.PELNELIX.CommonExtensions
{
    /// <summary>
    /// 对称加密：每台Web服务器使用同一密钥，结果为Base64文本
    /// </summary>
    public class SymmetricMethod
    {
        /// <summary>
        /// The 32 UTF-8 bytes give a 256-bit AES key and the IV's 16 bytes match the AES block
        /// size; other lengths make CreateEncryptor or CreateDecryptor throw.
        /// </summary>
        private static readonly byte[] Key = Encoding.UTF8.GetBytes("Valravia.PELNELIX.NRemedy.Web.Ky");
        private static readonly byte[] IV = Encoding.UTF8.GetBytes("PELNELIX.IIS.IV.");

        public string Encrypto(string source)
        {
            using (var aes = Aes.Create())
            using (var encryptor = aes.CreateEncryptor(Key, IV))
            {
                var bytes = Encoding.UTF8.GetBytes(source);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }

        public string Decrypto(string source)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(Key, IV))
            {
                // Input that is not Base64 throws FormatException here.
                var bytes = Convert.FromBase64String(source);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(bytes, 0, bytes.Length));
            }
        }
    }
}
