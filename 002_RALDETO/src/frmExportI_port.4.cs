/*
 * Holds three helpers of the export/import form: a check that compares the recorded message
 * channels about to be sent against the channels the settings require, a reset that replaces the
 * settings database with the bundled initial copy while keeping the holiday table, and a
 * keep-alive loop that sends a keep command over TCP at intervals. The check returns its findings
 * only through ErrorTbl. The reset and the loop work through the static ProgramBase settings and
 * the form's process-mode and TCP fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Microsoft.VisualBasic.FileIO;

using RALDETO.Base;
using RALDETO.Logic;
using RALDETO.Database;
using RALDETO.Entities;

namespace RALDETO
{
    public partial class frmExportIｍport : frmWinProcBase
    {
        #region CheckSendAllMesData, DataInitial, ExImKeep

        /// <summary>
        /// Adds an entry to ErrorTbl for each required channel that has no match in SendAllMesTbl,
        /// matching on MesCh only. Status 1 or 3 lowers every such entry to WARNING; any other
        /// Status keeps the required entry's own Type.
        /// </summary>
        private void CheckSendAllMesData(List<stCheckAllMes> SendAllMesTbl, List<stCheckAllMes> NecessaryAllMesTbl, int Status, ref List<stErrorMes> ErrorTbl)
        {
            stErrorMes Er = new stErrorMes();

            // Tsは必ず情報メッセージがあるはず
            if (ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select)
            {
                // In TS500F_Select mode, at least one channel from 1 to 30 inclusive must be
                // present. For example, a send list holding only channels 80 and 300 fails this
                // test and gets a warning, whatever the Status.
                var q = SendAllMesTbl.Any(x => x.MesCh >= 1 && x.MesCh <= 30);
                if (!(q))
                {
                    // Message
                    Er.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                    Er.ErrorMes = "情報メッセージが録音されていません。（不足）";
                    ErrorTbl.Add(Er);
                }
            }

            foreach (stCheckAllMes Li in NecessaryAllMesTbl)
            {
                var q = from x in SendAllMesTbl
                        where x.MesCh == Li.MesCh
                        select x;
                // Missing channels are sorted by kind: channel 300 is checked in every mode, 80
                // and 90 only in TS500F_Select mode, and then any other channel outside 151–180.
                if (q.Count() == 0)
                {
                    if (Li.MesCh == 300)
                    {
                        if(Status == 1 || Status == 3)
                        {
                            Er.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                        }
                        else
                        {
                            Er.Type = ProgramBase.LogTypeConv(Li.Type);
                        }
                        Er.ErrorMes = "挨拶メッセージが録音されていません。（不足）";
                        ErrorTbl.Add(Er);
                    }
                    else if(ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select && Li.MesCh == 80)
                    {
                        if (Status == 1 || Status == 3)
                        {
                            Er.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                        }
                        else
                        {
                            Er.Type = ProgramBase.LogTypeConv(Li.Type);
                        }
                        Er.ErrorMes = "案内メッセージが録音されていません。（不足）";
                        ErrorTbl.Add(Er);
                    }
                    else if (ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select && Li.MesCh == 90)
                    {
                        if (Status == 1 || Status == 3)
                        {
                            Er.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                        }
                        else
                        {
                            Er.Type = ProgramBase.LogTypeConv(Li.Type);
                        }
                        Er.ErrorMes = "終了案内が録音されていません。（不足）";
                        ErrorTbl.Add(Er);
                    }
                    else if (Li.MesCh < 151 || Li.MesCh > 180)
                    {
                        if (Status == 1 || Status == 3)
                        {
                            Er.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                        }
                        else
                        {
                            Er.Type = ProgramBase.LogTypeConv(Li.Type);
                        }
                        // The text takes the most specific form that fits which of the group and
                        // pattern numbers are positive. For example, MesCh 5, PattNo 2 and GrpNo 0
                        // give the pattern-only text. A channel of 0 or less sets the type but
                        // adds nothing.
                        if (Li.MesCh > 0 && Li.PattNo > 0 && Li.GrpNo > 0)
                        {
                            Er.ErrorMes = string.Format("グループ{0}：パターン{1}で割付されている案内メッセージ{2}が録音されていません。（不足）", Li.GrpNo, Li.PattNo, Li.MesCh);
                            ErrorTbl.Add(Er);
                        }
                        else if (Li.MesCh > 0 && Li.PattNo > 0)
                        {
                            Er.ErrorMes = string.Format("パターン{0}で割付されている案内メッセージ{1}が録音されていません。（不足）", Li.PattNo, Li.MesCh);
                            ErrorTbl.Add(Er);
                        }
                        else if (Li.MesCh > 0 && Li.GrpNo > 0)
                        {
                            Er.ErrorMes = string.Format("グループ{0}：割付されている案内メッセージ{1}が録音されていません。（不足）", Li.GrpNo, Li.MesCh);
                            ErrorTbl.Add(Er);
                        }
                        else if (Li.MesCh > 0)
                        {
                            Er.ErrorMes = string.Format("割付されている案内メッセージ{0}が録音されていません。（不足）", Li.MesCh);
                            ErrorTbl.Add(Er);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初期化設定
        /// </summary>
        private bool DataInitial()
        {
            // Returns false at the first failed step, after logging it. It returns true only once
            // every step has run, including the switch to basic mode.
            string stPath = string.Empty;

            CSqLite SqLite = new CSqLite();
            // Holds the holiday rows read from the current database before that file is replaced;
            // they are written into the fresh copy later, so these settings survive the reset.
            List<T_HOLIDAY> HolidayTbl = new List<T_HOLIDAY>();
            CDbTable_Holiday HolidayDbAccess = new CDbTable_Holiday();
            CDbTable_Setting setting = new CDbTable_Setting();
            CDataAccess dataio = new CDataAccess();
            List<T_MESSAGE> MesTbl = new List<T_MESSAGE>();
            CDbTable_Message MessageDbAccess = new CDbTable_Message();

            // 休日設定があれば取得
            if (!HolidayDbAccess.ReadHolidayTbl(ref HolidayTbl))
            {
                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("設定の読み込みに失敗しました。({0})", HolidayDbAccess.ErrorMessage));
                return false;
            }
            // 既存特殊日を削除
            HolidayTbl.RemoveAll(x => x.Category == 2);
            // 既存休日設定からコピー
            foreach (var Src in HolidayTbl.Where(x => x.Category == 1).OrderBy(x => x.Category).ThenBy(x => x.Month).ThenBy(x => x.Day).ToList())
            {
                // The loop runs over a ToList copy, so adding to HolidayTbl inside it does not
                // break the enumeration. Category-1 entries are duplicated as category 2 in month
                // and day order, after the old category-2 entries were removed.
                HolidayTbl.Add(new T_HOLIDAY()
                {
                    Category = 2,
                    Month = Src.Month,
                    Day = Src.Day,
                    Name = Src.Name,
                    NationalHolidayPattern = Src.NationalHolidayPattern,
                    MondayPattern = Src.MondayPattern,
                    SundayPattern = Src.SundayPattern,
                });
            }

            // パス設定
            stPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                    , "FENTEBEX", "TS-500FPC", "Reg", "ts-500.db");

            // 初期DBで上書き
            FileSystem.CopyFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ts-500.db"), stPath, true);
            // パスワード設定
            if (!SqLite.SqlitePassSet())
            {
                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("設定の読み込みに失敗しました。1回目({0})", SqLite.ErrorMessage));
                // 初期データコピーが完了してない場合がある。
                System.Threading.Thread.Sleep(1000);
                // There is one retry: after a one-second pause the copy is repeated and the
                // password step is tried again. A second failure aborts the reset.
                FileSystem.CopyFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "ts-500.db"), stPath, true);
                if (!SqLite.SqlitePassSet())
                {
                    ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("設定の読み込みに失敗しました。2回目({0})", SqLite.ErrorMessage));
                    return false;
                }
            }

            // ファイル取得
            MessageDbAccess.ReadMessageTbl(ref MesTbl);
            // ファイル削除
            dataio.DeleteExportFile(MesTbl, ProgramBase._RegPath, true, true, true, false);

            // データチェック
            ProgramBase._stInitSelect.NewSet = true;
            // If the security update fails, the method returns false with the database already
            // replaced and the export files deleted, but before the saved holidays are written
            // back.
            ProgramBase._stLocalData.File = true;
            if (!ProgramBase.UpdateSequrityData()) { return false; }

            // 書き込み
            if (!HolidayDbAccess.WritHolidayTbl(HolidayTbl))
            {
                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("設定の書き込みに失敗しました。({0})", HolidayDbAccess.ErrorMessage));
                return false;
            }
            // 書き込み
            if (!setting.WriteSystemSetting("Base", "LastDataUse", "1"))
            {
                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("設定の書き込みに失敗しました。({0})", setting.ErrorMessage));
                return false;
            }
            // Keeps the in-memory setting in step with the value just stored.
            ProgramBase._stInitSelect.LastDataUse = 1;
            // 出力モード変更
            ProgramBase._stInitSelect.ActMode = ActionMode.TS500F_Basic;

            ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, "設定を初期化しました。");
            return true;
        }

        /// <summary>
        /// キープコマンド送信
        /// </summary>
        private void ExImKeep()
        {
            // Counts half-second ticks. Starting at 1, the keep command is first due at tick 60,
            // after 59 sleeps of 500 ms (29.5 s), and then every 60 ticks (30 s).
            int Inc = 1;

            // The loop runs only if processing is already under way when the method is called;
            // otherwise the method returns at once.
            if (_ProcMode == PROC_MODE_PROCESS)
            {
                while (true)
                {
                    // Fin
                    if (_ProcMode == PROC_MODE_FIN)
                    {
                        // This is the only exit: the loop spins until _ProcMode becomes
                        // PROC_MODE_FIN, so the method blocks its calling thread for the whole
                        // process.
                        break;
                    }
                    else if (Inc % 60 == 0)
                    {
                        if (!_TcpSending)
                        {
                            // If the link is down, the tick passes without a keep command, and the
                            // next attempt comes 60 ticks later.
                            if (_TcpLogic.TcpStatus())
                            {
                                // _TcpSending is raised for the length of KeepCmd, so it reads
                                // true while the command is being sent.
                                _TcpSending = true;

                                _TcpLogic.KeepCmd();

                                _TcpSending = false;
                            }
                        }
                        else
                        {
                            // While a send is in progress, Inc is not advanced, so the keep
                            // command stays due and is retried every 500 ms until the flag clears.
                            System.Threading.Thread.Sleep(500);
                            continue;
                        }
                    }

                    Inc++;
                    System.Threading.Thread.Sleep(500);
                }
            }
        }
        #endregion
    }
}
