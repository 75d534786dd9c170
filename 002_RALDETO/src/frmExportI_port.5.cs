/*
 * Runs one import or export pass for the form, choosing its path from _Mode and three section
 * checkboxes, and reports the outcome through _Result and _ProcMode. The machine modes wrap the
 * file work in TCP commands: MachineRead downloads by FTP before the sections are read, and
 * MachineWrite uploads by FTP after they are written. Selected sections are handled in a fixed
 * order (settings, schedule, messages) against _OutFileName, and the first failure logs, shows a
 * dialog and returns. On success, message use flags are refreshed from the day-step table, and the
 * finally block closes the progress form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace RALDETO
{
    partial class frmExportIｍport
    {
        /// <summary>
        /// Every failure path sets _ProcMode to PROC_MODE_FIN and _Result to false before
        /// returning. Each return sits inside the try, so the finally block still runs on success,
        /// on failure and after an exception. Dialogs go through Invoke, which runs the delegate on
        /// the thread that owns this form and waits for it to finish.
        /// </summary>
        private void ExImProc()
        {
            // One data-access instance serves all three sections. The error branches read its
            // ErrorMessage right after the failing call to decide which dialog to show.
            Logic.CDataAccess DataAccsess = new Logic.CDataAccess();

            // _Result starts true and is changed only by failure branches or by the TCP command
            // results, so it is still true at the end only if every step succeeded. _ProcMode
            // marks the pass as running until a failure or the finally block sets PROC_MODE_FIN.
            this._Result = true;
            this._ProcMode = PROC_MODE_PROCESS;

            try
            {
                // Only the two machine modes use TCP. File and USB modes go straight to the
                // section handling below.
                if ((this._Mode == Base.FileOperatMode.MachineRead) || (this._Mode == Base.FileOperatMode.MachineWrite))
                {
                    // A failed connect ends the pass before any command is sent. The log line
                    // carries the TCP layer's ErrorMessage, while the dialog shows only the fixed
                    // text.
                    if (this._TcpLogic.Connect() == false)
                    {
                        this._ProcMode = PROC_MODE_FIN;
                        this._Result = false;
                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("本体装置との接続に失敗しました。({0})", this._TcpLogic.ErrorMessage));
                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("本体装置との接続に失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                        return;
                    }
                    else
                    {
                        // Reading and writing differ in the start command. Reading sends the
                        // section mask with true, and writing sends an empty parameter with false.
                        if (this._Mode == Base.FileOperatMode.MachineRead)
                        {
                            // Two-byte start parameter. Byte 0 is a bit mask of the selected
                            // sections (settings 0x01, messages 0x02, schedule 0x04), and byte 1
                            // stays zero. For example, settings plus schedule gives 0x01 | 0x04 =
                            // 0x05, and all three checked give 0x07.
                            Byte[] parameter = new Byte[2];

                            if (this.chbInitSet.Checked == true)
                            {
                                parameter[0] |= 0x01;
                            }
                            if (this.chbSchedule.Checked == true)
                            {
                                parameter[0] |= 0x04;
                            }
                            if (this.chbMes.Checked == true)
                            {
                                parameter[0] |= 0x02;
                            }
                            parameter[1] = 0x00;

                            // WaitTcpSend is called before _TcpSending is raised, and the flag is
                            // lowered as soon as the command returns, so the flag brackets exactly
                            // one command. The same pattern repeats for every TCP call below.
                            this.WaitTcpSend();

                            _TcpSending = true;
                            // The command result goes straight into _Result so the check that
                            // follows can stop the pass before any FTP or file work.
                            this._Result = this._TcpLogic.MachineStartCommand(parameter, true);
                            _TcpSending = false;

                            if (this._Result == false)
                            {
                                this._ProcMode = PROC_MODE_FIN;
                                this._Result = false;
                                // TCP failures pass the numeric ErrorCode through ConvCodeToStr,
                                // with true for the log line and false for the dialog text.
                                // ConvCodeToIcon picks the dialog icon from the same code.
                                Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, Logic.CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", this._TcpLogic.ErrorMessage), this._TcpLogic.ErrorCode, true));
                                this.Invoke(new System.Action(() => { MessageBox.Show(this, Logic.CTcpLogic.ConvCodeToStr(("本体装置との通信に失敗しました。"), this._TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, Logic.CTcpLogic.ConvCodeToIcon(this._TcpLogic.ErrorCode)); }));
                                return;
                            }
                        }
                        else
                        {
                            // The write start command carries no section information. The sections
                            // being uploaded are sent later, in the end command's parameter.
                            Byte[] parameter = new Byte[0];

                            this.WaitTcpSend();

                            _TcpSending = true;
                            this._Result = this._TcpLogic.MachineStartCommand(parameter, false);
                            _TcpSending = false;

                            if (this._Result == false)
                            {
                                this._ProcMode = PROC_MODE_FIN;
                                this._Result = false;
                                Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, Logic.CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", this._TcpLogic.ErrorMessage), this._TcpLogic.ErrorCode, true));
                                this.Invoke(new System.Action(() => { MessageBox.Show(this, Logic.CTcpLogic.ConvCodeToStr(("本体装置との通信に失敗しました。"), this._TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, Logic.CTcpLogic.ConvCodeToIcon(this._TcpLogic.ErrorCode)); }));
                                return;
                            }
                        }
                    }
                }

                // The device data is downloaded into _OutFileName before the section imports,
                // because those imports read that same file. The three section checkboxes and
                // _MessageCheck are passed along with the file name.
                if (this._Mode == Base.FileOperatMode.MachineRead)
                {
                    if (this._FtpLogic.FtpSetDownload(this._OutFileName, this._MessageCheck, this.chbInitSet.Checked, this.chbSchedule.Checked, this.chbMes.Checked) == false)
                    {
                        // An FTP failure logs the FTP layer's ErrorMessage rather than the TCP
                        // one, and no end command is sent on this path.
                        this._ProcMode = PROC_MODE_FIN;
                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("本体装置との通信に失敗しました。({0})", this._FtpLogic.ErrorMessage));
                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("本体装置との通信に失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                        this._Result = false;
                        return;
                    }
                }

                // Settings section, processed only when its checkbox is on. It runs first, so a
                // failure here skips the schedule and message sections entirely.
                if (this.chbInitSet.Checked == true)
                {
                    // Import, MachineRead and UsbRead read from _OutFileName. Every other mode,
                    // MachineWrite included, writes the settings to it instead.
                    if ((this._Mode == Base.FileOperatMode.Import) || (this._Mode == Base.FileOperatMode.MachineRead) || (this._Mode == Base.FileOperatMode.UsbRead))
                    {
                        // chbAllSelect.Checked is passed to the import. In UsbRead mode the same
                        // checkbox also decides below whether a mismatch triggers DataInitial.
                        if (DataAccsess.InitSetImport(this._OutFileName, chbAllSelect.Checked) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;

                            // Failures are classified by searching ErrorMessage for two fixed
                            // texts: the operating-mode mismatch text and the model mismatch text.
                            // If the data-access layer changes either wording, the failure falls
                            // through to the generic read-failure branch instead.
                            if (DataAccsess.ErrorMessage.IndexOf("動作モードが異なります。\nファイルを確認してください。") >= 0)
                            {
                                // Only UsbRead with all-select checked tries a reset. If
                                // DataInitial returns true, the user is told the data was
                                // initialised; otherwise the plain mismatch failure is shown. With
                                // all-select off, no reset is tried and the user is told the data
                                // cannot be read.
                                if (this._Mode == Base.FileOperatMode.UsbRead)
                                {
                                    if (chbAllSelect.Checked == true)
                                    {
                                        if (this.DataInitial() == true)
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "読み込むデータの動作モードが異なり読み込みに失敗した為、初期化しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("読み込むデータの動作モードが異なり読み込みに失敗した為、初期化しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                        else
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "設定されている動作モードと読み込むデータの\n動作モードが異なり読み込みに失敗しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定されている動作モードと読み込むデータの\n動作モードが異なり読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                    }
                                    else
                                    {
                                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。");
                                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                    }
                                }
                                else
                                {
                                    // Other read modes log the raw ErrorMessage but show only the
                                    // fixed mismatch text in the dialog.
                                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, DataAccsess.ErrorMessage);
                                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("動作モードが異なります。\nファイルを確認してください。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                }
                            }
                            else if (DataAccsess.ErrorMessage.IndexOf("同一モデルのファイルを使用してください。") >= 0)
                            {
                                // Model mismatch follows the same UsbRead and all-select decision
                                // as the mode-mismatch branch, with model-specific wording in the
                                // log and dialog.
                                if (this._Mode == Base.FileOperatMode.UsbRead)
                                {
                                    if (chbAllSelect.Checked == true)
                                    {
                                        if (this.DataInitial() == true)
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗した為、初期化しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗した為、初期化しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                        else
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                    }
                                    else
                                    {
                                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なる為、データを読み込めません。");
                                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なる為、データを読み込めません。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                    }
                                }
                                else
                                {
                                    // Outside UsbRead, the log keeps the full ErrorMessage while
                                    // the dialog shows only the fixed model text.
                                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, DataAccsess.ErrorMessage);
                                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("同一モデルのファイルを使用してください。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                }
                            }
                            else
                            {
                                // Any other failure logs the error detail in parentheses and shows
                                // a generic read-failure dialog.
                                Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の読み込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                                this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                            }

                            // This runs only after the dialog above has been dismissed, because
                            // Invoke waits for the delegate. The pass then ends without touching
                            // the later sections.
                            this._Result = false;
                            return;
                        }
                    }
                    else
                    {
                        // Export writes the settings section to _OutFileName. Unlike import, no
                        // mismatch classification is done, so any failure gets the generic
                        // write-failure dialog.
                        if (DataAccsess.InitSetExport(this._OutFileName) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;
                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の書き込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の書き込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                            this._Result = false;
                            return;
                        }
                    }
                }

                // Schedule section, reached only if the settings section succeeded or was skipped.
                // Its import and export handling mirrors the settings section, including the
                // text-based failure classification.
                if (this.chbSchedule.Checked == true)
                {
                    if ((this._Mode == Base.FileOperatMode.Import) || (this._Mode == Base.FileOperatMode.MachineRead) || (this._Mode == Base.FileOperatMode.UsbRead))
                    {
                        // Passes the same all-select flag as the settings import.
                        if (DataAccsess.ScheduleSetImport(this._OutFileName, chbAllSelect.Checked) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;

                            // Mismatch handling matches the settings block. Here DataInitial can
                            // run after the settings section has already been imported in this
                            // same pass.
                            if (DataAccsess.ErrorMessage.IndexOf("動作モードが異なります。\nファイルを確認してください。") >= 0)
                            {
                                if (this._Mode == Base.FileOperatMode.UsbRead)
                                {
                                    if (chbAllSelect.Checked == true)
                                    {
                                        if (this.DataInitial() == true)
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "読み込むデータの動作モードが異なり読み込みに失敗した為、初期化しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("読み込むデータの動作モードが異なり読み込みに失敗した為、初期化しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                        else
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "設定されている動作モードと読み込むデータの\n動作モードが異なり読み込みに失敗しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定されている動作モードと読み込むデータの\n動作モードが異なり読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                    }
                                    else
                                    {
                                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。");
                                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                    }
                                }
                                else
                                {
                                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, DataAccsess.ErrorMessage);
                                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("動作モードが異なります。\nファイルを確認してください。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                }
                            }
                            else if (DataAccsess.ErrorMessage.IndexOf("同一モデルのファイルを使用してください。") >= 0)
                            {
                                if (this._Mode == Base.FileOperatMode.UsbRead)
                                {
                                    if (chbAllSelect.Checked == true)
                                    {
                                        if (this.DataInitial() == true)
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗した為、初期化しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗した為、初期化しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                        else
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                    }
                                    else
                                    {
                                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なる為、データを読み込めません。");
                                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なる為、データを読み込めません。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                    }
                                }
                                else
                                {
                                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, DataAccsess.ErrorMessage);
                                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("同一モデルのファイルを使用してください。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                }
                            }
                            else
                            {
                                Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の読み込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                                this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                            }

                            this._Result = false;
                            return;
                        }
                    }
                    else
                    {
                        // Schedule export failure uses the same generic write-failure text as
                        // settings export, so the dialog alone does not show which section failed;
                        // the log line carries the detail.
                        if (DataAccsess.ScheduleSetExport(this._OutFileName) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;
                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の書き込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の書き込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                            this._Result = false;
                            return;
                        }
                    }
                }

                // Message section, the last of the three. It has three outcomes by mode instead of
                // two.
                if (this.chbMes.Checked == true)
                {
                    if ((this._Mode == Base.FileOperatMode.Import) || (this._Mode == Base.FileOperatMode.MachineRead) || (this._Mode == Base.FileOperatMode.UsbRead))
                    {
                        // _MesTbl is passed by ref, so the import may replace the form's table,
                        // which the export and upload calls also read. The call also carries
                        // _MessageCheck, _MesCnt and both all-select checkboxes.
                        if (DataAccsess.MessageSetImport(this._OutFileName, this._MessageCheck, this._MesCnt, true, ref this._MesTbl, chbAllSelect.Checked, chbMessAllSelect.Checked, true) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;

                            // Mismatch handling again matches the settings block, using the same
                            // two search texts and the same UsbRead reset rule.
                            if (DataAccsess.ErrorMessage.IndexOf("動作モードが異なります。\nファイルを確認してください。") >= 0)
                            {
                                if (this._Mode == Base.FileOperatMode.UsbRead)
                                {
                                    if (chbAllSelect.Checked == true)
                                    {
                                        if (this.DataInitial() == true)
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "読み込むデータの動作モードが異なり読み込みに失敗した為、初期化しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("読み込むデータの動作モードが異なり読み込みに失敗した為、初期化しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                        else
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "設定されている動作モードと読み込むデータの\n動作モードが異なり読み込みに失敗しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定されている動作モードと読み込むデータの\n動作モードが異なり読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                    }
                                    else
                                    {
                                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。");
                                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                    }

                                }
                                else
                                {
                                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, DataAccsess.ErrorMessage);
                                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("動作モードが異なります。\nファイルを確認してください。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                }
                            }
                            else if (DataAccsess.ErrorMessage.IndexOf("同一モデルのファイルを使用してください。") >= 0)
                            {
                                if (this._Mode == Base.FileOperatMode.UsbRead)
                                {
                                    if (chbAllSelect.Checked == true)
                                    {
                                        if (this.DataInitial() == true)
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗した為、初期化しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗した為、初期化しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                        else
                                        {
                                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗しました。");
                                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なり読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                        }
                                    }
                                    else
                                    {
                                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, "使用しているデータ入力ソフトと読み込むデータの\nモデルが異なる為、データを読み込めません。");
                                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("使用しているデータ入力ソフトと読み込むデータの\nモデルが異なる為、データを読み込めません。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                    }
                                }
                                else
                                {
                                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, DataAccsess.ErrorMessage);
                                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("同一モデルのファイルを使用してください。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                                }
                            }
                            else
                            {
                                // Generic read failure, logged with the data-access detail in
                                // parentheses.
                                Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の読み込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                                this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));

                            }

                            this._Result = false;
                            return;
                        }
                    }
                    else if (this._Mode == Base.FileOperatMode.UsbWrite)
                    {
                        // UsbWrite passes true as the last argument. Every other writing mode
                        // reaches the next branch and passes false.
                        if (DataAccsess.MessageSetExport(this._OutFileName, this._MesTbl, this._MessageCheck, this._MesCnt, true) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;
                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の書き込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の書き込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                            this._Result = false;
                            return;
                        }
                    }
                    else
                    {
                        // Reached for Export and MachineWrite, and for any other mode that is
                        // neither UsbWrite nor one of the three read modes.
                        if (DataAccsess.MessageSetExport(this._OutFileName, this._MesTbl, this._MessageCheck, this._MesCnt, false) == false)
                        {
                            this._ProcMode = PROC_MODE_FIN;
                            Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の書き込みに失敗しました。({0})", DataAccsess.ErrorMessage));
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の書き込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                            this._Result = false;
                            return;
                        }
                    }
                }

                // MachineRead ends with a second TCP command. It is sent only after the FTP
                // download and every selected section import have succeeded.
                if (this._Mode == Base.FileOperatMode.MachineRead)
                {
                    this.WaitTcpSend();

                    _TcpSending = true;
                    this._Result = this._TcpLogic.MachineDlEndCmd(true);
                    _TcpSending = false;

                    if (this._Result == false)
                    {
                        this._ProcMode = PROC_MODE_FIN;
                        // Same code-based log and dialog text as the start-command failure, built
                        // from this command's ErrorCode.
                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, Logic.CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", this._TcpLogic.ErrorMessage), this._TcpLogic.ErrorCode, true));
                        this.Invoke(new System.Action(() => { MessageBox.Show(this, Logic.CTcpLogic.ConvCodeToStr(("本体装置との通信に失敗しました。"), this._TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, Logic.CTcpLogic.ConvCodeToIcon(this._TcpLogic.ErrorCode)); }));

                        this._Result = false;
                        return;
                    }
                }

                // MachineWrite uploads only after the sections have been written to _OutFileName
                // above. It then sends the end command with the section mask.
                if (this._Mode == Base.FileOperatMode.MachineWrite)
                {
                    // The upload receives the current _MesTbl and _MessageCheck together with the
                    // three section checkboxes.
                    if (this._FtpLogic.FtpSetUpload(this._OutFileName, this._MesTbl, this._MessageCheck, this.chbInitSet.Checked, this.chbSchedule.Checked, this.chbMes.Checked) == false)
                    {
                        this._ProcMode = PROC_MODE_FIN;
                        // Upload failures report the FTP layer's message, as the download branch
                        // does, and the end command is not sent.
                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("本体装置との通信に失敗しました。({0})", this._FtpLogic.ErrorMessage));
                        this.Invoke(new System.Action(() => { MessageBox.Show(this, ("本体装置との通信に失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                        this._Result = false;
                        return;
                    }

                    // End-command parameter. Byte 0 uses the same section bits as the read start
                    // command, and byte 1 is 0x01 when chbMessAllSelect is checked, else 0x00. For
                    // example, settings and messages checked with message all-select on give
                    // {0x03, 0x01}.
                    Byte[] parameter = new Byte[2];

                    if (chbInitSet.Checked == true)
                    {
                        parameter[0] |= 0x01;
                    }
                    if (chbSchedule.Checked == true)
                    {
                        parameter[0] |= 0x04;
                    }
                    if (chbMes.Checked == true)
                    {
                        parameter[0] |= 0x02;
                    }

                    if (chbMessAllSelect.Checked == true)
                    {
                        parameter[1] = 0x01;
                    }
                    else
                    {
                        parameter[1] = 0x00;
                    }

                    this.WaitTcpSend();

                    _TcpSending = true;
                    // Unlike the start command, this call takes only the parameter array, and its
                    // result again goes straight into _Result.
                    this._Result = this._TcpLogic.MachineUpEndCommand(parameter);
                    _TcpSending = false;

                    if (this._Result == false)
                    {
                        this._ProcMode = PROC_MODE_FIN;
                        // The log line is written once before the dialog, whichever branch below
                        // shows it.
                        Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, Logic.CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", this._TcpLogic.ErrorMessage), this._TcpLogic.ErrorCode, true));

                        if(this._TcpLogic.ErrorCode == 0xD8)
                        {
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, Logic.CTcpLogic.ConvCodeToStr(("本体装置との通信に失敗しました。"), this._TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, Logic.CTcpLogic.ConvCodeToIcon(this._TcpLogic.ErrorCode)); }));
                        }else if(this._TcpLogic.ErrorCode == 0xD9)
                        {
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, Logic.CTcpLogic.ConvCodeToStr(("本体装置との通信に失敗しました。"), this._TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, Logic.CTcpLogic.ConvCodeToIcon(this._TcpLogic.ErrorCode)); }));
                        }
                        else
                        {
                            this.Invoke(new System.Action(() => { MessageBox.Show(this, Logic.CTcpLogic.ConvCodeToStr(("本体装置との通信に失敗しました。"), this._TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, Logic.CTcpLogic.ConvCodeToIcon(this._TcpLogic.ErrorCode)); }));
                        }
                        this._Result = false;
                        return;
                    }
                }

                // Post-processing runs only when _Result is still true. It reads the day-step rows
                // and passes them to UpdateUseFlag on the message table.
                if (this._Result == true)
                {
                    Database.CSqLite SQLite = new Database.CSqLite();

                    // Both table helpers are created after Open, since the day-step helper is
                    // handed SQLite.Conn at construction and the message helper gets the CSqLite
                    // object itself.
                    SQLite.Open();
                    Database.CDbTable_DayStep DbTblDaySt = new Database.CDbTable_DayStep(SQLite.Conn);
                    Database.CDbTable_Message DbTblMes = new Database.CDbTable_Message(SQLite);

                    List<Entities.T_DAYSTEP> dayStepAry = DbTblDaySt.GetDayStepInfo();

                    // The day-step list read just above is the only input to the flag update.
                    DbTblMes.UpdateUseFlag(dayStepAry);

                    SQLite.Close(true);
                }
            }
            catch (Exception ex)
            {
                // Any exception lands here, including one from the SQLite step or from a TCP call
                // while _TcpSending was raised. The flag is cleared and the pass is marked failed.
                this._TcpSending = false;

                this._ProcMode = PROC_MODE_FIN;
                this._Result = false;

                // The wording is picked by mode, using the same read-mode list as the section
                // blocks. The exception message goes only to the log, never to the dialog.
                if ((this._Mode == Base.FileOperatMode.Import) || (this._Mode == Base.FileOperatMode.MachineRead) || (this._Mode == Base.FileOperatMode.UsbRead))
                {
                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の読み込みに失敗しました。({0})", ex.Message));
                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の読み込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                }
                else
                {
                    Base.ProgramBase.WriteTextLog(Base.LogType.WARNING, 0x100, 0, string.Format("設定の書き込みに失敗しました。({0})", ex.Message));
                    this.Invoke(new System.Action(() => { MessageBox.Show(this, ("設定の書き込みに失敗しました。"), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand); }));
                }
            }
            finally
            {
                // This runs after every return above and after the catch, so _TcpSending and
                // _ProcMode are reset here on every exit path.
                this._TcpSending = false;

                this._ProcMode = PROC_MODE_FIN;

                // The progress form is closed and then disposed, each through Invoke on the thread
                // that owns this form. Afterwards the field still refers to a disposed form, so it
                // cannot be shown again.
                this.Invoke(new System.Action(() => { this._waitProgressForm.Close(); }));
                this.Invoke(new System.Action(() => { this._waitProgressForm.Dispose(); }));
            }
        }
    }
}
