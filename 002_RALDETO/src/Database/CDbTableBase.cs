/*
 * Shared plumbing for the table classes. Execute runs a database action either on a connection
 * supplied at construction or on a fresh one opened and closed around it. It turns any exception
 * into ErrorMessage and a false result. Select maps result columns onto same-named properties,
 * ReplaceAll does the reverse for a whole-table rewrite, and NonQuery runs one statement in a
 * caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;

namespace RALDETO.Database
{
    /// <summary>
    /// テーブル操作の共通処理（列名とプロパティ名を対応させて読み書きする）
    /// </summary>
    public abstract class CDbTableBase
    {
        /// <summary>
        /// 呼び出し元から渡された接続（無ければ操作ごとに接続する）
        /// </summary>
        private readonly SQLiteConnection _Conn;

        /// <summary>
        /// Without a supplied connection, each Execute opens and closes its own.
        /// </summary>
        protected CDbTableBase()
        {
        }

        /// <summary>
        /// The caller owns this connection; Execute uses it but never closes it.
        /// </summary>
        protected CDbTableBase(SQLiteConnection conn)
        {
            _Conn = conn;
        }

        /// <summary>
        /// Set by the last failed Execute and not reset by a later success.
        /// </summary>
        public string ErrorMessage { get; protected set; } = string.Empty;

        /// <summary>
        /// 接続を用意して処理を行う（例外は ErrorMessage にして false を返す）
        /// </summary>
        protected bool Execute(Action<SQLiteConnection> action)
        {
            try
            {
                if (_Conn != null)
                {
                    action(_Conn);
                    return true;
                }
                CSqLite db = new CSqLite();
                db.Open();
                try
                {
                    action(db.Conn);
                }
                finally
                {
                    // Closed in finally so the connection is released even when the action throws;
                    // the exception then reaches the catch below.
                    db.Close(true);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Catches every exception, including those that subclasses throw on purpose to
                // abort an action, such as a missing setting key.
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// SQL の結果でリストを置き換える（失敗時はリストをそのままにして false）
        /// </summary>
        protected bool ReadTable<T>(string sql, ref List<T> list) where T : new()
        {
            List<T> rows = null;
            // rows is set inside the action, so on failure the caller's list is left as it was.
            if (!Execute(conn => rows = Select<T>(conn, sql)))
            {
                return false;
            }
            // The caller's variable now refers to the new list rather than a refilled old one.
            list = rows;
            return true;
        }

        /// <summary>
        /// SQL の結果を T のリストにする（列名と同じ名前のプロパティに設定）
        /// </summary>
        protected static List<T> Select<T>(SQLiteConnection conn, string sql, params SQLiteParameter[] parameters) where T : new()
        {
            List<T> rows = new List<T>();
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
            {
                cmd.Parameters.AddRange(parameters);
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        T row = new T();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            // Matches names exactly and case-sensitively. A column with no such
                            // property, or holding NULL, is skipped and keeps the value from new
                            // T().
                            PropertyInfo prop = typeof(T).GetProperty(reader.GetName(i));
                            if (prop != null && !reader.IsDBNull(i))
                            {
                                // Converts the stored type to the property type: an integer column
                                // read as Int64 5 becomes int 5. An out-of-range value throws
                                // OverflowException.
                                prop.SetValue(row, Convert.ChangeType(reader.GetValue(i), prop.PropertyType));
                            }
                        }
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// テーブルの全行を rows で置き換える
        /// </summary>
        protected static void ReplaceAll<T>(SQLiteConnection conn, string table, List<T> rows)
        {
            PropertyInfo[] props = typeof(T).GetProperties();
            List<string> names = new List<string>();
            foreach (PropertyInfo prop in props)
            {
                names.Add(prop.Name);
            }
            // Every public property becomes a column, so for table X with properties A and B this
            // yields INSERT INTO X (A, B) VALUES (@A, @B).
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES (@{2})", table, string.Join(", ", names), string.Join(", @", names));
            // The delete and all inserts share one transaction. If an insert throws, Commit is
            // skipped and disposing the transaction rolls back, keeping the old rows.
            using (SQLiteTransaction tran = conn.BeginTransaction())
            {
                using (SQLiteCommand del = new SQLiteCommand("DELETE FROM " + table, conn, tran))
                {
                    del.ExecuteNonQuery();
                }
                foreach (T row in rows)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, tran))
                    {
                        foreach (PropertyInfo prop in props)
                        {
                            cmd.Parameters.AddWithValue("@" + prop.Name, prop.GetValue(row) ?? DBNull.Value);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                tran.Commit();
            }
        }

        /// <summary>
        /// 更新・削除の SQL を実行して、対象行数を返す
        /// </summary>
        protected static int NonQuery(SQLiteConnection conn, SQLiteTransaction tran, string sql, params SQLiteParameter[] parameters)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, conn, tran))
            {
                cmd.Parameters.AddRange(parameters);
                return cmd.ExecuteNonQuery();
            }
        }
    }
}
