namespace RALDETO.Share
{
    /// <summary>
    /// Members take 0 and 1 in declaration order.
    /// </summary>
    public enum FormKbn
    {
        PATTERN_EDIT,
        PATTERN_LIST
    }

    /// <summary>
    /// OFF = 0 and ON = 1 match the usual integer reading of a boolean, so casting to int gives 0
    /// or 1.
    /// </summary>
    public enum Flag
    {
        /// <summary>
        /// ON
        /// </summary>
        ON = 1,

        /// <summary>
        /// OFF
        /// </summary>
        OFF = 0
    }

    /// <summary>
    /// 型区分
    /// </summary>
    public enum HolidayCategory
    {
        /// <summary>
        /// 初期設定
        /// </summary>
        INITIAL,

        /// <summary>
        /// デフォルト設定
        /// </summary>
        DEFAULT,

        /// <summary>
        /// スケジュールデータ設定
        /// </summary>
        SETTING
    }

    /// <summary>
    /// 優先順位
    /// </summary>
    public enum Priority
    {
        /// <summary>
        /// 無し
        /// </summary>
        NOTHING
        ,
        /// <summary>
        /// スケジュール：週指定
        /// </summary>
        SCHEDULE_WEEKLY
        ,
        /// <summary>
        /// スケジュール：月別
        /// </summary>
        SCHEDULE_MONTHLY
        ,
        /// <summary>
        /// 特別日：曜日
        /// </summary>
        HOLIDAY
        ,
        /// <summary>
        /// 特別日：月
        /// </summary>
        SPECIFIC_DATE_MONTHLY
        ,
        /// <summary>
        /// 特別日：年
        /// </summary>
        SPECIFIC_DATE_YEARLY
        ,
        /// <summary>
        /// 特別日：１日
        /// </summary>
        SPECIFIC_DATE_ONE_DAY
    }

    /// <summary>
    /// スケジュールタイプ用定数
    /// </summary>
    public enum ScheduleTypeValue
    {
        /// <summary>
        /// 無し(int)
        /// </summary>
        NOTHING = -1,
        /// <summary>
        /// スケジュール：週指定(int)
        /// </summary>
        SCHEDULE_WEEKLY = 0,
        /// <summary>
        /// スケジュール：月別(int)
        /// </summary>
        SCHEDULE_MONTHLY = 4,
        /// <summary>
        /// 特別日：曜日	
        /// </summary>
        HOLIDAY = 1,
        /// <summary>
        /// 代休
        /// </summary>
        COMPENSATION_HOLIDAY = 2,
        /// <summary>
        /// 特別日：月日
        /// </summary>
        SPECIFIC_DATE = 3
    }

    /// <summary>
    /// Unlike System.DayOfWeek, where Sunday is 0, here NOTHING takes 0 and SUNDAY is 1 to SATURDAY
    /// 7. WEEKDAY (8) and WEEKDAY_AND_SATURDAY (9) stand for groups of days, so a cast to or from
    /// DayOfWeek needs an offset and cannot carry those two values.
    /// </summary>
    public enum DayOfWeekOrg
    {
        /// <summary>
        /// 無し
        /// </summary>
        NOTHING
        ,
        /// <summary>
        /// 日曜
        /// </summary>
        SUNDAY
        ,
        /// <summary>
        /// 月曜日
        /// </summary>
        MONDAY
        ,
        /// <summary>
        /// 火曜日
        /// </summary>
        TUESDAY
        ,
        /// <summary>
        /// 水曜日
        /// </summary>
        WEDNESDAY
        ,
        /// <summary>
        /// 木曜日
        /// </summary>
        THURSDAY
        ,
        /// <summary>
        /// 金曜日
        /// </summary>
        FRIDAY
        ,
        /// <summary>
        /// 土曜日
        /// </summary>
        SATURDAY
        ,
        /// <summary>
        /// 平日
        /// </summary>
        WEEKDAY
        ,
        /// <summary>
        /// 平日･土曜日
        /// </summary>
        WEEKDAY_AND_SATURDAY
    }

