/*
 * Fills and maintains the message-selection grid on the export/import form. UpdateMesList gets
 * message records from one of four sources chosen by _Mode: a folder on the selected drive, the
 * machine over FTP for reading, the machine over FTP for writing, or the local channel data. It
 * sets each record's ExistFlag and rebuilds dgvMes from the list, painting rows whose flag is 0
 * gray and making their checkbox read-only. The two checkbox handlers then keep column 0 of dgvMes
 * in step with the all-select check boxes. Gray rows are found later only by their back color, so
 * UpdateMesList must run before the click handler relies on them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RALDETO.Base;

namespace RALDETO
{
    public partial class frmExportIｍport : frmWinProcBase
    {
        /// <summary>
        /// Commits any pending edit in the checkbox column first, so the value read below is the
        /// state after the click rather than the old one.
        /// </summary>
        private void dgvMes_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            foreach (DataGridViewCell cell in dgvMes.SelectedCells)
            {
                if (cell.ColumnIndex == 0)
                {
                    dgvMes.EndEdit();
                    dgvMes.Refresh();
                }
            }

            // Header clicks arrive with RowIndex -1 and are ignored.
            if (e.RowIndex >= 0)
            {
                // When the clicked row ends up unchecked, every gray row is forced back to false,
                // undoing any tick that chbAllSelect put on them, and the message all-select box
                // is unticked.
                if (!(bool)dgvMes.Rows[e.RowIndex].Cells[0].Value)
                {
                    foreach (DataGridViewRow row in dgvMes.Rows)
                    {
                        if (row.DefaultCellStyle.BackColor == Color.Gray)
                        {
                            row.Cells[0].Value = false;
                        }
                    }
                    _MesCheckClear = false;
                    chbMessAllSelect.Checked = false;
                }
            }
        }
        /// <summary>
        /// Copies the master check box to the three section check boxes and to every grid row, gray
        /// rows included. While it is ticked, gbxAllSelect is disabled; it is re-enabled when the
        /// box is unticked.
        /// </summary>
        private void chbAllSelect_CheckedChanged(object sender, EventArgs e)
        {
            this.chbInitSet.Checked = this.chbAllSelect.Checked;
            this.chbSchedule.Checked = this.chbAllSelect.Checked;
            this.chbMessAllSelect.Checked = this.chbAllSelect.Checked;

            foreach (DataGridViewRow row in dgvMes.Rows)
            {
                row.Cells[0].Value = this.chbAllSelect.Checked;
            }

            if (this.chbAllSelect.Checked)
            {
                this.gbxAllSelect.Enabled = false;
            }
            else
            {
                this.gbxAllSelect.Enabled = true;
            }

        }
        /// <summary>
        /// Returns false only when an FTP step fails in a machine mode, after logging a warning and
        /// showing an error box; the grid is then left unchanged. Otherwise it clears and refills
        /// dgvMes and returns true. AllSelect matters only in the final branch, where it chooses
        /// DataAccess.ActionMode over the initial-selection ActMode.
        /// </summary>
        private bool UpdateMesList(bool AllSelect)
        {
            List<Entities.T_MESSAGE> MesTbl = new List<Entities.T_MESSAGE>();

            SoundLogic.CChannelLogic ChannelLogic = new SoundLogic.CChannelLogic();
            Logic.CDataAccess DataAccess = new Logic.CDataAccess();
            List<stExportMes> stExportMes = new List<stExportMes>();

            // If importing the set from the fixed folder on _DriveName fails, the table is read
            // from the local database and initialised instead.
            if (_Mode == FileOperatMode.UsbRead)
            {
                string DirName = System.IO.Path.Combine(_DriveName, "TS-500_TAK");

                if (!DataAccess.MessageSetImport(DirName, stExportMes, 0, false, ref MesTbl, true, true, false))
                {
                    Database.CDbTable_Message DbTable_Message = new Database.CDbTable_Message();
                    DbTable_Message.ReadMessageTbl(ref MesTbl);
                    Base.ProgramBase.InitialMessageTbl(ref MesTbl, 0);
                }

                // The channel list is built from MesTbl, and its own MesTbl replaces the local
                // list, so ExistFlag is set on the records that will actually be shown.
                ChannelLogic.ReadChannelList(MesTbl, DataAccess.ActionMode);

                MesTbl = ChannelLogic.MesTbl;
                foreach (Entities.T_MESSAGE Message in MesTbl)
                {
                    // Existence is checked per message as
                    // <drive>\TS-500_TAK\MESSAGE\<WaveFile>.
                    if (System.IO.File.Exists(System.IO.Path.Combine(DirName, "MESSAGE", Message.WaveFile)))
                    {
                        Message.ExistFlag = 1;
                    }
                    else
                    {
                        Message.ExistFlag = 0;
                    }
                }
            }

            else if (_Mode == FileOperatMode.MachineRead)
            {
                // placeholder: encrypted FTP account data
                byte[] userKey1 = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                byte[] initVector1 = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                // The FTP helper is built from the decrypted key and vector arrays. The message
                // set is downloaded into a fixed folder under the FTP work path.
                Logic.CFtpLogic FtpLogic = new Logic.CFtpLogic(Logic.CCryptography.DecryptBytes(userKey1), Logic.CCryptography.DecryptBytes(initVector1));
                string DirName = System.IO.Path.Combine(Base.ProgramBase._FtpWorkPath, "TS-500_NORBERIA");
                string FileList = string.Empty;

                // When the machine's mode differs from the current ActMode, the initial-setting,
                // schedule and message sections are disabled, but the list is still loaded.
                if (_MachineMode != Base.ProgramBase._stInitSelect.ActMode)
                {
                    this.chbInitSet.Enabled = false;
                    this.chbSchedule.Enabled = false;
                    this.gbxMes.Enabled = false;
                }

                // The MESSAGE listing is kept in FileList for the existence check below. If the
                // listing or the download fails, the method returns before touching the grid.
                if (!FtpLogic.FtpGetList("MESSAGE", ref FileList))
                {
                    Base.ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("本体装置との通信に失敗しました。{0}", FtpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との通信に失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (!FtpLogic.FtpDownloadMesSet(DirName))
                {
                    Base.ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("本体装置との通信に失敗しました。({0})", FtpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との通信に失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (!DataAccess.MessageSetImport(DirName, stExportMes, 0, false, ref MesTbl, true, true, false))
                {
                    Database.CDbTable_Message DbTable_Message = new Database.CDbTable_Message();
                    DbTable_Message.ReadMessageTbl(ref MesTbl);
                    Base.ProgramBase.InitialMessageTbl(ref MesTbl, 0);
                }

                ChannelLogic.ReadChannelList(MesTbl, DataAccess.ActionMode);
                MesTbl = ChannelLogic.MesTbl;
                // For a listing line "MESSAGE/a.wav", GetFileName yields "a.wav", so a record
                // whose WaveFile is "a.wav" gets flag 1. An empty WaveFile always gets 0, even
                // though splitting on CR and LF produces empty entries.
                foreach (Entities.T_MESSAGE Message in MesTbl)
                {
                    // Presence is a whole-name match against the file names in the FTP listing.
                    if (FileList.Split(new char[] { '\r', '\n' }).Select(System.IO.Path.GetFileName).Contains(Message.WaveFile) && Message.WaveFile != string.Empty)
                    {
                        Message.ExistFlag = 1;
                    }
                    else
                    {
                        Message.ExistFlag = 0;
                    }
                }

            }

            else if (_Mode == FileOperatMode.MachineWrite)
            {
                // placeholder: encrypted FTP account data
                byte[] userKey1 = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                byte[] initVector1 = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                Logic.CFtpLogic FtpLogic = new Logic.CFtpLogic(Logic.CCryptography.DecryptBytes(userKey1), Logic.CCryptography.DecryptBytes(initVector1));
                string DirName = System.IO.Path.Combine(Base.ProgramBase._FtpWorkPath, "TS-500_NORBERIA");
                string FileList = string.Empty;

                // The local database table is read before any FTP traffic. This copy, not the
                // downloaded set, feeds the channel list shown in the grid.
                Database.CDbTable_Message DbTable_Message = new Database.CDbTable_Message();
                List<Entities.T_MESSAGE> MesTbl_temp = new List<Entities.T_MESSAGE>();
                DbTable_Message.ReadMessageTbl(ref MesTbl_temp);

                if (_MachineMode != Base.ProgramBase._stInitSelect.ActMode)
                {
                    this.chbInitSet.Enabled = false;
                    this.chbSchedule.Enabled = false;
                    this.gbxMes.Enabled = false;
                }

                if (!FtpLogic.FtpGetList("MESSAGE", ref FileList))
                {
                    Base.ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("本体装置との通信に失敗しました。{0}", FtpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との通信に失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (!FtpLogic.FtpDownloadMesSet(DirName))
                {
                    Base.ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("本体装置との通信に失敗しました。({0})", FtpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との通信に失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // The downloaded set is imported twice: once into MesTbl and once into the field
                // _MesTblMachineWrite, which outlives this call. On failure, each is only
                // initialised, without a database read.
                if (!DataAccess.MessageSetImport(DirName, stExportMes, 0, false, ref MesTbl, true, true, false))
                {
                    Base.ProgramBase.InitialMessageTbl(ref MesTbl, 0);
                }

                /// 機器書き込みメッセージ設定
                if (!DataAccess.MessageSetImport(DirName, stExportMes, 0, false, ref _MesTblMachineWrite, true, true, false))
                {
                    Base.ProgramBase.InitialMessageTbl(ref _MesTblMachineWrite, 0);
                }

                MesTbl.Select(x => x.ExistFlag = 0).ToArray();

                // A fresh channel helper builds the list from the database copy under the
                // initial-selection ActMode. Its MesTbl replaces the imported one, so the flags
                // shown come from the database records.
                ChannelLogic = new SoundLogic.CChannelLogic();
                ChannelLogic.ReadChannelList(MesTbl_temp, Base.ProgramBase._stInitSelect.ActMode);
                MesTbl = ChannelLogic.MesTbl;

                if (_MachineMode != Base.ProgramBase._stInitSelect.ActMode)
                {
                    this.chbInitSet.Enabled = false;
                    this.chbSchedule.Enabled = false;
                    this.gbxMes.Enabled = false;
                }
            }
            else
            {
                // In the default mode no files are checked; the channel data is read directly and
                // ExistFlag stays as the helper left it.
                if (AllSelect)
                {
                    ChannelLogic.ReadChannel(DataAccess.ActionMode);
                }
                else
                {
                    ChannelLogic.ReadChannel(Base.ProgramBase._stInitSelect.ActMode);
                }
                MesTbl = ChannelLogic.MesTbl;
            }

            // The rows are rebuilt from scratch, so earlier ticks are lost and every new row
            // starts unchecked. Records with a MessageChannelId of 0 or below get no row.
            dgvMes.Rows.Clear();
            foreach (RALDETO.Entities.T_MESSAGE Message in MesTbl)
            {
                if (Message.MessageChannelId > 0)
                {
                    // For these ids the number column is left blank and only the channel name is
                    // shown.
                    if (Message.MessageChannelId == 300 || Message.MessageId == 310 || Message.MessageId == 320)
                    {
                        this.dgvMes.Rows.Add(false, string.Empty, string.Format("{0}", Message.MessageChannelName));
                    }
                    else
                    {
                        this.dgvMes.Rows.Add(false, string.Format("{0}", Message.MessageChannelId), string.Format("{0}", Message.MessageChannelName));
                    }

                    // A missing message gets a gray row and a read-only checkbox. The gray color
                    // is the marker that dgvMes_CellContentClick later searches for.
                    if (Message.ExistFlag == 0)
                    {
                        this.dgvMes.Rows[dgvMes.RowCount - 1].DefaultCellStyle.BackColor = Color.Gray;
                        this.dgvMes.Rows[dgvMes.RowCount - 1].Cells[0].ReadOnly = true;
                    }
                }
            }

            // This method only ever enables the grid, never disables it, so when chbMes is
            // unticked the grid keeps whatever state it already had.
            if (chbMes.Checked)
            {
                dgvMes.Enabled = true;
            }

            return true;
        }
    }
}
