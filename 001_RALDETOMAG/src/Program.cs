/*
 * Lets only one instance run at a time: Main creates a named mutex, exits with a console message
 * if that throws, shows a warning and exits if another process already holds the mutex, and
 * otherwise runs frmMain's message loop.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace RALDETO_MAG
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン タイトル テキスト定義
        /// </summary>
        private const string APP_TITLE_TEXT_CLI = "FENTEBEX TS-500F MAG";
        private static string _ApplicationTitle = "FENTEBEX TS-500F MAG";

		/// <summary>
		/// 二重起動防止で使用するミューテックス
		/// </summary>
		private static Mutex _mutex;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            //二重起動防止
            try
            {
                _mutex = new Mutex(false, "TS-500F MAG");
            }
            catch (UnauthorizedAccessException ex)
            {
                Console.WriteLine(ex.Message + "\n別のユーザーで実行されている可能性があります。");
                return;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }
            // A zero timeout makes WaitOne return at once. The mutex is never released, so this
            // process holds it until it exits.
            if (!_mutex.WaitOne(0, false))
            {
                MessageBox.Show("既に起動しています。",
                    _ApplicationTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }
    }
}
