/*
 * Enumerations and two settings structs shared across the program. Some enums are compared with
 * stored settings or device bytes by their ordinal. The structs hold settings as strings that are
 * loaded elsewhere. The ProgramBase log writer turns LogPath, ProcessResult, LogCodeDetail and
 * CLogID into text with ToString, so renaming a member changes what is logged.
 */
using System;

namespace RALDETO.Base
{
    /// <summary>
    /// 自動集計の開始方法（設定値 "0" = 時集計、"1" = 日集計、それ以外 = 週集計）
    /// </summary>
    public enum AutoAccountMode
    {
        /// <summary>
        /// Members take the ordinals 0, 1 and 2 in declaration order, so keep this order wherever
        /// values are converted from numbers.
        /// </summary>
        Time,
        Day,
        Week
    }

    /// <summary>
    /// 動作モード（設定 Base/Mode の値 0～5 の順、装置の状態応答 5 バイト目と同じ値）
    /// </summary>
    public enum ActionMode
    {
        /// <summary>
        /// Ordinals run from 0 to 5 in this order, so a numeric value of 4 casts to the fifth
        /// member. Inserting or reordering members shifts every later value.
        /// </summary>
        TS500_Basic,
        TS500_ExtSound,
        TS500F_Basic,
        TS500F_Select,
        TS500B_Basic,
        TS500B_Select
    }

    /// <summary>
    /// ファイル操作モード
    /// </summary>
    public enum FileOperatMode
    {
        UsbRead,
        UsbWrite,
        MachineRead,
        MachineWrite,
        FtpRead,
        Import,
        FileWrite
    }

    /// <summary>
    /// ログの出力先
    /// </summary>
    public enum LogPath
    {
        /// <summary>
        /// WriteTextLog uses each member name both as the log file name prefix and as the code
        /// column text. For example, Operation writes to files whose names start with Operation_.
        /// </summary>
        Program,
        Operation,
        Error
    }

    /// <summary>
    /// 処理結果（操作ログ用）
    /// </summary>
    public enum ProcessResult
    {
        SUCCESS,
        UE_WARNING
    }

    /// <summary>
    /// ログコード詳細（操作ログ用）
    /// </summary>
    public enum LogCodeDetail
    {
        _COMMON_I_Common,
        _USER_W_RegPasswordFail
    }

    /// <summary>
    /// ログID（自動集計マネージャー用）
    /// </summary>
    public enum CLogID
    {
        COMMON_DB_READ,
        COMMON_DEBUG,
        COMMON_AUTOACCOUNT_EXEC
    }

    /// <summary>
    /// 起動時の最終データ使用方法（設定 Base/LastDataUse の値）
    /// </summary>
    public enum LastDataUseMode
    {
        LastDataNouse,
        LastDataUse,
        LastDataOther
    }

    /// <summary>
    /// 開始コマンドの第１バイトのビット
    /// </summary>
    [Flags]
    public enum TcpBit : byte
    {
        /// <summary>
        /// Each member is a single bit, so members combine: PROP_END | END is 0x05. To test one
        /// bit, use (value &amp; TcpBit.END) != 0.
        /// </summary>
        PROP_END = 0x01,
        FOLDER_CHG = 0x02,
        END = 0x04
    }

    /// <summary>
    /// セキュリティ設定
    /// </summary>
    public struct stSequrity
    {
        public string PassUse;
        public string Pass;
        public string PassCheck;
        public string PassPeriodStartTime;
        public string PassPeriodEndTime;
        public string LogoffTime;
        public string PassLimit;
        public string PassPeriod;
        /// <summary>
        /// ユーザー１、ユーザー２
        /// </summary>
        public stSequrityUser[] stUser;

        /// <summary>
        /// 初期化（ユーザー２人分の領域を確保する）
        /// </summary>
        public void init(ref stSequrity stVal)
        {
            // init ignores the instance it is called on and overwrites the ref argument with a
            // fresh struct. Every field not set below is therefore null.
            stVal = new stSequrity();
            stVal.PassUse = "0";
            stVal.LogoffTime = "0";
            // This allocates two default elements, one per user; it does not fill them.
            stVal.stUser = new stSequrityUser[2];
        }
    }

    /// <summary>
    /// 共通設定（B／F 機能）
    /// </summary>
    public struct stBSetting
    {
        public string BousaiGuideTime;
        public string SelectGuideUse;
        public string SelectAlarmUse;
        public string OperatGuideUse;
        public string FastPlaybackUse;
        public string BousaiRecPriority;
        public string BousaiRecMethod;
        public string TimeStampUse;
        public string SelectSignalDigits;
        public string RecCount;
        public string RecStart;
        public string SelectDisableStartTime;
        public string SelectDisableEndTime;
        public string EmergencyAllDelete;
        public string DeleteTimer;
        public string IndivisualDelete;
        public string BulkDeleteHour1;
        public string BulkDeleteMin1;
        public string BulkDeleteHour2;
        public string BulkDeleteMin2;
        public string BulkDeleteHour3;
        public string BulkDeleteMin3;
        public string Command1;
        public string Command2;
        public string Command3;
        public string Command4;
        public string Command5;
        public string Command6;
        public string Command7;
        public string Command8;
        public string Command9;
        public string Command10;
    }
}
