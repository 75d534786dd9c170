/*
 * Shows the pre-write check results in a read-only grid, one row per entry, with a prompt that
 * depends on whether the list is empty. The designer-set OK and Cancel buttons close the dialog,
 * so the caller decides from the ShowDialog result.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using RALDETO.Base;

namespace RALDETO
{
    /// <summary>
    /// 書込前のデータ確認画面（確認結果の一覧を表示し、続行するか選ぶ）
    /// </summary>
    public partial class frmCheckData : frmWinProcBase
    {
        public frmCheckData(FileOperatMode mode, List<stErrorMes> errors)
        {
            InitializeComponent();
            this.lblMes.Text = errors.Count == 0
                ? "データに問題はありません。書き込みを続けますか？"
                : "以下の内容を確認してください。書き込みを続けますか？";
            foreach (stErrorMes error in errors)
            {
                // Rows keep the order of the list.
                this.dgvCheck.Rows.Add(error.Type, error.ErrorMes);
            }
        }
    }
}
