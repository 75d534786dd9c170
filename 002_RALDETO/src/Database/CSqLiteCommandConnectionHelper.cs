using System.Data.SQLite;

namespace Common.Database
{
    /// <summary>
    /// データベースエンジンのメモリ登録
    /// </summary>
    public static class CSqLiteCommandConnectionHelper
    {
        /// <summary>
        /// メモリ上のデータベースを一度開いて、CSqLite が使う SQLite エンジンを読み込んでおく
        /// </summary>
        public static void Initialise()
        {
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=:memory:"))
            {
                conn.Open();
            }
        }
    }
}
