/*
 * Talks to the main unit over one TCP connection, sending length-prefixed command frames and
 * reading one reply per command. The public command methods build the body and go through
 * SendRecv. SendRecv frames the request, reads exactly the announced reply length, checks that the
 * command number is echoed and records the unit's reply code in ErrorCode. A call either reuses
 * the connection opened by Connect or, with alone set, opens a connection just for that command
 * and closes it afterwards. Any transport failure closes the connection, so later
 * shared-connection calls fail until Connect is called again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Windows.Forms;

namespace RALDETO.Logic
{
    /// <summary>
    /// 本体装置との TCP コマンド通信
    /// 電文（送受信とも）：長さ（4バイト）＋本体。要求の本体はコマンド番号（2バイト）＋データ、
    /// 応答の本体はコマンド番号（2バイト）＋応答コード（1バイト、0 = 正常）＋予備（1バイト）＋データ。数値はビッグエンディアン。
    /// </summary>
    public class CTcpLogic
    {
        #region コマンド番号・応答コード
        private const int CMD_MACHINE_STATUS = 30001;
        private const int CMD_MES_STATUS = 30002;
        private const int CMD_START_DOWNLOAD = 30010;
        private const int CMD_START_UPLOAD = 30011;
        private const int CMD_DOWNLOAD_END = 30012;
        private const int CMD_UPLOAD_END = 30013;
        private const int CMD_CALL_DATA_DELETE = 30020;
        private const int CMD_KEEP = 30030;

        /// <summary>
        /// 応答の先頭（コマンド番号・応答コード・予備）の長さ
        /// </summary>
        private const int REPLY_HEADER = 4;

        /// <summary>
        /// 装置の応答コードの意味
        /// </summary>
        private static readonly Dictionary<int, string> CODE_TEXT = new Dictionary<int, string>()
        {
            { 0xD0, "装置が対応していないコマンドです。" },
            { 0xD8, "書き込むデータがありません。" },
            { 0xD9, "動作モードの異なるデータです。" }
        };
        #endregion

        private readonly string _IpAddress;
        private readonly int _Port;
        private TcpClient _Client;
        /// <summary>
        /// Used both as the wait for Connect and as the socket send and receive timeout.
        /// </summary>
        private int _CommandTimeout;

        /// <summary>
        /// 接続先と、接続・応答待ちのタイムアウト（ミリ秒）を設定する（接続は Connect で行う）
        /// </summary>
        public CTcpLogic(string ipAddress, int port, int timeout)
        {
            _IpAddress = ipAddress;
            _Port = port;
            _CommandTimeout = timeout;
        }

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 装置の応答コード（0 = 正常）
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// 接続・応答待ちのタイムアウト（ミリ秒）
        /// </summary>
        public int CommandTimeout
        {
            get { return _CommandTimeout; }
            set
            {
                _CommandTimeout = value;
                // A change takes effect on a live socket at once; before Connect it is only
                // stored.
                if (_Client != null)
                {
                    _Client.ReceiveTimeout = value;
                    _Client.SendTimeout = value;
                }
            }
        }

        /// <summary>
        /// 装置に接続する
        /// </summary>
        public bool Connect()
        {
            // Any previous connection is closed first, so calling Connect twice leaves only one
            // socket.
            DisConnect();
            try
            {
                _Client = new TcpClient();
                IAsyncResult ar = _Client.BeginConnect(_IpAddress, _Port, null, null);
                // BeginConnect with a bounded wait gives connecting a timeout; on timeout the
                // catch below closes the pending socket.
                if (!ar.AsyncWaitHandle.WaitOne(_CommandTimeout))
                {
                    throw new TimeoutException("接続がタイムアウトしました。");
                }
                _Client.EndConnect(ar);
                // Re-assigning the property copies the stored timeout onto the new socket.
                CommandTimeout = _CommandTimeout;
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                DisConnect();
                return false;
            }
        }

        /// <summary>
        /// 切断する
        /// </summary>
        public void DisConnect()
        {
            if (_Client != null)
            {
                _Client.Close();
                _Client = null;
            }
        }

        /// <summary>
        /// 接続中か
        /// </summary>
        public bool TcpStatus()
        {
            // Connected reflects the last socket operation, so a link dropped by the peer may
            // still read as connected until a send or receive fails.
            return _Client != null && _Client.Connected;
        }

        /// <summary>
        /// 開始コマンド（ダウンロード：装置から読む／アップロード：装置に書く）
        /// </summary>
        /// <param name="flags">[0] 対象（0x01 設定、0x02 メッセージ、0x04 スケジュール）、[1] 予備</param>
        /// <param name="download">true:ダウンロード　false:アップロード</param>
        public bool MachineStartCommand(byte[] flags, bool download)
        {
            return Command(download ? CMD_START_DOWNLOAD : CMD_START_UPLOAD, flags);
        }

        /// <summary>
        /// ダウンロード終了通知
        /// </summary>
        /// <param name="completed">true:正常に取得した</param>
        public bool MachineDlEndCmd(bool completed)
        {
            // The body is one byte: 1 when the download completed, otherwise 0.
            return Command(CMD_DOWNLOAD_END, new byte[] { (byte)(completed ? 1 : 0) });
        }

        /// <summary>
        /// アップロード終了通知（装置が書き込まれたデータを反映する）
        /// </summary>
        /// <param name="flags">[0] 対象（0x01 設定、0x02 メッセージ、0x04 スケジュール）、[1] 0x01 全メッセージを置き換える</param>
        public bool MachineUpEndCommand(byte[] flags)
        {
            return Command(CMD_UPLOAD_END, flags);
        }

        /// <summary>
        /// 着信データの削除（新しい集計期間を始める）。応答コードは ErrorCode で確認する
        /// </summary>
        /// <param name="alone">true:このコマンドだけの接続で送る</param>
        public bool MachineCallDataDeleteCmd(byte[] option, bool alone)
        {
            byte[] reply = null;
            // Returns true whenever a reply arrives, even one with a nonzero code, so callers must
            // read ErrorCode.
            return SendRecv(CMD_CALL_DATA_DELETE, option, ref reply, alone);
        }

        /// <summary>
        /// メッセージ状態（必要なチャンネル、装置にあるチャンネル、予備２つ）の取得
        /// </summary>
        public bool GetMesStatusCommand(ref List<short> sendFlg, ref List<short> sendMes, ref List<short> sendSche, ref List<short> sendSche2, bool alone)
        {
            byte[] reply = null;
            // Fails on both a transport error and a nonzero reply code, and the lists are then
            // left untouched.
            if (!SendRecv(CMD_MES_STATUS, new byte[0], ref reply, alone) || ErrorCode != 0)
            {
                return false;
            }
            int pos = REPLY_HEADER;
            List<short>[] lists = { sendFlg, sendMes, sendSche, sendSche2 };
            foreach (List<short> list in lists)
            {
                // The callers' lists are cleared and refilled in place, so all four must be
                // non-null.
                list.Clear();
                // After the 4-byte header come four blocks, each a 2-byte count followed by that
                // many 2-byte values; a count of 2 followed by 00 05 00 07 gives [5, 7] and moves
                // pos by 6.
                int count = CStatisticDownloadData.ReadUShort(reply, pos);
                pos += 2;
                for (int i = 0; i < count; i++, pos += 2)
                {
                    // Values above 32767 become negative in the cast to short.
                    list.Add((short)CStatisticDownloadData.ReadUShort(reply, pos));
                }
            }
            return true;
        }

        /// <summary>
        /// 装置稼働状態の取得（応答の 4 バイト目：状態、5 バイト目：動作モード）
        /// </summary>
        public bool GetMachineStatusCommand(ref byte[] response, bool alone)
        {
            // response gets the whole reply, header included, so its data starts at index 4.
            return SendRecv(CMD_MACHINE_STATUS, new byte[0], ref response, alone) && ErrorCode == 0;
        }

        /// <summary>
        /// キープコマンド（応答は確認しない）
        /// </summary>
        public void KeepCmd()
        {
            Command(CMD_KEEP, new byte[0]);
        }

        /// <summary>
        /// コマンドを送り、応答コードが 0 なら true
        /// </summary>
        private bool Command(int command, byte[] body)
        {
            byte[] reply = null;
            return SendRecv(command, body, ref reply, false) && ErrorCode == 0;
        }

        /// <summary>
        /// コマンドを送り、応答を受信する（応答全体を response に入れる。装置の応答コードは ErrorCode）
        /// </summary>
        /// <param name="alone">true:このコマンドだけの接続で送る　false:接続中の接続で送る</param>
        /// <returns>送受信できたか</returns>
        public bool SendRecv(int command, byte[] body, ref byte[] response, bool alone)
        {
            // Cleared first so a code from an earlier command does not remain after a transport
            // failure.
            ErrorCode = 0;
            // If this connect fails, Connect has already set ErrorMessage and closed the socket.
            if (alone && !Connect())
            {
                return false;
            }
            try
            {
                if (!TcpStatus())
                {
                    throw new IOException("本体装置と接続されていません。");
                }
                NetworkStream stream = _Client.GetStream();
                byte[] frame = new byte[6 + body.Length];
                // The length field counts the command number and the body but not itself: a 2-byte
                // body gives a length of 4 and an 8-byte frame.
                WriteInt(frame, 0, 2 + body.Length);
                frame[4] = (byte)(command >> 8);
                frame[5] = (byte)command;
                Array.Copy(body, 0, frame, 6, body.Length);
                stream.Write(frame, 0, frame.Length);

                byte[] length = ReadExact(stream, 4);
                // The 4-byte prefix gives the length of the reply body, which is then read in
                // full.
                byte[] reply = ReadExact(stream, (int)CStatisticDownloadData.ReadUInt(length, 0));
                // A reply shorter than the header, or one for another command, is treated as a
                // transport error.
                if (reply.Length < REPLY_HEADER || CStatisticDownloadData.ReadUShort(reply, 0) != command)
                {
                    throw new IOException("本体装置の応答が不正です。");
                }
                response = reply;
                // The code is byte 2; a nonzero code still returns true, with ErrorMessage holding
                // the code in hex.
                ErrorCode = reply[2];
                if (ErrorCode != 0)
                {
                    ErrorMessage = string.Format("本体装置がエラーを応答しました。(0x{0:X2})", ErrorCode);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                // Closing on any error keeps the rest of a half-read reply from being taken as the
                // answer to the next command.
                DisConnect();
                return false;
            }
            finally
            {
                // Runs after both success and failure, so an alone call leaves no connection open.
                if (alone)
                {
                    DisConnect();
                }
            }
        }

        private static void WriteInt(byte[] buf, int pos, int value)
        {
            buf[pos] = (byte)(value >> 24);
            buf[pos + 1] = (byte)(value >> 16);
            buf[pos + 2] = (byte)(value >> 8);
            buf[pos + 3] = (byte)value;
        }

        private static byte[] ReadExact(NetworkStream stream, int count)
        {
            byte[] buf = new byte[count];
            int read = 0;
            while (read < count)
            {
                // Read may return fewer bytes than asked, so the loop continues until count is
                // reached; a return of 0 means the peer closed the link.
                int n = stream.Read(buf, read, count - read);
                if (n == 0)
                {
                    throw new IOException("本体装置との接続が切れました。");
                }
                read += n;
            }
            return buf;
        }

        /// <summary>
        /// メッセージに装置の応答コードの説明を付ける（ログ用はコード値も付ける）
        /// </summary>
        public static string ConvCodeToStr(string text, int code, bool forLog)
        {
            if (code == 0)
            {
                return text;
            }
            string detail;
            if (!CODE_TEXT.TryGetValue(code, out detail))
            {
                detail = "本体装置でエラーが発生しました。";
            }
            // Unknown nonzero codes get a generic detail; for the log, code 0xD8 gives "text
            // [0xD8:detail]", otherwise the detail goes on a new line.
            return forLog ? string.Format("{0} [0x{1:X2}:{2}]", text, code, detail) : string.Format("{0}\r\n{1}", text, detail);
        }

        /// <summary>
        /// 応答コードに合わせたメッセージボックスのアイコン（装置が受け付けなかった時は警告、通信の失敗はエラー）
        /// </summary>
        public static MessageBoxIcon ConvCodeToIcon(int code)
        {
            // Only the codes listed in CODE_TEXT get Warning; any other code, 0 included, gets
            // Error.
            return CODE_TEXT.ContainsKey(code) ? MessageBoxIcon.Warning : MessageBoxIcon.Error;
        }
    }
}
