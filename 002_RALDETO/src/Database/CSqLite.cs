/*
 * Opens the application's SQLite database with a fixed password and keeps that connection in Conn
 * until Close is called. Close(false) only closes it, while Close(true) also disposes it and
 * clears Conn. SqlitePassSet is meant for a database file that has no password yet: it opens the
 * file without one, sets the password, and reports failure through ErrorMessage and a false
 * result.
 */
using System;
using System.Data.SQLite;

using RALDETO.Base;

namespace RALDETO.Database
{
    /// <summary>
    /// データベース（ts-500.db）への接続
    /// </summary>
    public class CSqLite
    {
        /// <summary>
        /// データベースのパスワード
        /// </summary>
        private const string DB_PASSWORD = "TS500F-PC-DB";

        /// <summary>
        /// 接続（Open から Close まで有効）
        /// </summary>
        public SQLiteConnection Conn { get; private set; }

        /// <summary>
        /// Only SqlitePassSet sets this. Open and Close do not catch exceptions, so their failures
        /// reach the caller.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// パスワード付きで接続する
        /// </summary>
        public void Open()
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = ProgramBase._DataBaseFilePath;
            builder.Password = DB_PASSWORD;
            // With FailIfMissing, Open throws when the file is absent instead of creating a new,
            // empty database at that path.
            builder.FailIfMissing = true;
            Conn = new SQLiteConnection(builder.ToString());
            Conn.Open();
        }

        /// <summary>
        /// 接続を閉じる
        /// </summary>
        /// <param name="dispose">true:接続オブジェクトも破棄する</param>
        public void Close(bool dispose)
        {
            // Calling Close before Open, or again after a disposing Close, does nothing.
            if (Conn == null)
            {
                return;
            }
            Conn.Close();
            // With dispose false, Conn keeps pointing at the closed connection object.
            if (dispose)
            {
                Conn.Dispose();
                Conn = null;
            }
        }

        /// <summary>
        /// パスワードの無いデータベース（テンプレートのコピー）にパスワードを設定する
        /// </summary>
        public bool SqlitePassSet()
        {
            try
            {
                // The connection string has no password, so this only opens a file that is not yet
                // protected.
                using (SQLiteConnection conn = new SQLiteConnection(string.Format("Data Source={0}", ProgramBase._DataBaseFilePath)))
                {
                    conn.Open();
                    conn.ChangePassword(DB_PASSWORD);
                }
                // Clears pooled connections so that none of them still holds the file in its state
                // from before the password change.
                SQLiteConnection.ClearAllPools();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }
    }
}
