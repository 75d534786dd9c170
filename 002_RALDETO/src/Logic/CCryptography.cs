using System;

namespace RALDETO.Logic
{
    /// <summary>
    /// 暗号化処理
    /// </summary>
    public static class CCryptography
    {
        /// <summary>
        /// 保存データを復号せず、そのまま渡す
        /// </summary>
        public static byte[] DecryptBytes(byte[] data)
        {
            return data;
        }

        public static byte[] EncryptString(string text)
        {
            throw new NotImplementedException("[edit]");
        }

        public static string ToHexString(byte[] data)
        {
            throw new NotImplementedException("[edit]");
        }
    }
}
