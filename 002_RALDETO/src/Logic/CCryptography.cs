/*
 * Static helpers that encrypt UTF-8 text with AES under a fixed key and IV, pass stored bytes
 * through unchanged, and format bytes as hexadecimal. Because the key and IV never change, equal
 * input text always gives equal ciphertext, so results can be compared directly.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RALDETO.Logic
{
    /// <summary>
    /// 暗号化処理
    /// </summary>
    public static class CCryptography
    {
        /// <summary>
        /// パスワード保存用の鍵と初期化ベクトル（プログラム固有）
        /// </summary>
        private static readonly byte[] PASSWORD_KEY = Encoding.ASCII.GetBytes("TS-500F/PC-Soft/Password-Key/256");
        private static readonly byte[] PASSWORD_IV = Encoding.ASCII.GetBytes("TS-500F/PassIV16");

        /// <summary>
        /// 保存データを復号せず、そのまま渡す
        /// </summary>
        public static byte[] DecryptBytes(byte[] data)
        {
            return data;
        }

        /// <summary>
        /// 文字列を AES で暗号化する（同じ文字列は常に同じ結果になる）
        /// </summary>
        public static byte[] EncryptString(string text)
        {
            using (Aes aes = Aes.Create())
            using (ICryptoTransform enc = aes.CreateEncryptor(PASSWORD_KEY, PASSWORD_IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                // With the Aes defaults (CBC mode, PKCS7 padding), the output is padded to a
                // multiple of 16 bytes. For example, 5 bytes of text give 16 bytes, and exactly 16
                // bytes give 32.
                return enc.TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        /// <summary>
        /// バイト列を 16 進文字列（大文字）にする
        /// </summary>
        public static string ToHexString(byte[] data)
        {
            // BitConverter gives "0A-FF" for the bytes {0x0A, 0xFF}, and removing the dashes
            // leaves "0AFF".
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }
    }
}
