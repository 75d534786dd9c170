/*
 * Sets up the message read/write dialog, whose title, button text and notice depend on the file
 * operation mode given to the constructor and on the action mode in ProgramBase._stInitSelect.
 * When the form loads in machine read or machine write mode, it opens a TCP session with the
 * device at the configured address and port. It then reads the device status to record the current
 * action mode, sends a start command and a processing-end command, and disconnects. If any of
 * these steps fails, the form logs a warning, shows an error and closes. Only after that does it
 * fill the message list through UpdateMesList, and it closes itself if that call returns false.
 */
using System;
using System.Windows.Forms;

using RALDETO.Base;
using RALDETO.Logic;
using RALDETO.Entities;

using System.Collections.Generic;

namespace RALDETO
{
    /// <summary>
    /// メッセージ読込・書込画面
    /// </summary>
    public partial class frmExportIｍport : frmWinProcBase
    {
        /// <summary>
        /// Holds the drive name, which can only be set through the write-only Drive property; it
        /// stays empty until a caller assigns it.
        /// </summary>
        string _DriveName = string.Empty;
        bool _MesCheckClear = true;               // メッセージ一覧チェックボックスの操作中断フラグ
        string _OutFileName = string.Empty;       // 出力ファイル名

        /// <summary>
        /// Set once in the constructor; it decides the captions there and whether Load contacts the
        /// device.
        /// </summary>
        FileOperatMode _Mode;                     // ファイル操作モード
        /// <summary>
        /// Filled in Load from byte 5 of the device status response, and only in the two machine
        /// modes; in the other modes it keeps the enum's default value.
        /// </summary>
        ActionMode _MachineMode;                  // 装置の動作モード
        CTcpLogic _TcpLogic;                      // TCP/IPソケット通信

        CFtpLogic _FtpLogic;                      // FTP通信

        int _ProcMode;                            // コマンド実行モード
        int _MesCnt;                              // メッセージ出力カウンタ

        bool _Result = true;

        List<stExportMes> _MessageCheck = new List<stExportMes>();
        List<T_MESSAGE>   _MesTbl = new List<T_MESSAGE>();
        List<T_MESSAGE>   _MesTblMachineWrite = new List<T_MESSAGE>();
        List<stErrorMes>  _ErrorTbl = new List<stErrorMes>();

        frmProcessingMessage _waitProgressForm;

        /// <summary>
        /// USBメモリーのドライブ名を格納
        /// </summary>
        public string Drive
        {
            // There is no getter, so callers can assign the drive but cannot read it back through
            // this property.
            set
            {
                _DriveName = value;
            }
        }

        /// <summary>
        /// スレッド動作中の通知情報を格納
        /// </summary>
        bool _TcpSending;

