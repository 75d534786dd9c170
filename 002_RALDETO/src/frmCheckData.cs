using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RALDETO.Base;

namespace RALDETO
{
    /// <summary>
    /// 書込前のデータ確認画面
    /// </summary>
    public partial class frmCheckData : frmWinProcBase
    {
        public frmCheckData(FileOperatMode mode, List<stErrorMes> errors)
        {
            throw new NotImplementedException("[usb]");
        }
    }
}
