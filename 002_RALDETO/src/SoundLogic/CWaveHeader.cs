namespace RALDETO.SoundLogic
{
    /// <summary>
    /// 音声ファイルのヘッダー情報
    /// </summary>
    public class CWaveHeader
    {
        /// <summary>
        /// 音声形式
        /// </summary>
        public enum FormatFlag
        {
            /// <summary>
            /// 8bit μ-law
            /// </summary>
            MU_LAW8,
            /// <summary>
            /// 16bit リニア PCM
            /// </summary>
            PCM16
        }
    }
}
