/*
 * Converts message data between stored values and what the screens show. Byte lengths become an
 * m:ss label or a millisecond duration, using a fixed byte rate for each audio format; 24-bit RGB
 * integers convert to and from opaque colours; and a flag becomes a mark. GetMessageId maps a
 * channel number to the unit's message ID for the selected action mode. The greeting channel gives
 * the same ID in every mode, and -1 marks a channel that the mode lacks. Every member is static
 * and keeps no state.
 */
using System.Drawing;

using RALDETO.Base;

namespace RALDETO.SoundLogic
{
    /// <summary>
    /// メッセージの共通処理
    /// </summary>
    public static class CCommonLogic
    {
        /// <summary>
        /// 挨拶メッセージのチャンネル（全モード共通）
        /// </summary>
        private const int GREETING_CHANNEL = 300;

        /// <summary>
        /// 音声形式ごとの１秒あたりのバイト数（8kHz）
        /// </summary>
        private static int BytesPerSecond(CWaveHeader.FormatFlag format)
        {
            // PCM16 takes two bytes per sample at 8 kHz, giving 16000 bytes per second; every
            // other format, μ-law included, takes one byte, giving 8000.
            return format == CWaveHeader.FormatFlag.PCM16 ? 16000 : 8000;
        }

        /// <summary>
        /// 録音長の表示文字列（分:秒）
        /// </summary>
        public static string GetSoundTimeStamp(int recordLength, CWaveHeader.FormatFlag format)
        {
            // Integer division drops partial seconds: 520000 μ-law bytes give 65 s, shown as
            // "1:05".
            int seconds = recordLength / BytesPerSecond(format);
            return string.Format("{0}:{1:D2}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// 本体装置での再生時間（ミリ秒）
        /// </summary>
        public static int GetSoundTimeInMchine(int recordLength, CWaveHeader.FormatFlag format, ActionMode mode)
        {
            // Widening to long before multiplying by 1000 stops overflow past about 2.1 MB; 40000
            // PCM16 bytes give 40,000,000 / 16000 = 2500 ms.
            return (int)((long)recordLength * 1000 / BytesPerSecond(format));
        }

        /// <summary>
        /// 保存値（RGB）を色にする
        /// </summary>
        public static Color IntToColor(int color)
        {
            // Only the low 24 bits are kept, and alpha is forced to 255, so any high byte in the
            // stored value is ignored.
            return Color.FromArgb(unchecked((int)0xFF000000) | (color & 0xFFFFFF));
        }

        /// <summary>
        /// 色を保存値（RGB）にする
        /// </summary>
        public static int ColorToInt(Color color)
        {
            // Dropping alpha means a semi-transparent colour comes back opaque after a round trip.
            return color.ToArgb() & 0xFFFFFF;
        }

        /// <summary>
        /// 音声合成欄の表示（1:○　それ以外:空白）
        /// </summary>
        public static string GetHoyaFlagImage(int flag)
        {
            return flag == 1 ? "○" : string.Empty;
        }

        /// <summary>
        /// 動作モードのチャンネルのメッセージID（そのモードに無いチャンネルは -1）
        /// 基本モード 1～99 = 1～99、B モード 1～10 = 101～110、選択モード 1～30 = 151～180・案内(80) = 310・終了案内(90) = 320、挨拶(300) = 300
        /// </summary>
        public static int GetMessageId(int channel, ActionMode mode)
        {
            // The greeting is checked before the mode, so 300 maps to 300 even for modes that hit
            // the default branch.
            if (channel == GREETING_CHANNEL)
            {
                return GREETING_CHANNEL;
            }
            switch (mode)
            {
                case ActionMode.TS500_Basic:
                case ActionMode.TS500F_Basic:
                    return (channel >= 1 && channel <= 99) ? channel : -1;
                case ActionMode.TS500B_Basic:
                case ActionMode.TS500B_Select:
                    // Both B modes share the 101–110 range; channel 11 gives -1.
                    return (channel >= 1 && channel <= 10) ? 100 + channel : -1;
                case ActionMode.TS500F_Select:
                    if (channel >= 1 && channel <= 30)
                    {
                        return 150 + channel;
                    }
                    // Only 80 and 90 are accepted outside 1–30 here; channel 5 gives 155 and
                    // channel 80 gives 310.
                    return channel == 80 ? 310 : (channel == 90 ? 320 : -1);
                default:
                    return -1;
            }
        }
    }
}
