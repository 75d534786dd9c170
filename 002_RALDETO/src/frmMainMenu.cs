/*
 * Acts as the menu hub: each button opens one dialog modally, owned by this form, and disposes it
 * once closed. USB read first asks for a drive through frmDriveSelect and passes it on; the other
 * file operations open the same form with only a different FileOperatMode. When MagStart is true
 * the menu starts minimized.
 */
using System;
using System.Windows.Forms;

using RALDETO.Base;

namespace RALDETO
{
    /// <summary>
    /// メインメニュー画面
    /// </summary>
    public partial class frmMainMenu : frmWinProcBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="MagStart">true:自動集計マネージャーから起動（最小化して表示）</param>
        public frmMainMenu(bool MagStart)
        {
            InitializeComponent();
            if (MagStart)
            {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// 画面をダイアログで開く
        /// </summary>
        private void OpenForm(Form form)
        {
            // Forms shown with ShowDialog are not disposed when closed, so the using block
            // releases them after the dialog returns.
            using (form)
            {
                form.ShowDialog(this);
            }
        }

        private void btnCountMonitor_Click(object sender, EventArgs e)
        {
            OpenForm(new frmCountMonitor());
        }

        private void btnUsbRead_Click(object sender, EventArgs e)
        {
            string drive;
            using (frmDriveSelect DriveSelect = new frmDriveSelect())
            {
                // Cancelling the drive choice opens nothing.
                if (DriveSelect.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                // The drive is copied out before the using block disposes the selector.
                drive = DriveSelect.Drive;
            }
            frmExportIｍport form = new frmExportIｍport(FileOperatMode.UsbRead);
            // The drive is set before the dialog is shown.
            form.Drive = drive;
            OpenForm(form);
        }

        private void btnUsbWrite_Click(object sender, EventArgs e)
        {
            OpenForm(new frmExportIｍport(FileOperatMode.UsbWrite));
        }

        private void btnMachineRead_Click(object sender, EventArgs e)
        {
            OpenForm(new frmExportIｍport(FileOperatMode.MachineRead));
        }

        private void btnMachineWrite_Click(object sender, EventArgs e)
        {
            OpenForm(new frmExportIｍport(FileOperatMode.MachineWrite));
        }

        private void btnChannelEdit_Click(object sender, EventArgs e)
        {
            OpenForm(new frmChannelEdit());
        }

        private void btnRegPassword_Click(object sender, EventArgs e)
        {
            OpenForm(new frmRegPassword());
        }

        private void btnEnd_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
