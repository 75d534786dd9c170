using System;

namespace RALDETO.Base
{
    /// <summary>
    /// 外部状態
    /// </summary>
    public enum MachineStatus
    {

        /// <summary>
        /// 待機状態
        /// </summary>
        Status0,

        /// <summary>
        /// 通常状態
        /// </summary>
        Status1,

        /// <summary>
        /// 予備状態１
        /// </summary>
        Status2,

        /// <summary>
        /// 予備状態２
        /// </summary>
        Status3,

        /// <summary>
        /// 予備状態３
        /// </summary>
        Status4,

        /// <summary>
        /// ＩＮＰＵＴ２閉
        /// </summary>
        Status5,

        /// <summary>
        /// ＩＮＰＵＴ３開
        /// </summary>
        Status6,

        /// <summary>
        /// ＩＮＰＵＴ３閉
        /// </summary>
        Status7,

        /// <summary>
        /// ＩＮＰＵＴ４開
        /// </summary>
        Status8,

        /// <summary>
        /// ＩＮＰＵＴ４閉
        /// </summary>
        Status9,

        /// <summary>
        /// ＩＮＰＵＴ５開
        /// </summary>
        Status10,

        /// <summary>
        /// ＩＮＰＵＴ５閉
        /// </summary>
        Status11,

        /// <summary>
        /// ＩＮＰＵＴ６開
        /// </summary>
        Status12,

        /// <summary>
        /// ＩＮＰＵＴ６閉
        /// </summary>
        Status13,

        /// <summary>
        /// ＩＮＰＵＴ７開
        /// </summary>
        Status14,

        /// <summary>
        /// ＩＮＰＵＴ７閉
        /// </summary>
        Status15,

        /// <summary>
        /// ＩＮＰＵＴ８開
        /// </summary>
        Status16,

        /// <summary>
        /// ＩＮＰＵＴ８閉
        /// </summary>
        Status17,

        /// <summary>
        /// ＩＮＰＵＴ９開
        /// </summary>
        Status18,

        /// <summary>
        /// ＩＮＰＵＴ９閉
        /// </summary>
        Status19,

        /// <summary>
        /// ＩＮＰＵＴ１０開
        /// </summary>
        Status20,

        /// <summary>
        /// ＩＮＰＵＴ１０閉
        /// </summary>
        Status21,

        /// <summary>
        /// ＩＮＰＵＴ１１開
        /// </summary>
        Status22,

        /// <summary>
        /// ＩＮＰＵＴ１１閉
        /// </summary>
        Status23,

        /// <summary>
        /// ＩＮＰＵＴ１２開
        /// </summary>
        Status24,

        /// <summary>
        /// ＩＮＰＵＴ１２閉
        /// </summary>
        Status25,

        /// <summary>
        /// ＩＮＰＵＴ１３開
        /// </summary>
        Status26,

        /// <summary>
        /// ＩＮＰＵＴ１３閉
        /// </summary>
        Status27,

        /// <summary>
        /// ＩＮＰＵＴ１４開
        /// </summary>
        Status28,

        /// <summary>
        /// ＩＮＰＵＴ１４閉
        /// </summary>
        Status29,

        /// <summary>
        /// ＩＮＰＵＴ１５開
        /// </summary>
        Status30,

        /// <summary>
        /// ＩＮＰＵＴ１５閉
        /// </summary>
        Status31,

        /// <summary>
        /// ＩＮＰＵＴ１６開
        /// </summary>
        Status32,

        /// <summary>
        /// ＩＮＰＵＴ１６閉
        /// </summary>
        Status33,

        /// <summary>
        /// 予備状態１０
        /// </summary>
        Status34,

        /// <summary>
        /// 予備状態１１
        /// </summary>
        Status35,

        /// <summary>
        /// 予備状態１２
        /// </summary>
        Status36

    }

    /// <summary>
    /// モード状態
    /// </summary>
    public enum ModeStatus
    {
        /// <summary>
        /// 手動／連続モード
        /// </summary>
        ModeOff = 1,

        /// <summary>
        /// 応答完了待ちモード
        /// </summary>
        ModeResponceOn,

        /// <summary>
        /// タイマーモード
        /// </summary>
        ModeTimerOn,

        /// <summary>
        /// タイマー＆応答完了待ちモード
        /// </summary>
        ModeTimerOnResponceOn,

