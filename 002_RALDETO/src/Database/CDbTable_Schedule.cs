/*
 * Table classes for line groups, day steps, day patterns, calendar, holidays, yearly schedule and
 * groups. Each read sorts by the table's key columns and replaces the caller's list only on
 * success. Writes for every class except line groups go through ReplaceAll, which empties the
 * table and inserts the list in one transaction. Line groups use explicit SQL that can insert or
 * update. Only the line-group and day-step classes can share an open connection; the rest open
 * their own for each call.
 */
using System.Collections.Generic;
using System.Data.SQLite;

using RALDETO.Entities;

namespace RALDETO.Database
{
    /// <summary>
    /// 回線グループテーブル（T_LINEGROUP）
    /// </summary>
    public class CDbTable_LineGroup : CDbTableBase
    {
        public CDbTable_LineGroup()
        {
        }

        /// <summary>
        /// 開いている接続で操作する
        /// </summary>
        public CDbTable_LineGroup(CSqLite db) : base(db.Conn)
        {
        }

        public bool ReadLineGroupTbl(ref List<T_LINEGROUP> LineGrpTbl)
        {
            return ReadTable("SELECT * FROM T_LINEGROUP ORDER BY LineId", ref LineGrpTbl);
        }

        /// <summary>
        /// 回線グループを書き込む
        /// </summary>
        /// <param name="LineGrpTbl">回線グループ</param>
        /// <param name="clear">true:全行を削除してから書き込む</param>
        /// <param name="insert">true:行を追加する　false:LineId の一致する行を更新する</param>
        public bool WriteLineGrpTbl(List<T_LINEGROUP> LineGrpTbl, bool clear, bool insert)
        {
            return Execute(conn =>
            {
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    // clear combined with insert gives a full replace. clear combined with update
                    // leaves the table empty, because the updates then find no rows.
                    if (clear)
                    {
                        NonQuery(conn, tran, "DELETE FROM T_LINEGROUP");
                    }
                    // Update mode changes only rows whose LineId exists; rows with no match are
                    // skipped without notice.
                    string sql = insert
                        ? "INSERT INTO T_LINEGROUP (LineId, GroupId, MessageChannelId, UseFlag) VALUES (@LineId, @GroupId, @MessageChannelId, @UseFlag)"
                        : "UPDATE T_LINEGROUP SET GroupId = @GroupId, MessageChannelId = @MessageChannelId, UseFlag = @UseFlag WHERE LineId = @LineId";
                    foreach (T_LINEGROUP line in LineGrpTbl)
                    {
                        NonQuery(conn, tran, sql, new SQLiteParameter("@LineId", line.LineId), new SQLiteParameter("@GroupId", line.GroupId),
                            new SQLiteParameter("@MessageChannelId", line.MessageChannelId), new SQLiteParameter("@UseFlag", line.UseFlag));
                    }
                    // All statements commit together, so a failed statement also undoes the
                    // delete.
                    tran.Commit();
                }
            });
        }
    }

    /// <summary>
    /// 日ステップテーブル（T_DAYSTEP）
    /// </summary>
    public class CDbTable_DayStep : CDbTableBase
    {
        public CDbTable_DayStep()
        {
        }

        /// <summary>
        /// 開いている接続で操作する
        /// </summary>
        public CDbTable_DayStep(SQLiteConnection conn) : base(conn)
        {
        }

        public bool ReadDayStepTbl(ref List<T_DAYSTEP> DayStepTbl)
        {
            // Rows come grouped by GroupId, then PatternId, then StepId.
            return ReadTable("SELECT * FROM T_DAYSTEP ORDER BY GroupId, PatternId, StepId", ref DayStepTbl);
        }

        /// <summary>
        /// 全日ステップ（読めない時は空）
        /// </summary>
        public List<T_DAYSTEP> GetDayStepInfo()
        {
            // A read failure is swallowed. rows stays empty because ReadTable replaces it only on
            // success, and the reason is left in ErrorMessage.
            List<T_DAYSTEP> rows = new List<T_DAYSTEP>();
            ReadDayStepTbl(ref rows);
            return rows;
        }

        /// <summary>
        /// 日ステップテーブルを置き換える
        /// </summary>
        public bool WriteDayStepTbl(List<T_DAYSTEP> DayStepTbl)
        {
            // The whole table is rewritten even if only one row changed, and an empty list empties
            // it.
            return Execute(conn => ReplaceAll(conn, "T_DAYSTEP", DayStepTbl));
        }
    }

    /// <summary>
    /// 日パターンテーブル（T_DAYPATTERN）
    /// </summary>
    public class CDbTable_DayPattern : CDbTableBase
    {
        /// <summary>
        /// This class has only the default constructor, so every call opens and closes its own
        /// connection.
        /// </summary>
        public bool ReadDayPatternTbl(ref List<T_DAYPATTERN> DayPatternTbl)
        {
            return ReadTable("SELECT * FROM T_DAYPATTERN ORDER BY GroupId, PatternId", ref DayPatternTbl);
        }

        /// <summary>
        /// 日パターンテーブルを置き換える
        /// </summary>
        public bool WriteDayPatternTbl(List<T_DAYPATTERN> DayPatternTbl)
        {
            return Execute(conn => ReplaceAll(conn, "T_DAYPATTERN", DayPatternTbl));
        }
    }

    /// <summary>
    /// カレンダーテーブル（T_CALENDAR）
    /// </summary>
    public class CDbTable_Calendar : CDbTableBase
    {
        public bool ReadCalendarTbl(ref List<T_CALENDAR> CalendarTbl)
        {
            return ReadTable("SELECT * FROM T_CALENDAR ORDER BY GroupId, CalendarDate", ref CalendarTbl);
        }

        /// <summary>
        /// カレンダーテーブルを置き換える
        /// </summary>
        public bool WriteCalendarTbl(List<T_CALENDAR> CalendarTbl)
        {
            return Execute(conn => ReplaceAll(conn, "T_CALENDAR", CalendarTbl));
        }
    }

    /// <summary>
    /// 祝日テーブル（T_HOLIDAY）
    /// </summary>
    public class CDbTable_Holiday : CDbTableBase
    {
        public bool ReadHolidayTbl(ref List<T_HOLIDAY> HolidayTbl)
        {
            return ReadTable("SELECT * FROM T_HOLIDAY ORDER BY Month, Day", ref HolidayTbl);
        }

        /// <summary>
        /// 祝日テーブルを置き換える
        /// </summary>
        public bool WritHolidayTbl(List<T_HOLIDAY> HolidayTbl)
        {
            return Execute(conn => ReplaceAll(conn, "T_HOLIDAY", HolidayTbl));
        }
    }

    /// <summary>
    /// 年間スケジュールテーブル（T_YEAR）
    /// </summary>
    public class CDbTable_Year : CDbTableBase
    {
        public bool ReadYearTbl(ref List<T_YEAR> YearTbl)
        {
            return ReadTable("SELECT * FROM T_YEAR ORDER BY GroupId", ref YearTbl);
        }

        /// <summary>
        /// 年間スケジュールテーブルを置き換える
        /// </summary>
        public bool WriteYearTbl(List<T_YEAR> YearTbl)
        {
            return Execute(conn => ReplaceAll(conn, "T_YEAR", YearTbl));
        }
    }
    /// <summary>
    /// グループテーブル（T_GROUP）
    /// </summary>
    public class CDbTable_Group : CDbTableBase
    {
        public bool ReadGroupTbl(ref List<T_GROUP> GroupTbl)
        {
            return ReadTable("SELECT * FROM T_GROUP ORDER BY GroupId", ref GroupTbl);
        }

        /// <summary>
        /// グループテーブルを置き換える
        /// </summary>
        public bool WriteGroupTbl(List<T_GROUP> GroupTbl)
        {
            return Execute(conn => ReplaceAll(conn, "T_GROUP", GroupTbl));
        }
    }
}
