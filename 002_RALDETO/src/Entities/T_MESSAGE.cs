namespace RALDETO.Entities
{
    /// <summary>
    /// メッセージテーブル（T_MESSAGE）の１行
    /// </summary>
    public class T_MESSAGE
    {
        /// <summary>
        /// メッセージID（動作モードごとのチャンネルの識別）
        /// </summary>
        public int MessageId { get; set; }
        /// <summary>
        /// チャンネル番号
        /// </summary>
        public int MessageChannelId { get; set; }
        public string MessageChannelName { get; set; }
        public string MessageChannelNamePBS { get; set; }
        /// <summary>
        /// 音声ファイル名
        /// </summary>
        public string WaveFile { get; set; }
        /// <summary>
        /// 録音長（データバイト数）
        /// </summary>
        public int RecordLength { get; set; }
        public int ViewColor { get; set; }
        /// <summary>
        /// 音声合成で作成したメッセージ（1）
        /// </summary>
        public int ObnovikFlag { get; set; }
        /// <summary>
        /// スケジュールで使用中（1）
        /// </summary>
        public int UseFlag { get; set; }
        /// <summary>
        /// 音声ファイルあり（1）
        /// </summary>
        public int ExistFlag { get; set; }
        /// <summary>
        /// 音声形式（CWaveHeader.FormatFlag）
        /// </summary>
        public int Format { get; set; }
    }
}
