/*
 * Declares the user-scoped settings that are read and written through Settings.Default, together
 * with their default values; changed values stay in memory until Save is called on Default.
 */
using System.Configuration;

namespace RALDETO.Properties
{
    /// <summary>
    /// ユーザー設定（user.config）
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that property access from several threads is
        /// serialized.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// サービスモード（データ通信モード）で起動中
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ServiceMode
        {
            // The indexer returns object, so the stored value is cast back to the property type.
            get { return (bool)this["ServiceMode"]; }
            set { this["ServiceMode"] = value; }
        }

        /// <summary>
        /// 自動集計ファイルの出力先フォルダ
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("TS-500F集計")]
        public string AutoDownloadFilePathHistory
        {
            get { return (string)this["AutoDownloadFilePathHistory"]; }
            set { this["AutoDownloadFilePathHistory"] = value; }
        }

        /// <summary>
        /// 最後に使用した USB メモリーのドライブ
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FileExportPathHistory
        {
            get { return (string)this["FileExportPathHistory"]; }
            set { this["FileExportPathHistory"] = value; }
        }
    }
}
