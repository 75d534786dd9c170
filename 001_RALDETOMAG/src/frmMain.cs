using System;
using System.Windows.Forms;

using RALDETO.Base;
using RALDETO.Logic;

namespace RALDETO_MAG
{
    /// <summary>
    /// フォーム：メイン
    /// </summary>
    public partial class frmMain : Form
	{

		/// <summary>
		/// タイトルテキスト定義
		/// </summary>
		private const string APP_TITLE_TEXT_MAG = "FENTEBEX TS-500Fマネージャー";

		/// <summary>
		/// リトライ回数
		/// </summary>
		private const int RETRY_COUNT = 3;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public frmMain()
        {
            InitializeComponent();

            ProgramBase._IpcSrv = new CIpcServer();
            TskTray.Text = "TS-500FPC-MAG";

            _StartTimer.Tick += new EventHandler(OnTick_FormsTimer);
            _StartTimer.Interval = 100;
            _Timer.Elapsed += new System.Timers.ElapsedEventHandler(OnElapsed_TimersTimer);
            _Timer.Interval = 1000;

            _StartTimer.Start();
            _Timer.Start();
        }


		/// <summary>
		/// データベース読み込み失敗回数
		/// </summary>
		private int _DbReadErrCnt;

		/// <summary>
		/// フォームLoad
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmMain_Load(object sender, EventArgs e)
        {
            CSettingLogic logicSetting = new CSettingLogic();

            //自動集計設定読み込み
            this._DbReadErrCnt = 0;
            if (!logicSetting.ReadAutoAccount(ref ProgramBase._stAutoAccount))
            {
                ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_DB_READ, 0, "自動集計読み込みに失敗しました。" + logicSetting.ErrorMessage);
                this._DbReadErrCnt++;
            }

            //通知アイコン開始
            TskTray.Visible = true;
        }

		/// <summary>
		/// Timer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnElapsed_TimersTimer(Object sender, System.Timers.ElapsedEventArgs e)
        {
            _Timer.Stop();
            Timer_AutoDownload();
            _Timer.Start();
        }

        /// <summary>
        /// Timer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnTick_FormsTimer(Object sender, EventArgs e)
        {

            this.Hide();
            _StartTimer.Stop();
            _StartTimer.Enabled = false;

        }

        /// <summary>
        /// 通知アイコンメニュー：終了押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmEnd_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 自動集計タイマー処理
        /// </summary>
        private void Timer_AutoDownload()
        {
            int nRunningCnt = 0;
            DateTime dtmNow = DateTime.Now;
            DateTime dtmStart = DateTime.Now;

            Console.WriteLine("cnt = {0}", ProgramBase._IpcSrv.RemoteObject.RegUpF);
           
            if (ProgramBase._IpcSrv.RemoteObject.RegUpF== true)
            {
                CSettingLogic logicSetting = new CSettingLogic();

                //自動集計情報を読み込む
                if (this._DbReadErrCnt < RETRY_COUNT)
                {
                    if (!logicSetting.ReadAutoAccount(ref ProgramBase._stAutoAccount))
                    {
                        ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_DB_READ, 0, "自動集計読み込みに失敗しました。" + logicSetting.ErrorMessage);
                        this._DbReadErrCnt++;
                        return;
                    }
                    else
                    {
                        this._DbReadErrCnt = 0;
                        ProgramBase._IpcSrv.RemoteObject.RegUpF = false;
                    }

                }
            }
			
