/*
 * Reads and writes T_SETTING values addressed by Section and KeyName. A missing key is signalled
 * by throwing inside the Execute action. The base class turns that into a false result with the
 * message in ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using RALDETO.Entities;

namespace RALDETO.Database
{
    /// <summary>
    /// 設定テーブル（T_SETTING）：セクションとキーで値を読み書きする
    /// </summary>
    public class CDbTable_Setting : CDbTableBase
    {
        private const string SQL_SELECT = "SELECT Section, KeyName, KeyValue FROM T_SETTING WHERE Section = @Section AND KeyName = @KeyName";
        private const string SQL_UPDATE = "UPDATE T_SETTING SET KeyValue = @KeyValue WHERE Section = @Section AND KeyName = @KeyName";

        /// <summary>
        /// リストの各行（Section・KeyName）の KeyValue を読み込む（無いキーがあれば失敗）
        /// </summary>
        public bool ReadSystemSetting(ref List<T_SETTING> lstSetting)
        {
            // Copied to a local because a ref parameter cannot be captured by a lambda. It is the
            // same list object, so the items are still updated in place.
            List<T_SETTING> list = lstSetting;
            return Execute(conn =>
            {
                foreach (T_SETTING item in list)
                {
                    List<T_SETTING> rows = Select<T_SETTING>(conn, SQL_SELECT, new SQLiteParameter("@Section", item.Section), new SQLiteParameter("@KeyName", item.KeyName));
                    if (rows.Count == 0)
                    {
                        // Stops at the first missing key; items handled before it keep their newly
                        // read values.
                        throw new Exception(string.Format("設定項目がありません。({0}/{1})", item.Section, item.KeyName));
                    }
                    // If several rows match, the first one wins.
                    item.KeyValue = rows[0].KeyValue;
                }
            });
        }

        /// <summary>
        /// セクションとキーの一致する行を読み込む（無ければ失敗）
        /// </summary>
        public bool ReadSystemSetting(ref List<T_SETTING> lstSetting, string section, string key)
        {
            List<T_SETTING> rows = null;
            bool result = Execute(conn =>
            {
                rows = Select<T_SETTING>(conn, SQL_SELECT, new SQLiteParameter("@Section", section), new SQLiteParameter("@KeyName", key));
                if (rows.Count == 0)
                {
                    throw new Exception(string.Format("設定項目がありません。({0}/{1})", section, key));
                }
            });
            if (result)
            {
                // The caller's list is replaced by the matching rows only on success.
                lstSetting = rows;
            }
            return result;
        }

        /// <summary>
        /// リストの各行の KeyValue を書き込む（無いキーがあれば何も書き込まずに失敗）
        /// </summary>
        public bool WriteSystemSetting(List<T_SETTING> lstSetting)
        {
            return Execute(conn =>
            {
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    foreach (T_SETTING item in lstSetting)
                    {
                        // Zero affected rows means no row has this Section and KeyName. Throwing
                        // before Commit rolls back the updates already made.
                        if (NonQuery(conn, tran, SQL_UPDATE, new SQLiteParameter("@KeyValue", item.KeyValue), new SQLiteParameter("@Section", item.Section), new SQLiteParameter("@KeyName", item.KeyName)) == 0)
                        {
                            throw new Exception(string.Format("設定項目がありません。({0}/{1})", item.Section, item.KeyName));
                        }
                    }
                    tran.Commit();
                }
            });
        }

        /// <summary>
        /// セクションとキーの値を書き込む
        /// </summary>
        public bool WriteSystemSetting(string section, string key, string value)
        {
            // Wrapped in a one-item list so the same missing-key rule and transaction apply.
            return WriteSystemSetting(new List<T_SETTING>() { new T_SETTING() { Section = section, KeyName = key, KeyValue = value } });
        }
    }
}
