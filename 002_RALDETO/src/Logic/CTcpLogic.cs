using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Windows.Forms;

namespace RALDETO.Logic
{
    /// <summary>
    /// 本体装置との TCP コマンド通信
    /// </summary>
    public class CTcpLogic
    {
        private readonly string _IpAddress;
        private readonly int _Port;
        private TcpClient _Client;

        /// <summary>
        /// 接続先と、接続・応答待ちのタイムアウト（ミリ秒）を設定する（接続は Connect で行う）
        /// </summary>
        public CTcpLogic(string ipAddress, int port, int timeout)
        {
            _IpAddress = ipAddress;
            _Port = port;
            CommandTimeout = timeout;
        }

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 装置の応答コード（0 = 正常）
        /// </summary>
        public int ErrorCode { get; private set; }

        public int CommandTimeout { get; set; }

        public bool Connect() { throw new NotImplementedException("[unit]"); }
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
            return _Client != null && _Client.Connected;
        }
        public bool MachineStartCommand(byte[] flags, bool keep) { throw new NotImplementedException("[unit]"); }
        public bool MachineDlEndCmd(bool keep) { throw new NotImplementedException("[unit]"); }
        public bool MachineUpEndCommand(byte[] flags) { throw new NotImplementedException("[unit]"); }
        public bool MachineCallDataDeleteCmd(byte[] option, bool alone) { throw new NotImplementedException("[unit]"); }
        public bool GetMesStatusCommand(ref List<short> sendFlg, ref List<short> sendMes, ref List<short> sendSche, ref List<short> sendSche2, bool alone) { throw new NotImplementedException("[unit]"); }
        public bool GetMachineStatusCommand(ref byte[] response, bool alone) { throw new NotImplementedException("[unit]"); }
        public bool SendRecv(int command, byte[] body, ref byte[] response, bool alone) { throw new NotImplementedException("[unit]"); }
        public void KeepCmd() { throw new NotImplementedException("[unit]"); }
        public static string ConvCodeToStr(string text, int code, bool forLog) { throw new NotImplementedException("[unit]"); }
        public static MessageBoxIcon ConvCodeToIcon(int code) { throw new NotImplementedException("[unit]"); }
    }
}
