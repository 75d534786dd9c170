/*
 * Holds program-wide state as static fields: settings structs and the two IPC endpoints. It also
 * provides the helpers the screens use for log writing, version and input checks, and starting
 * another executable. The static constructor creates the database and PC log folders the first
 * time any member is touched. Callers read and overwrite the settings structs directly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;

using RALDETO.Entities;
using RALDETO.Logic;

namespace RALDETO.Base
{
    /// <summary>
    /// プログラム全体で共有するデータと共通処理
    /// </summary>
    public static class ProgramBase
    {
        #region 共有データ

        public static stSequrity _stSequrity;
        public static stLocalData _stLocalData;
        public static stInitSelect _stInitSelect;
        public static stAutoAccount _stAutoAccount;
        public static stSetting _stSetting;
        public static stBSetting _stBSetting;

        /// <summary>
        /// 自動集計マネージャーへの設定更新通知（クライアント側）
        /// </summary>
        public static CIpcClicent _IpcCli;

        /// <summary>
        /// 自動集計マネージャーの設定更新通知（サーバー側）
        /// </summary>
        public static CIpcServer _IpcSrv;

        #endregion

        #region フォルダ・ファイル

        /// <summary>
        /// アプリケーションデータの保存先（ApplicationData\FENTEBEX\TS-500FPC）
        /// </summary>
        public static readonly string _AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FENTEBEX", "TS-500FPC");

        /// <summary>
        /// 台帳（データベースとメッセージ音声）のフォルダ
        /// </summary>
        public static string _RegPath = Path.Combine(_AppDataPath, "Reg");

        /// <summary>
        /// PCログのフォルダ
        /// </summary>
        public static string _PcLogPath = Path.Combine(_AppDataPath, "PcLog");

        /// <summary>
        /// FTP作業フォルダ（起動時に削除する）
        /// </summary>
        public static string _FtpWorkPath = Path.Combine(_AppDataPath, "FtpWork");

        /// <summary>
        /// データベースファイル
        /// </summary>
        public static string _DataBaseFilePath = Path.Combine(_RegPath, "ts-500.db");

        /// <summary>
        /// データベースの一時コピー（フォルダごと起動時に削除する）
        /// </summary>
        public static string _DataBaseTempFilePath = Path.Combine(_AppDataPath, "Temp", "ts-500.db");

        #endregion

        #region 定数

        public const string _STR_TITLE = "TS-500Fデータ入力ソフト";

        /// <summary>
        /// 件数モニタが設定をダウンロードする作業フォルダ名
        /// </summary>
        public const string _STR_INFO_FOLDER = "TS-500_INFO";

        public const string TIME_FRMT_SHORT = "yyyy/MM/dd HH:mm";

        /// <summary>
        /// Alternating list view row backgrounds: even rows are white and odd rows are RGB 235,
        /// 245, 255.
        /// </summary>
        public static readonly Color LISTVIEW_EVENROW_COLOR = Color.White;
        public static readonly Color LISTVIEW_ODDROW_COLOR = Color.FromArgb(235, 245, 255);

        #endregion

        /// <summary>
        /// Runs once, before the first use of ProgramBase and after the field initializers, which
        /// run top to bottom. Each path field must therefore stay below the field it combines.
        /// CreateDirectory does nothing when the folder already exists.
        /// </summary>
        static ProgramBase()
        {
            Directory.CreateDirectory(_RegPath);
            Directory.CreateDirectory(_PcLogPath);
        }

        #region ログ

        /// <summary>
        /// Serializes log appends within this process so lines from different threads do not
        /// interleave in one file.
        /// </summary>
        private static readonly object _LogLock = new object();

        /// <summary>
        /// プログラムログ出力（画面処理）
        /// </summary>
        public static void WriteTextLog(LogType type, int code, int detail, string message)
        {
            // The code is written as four uppercase hex digits: 255 becomes 00FF and 4096 becomes
            // 1000.
            WriteLogLine("Program", type, code.ToString("X4"), detail.ToString(), message);
        }

        /// <summary>
        /// ログ出力（出力先指定）
        /// </summary>
        public static void WriteTextLog(LogType type, LogPath path, int detail, string message)
        {
            // The LogPath name serves as both the file prefix and the code column, so Error writes
            // the code Error to an Error_ file.
            WriteLogLine(path.ToString(), type, path.ToString(), detail.ToString(), message);
        }

        /// <summary>
        /// 操作ログ出力（処理結果付き）
        /// </summary>
        public static void WriteTextLog(LogType type, ProcessResult result, LogCodeDetail detail, string message)
        {
            // Always writes to the Operation file, with the result name, such as SUCCESS, in the
            // code column.
            WriteLogLine(LogPath.Operation.ToString(), type, result.ToString(), detail.ToString(), message);
        }

        /// <summary>
        /// 自動集計マネージャーのログ出力
        /// </summary>
        public static void WriteTextLog(LogType type, CLogID id, int detail, string message)
        {
            WriteLogLine("Manager", type, id.ToString(), detail.ToString(), message);
        }

        /// <summary>
        /// ログを１行書き込む（書込めない時は何もしない）
        /// </summary>
        private static void WriteLogLine(string name, LogType type, string code, string detail, string message)
        {
            // Columns are tab-separated: millisecond timestamp, type, code, detail and message.
            // Line breaks in the message become spaces so each entry stays on one line, and a null
            // message is written as empty.
            string line = string.Format("{0:yyyy/MM/dd HH:mm:ss.fff}\t{1}\t{2}\t{3}\t{4}", DateTime.Now, type, code, detail, (message ?? string.Empty).Replace("\r\n", " ").Replace("\n", " "));
            // Only IO and access errors are swallowed, so those never stop the caller; any other
            // exception still propagates.
            try
            {
                lock (_LogLock)
                {
                    Directory.CreateDirectory(_PcLogPath);
                    // One file per name and day: the name, an underscore, the date as yyyyMMdd,
                    // then .log.
                    File.AppendAllText(Path.Combine(_PcLogPath, string.Format("{0}_{1:yyyyMMdd}.log", name, DateTime.Now)), line + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// ログ種別を確認画面の表示文字列にする
        /// </summary>
        public static string LogTypeConv(LogType type)
        {
            switch (type)
            {
                case LogType.INFO:
                    return "情報";
                case LogType.RECOVERY:
                    return "復旧";
                case LogType.WARNING:
                    return "警告";
                case LogType.CAUTION:
                    return "注意";
                default:
                    return "不明";
            }
        }

        #endregion

        /// <summary>
        /// データベースのバージョン確認（ver が need 以上なら true）
        /// </summary>
        public static bool VerCheck(string ver, string need)
        {
            Version v, n;
            // Version.TryParse needs at least major.minor, so a single number such as 3, or an
            // empty string, returns false rather than throwing.
            if (!Version.TryParse(ver, out v) || !Version.TryParse(need, out n))
            {
                return false;
            }
            // The comparison is numeric per component, so 1.2.10 >= 1.2.9 is true. A missing
            // component counts as lower, so 1.2 >= 1.2.0 is false.
            return v >= n;
        }

        /// <summary>
        /// メッセージ一覧の録音情報を初期状態（音声なし）に戻す
        /// </summary>
        /// <param name="MesTbl">メッセージ一覧</param>
        /// <param name="start">初期化を始める位置</param>
        public static void InitialMessageTbl(ref List<T_MESSAGE> MesTbl, int start)
        {
            // Resets from start to the end of the list; a start at or past Count changes nothing.
            // Names and colors are left unchanged.
            for (int i = start; i < MesTbl.Count; i++)
            {
                MesTbl[i].RecordLength = 0;
                MesTbl[i].Format = 0;
                MesTbl[i].ObnovikFlag = 0;
                MesTbl[i].UseFlag = 0;
                MesTbl[i].ExistFlag = 0;
            }
        }

        /// <summary>
        /// セキュリティ設定をデータベースから読み直す
        /// </summary>
        public static bool UpdateSequrityData()
        {
            // init replaces the whole static struct with defaults before the read: PassUse and
            // LogoffTime are "0" and there are two user slots. Values from the previous load
            // survive only if the read sets them again.
            _stSequrity.init(ref _stSequrity);
            return new CSettingLogic().ReadSequrity(ref _stSequrity);
        }

        /// <summary>
        /// 入力文字数と使用できない文字の確認
        /// </summary>
        public static bool LengthCheck(string item, string text, int max, ref string message)
        {
            // Length counts UTF-16 chars, not bytes, so "あいう" counts as 3 although Shift-JIS
            // stores it in 6 bytes. A null text throws.
            if (text.Length > max)
            {
                message = string.Format("{0}は{1}文字以内で入力してください。", item, max);
                return false;
            }
            foreach (char c in text)
            {
                // Rejects tabs, line breaks and every other control character, plus any char
                // Shift-JIS cannot represent. A character outside the BMP arrives as two surrogate
                // halves, and neither half is encodable alone.
                if (char.IsControl(c) || !CanEncodeShiftJis(c))
                {
                    message = string.Format("{0}に使用できない文字が含まれています。", item);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 表せない文字で例外になる Shift-JIS
        /// </summary>
        private static readonly Encoding SHIFT_JIS = Encoding.GetEncoding("shift_jis", EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);

        /// <summary>
        /// 本体装置が扱える文字（Shift-JIS で表せる文字）か
        /// </summary>
        private static bool CanEncodeShiftJis(char c)
        {
            try
            {
                // The exception fallback makes an unmappable char throw instead of being replaced
                // silently, which turns this call into a yes/no test.
                SHIFT_JIS.GetBytes(new char[] { c });
                return true;
            }
            catch (EncoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>
        /// 他のアプリケーションを起動する（既に起動中なら起動しない）
        /// </summary>
        /// <param name="runningCount">起動中の数（起動に失敗した時は -1）</param>
        /// <param name="withArgument">true:引数を付けて起動する（自動集計マネージャーからの起動）</param>
        /// <param name="processName">実行ファイル名</param>
        /// <param name="path">実行ファイルのパス</param>
        /// <returns>起動した時 true</returns>
        public static bool ExecuteOtherApplication(ref int runningCount, bool withArgument, string processName, string path)
        {
            // If any matching process exists, nothing is started and the method returns false with
            // that count.
            runningCount = Process.GetProcesses().Count(x => IsProcessOf(x, processName));
            if (runningCount > 0)
            {
                return false;
            }
            try
            {
                // MAG is passed only when withArgument is true. On success, runningCount stays 0,
                // and -1 below marks a launch failure as distinct from "already running".
                Process.Start(path, withArgument ? "MAG" : string.Empty);
                return true;
            }
            catch (Exception)
            {
                runningCount = -1;
                return false;
            }
        }

        /// <summary>
        /// プロセスが実行ファイル processName のものか（Mono では実行ファイルがコマンドラインの引数になる）
        /// </summary>
        private static bool IsProcessOf(Process process, string processName)
        {
            try
            {
                if (process.ProcessName == Path.GetFileNameWithoutExtension(processName))
                {
                    return true;
                }
                // Fallback for an executable hosted by another process. /proc/<pid>/cmdline holds
                // the arguments separated by NUL, and any argument whose file name equals
                // processName counts as a match. Where /proc is absent, the result is false.
                string cmdline = string.Format("/proc/{0}/cmdline", process.Id);
                return File.Exists(cmdline) && File.ReadAllText(cmdline).Split('\0').Any(x => Path.GetFileName(x) == processName);
            }
            catch (Exception)
            {
                // A process that has exited or cannot be inspected counts as not matching.
                return false;
            }
        }

        /// <summary>
        /// 実行ファイルと同じフォルダのファイルのフルパス
        /// </summary>
        public static string MakeFullPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }
    }
}
