/*
 * Lets the user pick a ready drive other than the root "/", preselecting the one saved as the last
 * export path. Drive returns the selection with a trailing separator, and OK closes the dialog
 * only when a drive is chosen.
 */
using System;
using System.IO;
using System.Linq;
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
            InitializeComponent();
            // 使用可能なドライブ（システムのルートを除く）を一覧にし、前回使用したドライブを選択する
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(x => x.IsReady && x.Name != "/"))
            {
                this.cmbDrive.Items.Add(drive.Name);
            }
            string last = Properties.Settings.Default.FileExportPathHistory;
            // Trailing separators are trimmed from the saved path before it is compared with the
            // item text.
            int index = this.cmbDrive.Items.IndexOf(last.TrimEnd(Path.DirectorySeparatorChar));
            // No match falls back to the first drive; an empty list leaves nothing selected (-1).
            this.cmbDrive.SelectedIndex = index >= 0 ? index : (this.cmbDrive.Items.Count > 0 ? 0 : -1);
        }

        /// <summary>
        /// 選択したドライブ（区切り文字で終わる）
        /// </summary>
        public string Drive
        {
            get
            {
                // With nothing selected this yields an empty name, so Drive returns just the
                // separator.
                string name = (string)this.cmbDrive.SelectedItem ?? string.Empty;
                // The separator is appended only when it is missing, so names that already end
                // with it are not doubled.
                return name.EndsWith(Path.DirectorySeparatorChar.ToString()) ? name : name + Path.DirectorySeparatorChar;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // The OK button has no DialogResult of its own, so this check can keep the dialog
            // open.
            if (this.cmbDrive.SelectedIndex < 0)
            {
                MessageBox.Show("USBメモリを選択してください。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
