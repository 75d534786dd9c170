/*
 * Reads and writes the message table through the base helpers, and recomputes each message's
 * in-use flag from the day steps.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

using RALDETO.Entities;

namespace RALDETO.Database
{
    /// <summary>
    /// メッセージテーブル（T_MESSAGE）
    /// </summary>
    public class CDbTable_Message : CDbTableBase
    {
        public CDbTable_Message()
        {
        }

        /// <summary>
        /// 開いている接続で操作する
        /// </summary>
        public CDbTable_Message(CSqLite db) : base(db.Conn)
        {
        }

        /// <summary>
        /// 全メッセージを MessageId 順に読み込む（失敗時は ErrorMessage を設定し、リストはそのまま）
        /// </summary>
        public bool ReadMessageTbl(ref List<T_MESSAGE> MesTbl)
        {
            // On success, the caller's variable points to a new list sorted by MessageId.
            return ReadTable("SELECT * FROM T_MESSAGE ORDER BY MessageId", ref MesTbl);
        }

        /// <summary>
        /// メッセージを MessageId ごとに更新する
        /// </summary>
        public bool WriteMessageTbl(List<T_MESSAGE> MesTbl)
        {
            // Updates only these columns, matching rows by MessageId. A message with no matching
            // row changes nothing and is not reported.
            const string sql = "UPDATE T_MESSAGE SET MessageChannelId = @MessageChannelId, MessageChannelName = @MessageChannelName, MessageChannelNamePBS = @MessageChannelNamePBS,"
                + " WaveFile = @WaveFile, RecordLength = @RecordLength, ViewColor = @ViewColor, ObnovikFlag = @ObnovikFlag, UseFlag = @UseFlag, ExistFlag = @ExistFlag, Format = @Format"
                + " WHERE MessageId = @MessageId";
            return Execute(conn =>
            {
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    foreach (T_MESSAGE m in MesTbl)
                    {
                        NonQuery(conn, tran, sql,
                            new SQLiteParameter("@MessageChannelId", m.MessageChannelId),
                            new SQLiteParameter("@MessageChannelName", m.MessageChannelName),
                            new SQLiteParameter("@MessageChannelNamePBS", m.MessageChannelNamePBS),
                            new SQLiteParameter("@WaveFile", m.WaveFile),
                            new SQLiteParameter("@RecordLength", m.RecordLength),
                            new SQLiteParameter("@ViewColor", m.ViewColor),
                            new SQLiteParameter("@ObnovikFlag", m.ObnovikFlag),
                            new SQLiteParameter("@UseFlag", m.UseFlag),
                            new SQLiteParameter("@ExistFlag", m.ExistFlag),
                            new SQLiteParameter("@Format", m.Format),
                            new SQLiteParameter("@MessageId", m.MessageId));
                    }
                    // All rows commit at once, so a failure part way leaves none of the updates
                    // applied.
                    tran.Commit();
                }
            });
        }

        /// <summary>
        /// 日ステップで使われているチャンネルのメッセージを使用中（1）、それ以外を未使用（0）にする
        /// </summary>
        public void UpdateUseFlag(List<T_DAYSTEP> DaySteps)
        {
            // Channels of 0 or less are ignored and duplicates collapse. Steps with channels 3, 3,
            // 0 and 5 give {3, 5}, so messages whose MessageChannelId is 3 or 5 get 1 and all
            // others get 0.
            HashSet<int> used = new HashSet<int>(DaySteps.Where(x => x.MessageChannel > 0).Select(x => x.MessageChannel));
            // The success flag is discarded, so a failure shows only in ErrorMessage.
            Execute(conn =>
            {
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    foreach (T_MESSAGE m in Select<T_MESSAGE>(conn, "SELECT * FROM T_MESSAGE"))
                    {
                        // The match uses MessageChannelId, while the row is addressed by
                        // MessageId.
                        NonQuery(conn, tran, "UPDATE T_MESSAGE SET UseFlag = @UseFlag WHERE MessageId = @MessageId",
                            new SQLiteParameter("@UseFlag", used.Contains(m.MessageChannelId) ? 1 : 0), new SQLiteParameter("@MessageId", m.MessageId));
                    }
                    tran.Commit();
                }
            });
        }
    }
}
