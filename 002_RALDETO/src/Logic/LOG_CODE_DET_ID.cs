namespace RALDETO.Logic
{
    /// <summary>
    /// 0 and 1 mark start and end. The values from 0xF0 upward are kept separate from the low
    /// range, and 0xFF is the highest value that fits in one byte.
    /// </summary>
    public enum LOG_CODE_DET_ID
    {
        /// <summary>
        /// 開始
        /// </summary>
        TS500_LOG_CODE_DET_ID_START = 0,
        /// <summary>
        /// 終了
        /// </summary>
        TS500_LOG_CODE_DET_ID_END = 1,

        /// <summary>
        /// 備考
        /// </summary>
        TS500_LOG_CODE_DET_ID_NOTE = 0xF0,
        /// <summary>
        /// 以後、無効なＩＤになります。
        /// </summary>
        TS500_LOG_CODE_DET_ID_INVALID = 0xF1,

        /// <summary>
        /// 署名ＩＤの値。
        /// </summary>
        TS500_LOG_CODE_DET_ID_SECRET = 0xFF,
    }


}
