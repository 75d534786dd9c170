using System;
using System.Windows.Forms;

namespace RALDETO
{
    /// <summary>
    /// USBメモリーのドライブ選択画面
    /// </summary>
    public partial class frmDriveSelect : Base.frmWinProcBase
    {
        public frmDriveSelect()
        {
            throw new NotImplementedException("[usb]");
        }

        /// <summary>
        /// 選択したドライブ
        /// </summary>
        public string Drive
        {
            get { throw new NotImplementedException("[usb]"); }
        }
    }
}