        /// <summary>
        /// 非常停止(入力OFF&出力OFF) 
        /// </summary>
        ModeEmerOffResponceOff,

        /// <summary>
        /// 非常停止(入力OFF&出力ON) 
        /// </summary>
        ModeEmerOffResponceOn,

        /// <summary>
        /// 非常停止(入力ON&出力OFF) 
        /// </summary>
        ModeEmerOnResponceOff,

        /// <summary>
        /// 非常停止(入力ON&出力ON) 
        /// </summary>
        ModeEmerOnResponceOn
    }
    /// <summary>
    /// Members are numbered from 0 in the order written, so inserting a level in the middle
    /// renumbers every later one.
    /// </summary>
    public enum OutputLevel
    {
        Normal,
        Max,
        Biggest
    }
    /// <summary>
    /// The numeric values are the declaration order, starting at 0 with LineTypeNormal; keep new
    /// modes at the end so stored values still match.
    /// </summary>
    public enum LineMode
    {
        LineTypeNormal,
        LineTypeNd,
        LineTypeNt,
        LineTypeTk
    }
    /// <summary>
    /// Each value is the duration in milliseconds. For example, Time2_5s = 2500 ms.
    /// </summary>
    public enum SetTime1
    {
        Time2_5s = 2500,
        Time3_0s = 3000,
        Time3_5s = 3500,
        Time4_0s = 4000
    }

    /// <summary>
    /// These are selection indexes (0, 1, 2) that pair by name with SetTime2_2, which holds the
    /// matching milliseconds. For example, index 1 (Time2s) corresponds to 2000 ms.
    /// </summary>
    public enum SetTime2_1
    {
        Time1s,
        Time2s,
        Time3s
    }
    /// <summary>
    /// Each value is milliseconds and is the counterpart of the SetTime2_1 index with the same
    /// name, so both enums must keep the same member order.
    /// </summary>
    public enum SetTime2_2
    {
        Time1s = 1000,
        Time2s = 2000,
        Time3s = 3000
    }

    /// <summary>
    /// TimeNon takes index 0, which shifts the second options to indexes 1 to 3, mirroring
    /// SetTime3_2.
    /// </summary>
    public enum SetTime3_1
    {
        TimeNon,
        Time1s,
        Time2s,
        Time3s
    }
    /// <summary>
    /// TimeNon is 0, so "no time" and a zero-millisecond duration are the same number. Time1s to
    /// Time3s are in milliseconds.
    /// </summary>
    public enum SetTime3_2
    {
        TimeNon,
        Time1s = 1000,
        Time2s = 2000,
        Time3s = 3000
    }

    /// <summary>
    /// The values are milliseconds: 6 ms and 600 ms.
    /// </summary>
    public enum SetTime4
    {
        Time6ms = 6, 
        Time600ms = 600
    }

    /// <summary>
    /// The values are milliseconds, in steps of 200 starting from 100.
    /// </summary>
    public enum SetTime5
    {
        Time100ms = 100,
        Time300ms = 300,
        Time500ms = 500,
        Time700ms = 700
    }

    /// <summary>
    /// Non is 0, so a default-initialized value reads as Non.
    /// </summary>
    public enum MoveUpStatus
    {
        Non,
        Set,
        Already
    }

    /// <summary>
    /// Members are numbered 0 to 5 in declaration order. UNKNOWN is 4, so new types are added after
    /// it (as Common is) and never before it, which would change its number.
    /// </summary>
    public enum LogType
    {
        INFO,
        RECOVERY,
        WARNING,
        CAUTION,
        UNKNOWN,
        Common
    }

    /// <summary>
    /// Master, User1 and User2 are 0, 1 and 2. Non is set apart at 255, which still fits in one
    /// byte and never collides with a real user index.
    /// </summary>
    public enum LoginUserMode
    {
        Master,
        User1,
        User2,
        Non = 255
    }

    /// <summary>
    /// LoginForm画面用構造体
    /// </summary>
    public struct stLocalData
    {
        /// <summary>
        /// ログイン状態
        /// (ON:ログイン中,OFF:ログアウト中)
        /// </summary>
        public bool LoginStatus;

        /// <summary>
        /// ログインUser
        /// (Master:マスター権限,User1:権限ユーザー１,User2:権限ユーザー２)
        /// </summary>
        public LoginUserMode LoginUser;

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password;

        /// <summary>
        /// File監視 
        /// (ON:Fileが存在,OFF:Fileが無い)
        /// </summary>
        public bool File;

