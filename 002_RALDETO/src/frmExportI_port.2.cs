/*
 * Handles the Export and Return buttons and the select-all checkbox of the export/import dialog.
 * On Export it checks that something is selected and builds a list of per-channel message check
 * flags from the grid. For write modes it runs CheckData on a worker thread and lets the user
 * review the errors. It then picks a target folder (the FTP work folder for device modes, a drive
 * for USB and file modes) and does mode-specific preparation. Finally it passes the path, FTP/TCP
 * helpers, check list and message table through form fields to the ExImProc and ExImKeep threads,
 * while a modal wait form blocks the UI until _Result can be read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Microsoft.VisualBasic.Devices;
using Microsoft.VisualBasic.FileIO;

using RALDETO.Base;
using RALDETO.Logic;
using RALDETO.Entities;
using RALDETO.SoundLogic;
using RALDETO.Database;


namespace RALDETO
{
    /// <summary>
    /// ファイル入出力クラスです。
    /// </summary>
    public partial class frmExportIｍport : frmWinProcBase
    {
        #region イベント処理
            #region ボタン押下処理
            /// <summary>
            /// Exportクリックイベントです。
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void btnExport_Click(object sender, EventArgs e)
            {                
                // Receives the target folder; set in the save-destination region and then copied
                // to _OutFileName for the worker thread.
                string FilePath = string.Empty;                         ///パス格納用
                // Starts true, so the message table read below runs; each cancel or failure path
                // sets it false before returning.
                bool OutFlag = true;
                // Per-channel flags that tell the worker threads which messages to transfer;
                // filled only when chbMes ends up checked.
                List<stExportMes> MessageCheck = new List<stExportMes>();                

                CDataAccess CDataAccess = new CDataAccess();
                CDbTable_Message cdbTable_Message = new CDbTable_Message();
                
                List<T_MESSAGE> MesTbl = new List<T_MESSAGE>();    

                // The FTP user name and password are kept as encrypted byte arrays and turned into
                // text by CCryptography.DecryptBytes when CFtpLogic is built.
                byte[] FtpUserBytes = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                byte[] FtpPasswordBytes = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                CFtpLogic FtpLogic = new CFtpLogic(CCryptography.DecryptBytes(FtpUserBytes), CCryptography.DecryptBytes(FtpPasswordBytes));
                // Uses the device address and port from the initial settings, with 60000 as the
                // third argument; the finally block disconnects it if it is still connected.
                CTcpLogic TcpLogic = new CTcpLogic(ProgramBase._stInitSelect.IpAdr, ProgramBase._stInitSelect.Port, 60000);


                #region チェックされている項目が無かった場合はメッセージボックスを表示
                // When neither the initial settings nor the schedule is checked, at least one grid
                // row or the select-all box must be checked; the warning text depends on whether
                // the mode reads or writes.
                if (this.chbInitSet.Checked == false 
                    && this.chbSchedule.Checked == false)
                {
                    // Column 0 holds each row's check state, read by parsing its string form as a
                    // bool.
                    if (dgvMes.Rows.Cast<DataGridViewRow>().Count(x => bool.Parse(x.Cells[0].Value.ToString()) == true) == 0 && this.chbMessAllSelect.Checked == false)
                    {
                        if (_Mode == FileOperatMode.MachineRead || _Mode == FileOperatMode.UsbRead)
                        {
                            MessageBox.Show("読み込む項目が選択されていません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        else
                        {
                            MessageBox.Show("書き込む項目が選択されていません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                        return;
                    }
                }
                #endregion

                // In device write mode, a change of operating mode (_MachineMode differs from the
                // current ActMode) needs confirmation; the default button is No.
                if (_Mode == FileOperatMode.MachineWrite)
                {
                    if (_MachineMode != ProgramBase._stInitSelect.ActMode)
                    {
                        if (MessageBox.Show("動作モード変更をしてよろしいですか？", "TS-500Fデータ入力ソフト", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            return;
                        }
                    }
                }

                try
                {
                    #region メッセージ設定テーブルを読み込み
                    // Loads the full message table into MesTbl; it supplies the channel attributes
                    // copied further down and is the fallback table for USB writes.
                    if (OutFlag == true)
                    {
                        cdbTable_Message.ReadMessageTbl(ref MesTbl); 
                    }
                    #endregion

                    #region メッセージ情報にチェック状態の有無を確認
                    // chbMes is derived here rather than set by the user: it is checked when any
                    // row is checked or select-all is on.
                    if (dgvMes.Rows.Cast<DataGridViewRow>().Count(x => bool.Parse(x.Cells[0].Value.ToString()) == true) > 0 || chbMessAllSelect.Checked == true)
                    {
                        this.chbMes.Checked = true;
                    }
                    else
                    {
                        this.chbMes.Checked = false;
                    }
                    #endregion

                    #region メッセージ情報に対するチェック状態の情報を作成
                    if (this.chbMes.Checked == true)
                    {
                        // A channel-0 entry marked unchecked heads the list whenever messages are
                        // included.
                        stExportMes MessageCheck_Base = new stExportMes() { MesCh = 0, MesCheck = false };
                        MessageCheck.Add(MessageCheck_Base);

                        foreach (DataGridViewRow temp in this.dgvMes.Rows)
                        {
                            stExportMes _Messages = new stExportMes();

                            // Three named rows get fixed channels (greeting 300, guidance 80, end
                            // guidance 90). Every other row parses column 1 as an int, so a row
                            // showing "12" gives MesCh 12.
                            if (temp.Cells[2].Value.ToString() == "挨拶メッセージ")
                            {
                                _Messages.MesCh = 300;
                            }
                            else if (temp.Cells[2].Value.ToString() == "案内メッセージ")
                            {
                                _Messages.MesCh = 80;
                            }
                            else if (temp.Cells[2].Value.ToString() == "終了案内")
                            {
                                _Messages.MesCh = 90;
                            }
                            else
                            {
                                _Messages.MesCh = int.Parse(temp.Cells[1].Value.ToString());
                            }

                            // Gray rows are disabled and are forced unchecked whatever their
                            // checkbox shows; other rows cast column 0 directly to bool.
                            if (temp.DefaultCellStyle.BackColor == Color.Gray)
                            {
                                _Messages.MesCheck = false;
                            }
                            else
                            {
                                _Messages.MesCheck = (bool)temp.Cells[0].Value;
                            }
                            MessageCheck.Add(_Messages);
                        }
                    }
                    #endregion

                    #region 出力対象が「USBメモリ」「装置」[書込]の場合は情報チェック、容量チェック
                    // For the three write modes, CheckData validates the data on a worker thread
                    // while the wait form blocks. A false _Result aborts; otherwise frmCheckData
                    // shows _ErrorTbl and continues only on OK.
                    if (_Mode == FileOperatMode.UsbWrite || _Mode == FileOperatMode.MachineWrite || _Mode == FileOperatMode.FileWrite)
                    {
                        // Assigned before the thread starts, because CheckData reads the list from
                        // this field.
                        _MessageCheck = MessageCheck;
                        Thread threadCheckData = new Thread(new ThreadStart(this.CheckData));
                        threadCheckData.Name = "CheckData";
                        threadCheckData.Start();

                        _waitProgressForm = new frmProcessingMessage();
                        _waitProgressForm.Message = "しばらくお待ちください。";
                        // ShowDialog blocks here until the wait form is closed, so _Result is read
                        // only after that point.
                        _waitProgressForm.ShowDialog(this);
                        _waitProgressForm.Refresh();
                        if (_Result == false)
                        {
                            return;
                        }

                        // The review dialog is opened with UsbWrite mode for all three write
                        // modes.
                        using (frmCheckData CheckData = new frmCheckData(FileOperatMode.UsbWrite, _ErrorTbl))
                        {
                            OutFlag = (CheckData.ShowDialog(this) == DialogResult.OK);
                            if (OutFlag == false)
                            {
                                return;
                            }
                        }
                    }
                    #endregion

                    #region 出力保存先の情報を設定
                    // Device modes stage their files in the TS-500_TAK folder under the FTP work
                    // path.
                    if (_Mode == FileOperatMode.MachineRead || _Mode == FileOperatMode.MachineWrite)
                    {
                        FilePath = Path.Combine(ProgramBase._FtpWorkPath, "TS-500_TAK");
                    }
                    else
                    {
                        // For a USB write the user picks a drive. Any existing export on it is
                        // imported into _MesTblMachineWrite by MessageSetImport; if that returns
                        // false, the database table MesTbl is used instead.
                        if (_Mode == FileOperatMode.UsbWrite)
                        {
                            using (frmDriveSelect DriveSelect = new frmDriveSelect())
                            {
                                if (DriveSelect.ShowDialog(this) != DialogResult.OK)
                                {
                                    OutFlag = false;
                                    return;
                                }
                                _DriveName = DriveSelect.Drive;
                            }

                            CDbTable_Message cdbTable_Message2 = new CDbTable_Message();
                            List<T_MESSAGE> MesTblMachineRead = new List<T_MESSAGE>();

                            string TackPath = Path.Combine(_DriveName, "TS-500_TAK");

                            cdbTable_Message2.ReadMessageTbl(ref MesTblMachineRead);
                            bool b = CDataAccess.MessageSetImport(TackPath, MessageCheck, 0, false, ref _MesTblMachineWrite, true, true, false);

                            if (!b)
                            {
                                _MesTblMachineWrite = MesTbl;
                            }
                        }

                        // The drive name and folder are joined with no separator added, so a drive
                        // of "E:\" gives "E:\TS-500_TAK".
                        FilePath = string.Format(@"{0}{1}", _DriveName, "TS-500_TAK");
                    }
                    #endregion

                    switch (_Mode)
                    {
                        #region USBメモリ[読込]
                        // When reading everything from USB, InitialMessageTbl resets MesTbl before
                        // the import.
                        case FileOperatMode.UsbRead:
                            if (this.chbMessAllSelect.Checked == true)
                            {
                                ProgramBase.InitialMessageTbl(ref MesTbl, 0);
                            }
                            break;
                        #endregion

                        #region USBメモリ[書込]
                        case FileOperatMode.UsbWrite:
                            // Free space is checked on the drive holding the target path; less
                            // than 300000000 bytes (about 300 MB) is logged and cancels the write.
                            DriveInfo driveInfoUsb = new DriveInfo(FilePath);
                            if (driveInfoUsb.TotalFreeSpace < 300000000)
                            {
                                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, "空き容量が足りません。");
                                MessageBox.Show("空き容量が足りません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                OutFlag = false;
                                return;
                            }

                            if (MessageBox.Show("USBメモリに書き込みしてよろしいですか？", "TS-500Fデータ入力ソフト", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                OutFlag = false;
                                return;
                            }

                            // When writing all messages over an existing folder, the previous
                            // export files for MesTbl's messages are deleted first.
                            if (chbMessAllSelect.Checked == true && FileSystem.DirectoryExists(FilePath) == true)
                            {
                                CDataAccess.DeleteExportFile(MesTbl, FilePath, false, false, true, false);
                            }

                            break;
                        #endregion

                        #region 装置[読込]
                        case FileOperatMode.MachineRead:
                            // Reading everything from the device resets the table and clears the
                            // staging folder under the FTP work path.
                            if (this.chbMessAllSelect.Checked == true)
                            {
                                ProgramBase.InitialMessageTbl(ref MesTbl, 0);
                                CDataAccess.DeleteExportFile(MesTbl, Path.Combine(ProgramBase._FtpWorkPath, "TS-500_TAK"), false, false, true, false);
                            }

                            // The database file is copied over the temp path; if the database file
                            // is missing, the read is logged as failed and stops.
                            if (FileSystem.FileExists(ProgramBase._DataBaseFilePath) == true)
                            {
                                FileSystem.CopyFile(ProgramBase._DataBaseFilePath, ProgramBase._DataBaseTempFilePath, true);
                            }
                            else
                            {
                                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, "設定の読み込みに失敗しました。(Temp)");
                                MessageBox.Show("設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                OutFlag = false;
                                return;
                            }

                            break;
                        #endregion

                        #region 装置[書込]
                        case FileOperatMode.MachineWrite:
                            // Last confirmation before writing to the device; the default button
                            // is No.
                            if (MessageBox.Show("装置に書き込みしてよろしいですか？", "TS-500Fデータ入力ソフト", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No)
                            {
                                return;
                            }
                            break;
                        #endregion
                    }

                    #region スレッドへ渡す情報を作成
                    // Counts the rows that are not gray (the enabled channels); passed on as
                    // _MesCnt.
                    int tmp = (dgvMes.Rows.Cast<DataGridViewRow>().Count(x => x.DefaultCellStyle.BackColor != Color.Gray));

                    // These fields carry the state to ExImProc and ExImKeep on their own threads,
                    // so they are assigned before the threads start.
                    _OutFileName = FilePath;
                    _FtpLogic = FtpLogic;
                    _TcpLogic = TcpLogic;
                    _MessageCheck = MessageCheck;
                    #endregion

                    // For partial writes to the device or USB, rows of _MesTblMachineWrite for
                    // checked channels get their attributes from the database table MesTbl. Rows
                    // for unchecked channels keep the values already in _MesTblMachineWrite.
                    if ((_Mode == FileOperatMode.MachineWrite && chbMessAllSelect.Checked == false) || (_Mode == FileOperatMode.UsbWrite && chbMessAllSelect.Checked == false))
                    {
                        foreach (stExportMes Li in _MessageCheck)
                        {
                            if (Li.MesCheck == true)
                            {
                                // The message ID comes from the channel and the current ActMode
                                // through GetMessageId, and each attribute is looked up
                                // separately. If no row matches, FirstOrDefault gives null for the
                                // strings and 0 for the ints.
                                string ChName = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.MessageChannelName).FirstOrDefault();
                                string ChNamePBS = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.MessageChannelNamePBS).FirstOrDefault();
                                string WaveFile = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.WaveFile).FirstOrDefault();
                                int RecordLength = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.RecordLength).FirstOrDefault();
                                int ViewColor = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.ViewColor).FirstOrDefault();
                                int ObnovikFlag = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.ObnovikFlag).FirstOrDefault();
                                int UseFlag = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.UseFlag).FirstOrDefault();
                                int ExistFlag = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.ExistFlag).FirstOrDefault();
                                int Format = MesTbl.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)).Select(x => x.Format).FirstOrDefault();

                                foreach (T_MESSAGE Target in _MesTblMachineWrite.Where(x => x.MessageId == CCommonLogic.GetMessageId(Li.MesCh, ProgramBase._stInitSelect.ActMode)))
                                {
                                    Target.MessageChannelName = ChName;
                                    Target.MessageChannelNamePBS = ChNamePBS;
                                    Target.WaveFile = WaveFile;
                                    Target.RecordLength = RecordLength;
                                    Target.ViewColor = ViewColor;
                                    Target.ObnovikFlag = ObnovikFlag;
                                    Target.UseFlag = UseFlag;
                                    Target.ExistFlag = ExistFlag;
                                    Target.Format = Format;
                                }
                            }
                        }

                        // The merged table becomes the one the worker processes; in every other
                        // case the worker gets the database table.
                        _MesTbl = _MesTblMachineWrite;
                    }
                    else
                    {
                        _MesTbl = MesTbl;
                    }
                    _MesCnt = tmp;



                    // ExImProc does the transfer while ExImKeep runs beside it; the wait form then
                    // blocks until the work ends, and _Result reports success.
                    Thread threadExIm = new Thread(new ThreadStart(this.ExImProc));
                    threadExIm.Name = "ExIm";
                    threadExIm.Start();

                    Thread threadExImKeep = new Thread(new ThreadStart(this.ExImKeep));
                    threadExImKeep.Name = "ExImKp";
                    threadExImKeep.Start();                   


                    _waitProgressForm = new frmProcessingMessage();
                    _waitProgressForm.Message = "しばらくお待ちください。";
                    _waitProgressForm.ShowDialog(this);
                    _waitProgressForm.Refresh();
                    if (_Result == false)
                    {
                        OutFlag = false;
                        return;
                    }

                    // After success, MesTbl takes the table the worker left in _MesTbl.
                    MesTbl = this._MesTbl;                                        
                                
                }
                catch (Exception ex)
                {
                    // The failure message is chosen by mode; _Mode 0 is grouped with the read
                    // modes.
                    OutFlag = false;
                    if (_Mode == 0 || _Mode == FileOperatMode.MachineRead || _Mode == FileOperatMode.UsbRead)
                    {
                        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, String.Format("設定の読み込みに失敗しました。({0})", ex.ToString()));
                        MessageBox.Show("設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, String.Format("設定の書き込みに失敗しました。({0})", ex.ToString()));
                        MessageBox.Show("設定の書き込みに失敗しました", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }                  
                    return;
                }
                finally
                {
                    #region 通信停止
                    // Runs on every exit from the try, including the early cancel returns, so the
                    // TCP connection is closed whenever it is still open.
                    if (TcpLogic.TcpStatus() == true)
                    {
                        TcpLogic.DisConnect();
                    }
                    #endregion
                }

                // Reached only when the try block finishes without returning; the success text
                // again depends on read or write mode.
                if (_Mode == 0 || _Mode == FileOperatMode.MachineRead || _Mode == FileOperatMode.UsbRead)
                {
                    ProgramBase.WriteTextLog(LogType.INFO, 1, 0, "設定の読み込みに成功しました。");
                    MessageBox.Show("設定の読み込みに成功しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    ProgramBase.WriteTextLog(LogType.INFO, 1, 0, "設定の書き込みに成功しました。");
                    MessageBox.Show("設定の書き込みに成功しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // The current drive name is saved to the user settings as the export path history.
                Properties.Settings.Default.FileExportPathHistory = _DriveName;
                Properties.Settings.Default.Save();

                // OK tells the caller that the transfer succeeded before the form hides and
                // closes.
                this.DialogResult = DialogResult.OK;
                this.Visible = false;
                this.Close();                
            }

            /// <summary>
            /// Returnクリックイベントです。閉じる
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void btnReturn_Click(object sender, EventArgs e)
            {
                // Hides and closes without setting DialogResult, so the caller does not see the OK
                // result.
                this.Visible = false;
                this.Close();
            }
            #endregion

            #region チェックの状態が変更された場合には下の状態にも波及
            /// <summary>
            /// メッセージ全選択チェック
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void chbMessAllSelect_CheckedChanged(object sender, EventArgs e)
            {
                // Turning select-all on checks every row. Turning it off clears the rows only when
                // _MesCheckClear is true, and the flag is set back to true afterward. So setting
                // it false before unchecking the box leaves the rows as they are, once.
                foreach (DataGridViewRow rw in this.dgvMes.Rows)
                {
                    if (this.chbMessAllSelect.Checked == true)
                    {
                        rw.Cells[0].Value = this.chbMessAllSelect.Checked;
                    }
                    else
                    {
                        if (_MesCheckClear == true)
                        {
                            rw.Cells[0].Value = this.chbMessAllSelect.Checked;
                        }
                    }
                }
                _MesCheckClear = true;
            }
            #endregion
        #endregion
    }
}
