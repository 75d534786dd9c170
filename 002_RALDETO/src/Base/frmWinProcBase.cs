using System.Windows.Forms;

using RALDETO.Share;

namespace RALDETO.Base
{
    /// <summary>
    /// 画面の基底クラス
    /// </summary>
    public class frmWinProcBase : Form
    {
        /// <summary>
        /// この画面を閉じた後に開く画面
        /// </summary>
        public TabForm NextForm { get; set; }
    }
}