            if (ProgramBase._stAutoAccount.AutoAccount == true)
            {
                if (ProgramBase._stAutoAccount.AutoStartMode == AutoAccountMode.Time)
                {
                    dtmStart = new DateTime(dtmNow.Year, dtmNow.Month, dtmNow.Day, dtmNow.Hour, ProgramBase._stAutoAccount.AutoStartTimeMinute, 0);
                    dtmStart = dtmStart.AddMinutes(-1);

#if DEBUG
                    ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_DEBUG, 0, string.Format("perform  start time = {0}", dtmStart.ToString(ProgramBase.TIME_FRMT_SHORT)));
#endif
                    if (dtmNow.Minute==dtmStart.Minute)
                    {
                        if (ProgramBase.ExecuteOtherApplication(ref nRunningCnt, true, "TS-500FPC.exe", ProgramBase.MakeFullPath("TS-500FPC.exe")) == true)
                        {
                            ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_AUTOACCOUNT_EXEC, 0, "TS-500FPC起動（時集計）");
                        }
                        else
                        {
                            if (nRunningCnt < 0)
                            {
                                ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_AUTOACCOUNT_EXEC, 0, "TS-500FPC起動失敗（時集計）(" + nRunningCnt + ")");
                            }
                        }
                    }
                }
                else if (ProgramBase._stAutoAccount.AutoStartMode == AutoAccountMode.Day)
                {
                    dtmStart = new DateTime(dtmNow.Year, dtmNow.Month, dtmNow.Day, ProgramBase._stAutoAccount.AutoStartTimeHour, ProgramBase._stAutoAccount.AutoStartTimeMinute, 0);
                    dtmStart = dtmStart.AddMinutes(-1);

#if DEBUG
                    ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_DEBUG, 0, string.Format("perform  start time = {0}", dtmStart.ToString(ProgramBase.TIME_FRMT_SHORT)));
#endif
                    if (dtmNow.Hour == dtmStart.Hour && dtmNow.Minute == dtmStart.Minute)
                    {
                        if (ProgramBase.ExecuteOtherApplication(ref nRunningCnt, true, "TS-500FPC.exe", ProgramBase.MakeFullPath("TS-500FPC.exe")) == true)
                        {
                            ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_AUTOACCOUNT_EXEC, 0, "TS-500FPC起動（日集計）");
                        }
                        else
                        {
                            if (nRunningCnt < 0)
                            {
                                ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_AUTOACCOUNT_EXEC, 0, "TS-500FPC起動失敗（日集計）(" + nRunningCnt + ")");
                            }
                        }
                    }
                }
                else
                {
                    int nDayOfWeek = 0;

                    if ((ProgramBase._stAutoAccount.AutoStartWeek == 0) && (ProgramBase._stAutoAccount.AutoStartTimeHour == 0) && (ProgramBase._stAutoAccount.AutoStartTimeMinute == 0))
                    {
                        nDayOfWeek = 6; //土曜日（0:00）
                    }
                    else if ((ProgramBase._stAutoAccount.AutoStartTimeHour == 0) && (ProgramBase._stAutoAccount.AutoStartTimeMinute == 0))
                    {
                        nDayOfWeek = ProgramBase._stAutoAccount.AutoStartWeek - 1; //(指定した曜日-1) の 0:00
                    }
                    else
                    {
                        nDayOfWeek = ProgramBase._stAutoAccount.AutoStartWeek; //指定した曜日の (時間) (分)
                    }

                    dtmStart = new DateTime(dtmNow.Year, dtmNow.Month, dtmNow.Day, ProgramBase._stAutoAccount.AutoStartTimeHour, ProgramBase._stAutoAccount.AutoStartTimeMinute, 0);
                    dtmStart = dtmStart.AddMinutes(-1);

#if DEBUG
                    ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_DEBUG, 0, string.Format("perform  start time = {0}", dtmStart.ToString(ProgramBase.TIME_FRMT_SHORT)));
                    ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_DEBUG, 0, string.Format("dtmNow.Hour = {0} ", dtmNow.Hour));
#endif
                    if (((int)dtmNow.DayOfWeek == nDayOfWeek) && (dtmNow.Hour == dtmStart.Hour) && (dtmNow.Minute == dtmStart.Minute))
                    {
                        if (ProgramBase.ExecuteOtherApplication(ref nRunningCnt, true, "TS-500FPC.exe", ProgramBase.MakeFullPath("TS-500FPC.exe")) == true)
                        {
                            ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_AUTOACCOUNT_EXEC, 0, "TS-500FPC起動（週集計）(" + nRunningCnt + ")");
                        }
                        else
                        {
                            if (nRunningCnt < 0)
                            {
                                ProgramBase.WriteTextLog(LogType.Common, CLogID.COMMON_AUTOACCOUNT_EXEC, 0, "TS-500FPC起動失敗（週集計）(" + nRunningCnt + ")");
                            }
                        }
                    }
                }
            }
        }

    }
}
