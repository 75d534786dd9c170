using System;
using System.Collections.Generic;

using RALDETO.Base;
using RALDETO.Entities;

namespace RALDETO.Logic
{
    /// <summary>
    /// 本体装置との FTP ファイル転送
    /// </summary>
    public class CFtpLogic
    {
        private readonly byte[] _Account;
        private readonly byte[] _Password;

        /// <summary>
        /// FTP のアカウントとパスワード（接続先は設定の IP アドレス）
        /// </summary>
        public CFtpLogic(byte[] account, byte[] password)
        {
            _Account = account;
            _Password = password;
        }

        public string ErrorMessage { get; private set; } = string.Empty;

        public bool FtpSetDownload(string dir, List<stExportMes> MesCheck, bool setting, bool schedule, bool message) { throw new NotImplementedException("[unit]"); }
        public bool FtpSetUpload(string dir, List<T_MESSAGE> MesTbl, List<stExportMes> MesCheck, bool setting, bool schedule, bool message) { throw new NotImplementedException("[unit]"); }
        public bool FtpDownloadMesSet(string dir) { throw new NotImplementedException("[unit]"); }
        public bool FtpGetList(string folder, ref string list) { throw new NotImplementedException("[unit]"); }
        public bool FtpSyuDownload(string dir) { throw new NotImplementedException("[unit]"); }
    }
}