        /// <summary>
        /// 最終アクセス日時
        /// </summary>
        public DateTime LastAccessTime;

        /// <summary>
        /// デバッグレベル
        /// 0チェック：なし    2
        /// 1チェック：処理、   1
        /// 2チェック：処理＋機器２試験モード       3
        /// 3チェック：処理＋機器２試験モード＋一時停止     4
        /// 4チェック：処理＋機器２試験モード＋一時停止＋操作履歴    5
        /// </summary>
        public int DebugLevel;

    }

    /// <summary>
    /// 自動ログイン
    /// </summary>
    public struct stAutoAccount
    {
        /// <summary>
        /// ON:使う,　OFF:使わない
        /// </summary>
        public bool AutoAccount;

        /// <summary>
        /// AutoExecMode: 0 = Monthly
        /// AutoExecMode: 1 = Weekly  
        /// AutoExecMode: 2 = DayCountry  
        /// </summary>
        public AutoAccountMode AutoStartMode;

        /// <summary>
        /// 自動起動用曜日
        /// </summary>
        public int AutoStartWeek;

        /// <summary>
        /// 自動起動用時間（時）
        /// </summary>
        public int AutoStartTimeHour;

        /// <summary>
        /// 自動起動用時間（分）
        /// </summary>
        public int AutoStartTimeMinute;
    }

    /// <summary>
    /// Setting_Form用構造体
    /// </summary>
    public struct stSetting
    {
        /// <summary>
        /// 予約登録処理起動時刻
        /// </summary>
        public string ReservationTime;
        /// <summary>
        /// 切断チェック
        /// </summary>
        public string DisconnectCheck;

        /// <summary>
        /// メッセージ再通知 
        /// </summary>
        public string MessageRepeat;

        /// <summary>
        /// メッセージ再通知 
        /// </summary>
        public string MessageTime;

        /// <summary>
        /// 事前通知するメッセージ
        /// </summary>
        public string PreMessage;

        /// <summary>
        /// 代休
        /// </summary>
        public string HolidayInLieu;

        /// <summary>
        /// シフト／日／週／月稼働時間 
        /// </summary>
        public string TimeAccount;
        /// <summary>
        /// These follow TimeAccount as the day, week and month counterparts described in the
        /// comment above.
        /// </summary>
        public string DayAccount;
        public string WeekAccount;
        public string MonthAccount;

        /// <summary>
        /// 上書き
        /// </summary>
        public string Overwrite;

        /// <summary>
        /// 補正方法 
        /// </summary>
        public string CorrectionWay;

        /// <summary>
        /// 実時間作成タイミング
        /// </summary>
        public string MakeTime;

        /// <summary>
        /// NTP使う／使わない
        /// </summary>
        public string NtpIpAddress;

        /// <summary>
        /// NTP時間（実時間作成タイミング）（時）
        /// </summary>
        public int NtpHour;

        /// <summary>
        /// NTP時間（実時間作成タイミング）（分）
        /// </summary>
        public int NtpMinute;

        /// <summary>
        /// SnmpTrapを使う／使わない
        /// </summary>
        public string SnmpTrap;

        /// <summary>
        /// トラップIPアドレス１／２
        /// </summary>
        public string TrapIpAddress1;
        /// <summary>
        /// This is the second trap destination and is kept alongside TrapIpAddress1.
        /// </summary>
        public string TrapIpAddress2;

        /// <summary>
        /// 送信ポート
        /// </summary>
        public int TrapPort;

        /// <summary>
        /// 受信ポート
        /// </summary>
        public int PollingPort;

        /// <summary>
        /// コミュニティ文字列
        /// </summary>
        public string Community;

        /// <summary>
        /// 終了処理
        /// </summary>
        public string EndMessageUse;

        /// <summary>
        /// 開始処理
        /// </summary>
        public string RecStart;

        /// <summary>
        /// スタックライト警報解除時間
        /// </summary>
        public string PauseTime;


        /// <summary>
        /// Command1 and Command2 are followed directly by Command11, so the numbering has no
        /// members from 3 to 10.
        /// </summary>
        public string Command1;
        public string Command2;

        public string Command11;
        public string Command12;
        public string Command13;
        public string Command14;
        public string Command15;
        public string Command16;
        public string Command17;
        public string Command18;
        public string Command19;
        public string Command20;

