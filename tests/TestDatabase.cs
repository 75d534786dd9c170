/*
 * Gives each test class instance its own temp folder and passworded database copy by pointing
 * ProgramBase's static paths there, and removes everything on Dispose.
 */
using System;
using System.IO;

using RALDETO.Base;
using RALDETO.Database;

namespace RALDETO.Tests
{
    /// <summary>
    /// テンプレートからパスワード付きのデータベースを一時フォルダに作り、プログラムのパスをそこに向ける
    /// </summary>
    public class TestDatabase : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public TestDatabase()
        {
            Directory.CreateDirectory(Dir);
            ProgramBase._RegPath = Dir;
            ProgramBase._FtpWorkPath = Path.Combine(Dir, "FtpWork");
            ProgramBase._DataBaseFilePath = Path.Combine(Dir, "ts-500.db");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ts-500.db"), ProgramBase._DataBaseFilePath);
            if (!new CSqLite().SqlitePassSet())
            {
                throw new InvalidOperationException("SqlitePassSet");
            }
            ProgramBase._stSequrity.init(ref ProgramBase._stSequrity);
        }

        public void Dispose()
        {
            // Releases pooled SQLite connections, which would otherwise keep the database file
            // open and make the folder deletion fail.
            System.Data.SQLite.SQLiteConnection.ClearAllPools();
            Directory.Delete(Dir, true);
        }
    }
}
