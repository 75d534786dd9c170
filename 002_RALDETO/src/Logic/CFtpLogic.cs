/*
 * Transfers the settings, schedule, message list, sound files and statistics file between a local
 * folder and the device over FTP. The host is taken from the current initial-selection IP address
 * at each request, and the port is 21. Each public method runs through Run, which turns exceptions
 * into ErrorMessage and a false result. Every transfer creates a fresh request with binary mode,
 * passive mode and no keep-alive. Uploads go under the UPLOAD folder, which is created first. The
 * message download fetches the list before using it to choose which sound files to download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

using RALDETO.Base;
using RALDETO.Entities;

namespace RALDETO.Logic
{
    /// <summary>
    /// 本体装置との FTP ファイル転送（接続先は設定の IP アドレス、ポート 21）
    /// 装置の保存先：SETTING.xml、SCHEDULE.xml、MESSAGE.xml、MESSAGE/（音声）、SYUKEI/ts500syu.bin（集計）。
    /// 書き込みは UPLOAD/ に置き、アップロード終了コマンドで装置が反映する。
    /// </summary>
    public class CFtpLogic
    {
        private const int FTP_PORT = 21;
        private const string FILE_SETTING = CDataAccess.FILE_SETTING;
        private const string FILE_SCHEDULE = CDataAccess.FILE_SCHEDULE;
        private const string FILE_MESSAGE = CDataAccess.FILE_MESSAGE;
        private const string FOLDER_MESSAGE = CDataAccess.FOLDER_MESSAGE;
        private const string FOLDER_UPLOAD = "UPLOAD";
        private const string FOLDER_SYUKEI = "SYUKEI";
        private const string FILE_SYUKEI = "ts500syu.bin";

        private readonly NetworkCredential _Credential;

        /// <summary>
        /// FTP のアカウントとパスワード
        /// </summary>
        public CFtpLogic(byte[] account, byte[] password)
        {
            // Trailing NUL padding is removed. For example, the bytes of "abc" followed by two
            // zero bytes give "abc".
            _Credential = new NetworkCredential(Encoding.ASCII.GetString(account).TrimEnd('\0'), Encoding.ASCII.GetString(password).TrimEnd('\0'));
        }

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 設定・スケジュール・メッセージ（一覧と選択されたメッセージの音声）を dir にダウンロードする
        /// </summary>
        public bool FtpSetDownload(string dir, List<stExportMes> MesCheck, bool setting, bool schedule, bool message)
        {
            return Run(() =>
            {
                if (setting)
                {
                    Download(FILE_SETTING, Path.Combine(dir, FILE_SETTING));
                }
                if (schedule)
                {
                    Download(FILE_SCHEDULE, Path.Combine(dir, FILE_SCHEDULE));
                }
                if (message)
                {
                    string list = Path.Combine(dir, FILE_MESSAGE);
                    // The list must be downloaded first, because the sound files to fetch are
                    // chosen from this local copy.
                    Download(FILE_MESSAGE, list);
                    HashSet<int> ids = CDataAccess.SelectedIds(MesCheck);
                    // Only selected rows with ExistFlag 1 are fetched. If a row lacks MessageId or
                    // ExistFlag, the int cast throws and the whole download reports failure.
                    foreach (XElement m in XElement.Load(list).Elements("T_MESSAGE").Where(x => ids.Contains((int)x.Attribute("MessageId")) && (int)x.Attribute("ExistFlag") == 1))
                    {
                        string wave = (string)m.Attribute("WaveFile");
                        // The remote path uses '/', while the local path uses Path.Combine.
                        // Download creates the local MESSAGE folder when needed.
                        Download(FOLDER_MESSAGE + "/" + wave, Path.Combine(dir, FOLDER_MESSAGE, wave));
                    }
                }
            });
        }

        /// <summary>
        /// 設定・スケジュール・メッセージ（一覧と選択されたメッセージの音声）を装置の UPLOAD にアップロードする
        /// </summary>
        public bool FtpSetUpload(string dir, List<T_MESSAGE> MesTbl, List<stExportMes> MesCheck, bool setting, bool schedule, bool message)
        {
            return Run(() =>
            {
                // The folder must exist before files are put into it. MakeDirectory tolerates an
                // existing folder.
                MakeDirectory(FOLDER_UPLOAD);
                if (setting)
                {
                    Upload(Path.Combine(dir, FILE_SETTING), FOLDER_UPLOAD + "/" + FILE_SETTING);
                }
                if (schedule)
                {
                    Upload(Path.Combine(dir, FILE_SCHEDULE), FOLDER_UPLOAD + "/" + FILE_SCHEDULE);
                }
                if (message)
                {
                    MakeDirectory(FOLDER_UPLOAD + "/" + FOLDER_MESSAGE);
                    Upload(Path.Combine(dir, FILE_MESSAGE), FOLDER_UPLOAD + "/" + FILE_MESSAGE);
                    HashSet<int> ids = CDataAccess.SelectedIds(MesCheck);
                    // The choice of sound files follows ExistFlag in MesTbl, and a sound file
                    // missing from dir is skipped without error.
                    foreach (T_MESSAGE m in MesTbl.Where(x => ids.Contains(x.MessageId) && x.ExistFlag == 1))
                    {
                        string wave = Path.Combine(dir, FOLDER_MESSAGE, m.WaveFile);
                        if (File.Exists(wave))
                        {
                            Upload(wave, FOLDER_UPLOAD + "/" + FOLDER_MESSAGE + "/" + m.WaveFile);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// メッセージ一覧を dir にダウンロードする
        /// </summary>
        public bool FtpDownloadMesSet(string dir)
        {
            return Run(() => Download(FILE_MESSAGE, Path.Combine(dir, FILE_MESSAGE)));
        }

        /// <summary>
        /// フォルダのファイル名の一覧（改行区切り）
        /// </summary>
        public bool FtpGetList(string folder, ref string list)
        {
            // The caller's list keeps its value when the request fails.
            string names = null;
            bool result = Run(() =>
            {
                // The trailing slash addresses the folder itself, and the response is the name
                // listing read as text.
                using (FtpWebResponse res = (FtpWebResponse)Request(folder + "/", WebRequestMethods.Ftp.ListDirectory).GetResponse())
                using (StreamReader reader = new StreamReader(res.GetResponseStream()))
                {
                    names = reader.ReadToEnd();
                }
            });
            if (result)
            {
                list = names;
            }
            return result;
        }

        /// <summary>
        /// 集計ファイル（SYUKEI\ts500syu.bin）を dir にダウンロードする
        /// </summary>
        public bool FtpSyuDownload(string dir)
        {
            // The local SYUKEI subfolder is created by Download if it is missing.
            return Run(() => Download(FOLDER_SYUKEI + "/" + FILE_SYUKEI, Path.Combine(dir, FOLDER_SYUKEI, FILE_SYUKEI)));
        }

        private bool Run(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }

        private FtpWebRequest Request(string path, string method)
        {
            // The IP address is read at each request, so a change to the setting takes effect on
            // the next transfer.
            FtpWebRequest req = (FtpWebRequest)WebRequest.Create(new UriBuilder("ftp", ProgramBase._stInitSelect.IpAdr, FTP_PORT, path).Uri);
            req.Method = method;
            req.Credentials = _Credential;
            req.UseBinary = true;
            req.UsePassive = true;
            // Without keep-alive, each request closes its control connection when it finishes.
            req.KeepAlive = false;
            return req;
        }

        private void Download(string remote, string local)
        {
            // Creates the local folder, and File.Create overwrites any existing file of the same
            // name.
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            using (WebResponse res = Request(remote, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream src = res.GetResponseStream())
            using (FileStream dst = File.Create(local))
            {
                src.CopyTo(dst);
            }
        }

        private void Upload(string local, string remote)
        {
            FtpWebRequest req = Request(remote, WebRequestMethods.Ftp.UploadFile);
            using (Stream dst = req.GetRequestStream())
            using (FileStream src = File.OpenRead(local))
            {
                src.CopyTo(dst);
            }
            // Getting the response after the request stream is closed completes the upload. Errors
            // the server reports appear here as a WebException.
            req.GetResponse().Close();
        }

        /// <summary>
        /// フォルダを作る（既にあれば何もしない）
        /// </summary>
        private void MakeDirectory(string remote)
        {
            try
            {
                Request(remote, WebRequestMethods.Ftp.MakeDirectory).GetResponse().Close();
            }
            catch (WebException ex)
            {
                FtpWebResponse res = ex.Response as FtpWebResponse;
                // A 550 reply (ActionNotTakenFileUnavailable) is treated as "already exists". Any
                // other error, or an exception without an FTP response, is rethrown.
                if (res == null || res.StatusCode != FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    throw;
                }
            }
        }
    }
}
