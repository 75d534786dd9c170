/*
 * Starts the desktop application. It routes unhandled exceptions to the log, checks the per-user
 * settings file and refuses a second instance through a named mutex. It then clears work folders,
 * makes sure the SQLite database exists and passes the version check, loads settings into the
 * shared ProgramBase structures, and runs the main menu form. Before the form opens, a 500 ms
 * System.Timers.Timer starts; each tick checks idle time for automatic logoff and the schedule for
 * automatic aggregation. An aggregation run starts AutoDownload.GetDownloadFile on its own thread
 * while the tick thread polls its ProcMode until it reaches PROC_MODE_FIN. Any command-line
 * argument marks a launch by the aggregation manager, which makes the app exit once the timer path
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using System.Threading;

using RALDETO.Base;
using RALDETO.Share;
using RALDETO.Database;
using RALDETO.Logic;
using RALDETO.Entities;

namespace RALDETO
{
	/// <summary>
	/// Startup state lives in static fields shared by Main, the timer handlers that run on pool
	/// threads, and the nested AutoDownload worker.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Kept in a static field so the named mutex stays referenced for the whole process once
		/// WaitOne has taken it.
		/// </summary>
		private static Mutex _mutex;

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		/// 

		[STAThread]
		static void Main( string[] args )
		{
			try
			{
				// Exception routing is set up first because SetUnhandledExceptionMode must run
				// before any window is created. CatchException sends UI-thread exceptions to
				// ThreadException instead of ending the process.
				Application.SetUnhandledExceptionMode( UnhandledExceptionMode.CatchException );
				Application.ThreadException += new ThreadExceptionEventHandler( OnGuiUnhandedException );
				// Exceptions on non-UI threads, such as the timer and download threads, reach this
				// handler, which only logs them.
				AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler( OnUnhandledException );

				// A false result means the settings file could not be read and a delete was
				// attempted, so startup stops and the user is told to relaunch.
				if ( !CheckUserConfig() )
				{
					return;
				}

				List<T_SETTING>	stListtSetting;
				CDbTable_Setting	clsCdbTableSetting;
				CSettingLogic		clsSetLogic;


				//多重起動のチェック
				try
				{
					// Opening an existing named mutex created under another account can throw
					// UnauthorizedAccessException, which gets its own message; any other failure
					// also ends startup.
					_mutex = new Mutex( false, "TS_500FPC" );
				}
				catch ( UnauthorizedAccessException ex )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "{0}\n別のユーザーで実行されている可能性があります。", ex.Message ) );
					MessageBox.Show( string.Format( "{0}\n別のユーザーで実行されている可能性があります。", ex.Message ), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}
				catch ( Exception ex )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "例外が発生しました。{0}", ex.Message ) );
					MessageBox.Show( ex.Message, "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

				// A zero timeout makes WaitOne return at once. False means another process already
				// owns the mutex, so this instance quits without showing a form.
				if ( !_mutex.WaitOne( 0, false ) )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, "既に起動しています。" );
					MessageBox.Show( "既に起動しています。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}

				//台帳ファイルの登録
				try
				{
					// Read-only attributes are cleared before the folders are deleted below. If
					// either step throws, startup ends with an access-rights message.
					Utility.RemoveReadonlyAttribute( ProgramBase._RegPath );
					Utility.RemoveReadonlyAttribute( ProgramBase._PcLogPath );
					Utility.RemoveReadonlyAttribute( ProgramBase._FtpWorkPath );

					Utility.RemoveReadonlyAttribute( Path.GetDirectoryName( ProgramBase._DataBaseTempFilePath ) );
				}
				catch ( Exception ex )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, "アクセス権が有りません。" + ex.Message );
					MessageBox.Show( "アクセス権が有りません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}

				//一時フォルダの削除処理　

				try
				{
					// The temporary database folder and the work folder are cleared through
					// Utility.DeleteDir at every launch.
					Utility.DeleteDir( Path.GetDirectoryName( ProgramBase._DataBaseTempFilePath ) );
					Utility.DeleteDir( ProgramBase._FtpWorkPath );
				}
				catch ( Exception ex )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, "アクセス権が有りません。" + ex.Message );
					MessageBox.Show( "アクセス権が有りません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Warning );
					return;
				}

				//データベースのメモリ登録
				Common.Database.CSqLiteCommandConnectionHelper.Initialise();


				//データベースファイルが無い時、作成
				if ( !File.Exists( ProgramBase._DataBaseFilePath ) )
				{
					// When no database file exists, the template ts-500.db from the program folder
					// is copied with overwrite on, and SqlitePassSet is then applied. A failure
					// there ends startup.
					CSqLite clsCSqLite = new CSqLite();

					FileSystem.CopyFile(
						Path.Combine( Application.StartupPath, "ts-500.db" )
						, ProgramBase._DataBaseFilePath
						, true
					);

					if ( !clsCSqLite.SqlitePassSet() )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。({0})", clsCSqLite.ErrorMessage ) );
						MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
						return;
					}
				}

				// The same list is passed by ref to every ReadSystemSetting call, and the code
				// reads only element 0 afterwards. An empty result would throw, and the exception
				// would end in the outer catch.
				stListtSetting		= new List<T_SETTING>();
				clsCdbTableSetting	= new CDbTable_Setting();
				clsSetLogic			= new CSettingLogic();

				bool blnResult;

				//データベースファイルのバージョンチェック

				blnResult = clsCdbTableSetting.ReadSystemSetting( ref stListtSetting, "Base", "DatabaseVer" );
				// If the version row cannot be read, SqlitePassSet is tried and the read is
				// repeated. If SqlitePassSet itself fails, the user may overwrite the database
				// with the template (the default button is No), after which the password step and
				// the read run again. Declining ends startup.
				if ( !blnResult )
				{
					CSqLite clsCSqLite = new CSqLite();
					if ( clsCSqLite.SqlitePassSet() )
					{
						blnResult = clsCdbTableSetting.ReadSystemSetting( ref stListtSetting, "Base", "DatabaseVer" );
						if ( !blnResult )
						{
							ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。({0})", clsCdbTableSetting.ErrorMessage ) );
							MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
							return;
						}
					}
					else
					{
						if ( MessageBox.Show( "データベースのバージョンが一致しません。\r\n初期化してよろしいですか？", "TS-500Fデータ入力ソフト",
							MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) == DialogResult.Yes )
						{
							FileSystem.CopyFile(
								Path.Combine( Application.StartupPath, "ts-500.db" )
								, ProgramBase._DataBaseFilePath
								, true
							);

							if ( !clsCSqLite.SqlitePassSet() )
							{
								ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。({0})", clsCSqLite.ErrorMessage ) );
								MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
								return;
							}

							blnResult = clsCdbTableSetting.ReadSystemSetting( ref stListtSetting, "Base", "DatabaseVer" );
							if ( !blnResult )
							{
								ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。({0})", clsCdbTableSetting.ErrorMessage ) );
								MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
								return;
							}
						}
						else
						{
							return;
						}
					}
				}

				//バージョンチェック
				if ( ProgramBase.VerCheck( stListtSetting[0].KeyValue, "1.1.2.0" ) == false )
				{
					// Reached when VerCheck rejects the stored DatabaseVer against 1.1.2.0.
					// Answering No leaves the database untouched and exits; Yes replaces it with
					// the template and reapplies SqlitePassSet.
					if ( MessageBox.Show( "データベースのバージョンが一致しません。\r\n初期化してよろしいですか？", "TS-500Fデータ入力ソフト",
						MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2 ) != DialogResult.Yes )
					{
						return;
					}

					CSqLite clsCSqLite = new CSqLite();

					FileSystem.CopyFile(
						Path.Combine( Application.StartupPath, "ts-500.db" )
						, ProgramBase._DataBaseFilePath
						, true
					);

					if ( !clsCSqLite.SqlitePassSet() )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。({0})", clsCSqLite.ErrorMessage ) );
						MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
						return;
					}
				}

				//設定値の補正
				if ( !clsSetLogic.CorrectSetting( null ) )
				{
					ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, "設定テーブル不足項目への初期設定書込みに失敗しました。(アプリケーション起動)(" + clsSetLogic.ErrorMessage + ")" );
					MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}


				//最終データ使用方法取得
				blnResult = clsCdbTableSetting.ReadSystemSetting( ref stListtSetting, "Base", "LastDataUse" );
				if ( !blnResult )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。（次回起動時動作）({0})", clsCdbTableSetting.ErrorMessage ) );
					MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

				// Maps the LastDataUse value: "1" becomes LastDataUse and "0" becomes
				// LastDataNouse. Anything else, such as an empty value or "2", becomes
				// LastDataOther.
				if ( stListtSetting[0].KeyValue == "1" )
				{
					ProgramBase._stInitSelect.LastDataUse = (int)LastDataUseMode.LastDataUse;
				}
				else if ( stListtSetting[0].KeyValue == "0" )
				{
					ProgramBase._stInitSelect.LastDataUse = (int)LastDataUseMode.LastDataNouse;
				}
				else
				{
					ProgramBase._stInitSelect.LastDataUse = (int)LastDataUseMode.LastDataOther;
				}

				//セキュリティ設定取得
				ProgramBase._stSequrity.init( ref ProgramBase._stSequrity );

				// The security structure is reset by init just before ReadSequrity fills it. A
				// read failure ends startup.
				if ( !clsSetLogic.ReadSequrity( ref ProgramBase._stSequrity ) )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。（セキュリティ）({0})", clsSetLogic.ErrorMessage ) );
					MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

				// With PassUse "0" the local session starts as Master with the stored password.
				// Timer_AutoLogOff acts only when PassUse is "1".
				if ( ProgramBase._stSequrity.PassUse == "0" )
				{
					ProgramBase._stLocalData.LoginUser = LoginUserMode.Master;
					ProgramBase._stLocalData.Password = ProgramBase._stSequrity.Pass;
				}

				//初期設定取得
				if ( !clsSetLogic.ReadInitSelect( ref ProgramBase._stInitSelect ) )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。（初期設定）({0})", clsSetLogic.ErrorMessage ) );
					MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

				//グループ設定取得
				blnResult = clsCdbTableSetting.ReadSystemSetting( ref stListtSetting, "Base", "Group" );
				if ( !blnResult )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。（グループ使用）({0})", clsCdbTableSetting.ErrorMessage ) );
					MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}
				// GroupUse is true only for the exact value "1"; any other value, including "0" or
				// empty, turns grouping off.
				if ( stListtSetting[0].KeyValue == "1" )
				{
					ProgramBase._stInitSelect.GroupUse = true;
				}
				else
				{
					ProgramBase._stInitSelect.GroupUse = false;
				}

				//自動集計値設定取得
				if ( !clsSetLogic.ReadAutoAccount( ref ProgramBase._stAutoAccount ) )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。（自動集計）{0}", clsSetLogic.ErrorMessage ) );
					MessageBox.Show( "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

				//データベース削除プログラムの起動
				ProgramBase._IpcCli = new CIpcClicent();


				//起動時の処理を抜ける前に、定期検出処理（自動集計、自動ログオフ処理）を開始しておく
				_Timer.Elapsed += new System.Timers.ElapsedEventHandler( OnElapsed_TimersTimer );
				// The timer starts before any form is shown, so the logoff and aggregation checks
				// run while the UI is open. Its Elapsed events arrive on pool threads, not on the
				// UI thread.
				_Timer.Interval = 500;
				_Timer.Start();

				//残りログオフ時間を動作中の最終ログイン時間に指定
				if ( Int32.Parse( ProgramBase._stSequrity.LogoffTime ) > 0 )
				{
					// A positive LogoffTime starts the idle countdown at launch. Int32.Parse
					// throws on a non-numeric value, and the outer catch then logs it.
					ProgramBase._stLocalData.LastAccessTime = DateTime.Now;
				}

				//サービスモード(データ通信モード)で起動された可能性があるので、McgtsPlgサービスの起動フラグを下げる
				Properties.Settings.Default.ServiceMode = false;
				// The ServiceMode flag is cleared on every launch and saved at once, so a flag
				// left set by a data-communication start does not carry over.
				Properties.Settings.Default.Save();

				//この後に画面操作が発生する

				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault( false );
				// Any argument, whatever its value, marks a manager launch. _MagStart is set
				// before Application.Run because timer ticks read it to decide whether to show a
				// progress form and whether to exit.
				if ( args.Length > 0 )
				{
					ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "自動集計マネージャーから起動" );
					_MagStart = true;
					Application.Run( new frmMainMenu( true ) );
				}
				else
				{
					ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "アプリケーション起動" );
					_MagStart = false;
					Application.Run( new frmMainMenu( false ) );
				}
			}
			catch ( Exception ex )
			{
				ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, "エラーが発生しました。(" + ex.Message + ")" );
			}

			// A manager launch writes its own exit message in Timer_Download, so the normal exit
			// message is written only for interactive runs.
			if ( !_MagStart )
			{
				ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "アプリケーション終了" );
			}

			//定期処理を終了
			_Timer.Stop();
			// Stop and Dispose run only when the form loop returns or the outer catch has handled
			// an exception. Every early return above happens before the timer is started.
			_Timer.Dispose();
		}

		/// <summary>
		/// 各定期検出処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private static void OnElapsed_TimersTimer( object sender, System.Timers.ElapsedEventArgs e )
		{
			// Both checks run on each tick. Timer_Download can hold this handler for a whole
			// aggregation run while it waits for the worker.
			Timer_AutoLogOff();
			Timer_Download();
		}

		/// <summary>
		/// Main starts and disposes this timer; Timer_Download stops it during a run and restarts
		/// it afterwards.
		/// </summary>
		private static System.Timers.Timer _Timer = new System.Timers.Timer();
		/// <summary>
		/// Cleared while the logoff message box is open, so ticks that fire meanwhile skip the
		/// check and do not open a second box.
		/// </summary>
		private static bool	_AutoLogOff = true;			//自動ログオフ有効

		/// <summary>
		/// 自動ログオフ処理
		/// </summary>
		private static void Timer_AutoLogOff()
		{
			// Logoff is checked only when a password is in use (PassUse "1"), LogoffTime is a
			// positive number of minutes and no logoff is already showing.
			if ( ProgramBase._stSequrity.PassUse == "1" && Int32.Parse( ProgramBase._stSequrity.LogoffTime ) > 0 && _AutoLogOff == true )
			{
				// Example: LogoffTime "10" and LastAccessTime 09:00:00 give a 10-minute limit, so
				// the first tick after 09:10:00 triggers the exit.
				TimeSpan ts_now = DateTime.Now - ProgramBase._stLocalData.LastAccessTime;
				TimeSpan ts_limit = new TimeSpan( 0, Int32.Parse( ProgramBase._stSequrity.LogoffTime ), 0 );

				//残り操作可能時間が、自動動作設定時間よりも長い場合は処理を行わない
				if ( ts_now > ts_limit )
				{
					//制限時間中の処理を停止
					_AutoLogOff = false;

					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, "自動ログオフ時間を経過しました。\r\nアプリケーションを終了します" );
					MessageBox.Show( "自動ログオフ時間を経過しました。\r\nアプリケーションを終了します。", "TS-500Fデータ入力ソフト",
						MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly );

					// Application.Exit asks the message loops to close. The flag is restored
					// afterwards so the check can fire again if the application keeps running, for
					// example during a form switch.
					Application.Exit();

					//フォーム切換えを行っていると途中で処理が停止するので、フラグをもとに戻す
					_AutoLogOff = true;
				}
			}
		}

		/// <summary>
		/// 自動集計処理
		/// </summary>
		private static void Timer_Download()
		{
			// The progress form is built on every tick, but it is shown only when a run starts and
			// the app was not launched by the manager.
			frmProcessingMessage waitProgressForm = new frmProcessingMessage();

			// _AutoDownloadMode is false during a run, so a tick that arrives while a run is
			// active skips the schedule test.
			if ( ProgramBase._stAutoAccount.AutoAccount && _AutoDownloadMode )
			{
				DateTime dtNow = DateTime.Now;

				//開始時刻の判定
				if ( ProgramBase._stAutoAccount.AutoStartMode == AutoAccountMode.Time )
				{
					// Time mode fires every hour at the set minute: with AutoStartTimeMinute 30,
					// runs start at 10:30:00, 11:30:00 and so on. The Second test limits a start
					// to second zero, which the 500 ms interval hits on about two ticks.
					if ( ProgramBase._stAutoAccount.AutoStartTimeMinute != dtNow.Minute || dtNow.Second != 0 )
					{
						return;
					}
				}
				else if ( ProgramBase._stAutoAccount.AutoStartMode == AutoAccountMode.Day )
				{
					// Day mode also matches the hour: hour 8 and minute 15 start a run at 08:15:00
					// each day.
					if ( ProgramBase._stAutoAccount.AutoStartTimeHour != dtNow.Hour || ProgramBase._stAutoAccount.AutoStartTimeMinute != dtNow.Minute || dtNow.Second != 0 )
					{
						return;
					}
				}
				else
				{
					// Any other mode is weekly. AutoStartWeek is compared with DayOfWeek as an
					// int, where Sunday is 0, so a value of 1 with 08:15 runs on Mondays at
					// 08:15:00. Each mismatch returns before the manager-exit check at the end.
					if ( ProgramBase._stAutoAccount.AutoStartWeek != (int)dtNow.DayOfWeek || ProgramBase._stAutoAccount.AutoStartTimeHour != dtNow.Hour
						|| ProgramBase._stAutoAccount.AutoStartTimeMinute != dtNow.Minute || dtNow.Second != 0 )
					{
						return;
					}
				}

				ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "自動集計開始" );

				// The run flag is cleared and the timer stopped before the worker starts, so no
				// further tick, and no second run, begins until the finally block restarts the
				// timer.
				_AutoDownloadMode = false;
				_Timer.Stop();

				try
				{
					AutoDownload clsAutoDownload = new AutoDownload();
					// The download runs on its own thread while this pool thread polls ProcMode.
					Thread thread = new Thread( new ThreadStart( clsAutoDownload.GetDownloadFile ) );
					thread.Name = "AutoDl";
					thread.Start();

					if ( !_MagStart )
					{
						waitProgressForm.Message = "自動集計中";
						// The progress form gets its own message loop on a task thread, so it
						// stays responsive while this thread sleeps in the polling loop.
						Task.Factory.StartNew( () =>
						{
							Application.Run( waitProgressForm );
						} );
					}

					//処理終了待ち
					do
					{
						// Checks every 500 ms. The loop has no timeout and ends only when the
						// worker reports PROC_MODE_FIN.
						Thread.Sleep( 500 );
					} while ( clsAutoDownload.ProcMode != AutoDownload.PROC_MODE_FIN );

					// Result reflects the connect, transfer, import and read steps. Spreadsheet
					// write errors are only logged by the worker and leave Result true.
					if ( !clsAutoDownload.Result )
					{
						ProgramBase.WriteTextLog( LogType.INFO, LogPath.Program, 0, "自動集計失敗" );
					}
					else
					{
						ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "自動集計終了" );
					}
				}
				catch ( Exception ex )
				{
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "例外が発生しました。（自動集計）{0}", ex.Message ) );
				}
				finally
				{
					if ( !_MagStart )
					{
						// Close is sent through BeginInvoke because the form belongs to the task
						// thread that runs its message loop.
						waitProgressForm.BeginInvoke( new MethodInvoker( waitProgressForm.Close ) );
					}
					// Restarting the timer in finally keeps the periodic checks alive even when
					// the run throws.
					_Timer.Start();
				}

				_AutoDownloadMode = true;
			}

			// A manager launch ends here after a finished run, or on any tick where
			// auto-aggregation is off or a run is still flagged active. A tick whose schedule does
			// not match has already returned and does not exit.
			if ( _MagStart )
			{
				ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "アプリケーション終了（自動集計マネージャーから起動）" );
				Application.Exit();
			}
		}

		/// <summary>
		/// 未処理例外の記録
		/// </summary>
		/// <param name="o"></param>
		private static void HandleUnhandledException( object o )
		{
			// ExceptionObject may hold an object that is not an Exception; such values are not
			// logged.
			Exception ex = o as Exception;
			if ( ex != null )
			{
				ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, "エラーが発生しました。(" + ex.Message + ")" );
			}
		}

		private static void OnUnhandledException( object sender, UnhandledExceptionEventArgs e )
		{
			HandleUnhandledException( e.ExceptionObject );
		}

		private static void OnGuiUnhandedException( object sender, ThreadExceptionEventArgs e )
		{
			HandleUnhandledException( e.Exception );
		}

		/// <summary>
		/// user.configの確認
		/// </summary>
		/// <returns>True=正常 False=異常</returns>
		private static bool CheckUserConfig()
		{
			bool blnResult = true;

			try
			{
				// Writing each setting back to itself and saving forces the per-user settings to
				// load and be written, so a damaged user.config shows up here as an exception.
				foreach ( SettingsProperty property in Properties.Settings.Default.Properties )
				{
					Properties.Settings.Default[property.Name] = Properties.Settings.Default[property.Name];
				}
				Properties.Settings.Default.Save();
			}
			catch ( Exception ex )
			{
				ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, string.Format( "user.configのアクセスに失敗しました。{0}", ex.Message ) );
				blnResult = false;

				string strConfigPath;
				try
				{
					// The path comes from the configuration API. If that call itself fails on the
					// broken file, the exception's Filename supplies the path instead.
					strConfigPath = ConfigurationManager.OpenExeConfiguration( ConfigurationUserLevel.PerUserRoamingAndLocal ).FilePath;
				}
				catch ( ConfigurationErrorsException cex )
				{
					ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, string.Format( "user.configのパス取得に失敗しました。{0}", cex.Message ) );
					strConfigPath = cex.Filename;
				}

				try
				{
					Utility.RemoveReadonlyAttribute( Path.GetDirectoryName( strConfigPath ) );
					// The file is deleted so the next launch falls back to default settings. In
					// every branch of this catch the method returns false and Main exits.
					File.Delete( strConfigPath );
					ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, "起動エラーが発生したためアプリケーションを終了します。\r\n再度アプリケーションを起動してください。" );
					MessageBox.Show( "起動エラーが発生したためアプリケーションを終了します。\r\n再度アプリケーションを起動してください。", "TS-500Fデータ入力ソフト",
						MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );
				}
				catch ( Exception dex )
				{
					ProgramBase.WriteTextLog( LogType.CAUTION, LogPath.Error, 0, string.Format( "起動エラーが発生したためアプリケーションを終了します。\r\n再度アプリケーションを起動してください。\r\n{0}", dex.Message ) );
					MessageBox.Show( "起動エラーが発生したためアプリケーションを終了します。\r\n再度アプリケーションを起動してください。", "TS-500Fデータ入力ソフト",
						MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1 );
				}
			}

			return blnResult;
		}

		private static bool _AutoDownloadMode = true;		//自動集計実行中

		private static bool _MagStart = false;              //自動集計マネージャーから起動したかどうか


		/// <summary>
		/// 自動集計モードで使用して、自動集計画面で処理を行うクラス
		/// </summary>
		class AutoDownload
		{
			/// <summary>
			/// ProcMode moves from NONE to PROCESS when GetDownloadFile starts and to FIN when it
			/// finishes; Timer_Download waits for FIN.
			/// </summary>
			public static int PROC_MODE_NONE = 0;           //未開始状態
			public static int PROC_MODE_PROCESS = 1;        //実行中
			public static int PROC_MODE_FIN = 2;            //実行終了

			private int _ProcMode;                          //処理状態
			public int ProcMode
			{
				get { return _ProcMode; }
			}

			public bool Result
			{
				get { return _Result; }
			}

			/// <summary>
			/// Starts true and is overwritten by each step, so after the first failing step it
			/// holds false.
			/// </summary>
			private bool _Result = true;                    //処理結果

			/// <summary>
			/// konstracter
			/// </summary>
			public AutoDownload()
			{
				_ProcMode = PROC_MODE_NONE;
			}

			/// <summary>
			/// データファイルダウンロード
			/// </summary>
			public void GetDownloadFile()
			{
				var key = new byte[16];
				var init_vector = new byte[16];

				// The FTP helper is built from CCryptography.DecryptBytes output. The TCP helper
				// uses the address and port from ProgramBase._stInitSelect with 3000 as its third
				// argument.
				var clsFtp = new CFtpLogic( CCryptography.DecryptBytes( key ), CCryptography.DecryptBytes( init_vector ) );

				var clsTcp = new CTcpLogic( ProgramBase._stInitSelect.IpAdr, ProgramBase._stInitSelect.Port, 3000 );

				// Working folder for both FTP transfers and the import; the statistics file is
				// later read from its SYUKEI subfolder.
				string wk_dir = Path.Combine( ProgramBase._FtpWorkPath, "TS-500_TAK" );
				string fname = String.Empty;

				byte[] sflag = new byte[2];

				CDataAccess clsDataAccess = new CDataAccess();
				List<stExportMes> stDataExportList = new List<stExportMes>();
				List<T_LINEGROUP> T_LINEGROUP = new List<T_LINEGROUP>();
				stInitSelect stInitSelect = new stInitSelect();
				stSetting stSetting = new stSetting();
				List<T_GROUP> T_GROUP = new List<T_GROUP>();
				List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> callHisInfoList = new List<CStatisticDownloadData.CALL_HIS_RECORD_INFO>();

				ActionMode iActMode = ActionMode.TS500F_Basic;

				{	//システムプロパティ
					// Flags for the start command: three TcpBit values are OR'ed into the first
					// byte, and the second byte stays zero.
					sflag[0] |= (byte)TcpBit.PROP_END;
					sflag[0] |= (byte)TcpBit.FOLDER_CHG;
					sflag[0] |= (byte)TcpBit.END;
					sflag[1] = 0x00;
				}

				_Result = true;
				// Inside the try block below, each early return sets FIN before leaving, and the
				// catch path reaches the final assignment at the end.
				_ProcMode = PROC_MODE_PROCESS;

				try
				{
					//本体装置にデータ取得依頼
					_Result = clsTcp.Connect();	//クライアント開始
					// Order with the main unit: connect, send the start command, fetch aggregate
					// files over FTP, send the download-end command, then fetch data files and
					// import settings. The first failure logs, sets FIN and returns, and the
					// finally block disconnects.
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "本体装置との接続に失敗しました。{0}", clsTcp.ErrorMessage ) );
						_Result = false;
						_ProcMode = PROC_MODE_FIN;
						//このメッセージは行わず、自動形集計終了後にメッセージを実行する
						return;
					}

					_Result = clsTcp.MachineStartCommand( sflag, true );
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, CTcpLogic.ConvCodeToStr( string.Format( "本体装置との通信に失敗しました。（通信）{0}", clsTcp.ErrorMessage ), clsTcp.ErrorCode, true ) );
						_ProcMode = PROC_MODE_FIN;

						return;
					}

					//-------------データダウンロード開始----------------
					//ファイル取得（ダウンロード）
					_Result = clsFtp.FtpSyuDownload( wk_dir );
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "本体装置との通信に失敗しました。（ファイル転送）{0}", clsFtp.ErrorMessage ) );
						_ProcMode = PROC_MODE_FIN;
						return;
					}

					//本体装置にデータ取得依頼終了通知
					_Result = clsTcp.MachineDlEndCmd( true );
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, CTcpLogic.ConvCodeToStr( string.Format( "本体装置との通信に失敗しました。（通信）{0}", clsTcp.ErrorMessage ), clsTcp.ErrorCode, true ) );
						_ProcMode = PROC_MODE_FIN;
						return;
					}
					//-------------データダウンロード----------------

					//----データファイル取得----
					_Result = clsFtp.FtpSetDownload(
						wk_dir,				//ダウンロード先
						stDataExportList,	//個人データ
						true,				//グループ使用
						true,				//全件取得
						false				//一時保存用
					);
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "本体装置との通信に失敗しました。（ファイル転送）{0}", clsFtp.ErrorMessage ) );
						_ProcMode = PROC_MODE_FIN;
						return;
					}

					// Local stSetting, stInitSelect, T_LINEGROUP and T_GROUP are passed by ref.
					// Later steps use these local copies rather than the ProgramBase ones, so the
					// GroupUse given to the spreadsheet writer comes from stInitSelect as this
					// call leaves it.
					_Result = clsDataAccess.InitSetImport(
						wk_dir,
						false,				//設定書込み
						ref stSetting,
						ref stInitSelect,	//初期設定画面Group使用は対象外
						ref T_LINEGROUP,		//回線グループ
						ref T_GROUP,				//グループ設定
						true,
						false
					);
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "設定の読み込みに失敗しました。（初期設定）{0}", clsDataAccess.ErrorMessage ) );
						_ProcMode = PROC_MODE_FIN;
						return;
					}

					//-------------データダウンロード終了----------------

					fname = Path.Combine(
						  ProgramBase._FtpWorkPath
						, "TS-500_TAK"
						, "SYUKEI"
						, "ts500syu.bin"
					);
					//-------------データファイル取得で取得したファイルの読込み----------------
					_Result = clsDataAccess.ReadStatisticDataFile( fname, ref callHisInfoList, ref iActMode );	//統計データファイル読込み
					// Reads ts500syu.bin from the SYUKEI folder under wk_dir into callHisInfoList
					// and sets iActMode, which chooses between select and basic output below.
					if ( !_Result )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "集計データの読み込みに失敗しました。{0}", clsDataAccess.ErrorMessage ) );
						_ProcMode = PROC_MODE_FIN;
						return;
					}

					CStatisticDownloadLogic clsSysLog;

					//-------------読込んだファイルをExcel形式で出力----------------
					if ( Properties.Settings.Default.AutoDownloadFilePathHistory[Properties.Settings.Default.AutoDownloadFilePathHistory.Length - 1] == '\\' )
					{
						// A trailing backslash on the output folder leads to plain concatenation;
						// otherwise Path.Combine adds the separator. Both C:\out\ and C:\out give
						// C:\out\選択モード. An empty setting fails the index and lands in the catch.
						if ( iActMode == ActionMode.TS500F_Select )
						{
							clsSysLog = new CStatisticDownloadLogic( string.Format( "{0}{1}", Properties.Settings.Default.AutoDownloadFilePathHistory, "選択モード" ), T_GROUP, callHisInfoList );
						}
						else
						{
							clsSysLog = new CStatisticDownloadLogic( string.Format( "{0}{1}", Properties.Settings.Default.AutoDownloadFilePathHistory, "基本モード" ), T_GROUP, callHisInfoList );
						}
					}
					else
					{
						if ( iActMode == ActionMode.TS500F_Select )
						{
							clsSysLog = new CStatisticDownloadLogic( Path.Combine( Properties.Settings.Default.AutoDownloadFilePathHistory, "選択モード" ), T_GROUP, callHisInfoList );
						}
						else
						{
							clsSysLog = new CStatisticDownloadLogic( Path.Combine( Properties.Settings.Default.AutoDownloadFilePathHistory, "基本モード" ), T_GROUP, callHisInfoList );
						}
					}
					CStatisticDownloadLogic.ERROR_CODE Emerr;
					// Select mode writes without a GroupUse argument, while basic mode passes the
					// imported GroupUse. The same choice repeats for the daily, weekly and monthly
					// records.
					if ( iActMode == ActionMode.TS500F_Select )
					{
						Emerr = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_HOURLY );
					}
					else
					{
						Emerr = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_HOURLY, stInitSelect.GroupUse );
					}

					// Only CAN_NOT_OPEN and WRITE_ERROR are logged. Other non-success codes are
					// neither logged nor counted as success, and none of them change _Result.
					if ( Emerr == CStatisticDownloadLogic.ERROR_CODE.CAN_NOT_OPEN || Emerr == CStatisticDownloadLogic.ERROR_CODE.WRITE_ERROR )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "時集計：集計ファイルの書き込みに失敗しました。{0}", clsSysLog.ErrorMessage ) );
					}

					CStatisticDownloadLogic.ERROR_CODE Emerr1;
					if ( iActMode == ActionMode.TS500F_Select )
					{
						Emerr1 = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_DAILY );
					}
					else
					{
						Emerr1 = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_DAILY, stInitSelect.GroupUse );
					}

					if ( Emerr1 == CStatisticDownloadLogic.ERROR_CODE.CAN_NOT_OPEN || Emerr1 == CStatisticDownloadLogic.ERROR_CODE.WRITE_ERROR )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "日集計：集計ファイルの書き込みに失敗しました。{0}", clsSysLog.ErrorMessage ) );
					}

					CStatisticDownloadLogic.ERROR_CODE Emerr2;
					if ( iActMode == ActionMode.TS500F_Select )
					{
						Emerr2 = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_WEEKLY );
					}
					else
					{
						Emerr2 = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_WEEKLY, stInitSelect.GroupUse );
					}

					if ( Emerr2 == CStatisticDownloadLogic.ERROR_CODE.CAN_NOT_OPEN || Emerr2 == CStatisticDownloadLogic.ERROR_CODE.WRITE_ERROR )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "週集計：集計ファイルの書き込みに失敗しました。{0}", clsSysLog.ErrorMessage ) );
					}
					CStatisticDownloadLogic.ERROR_CODE Emerr3;
					if ( iActMode == ActionMode.TS500F_Select )
					{
						Emerr3 = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_MONTHLY );
					}
					else
					{
						Emerr3 = clsSysLog.WriteStatisticDataToExcel( CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_MONTHLY, stInitSelect.GroupUse );
					}

					if ( Emerr3 == CStatisticDownloadLogic.ERROR_CODE.CAN_NOT_OPEN || Emerr3 == CStatisticDownloadLogic.ERROR_CODE.WRITE_ERROR )
					{
						ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "月集計：集計ファイルの書き込みに失敗しました。{0}", clsSysLog.ErrorMessage ) );
					}

					// The success message is logged only when all four writes return SUCCESS.
					if (
						Emerr == CStatisticDownloadLogic.ERROR_CODE.SUCCESS &&
						Emerr1 == CStatisticDownloadLogic.ERROR_CODE.SUCCESS &&
						Emerr2 == CStatisticDownloadLogic.ERROR_CODE.SUCCESS &&
						Emerr3 == CStatisticDownloadLogic.ERROR_CODE.SUCCESS
					)
					{
						ProgramBase.WriteTextLog( LogType.INFO, LogPath.Operation, 0, "集計ファイルを作成しました。" );
					}


				}
				catch ( Exception ex )
				{
					_Result = false;
					ProgramBase.WriteTextLog( LogType.WARNING, LogPath.Program, 0, string.Format( "例外が発生しました。（{0}）", ex.Message ) );
				}
				finally
				{
					// Disconnect runs whether the steps succeeded, returned early or threw, but
					// only when TcpStatus reports an open connection.
					if ( clsTcp.TcpStatus() == true )
					{
						clsTcp.DisConnect();
					}
				}
				// Reached after a finished sequence or a caught exception; the early returns have
				// already set FIN themselves.
				_ProcMode = PROC_MODE_FIN;
				return;
			}
		}

	}
}
