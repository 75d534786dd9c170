/*
 * Folder helpers that clear read-only flags and delete a whole folder tree; both return quietly
 * when the folder is missing.
 */
using System.IO;

namespace RALDETO.Base
{
    /// <summary>
    /// ファイル・フォルダ操作の共通処理
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// フォルダとその中身の読み取り専用属性を外す（フォルダが無ければ何もしない）
        /// </summary>
        public static void RemoveReadonlyAttribute(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            DirectoryInfo dir = new DirectoryInfo(path);
            dir.Attributes &= ~FileAttributes.ReadOnly;
            // AllDirectories walks every file and subfolder below path.
            foreach (FileSystemInfo info in dir.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                info.Attributes &= ~FileAttributes.ReadOnly;
            }
        }

        /// <summary>
        /// フォルダを中身ごと削除する（フォルダが無ければ何もしない）
        /// </summary>
        public static void DeleteDir(string path)
        {
            if (Directory.Exists(path))
            {
                // Read-only entries are cleared first because a recursive Directory.Delete fails
                // on them. Other errors propagate.
                RemoveReadonlyAttribute(path);
                Directory.Delete(path, true);
            }
        }
    }
}