    /// <summary>
    /// タブ画面一覧
    /// </summary>
    public enum TabForm
    {
        /// <summary>
        /// なし
        /// </summary>
        NONE
        ,
        /// <summary>
        /// 終了
        /// </summary>
        EXIT
        ,
        /// <summary>
        /// 自動ダウンロード
        /// </summary>
        AUTO_DOWNLOAD
        ,
        /// <summary>
        /// カウントモニタ
        /// </summary>
        COUNT_MONITOR
        ,
        /// <summary>
        /// エクスポート／インポート
        /// </summary>
        EXPORT_IMPORT
        ,
        /// <summary>
        /// CSVファイル作成
        /// </summary>
        FILE	
        ,
        /// <summary>
        /// ファイル選択
        /// </summary>
        FILE_SELECT	
        ,
        /// <summary>
        /// グループ登録
        /// </summary>
        GROUP_ADD_LAYOUT
        ,
        /// <summary>
        /// グループ選択
        /// </summary>
        GROUP_SELECT	
        ,
        /// <summary>
        /// 機器登録
        /// </summary>
        INITIAL_SELECT	
        ,
        /// <summary>
        /// 機器登録
        /// </summary>
        INITIAL_SETTING
        ,
        /// <summary>
        /// ラインモニタ
        /// </summary>
        LINE_MONITOR
        ,
        /// <summary>
        /// ライン登録
        /// </summary>
        LINE_SETTING
        ,
        /// <summary>
        /// ライン設定
        /// </summary>	
        MACHINE_SETTING
        ,
        /// <summary>
        /// メインメニュー
        /// </summary>
        MAIN_MENU
        ,
        /// <summary>
        /// 手動ダウンロード
        /// </summary>
        MANUAL_DOWNLOAD
        ,
        /// <summary>
        /// パターン一覧
        /// </summary>
        PATTERN_LIST	
        ,
        /// <summary>
        /// スケジュール登録
        /// </summary>
        SCHEDULE_EDIT
        ,
        /// <summary>
        /// セキュリティ設定
        /// </summary>
        SEQURITY_SETTING
        ,
        /// <summary>
        /// USBダウンロード
        /// </summary>
        USB_DOWNLOAD
    }    

    /// <summary>
    /// 時間区分
    /// </summary>
    public enum TimeDiv
    {
        /// <summary>
        /// 開始
        /// </summary>
        Start,

        /// <summary>
        /// 終了
        /// </summary>
        End
    }

    /// <summary>
    /// 年度修正条件
    /// </summary>
    public enum YearCondition
    {
        /// <summary>
        /// 全て
        /// </summary>
        ALL,
        /// <summary>
        /// スケジュール：週指定
        /// </summary>
        SCHEDULE_WEEKLY,
        /// <summary>
        /// スケジュール：月別
        /// </summary>
        SCHEDULE_MONTHLY,
        /// <summary>
        /// 特別日：曜日	
        /// </summary>
        HOLIDAY,
        /// <summary>
        /// 特別日：月日
        /// </summary>
        SPECIFIC_DATE
    }

    /// <summary>
    /// 年度更新対象画面
    /// </summary>
    public enum AdjustTrigger
    {
        /// <summary>
        /// なし
        /// </summary>
        None = -1,

        /// <summary>
        /// ステップ一覧画面
        /// </summary>
        StepList = 0,

        /// <summary>
        /// パターン一覧
        /// </summary>
        PatternList = 1
    }

    /// <summary>
    /// 年度更新権利
    /// </summary>
    public enum AdjustMode
    {
        /// <summary>
        /// 新規ステップ用
        /// </summary>
        NewStepSelect = -1,

        /// <summary>
        /// 開始のみ
        /// </summary>
        Start = 0,

        /// <summary>
        /// 終了のみ
        /// </summary>
        End = 1,

        /// <summary>
        /// 両方
        /// </summary>
        Both = 2
    }
}
