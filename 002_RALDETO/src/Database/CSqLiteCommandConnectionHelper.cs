using System.Data.SQLite;

using RALDETO.Base;
using RALDETO.Database;

namespace Common.Database
{
    /// <summary>
    /// データベース接続情報のメモリ登録
    /// </summary>
    public static class CSqLiteCommandConnectionHelper
    {
        /// <summary>
        /// 登録済みの接続文字列（CSqLite が使用する）
        /// </summary>
        public static string ConnectionString { get; private set; }

        /// <summary>
        /// データベースファイルとパスワードを接続文字列として登録する
        /// </summary>
        public static void Initialise()
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
            builder.DataSource = ProgramBase._DataBaseFilePath;
            builder.Password = CSqLite.DB_PASSWORD;
            builder.FailIfMissing = true;
            ConnectionString = builder.ToString();
        }
    }
}
