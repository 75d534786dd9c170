/*
 * Plain row classes for the line-group, group, day-pattern, day-step, calendar, holiday and year
 * tables. CDataAccess maps them to XML by reflection: each class name becomes an element name and
 * each property name becomes an attribute name. Renaming a class or property therefore changes the
 * file format. The first two classes are written to the settings file, and the others to the
 * schedule file.
 */
namespace RALDETO.Entities
{
    /// <summary>
    /// 回線グループテーブル（T_LINEGROUP）の１行：回線の所属グループと応答メッセージ
    /// </summary>
    public class T_LINEGROUP
    {
        public int LineId { get; set; }
        public int GroupId { get; set; }
        public int MessageChannelId { get; set; }
        public int UseFlag { get; set; }
    }

    /// <summary>
    /// グループテーブル（T_GROUP）の１行
    /// </summary>
    public class T_GROUP
    {
        public int GroupId { get; set; }
        public string GroupName { get; set; }
    }

    /// <summary>
    /// 日パターンテーブル（T_DAYPATTERN）の１行
    /// </summary>
    public class T_DAYPATTERN
    {
        public int GroupId { get; set; }
        public int PatternId { get; set; }
        public int UseFlag { get; set; }
        public int StepFlag { get; set; }
    }

    /// <summary>
    /// 日ステップテーブル（T_DAYSTEP）の１行：パターン内の時刻ごとのメッセージ
    /// </summary>
    public class T_DAYSTEP
    {
        public int GroupId { get; set; }
        public int PatternId { get; set; }
        public int StepId { get; set; }
        public int MessageChannel { get; set; }
    }

    /// <summary>
    /// カレンダーテーブル（T_CALENDAR）の１行：日付ごとのパターン
    /// </summary>
    public class T_CALENDAR
    {
        public int GroupId { get; set; }
        /// <summary>
        /// This is a string, so the date text is carried through export and import exactly as
        /// stored, and no date parsing takes place.
        /// </summary>
        public string CalendarDate { get; set; }
        public int PatternId { get; set; }
    }

    /// <summary>
    /// 祝日テーブル（T_HOLIDAY）の１行
    /// </summary>
    public class T_HOLIDAY
    {
        public int Category { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public string Name { get; set; }
        public int NationalHolidayPattern { get; set; }
        public int MondayPattern { get; set; }
        public int SundayPattern { get; set; }
    }

    /// <summary>
    /// 年間スケジュールテーブル（T_YEAR）の１行
    /// </summary>
    public class T_YEAR
    {
        public int GroupId { get; set; }
        public int ScheduleType { get; set; }
    }
}