        /// <summary>
        /// InitializeComponent must run first, because the branches below overwrite the Text values
        /// the designer gave the form, the button and the label.
        /// </summary>
        public frmExportIｍport(FileOperatMode Mode)
        {
            this.InitializeComponent();
            this._Mode = Mode;

            // When TS500F_Select is active, each notice has one more paragraph about 終了案内 than the
            // matching notice in the else branch.
            if (ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select)
            {
                // Only this branch moves the label up to 140 to fit the longer text; in other
                // action modes the label stays at its designer position.
                this.lblMes.Top = 140;      // 注意書きの位置を上に移動する

                if (_Mode == FileOperatMode.FtpRead || _Mode == FileOperatMode.UsbRead)
                {
                    this.Text = "読込";
                    this.btnExport.Text = "読込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・終了案内を使用しない場合は、\r\n 装置から終了案内が削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000データ入力ソフトで割り付けした\r\n\u3000メッセージを全て削除します。\r\n\u3000その後、USBメモリからのメッセージを読み込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000データ入力ソフトに読み込みます。（上書きします）";
                }
                else if (_Mode == FileOperatMode.MachineRead)
                {
                    this.Text = "装置読込";
                    this.btnExport.Text = "装置読込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・終了案内を使用しない場合は、\r\n 装置から終了案内が削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000データ入力ソフトで割り付けした\r\n\u3000メッセージを全て削除します。\r\n\u3000その後、装置からのメッセージを読み込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000データ入力ソフトに読み込みます。（上書きします）";
                }
                else if (_Mode == FileOperatMode.MachineWrite)
                {
                    this.Text = "装置書込";
                    this.btnExport.Text = "装置書込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・終了案内を使用しない場合は、\r\n 装置から終了案内が削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000装置のメッセージを全て削除します。\r\n\u3000その後、データ入力ソフトで作成した\r\n\u3000メッセージを書き込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000装置に書き込みます。（上書きします）";
                }
                else
                {
                    this.Text = "書込";
                    this.btnExport.Text = "書込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・終了案内を使用しない場合は、\r\n 装置から終了案内が削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000USBメモリのメッセージを全て削除します。\r\n\u3000その後、データ入力ソフトで作成した\r\n\u3000メッセージを書き込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000USBメモリに書き込みます。（上書きします）";
                }
            }
            else
            {
                if (_Mode == FileOperatMode.FtpRead || _Mode == FileOperatMode.UsbRead)
                {
                    this.Text = "読込";
                    this.btnExport.Text = "読込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000データ入力ソフトで割り付けした\r\n\u3000メッセージを全て削除します。\r\n\u3000その後、USBメモリからのメッセージを読み込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000データ入力ソフトに読み込みます。（上書きします）";
                }
                else if (_Mode == FileOperatMode.MachineRead)
                {
                    this.Text = "装置読込";
                    this.btnExport.Text = "装置読込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000データ入力ソフトで割り付けした\r\n\u3000メッセージを全て削除します。\r\n\u3000その後、装置からのメッセージを読み込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000データ入力ソフトに読み込みます。（上書きします）";
                }
                else if (_Mode == FileOperatMode.MachineWrite)
                {
                    this.Text = "装置書込";
                    this.btnExport.Text = "装置書込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000装置のメッセージを全て削除します。\r\n\u3000その後、データ入力ソフトで作成した\r\n\u3000メッセージを書き込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000装置に書き込みます。（上書きします）";
                }
                else
                {
                    // Same catch-all as in the TS500F_Select branch: every mode that is not a read
                    // or machine mode is shown as 書込.
                    this.Text = "書込";
                    this.btnExport.Text = "書込";
                    this.lblMes.Text = "・挨拶メッセージを使用しない場合は、\r\n 装置から挨拶メッセージが削除されます。\r\n\r\n・全メッセージ選択した場合\r\n\u3000USBメモリのメッセージを全て削除します。\r\n\u3000その後、データ入力ソフトで作成した\r\n\u3000メッセージを書き込みます。\r\n\r\n・個別にメッセージ選択した場合\r\n\u3000選択されたメッセージのみ、\r\n\u3000USBメモリに書き込みます。（上書きします）";
                }
            }
        }
        /// <summary>
        /// 画面読込時のイベント
        /// </summary>
        private void frmExportIｍport_Load(object sender, EventArgs e)
        {
            // The even and odd row colours from ProgramBase give the message grid alternating row
            // backgrounds.
            this.dgvMes.RowsDefaultCellStyle.BackColor = ProgramBase.LISTVIEW_EVENROW_COLOR;
            this.dgvMes.AlternatingRowsDefaultCellStyle.BackColor = ProgramBase.LISTVIEW_ODDROW_COLOR;

            // Only the two machine modes talk to the device; the USB and FTP modes go straight to
            // the list update at the end.
            if (_Mode == FileOperatMode.MachineRead || _Mode == FileOperatMode.MachineWrite)
            {
                // 装置読み込み、書き込み時は直結先へ接続して、装置の稼働状態を取得する。
                CTcpLogic objTcp = new CTcpLogic(ProgramBase._stInitSelect.IpAdr, ProgramBase._stInitSelect.Port, 3000);
                // This 36-byte buffer is passed by ref to the status command, and the current mode
                // is taken from index 5 of the reply.
                byte [] bytResponse = new byte[36];

                try
                {
                    // 装置へ接続する
                    if (!objTcp.Connect())
                    {
                        // A failed connection is logged with the client's ErrorMessage, reported,
                        // and the form closes; the return skips the remaining commands and the
                        // list update.
                        ProgramBase.WriteTextLog(LogType.WARNING, 256,0,
                            string.Format("本体装置との接続に失敗しました。({0})", objTcp.ErrorMessage));

                        MessageBox.Show("本体装置との接続に失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Close();
                        return;
                    }

                    // レスポンス受信用配列の初期化
                    bytResponse = new byte[36];

                    // 装置稼働状態取得コマンドにてヘッダを送付し、応答を受信する
                    if (!objTcp.GetMachineStatusCommand(ref bytResponse, false))
                    {
                        // The log line and the dialog both go through ConvCodeToStr with the same
                        // ErrorCode, differing in the last flag and in the ErrorMessage detail;
                        // the dialog icon is also derived from that ErrorCode.
                        ProgramBase.WriteTextLog(LogType.WARNING, 256,0, 
                            CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", objTcp.ErrorMessage), objTcp.ErrorCode, true));
                        MessageBox.Show(CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", objTcp.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(objTcp.ErrorCode));
                        Close();
                        return;
                    }

                    // レスポンスから現在のモードを判定する
                    _MachineMode = (ActionMode)bytResponse[5];

                    // 装置をメッセージ出力モードへ切り替える
                    byte[] b = new byte[2];
                    // A new byte array starts zero-filled, so the OR leaves b[0] equal to 0x04,
                    // and b[1] stays 0x00.
                    b[0] |= 0x04;
                    b[1] = 0x00;

                    // 装置開始コマンドを送信する
                    if (!objTcp.MachineStartCommand(b, true))
                    {
                        ProgramBase.WriteTextLog(LogType.WARNING, 256,0, 
                            CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。{0}", objTcp.ErrorMessage), objTcp.ErrorCode, true));
                        MessageBox.Show(CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", objTcp.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(objTcp.ErrorCode));
                        Close();
                        return;
                    }


                    // メッセージ処理中データ終了コマンド送信
                    if (!objTcp.MachineDlEndCmd(true))
                    {
                        // This is the last device command; if it succeeds, control falls through
                        // to the finally block and then to the list update.
                        ProgramBase.WriteTextLog(LogType.WARNING, 256,0, CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。{0}", objTcp.ErrorMessage), objTcp.ErrorCode, true));
                        MessageBox.Show(CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", objTcp.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(objTcp.ErrorCode));
                        Close();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // An exception from any step above gets the same log, error box and close as a
                    // failed command, using the exception message and a fixed Error icon.
                    ProgramBase.WriteTextLog(LogType.WARNING, 256,0, string.Format("本体装置との通信に失敗しました。{0}", ex.Message));
                    MessageBox.Show("本体装置との通信に失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                    return;
                }
                finally
                {
                    // The finally block also runs on each early return and after the catch, so the
                    // socket is released whichever step fails; the status check avoids
                    // disconnecting a client that has no open connection.
                    if (objTcp.TcpStatus())
                    {
                        objTcp.DisConnect();
                    }
                }
            }

            //メッセージ一覧表更新
            if (this.UpdateMesList(this.chbAllSelect.Checked) == false)
            {
                // UpdateMesList receives the state of the all-select checkbox; if it returns
                // false, the form closes instead of staying open.
                this.Close();
            }

        }
    }
}