        public string Command21;
        public string Command22;
        public string Command23;
        public string Command24;
        public string Command25;
        public string Command26;
        public string Command27;
        public string Command28;
        public string Command29;
        public string Command30;

        public string Command31;
        public string Command32;
        public string Command33;
        public string Command34;
        public string Command35;
        public string Command36;
        public string Command37;
        public string Command38;
        public string Command39;
        public string Command40;

    }


    /// <summary>
    /// 機器登録薄用(InitialSetting_Form用)構造体
    /// </summary>
    public struct stInitSelect
    {

        /// <summary>
        /// 機種名
        /// </summary>
        public string MachineName;

        /// <summary>
        /// テーブル固有名
        /// </summary>
        public string DataName;

        /// <summary> 
        /// 機器ＩＰアドレス
        /// </summary>
        public string IpAdr;

        /// <summary>
        /// サブネットマスク
        /// </summary> 
        public string SubNet;

        /// <summary>
        /// ゲートウェイアドレス
        /// </summary>
        public string GateWay;

        /// <summary>
        /// ポート番号
        /// </summary>
        public int Port;


        /// <summary>
        /// 接続モード
        /// </summary>
        public ActionMode ActMode;


        /// <summary>
        /// 予約時間
        /// </summary>
        public bool ScheduleUse;

        /// <summary>
        /// グループ
        /// </summary>
        public bool GroupUse;

        /// <summary>
        /// 新規登録 
        /// </summary>
        public bool NewSet;

        /// <summary>
        /// 最終使用フラグ
        /// </summary>
        public int LastDataUse;

    }

    /// <summary>
    /// ログ用n構造体
    /// </summary>
    public struct stLogData
    {
        /// <summary>
        /// 操作発信元
        /// </summary>
        public string SourceID;
        /// <summary>
        /// 操作対象
        /// </summary>
        public string DestID;

        /// <summary>
        /// 通知種別
        /// </summary>
        public string Type;

        /// <summary>
        /// 操作時刻
        /// </summary>
        public DateTime LogTime;

        /// <summary>
        /// 機器ＩＰアドレス
        /// </summary> 
        public string MachineIpAdr;

        /// <summary>
        /// PCのＩＰアドレス
        /// </summary>
        public string PcIpAdr;

        /// <summary>
        /// ユーザーＩＤ
        /// </summary>
        public string UserId;

        /// <summary>
        /// コード
        /// </summary>
        public uint Code;

        /// <summary>
        /// コード詳細
        /// </summary>
        public Int32 Code_Det;

        /// <summary>
        /// 表示フラグ
        /// </summary>
        public Int32 Disp;

        /// <summary>
        /// メッセージ名
        /// </summary>
        public string Message;

        /// <summary>
        /// ログメモ
        /// </summary>
        public string Notes;
    }

    // This stray semicolon is an empty member and has no effect.
    ;
    /// <summary>
    /// エラーメッセージ登録用
    /// </summary>
    public struct stErrorMes
    {
        /// <summary>
        /// Type is the key string and ErrorMes is the text registered for it.
        /// </summary>
        public string Type;
        public string ErrorMes;
    }


    /// <summary>
    /// webMES用
    /// </summary>
    public struct stExportMes
    {
        /// <summary>
        /// MesCh is the channel number and MesCheck records whether that channel is selected.
        /// </summary>
        public int MesCh;
        public bool MesCheck;
        public int GrpNo;
    }

    /// <summary>
    /// 一括ＭＥＳ送信用
    /// </summary>
    public struct stCheckAllMes
    {
        /// <summary>
        /// These are 16-bit fields, so channel, group and pattern numbers must fit in the range
        /// -32768 to 32767.
        /// </summary>
        public short MesCh;
        public short GrpNo;
        public short PattNo;
        public LogType Type;
    }


    /// <summary>
    /// Every field is a string, including the period times and the Auth1 to Auth13 rights, so
    /// parsing them is left to the code that reads them.
    /// </summary>
    public struct stSequrityUser
    {
        public string UserUse;
        public string Pass;
        public string PassCheck;
        public string PassPeriodStartTime;
        public string PassPeriodEndTime;
        public string Auth1;
        public string Auth2;
        public string Auth3;
        public string Auth4;
        public string Auth5;
        public string Auth6;
        public string Auth7;
        public string Auth8;
        public string Auth9;
        public string Auth10;
        public string Auth11;
        public string Auth12;
        public string Auth13;

    }

}
