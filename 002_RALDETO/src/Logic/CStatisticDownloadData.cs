/*
 * Defines the call records and count replies used for statistics, and decodes the replies from
 * big-endian bytes. The reply classes take the group or channel count in their constructors
 * because those array lengths decide how many bytes SetData reads. SetData then overwrites the
 * existing objects in place from a buffer and a start offset. The static readers decode 2-byte and
 * 4-byte unsigned integers and 8-byte timestamps for both reply classes.
 */
using System;

namespace RALDETO.Logic
{
    /// <summary>
    /// 集計データ
    /// </summary>
    public class CStatisticDownloadData
    {
        /// <summary>
        /// 集計の単位
        /// </summary>
        public enum RECORD_TYPE
        {
            RECORD_TYPE_HOURLY,
            RECORD_TYPE_DAILY,
            RECORD_TYPE_WEEKLY,
            RECORD_TYPE_MONTHLY
        }

        /// <summary>
        /// 着信記録１件（集計ファイル ts500syu.bin の１レコード）
        /// </summary>
        public class CALL_HIS_RECORD_INFO
        {
            /// <summary>
            /// 着信時刻
            /// </summary>
            public DateTime CallTime;
            public int LineNo;
            public int GroupId;
            /// <summary>
            /// 通話時間（全回線話中の記録は話中時間）、秒
            /// </summary>
            public long Seconds;
            /// <summary>
            /// 聞いたメッセージのチャンネル（選択モード：1～30 情報、80 案内、90 終了案内、0 なし）
            /// </summary>
            public int Channel;
            /// <summary>
            /// 全回線話中の記録
            /// </summary>
            public bool Busy;
        }

        /// <summary>
        /// グループごとの件数
        /// </summary>
        public class GROUP_INFO
        {
            /// <summary>
            /// 着信件数
            /// </summary>
            public long LineCallCount;
            /// <summary>
            /// 全回線話中回数
            /// </summary>
            public long AllCallCount;
            /// <summary>
            /// 全回線話中時間（秒）
            /// </summary>
            public long AllCallTime;
        }

        /// <summary>
        /// 件数モニタの件数（コマンド 30103 の応答データ）
        /// 開始時刻(8) 終了時刻(8) 全回線話中回数(4) 全回線話中時間(4)、グループごとに 着信件数(4) 話中回数(4) 話中時間(4) 予備(4)
        /// </summary>
        public class CALL_HIS_MONITOR_INFO
        {
            /// <summary>
            /// Two 8-byte times plus two 4-byte counts: 8 + 8 + 4 + 4 = 24.
            /// </summary>
            private const int HEADER_SIZE = 24;
            /// <summary>
            /// Four 4-byte fields per group; SetData skips the fourth, reserved, field.
            /// </summary>
            private const int GROUP_SIZE = 16;

            /// <param name="groups">グループ数</param>
            public CALL_HIS_MONITOR_INFO(int groups)
            {
                // Each entry is created up front so SetData can assign fields without null checks;
                // 0 groups gives an empty array and a 24-byte size.
                GroupInfo = new GROUP_INFO[groups];
                for (int i = 0; i < groups; i++)
                {
                    GroupInfo[i] = new GROUP_INFO();
                }
            }

            public DateTime StartTime;
            public DateTime EndTime;
            public long AllCallCount;
            public long AllCallTime;
            public GROUP_INFO[] GroupInfo;

            /// <summary>
            /// 応答データの長さ
            /// </summary>
            public int GetSize()
            {
                // Example: with 10 groups the reply data is 24 + 16 × 10 = 184 bytes.
                return HEADER_SIZE + GROUP_SIZE * GroupInfo.Length;
            }

            /// <summary>
            /// 応答の offset からのデータを読み込む
            /// </summary>
            public void SetData(byte[] buffer, int offset)
            {
                // The buffer must hold GetSize() bytes from offset, otherwise indexing throws
                // IndexOutOfRangeException.
                StartTime = ReadTime(buffer, offset);
                EndTime = ReadTime(buffer, offset + 8);
                AllCallCount = ReadUInt(buffer, offset + 16);
                AllCallTime = ReadUInt(buffer, offset + 20);
                for (int i = 0; i < GroupInfo.Length; i++)
                {
                    int pos = offset + HEADER_SIZE + GROUP_SIZE * i;
                    GroupInfo[i].LineCallCount = ReadUInt(buffer, pos);
                    GroupInfo[i].AllCallCount = ReadUInt(buffer, pos + 4);
                    GroupInfo[i].AllCallTime = ReadUInt(buffer, pos + 8);
                }
            }
        }

        /// <summary>
        /// 選択モードのメッセージごとの件数（コマンド 30104 の応答、期間の後のデータ）
        /// 案内メッセージ(4)、情報メッセージ 1～n（各4）、終了案内(4)
        /// </summary>
        public class CALL_HIS_RECORD_SELECT_INFO
        {
            /// <param name="channels">情報メッセージのチャンネル数</param>
            public CALL_HIS_RECORD_SELECT_INFO(int channels)
            {
                // Elements stay 0 until SetData fills them.
                InfoMessageCount = new long[channels];
            }

            public long MessageCount;
            public long FinMessageCount;
            public long[] InfoMessageCount;

            /// <summary>
            /// 応答の offset からのデータを読み込む
            /// </summary>
            public void SetData(byte[] buffer, int offset)
            {
                MessageCount = ReadUInt(buffer, offset);
                for (int i = 0; i < InfoMessageCount.Length; i++)
                {
                    // Info channel n sits at offset + 4n, right after the 4-byte guide count.
                    InfoMessageCount[i] = ReadUInt(buffer, offset + 4 + 4 * i);
                }
                // The end-guide count follows the last info count; with 30 channels it is read at
                // offset + 4 + 120 = offset + 124, so the block is 4 × (channels + 2) bytes long.
                FinMessageCount = ReadUInt(buffer, offset + 4 + 4 * InfoMessageCount.Length);
            }
        }

        /// <summary>
        /// 4バイト（ビッグエンディアン）の符号なし整数
        /// </summary>
        internal static long ReadUInt(byte[] buffer, int pos)
        {
            // Returned as long so values from 2^31 up stay positive; bytes 00 00 01 02 give 258.
            return ((long)buffer[pos] << 24) | ((long)buffer[pos + 1] << 16) | ((long)buffer[pos + 2] << 8) | buffer[pos + 3];
        }

        /// <summary>
        /// 2バイト（ビッグエンディアン）の符号なし整数
        /// </summary>
        internal static int ReadUShort(byte[] buffer, int pos)
        {
            // Bytes 01 02 give 258.
            return (buffer[pos] << 8) | buffer[pos + 1];
        }

        /// <summary>
        /// 時刻（年(2) 月 日 時 分 秒 予備）
        /// </summary>
        internal static DateTime ReadTime(byte[] buffer, int pos)
        {
            // Reads bytes pos to pos+6 and ignores the reserved eighth byte; a field out of range,
            // such as month 0, makes the DateTime constructor throw ArgumentOutOfRangeException.
            return new DateTime(ReadUShort(buffer, pos), buffer[pos + 2], buffer[pos + 3], buffer[pos + 4], buffer[pos + 5], buffer[pos + 6]);
        }
    }
}
