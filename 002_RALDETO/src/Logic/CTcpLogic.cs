using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RALDETO.Logic
{
    /// <summary>
    /// 本体装置との TCP コマンド通信
    /// </summary>
    public class CTcpLogic
    {
        public CTcpLogic(string ipAddress, int port, int timeout)
        {
            throw new NotImplementedException("[unit]");
        }

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 装置の応答コード（0 = 正常）
        /// </summary>
        public int ErrorCode { get; private set; }

        public int CommandTimeout { get; set; }

        public bool Connect() { throw new NotImplementedException("[unit]"); }
        public void DisConnect() { throw new NotImplementedException("[unit]"); }
        public bool TcpStatus() { throw new NotImplementedException("[unit]"); }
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
