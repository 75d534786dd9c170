/*
 * Polls the device once a second and shows call counts, all-line busy time and busy counts, either
 * for the whole device or for the group or message channel picked in the combo box. Load opens a
 * TCP connection and runs a start command, an FTP download and an end command. It then imports
 * settings, group and message tables, arranges the combo box and label rows for the action mode,
 * and starts a System.Timers.Timer. Each tick runs on a pool thread, queries the device, formats
 * the figures and pushes them to the labels through Invoke, while the combo box handler redraws
 * the same figures at once from the last stored replies. The _frmClose flag, set when the form
 * closes, keeps ticks from touching controls or restarting the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;
using RALDETO.Logic;
using RALDETO.Share;

namespace RALDETO
{
    public partial class frmCountMonitor : frmWinProcBase
    {
        /// <summary>
        /// Raised as soon as the form starts closing; the timer thread checks it before each Invoke
        /// and before restarting the timer, so no work is queued onto a form that is going away.
        /// </summary>
        bool _frmClose;

        DateTime _dtStart, _dtEnd;
        /// <summary>
        /// Elapsed fires on a thread-pool thread rather than the UI thread, which is why every
        /// control update in the tick handler goes through Invoke.
        /// </summary>
        System.Timers.Timer _Timer = new System.Timers.Timer();
        /// <summary>
        /// Filled by InitSetImport in Load; in group mode a group is offered in the combo box only
        /// when at least one entry here carries its GroupId.
        /// </summary>
        List<T_LINEGROUP> _LineGrpTbl = new List<T_LINEGROUP>();
        List<T_GROUP> _GrpTbl = new List<T_GROUP>();
        private CTcpLogic _TcpLogic;
        /// <summary>
        /// Last decoded monitor reply; the tick handler overwrites it and
        /// cbxGroup_SelectedIndexChanged reads it to redraw without waiting for the next poll.
        /// </summary>
        CStatisticDownloadData.CALL_HIS_MONITOR_INFO _count_data;
        /// <summary>
        /// Same role for the message-count reply, which is queried and read only in TS500F_Select
        /// mode.
        /// </summary>
        CStatisticDownloadData.CALL_HIS_RECORD_SELECT_INFO _SelectInfo;
        /// <summary>
        /// Number of ticks still to skip after a successful clear; the countdown is in
        /// OnElapsed_TimersTimer.
        /// </summary>
        private int _CountClear;
        /// <summary>
        /// Its meaning depends on the mode. In TS500F_Basic it is the group id of the selected
        /// entry and is used 1-based into GroupInfo. In TS500F_Select it is 1 for the guide
        /// message, 32 for the end guide, and the channel number plus one for an information
        /// channel.
        /// </summary>
        private int _SelectedGroupId = 1;
        ActionMode _ActMode;
        /// <summary>
        /// True only when the imported EndMessageUse setting is "1"; it adds the end-guide entry to
        /// the combo box in select mode.
        /// </summary>
        bool _EndMessageUse = false;

        /// <summary>
        /// Modal wait dialog opened from the Shown event and closed either by the first finished
        /// tick or by FormClosing.
        /// </summary>
        frmProcessingMessage _printMessage = new frmProcessingMessage();
        /// <summary>
        /// True while the wait dialog may still be open; whoever closes the dialog clears this
        /// flag, so the dialog is closed only once.
        /// </summary>
        private bool _MesDisp = true;

        /// <summary>
        /// Message table; entries with MessageId 151 to 180 supply the channel items in select
        /// mode.
        /// </summary>
        List<T_MESSAGE> _MesTbl = new List<T_MESSAGE>();

        // コンストラクタ
        public frmCountMonitor()
        {
            InitializeComponent();

            // These controls stay disabled until a successful device query enables them from the
            // tick handler, so the user cannot clear data or switch forms before a working
            // connection is confirmed.
            this.btnLineMonitor.Enabled = false;
            this.btnAllClear.Enabled = false;
            this.btnReturn.Enabled = false;
            this.cbxGroup.Enabled = false;
            // DropDownList keeps the text equal to one of the built items, which
            // cbxGroup_SelectedIndexChanged relies on when it parses the id out of cbxGroup.Text.
            this.cbxGroup.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        // 初期化処理
        private void frmCountMonitor_Load(object sender, EventArgs e)
        {
            CDataAccess _DataAccess = new CDataAccess();
            List<stExportMes> _MesList = new List<stExportMes>();
            stInitSelect _stInitSelect = new stInitSelect();
            stSetting _stWksSetting = new stSetting();
            CFtpLogic _FtpLogic;
            byte[] btInit;
            byte[] btVector;
            btInit = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            btVector = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
            // FTP helper used for both downloads below, built from the two decrypted byte arrays.
            _FtpLogic = new CFtpLogic(CCryptography.DecryptBytes(btInit), CCryptography.DecryptBytes(btVector));
            bool _Connect = true;
            // The FTP steps write their files here, and InitSetImport and MessageSetImport read
            // them back from this folder.
            string sWorkFolder = System.IO.Path.Combine(ProgramBase._FtpWorkPath, ProgramBase._STR_INFO_FOLDER);
            _dtStart = _dtEnd = DateTime.Now;
            _count_data = new CStatisticDownloadData.CALL_HIS_MONITOR_INFO(10);
            _SelectInfo = new CStatisticDownloadData.CALL_HIS_RECORD_SELECT_INFO(30);
            // Set again on every load so that Shown opens the wait dialog.
            _MesDisp = true;

            // 本体装置と接続
            try
            {
                // The TCP object is created before the address check so that the finally block,
                // which calls TcpStatus on it, always has an instance on the early-return paths.
                _TcpLogic = new CTcpLogic(ProgramBase._stInitSelect.IpAdr, ProgramBase._stInitSelect.Port, 3000);

                if (string.IsNullOrEmpty(ProgramBase._stInitSelect.IpAdr))
                {   // IPアドレスの指定がない場合
                    // Every setup failure clears _Connect and returns; the return still runs the
                    // finally block, which disconnects if needed and closes the form.
                    _Connect = false;
                    MessageBox.Show("接続先IPアドレスが設定されていません。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!_TcpLogic.Connect())
                {   // 接続エラーの場合
                    _Connect = false;
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("本体装置との接続に失敗しました。{0}", _TcpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との接続に失敗しました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //ダウンロード通知
                List<stExportMes> _DlMesList = new List<stExportMes>();
                // The two OR steps leave body[0] at 0x05 and body[1] at zero.
                byte[] body = new byte[2];
                body[0] |= 0x01;    //※自分の番号
                body[0] |= 0x04;    //※保守番号
                body[1] = 0x00;     // UDPリトライ
                // The order start command, FTP download, download-end command must be kept,
                // because the import below reads the files that this exchange leaves in
                // sWorkFolder.
                if (!_TcpLogic.MachineStartCommand(body, true))
                {   // 装置との通信に失敗(通信確認1)
                    _Connect = false;
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。{0}", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, true));
                    MessageBox.Show(CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", _TcpLogic.ErrorCode, false), ProgramBase._STR_TITLE, MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(_TcpLogic.ErrorCode));
                    return;
                }

                if (!_FtpLogic.FtpSetDownload(sWorkFolder, _MesList, true, false, false))
                {   // FTPに失敗
                    _Connect = false;
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("本体装置との通信に失敗しました。（ファイル転送）{0}", _FtpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との通信に失敗しました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!_TcpLogic.MachineDlEndCmd(true))
                {   // 装置との通信に失敗(完了通知)
                    _Connect = false;
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。{0}", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, true));
                    MessageBox.Show(CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", _TcpLogic.ErrorCode, false), ProgramBase._STR_TITLE, MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(_TcpLogic.ErrorCode));
                    return;
                }

                // Fills the setting struct, the init-select struct and the line-group and group
                // tables from the downloaded files; these two structs are locals and are separate
                // from ProgramBase._stInitSelect, which supplied the address.
                if (!_DataAccess.InitSetImport(sWorkFolder, false, ref _stWksSetting, ref _stInitSelect, ref _LineGrpTbl, ref _GrpTbl, true, false))
                {   // 初期設定電文の展開に失敗
                    _Connect = false;
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("設定の読み込みに失敗しました。（初期設定）{0}", _DataAccess.ErrorMessage));
                    MessageBox.Show("設定の読み込みに失敗しました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                // 情報メッセージ設定を取得
                if (!_FtpLogic.FtpDownloadMesSet(sWorkFolder))
                {   // FTPに失敗
                    _Connect = false;
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("本体装置との通信に失敗しました。({0})", _FtpLogic.ErrorMessage));
                    MessageBox.Show("本体装置との通信に失敗しました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // A failed message import does not stop the form: it falls back to the table read
                // through CDbTable_Message and passes that table to ProgramBase.InitialMessageTbl.
                if (!_DataAccess.MessageSetImport(sWorkFolder, _DlMesList, 0, false, ref _MesTbl, true, true, false))
                {   // 情報メッセージ一覧の作成に失敗
                    CDbTable_Message _DbMessage = new CDbTable_Message();
                    _DbMessage.ReadMessageTbl(ref _MesTbl);
                    ProgramBase.InitialMessageTbl(ref _MesTbl,0);
                }

                // ---
                if (_stWksSetting.EndMessageUse == "1") { _EndMessageUse = true; }
                else { _EndMessageUse = false; }

                _ActMode = (ActionMode)_stInitSelect.ActMode;

                // Select mode relabels the three lower rows: the group row shows all-line busy
                // time, the busy-time row shows all-line busy count, and the bottom row shows the
                // count for the message chosen in the combo box.
                if (_ActMode == ActionMode.TS500F_Select) {
                    lblGroupSelect.Text = "メッセージ選択";
                    lblGroupCallCountDisp.Text = "全回線話中時間";
                    lblAllBusyTimeDisp.Text = "全回線話中回数";
                    lblBusyCountDisp.Text = "情報メッセージ件数";
                    lblGroupCallCountDisp.Visible = true;
                    lblGroupCallCount.Visible = true;
                    lblGroupSelect.Visible = true;
                    cbxGroup.Visible = true;

                    // Entry order is the guide message first, then one entry per message with id
                    // 151 to 180 formatted like " 5ch：name", then the optional end guide; the
                    // change handler tells them apart by text, so these formats must stay in step
                    // with it.
                    cbxGroup.Items.Add(string.Format("      {0}", "案内メッセージ"));
                    foreach(T_MESSAGE msg in _MesTbl) {
                        if ((msg.MessageId >= 151) && (msg.MessageId <= 180)) {
                            cbxGroup.Items.Add(string.Format("{0,2}ch：{1}", msg.MessageChannelId, msg.MessageChannelName));
                        }
                    }
                    if (_EndMessageUse) { cbxGroup.Items.Add(string.Format("      {0}", "終了案内")); }

                    // Selecting index 0 raises SelectedIndexChanged, which sets _SelectedGroupId
                    // and the bottom-row caption before the first tick.
                    if (cbxGroup.Items.Count > 0) { cbxGroup.SelectedIndex = 0; }
                    else { cbxGroup.Enabled = false; }

                } else {
                    // Group mode restores the group row and the designer positions; the else
                    // branch hides the group row and moves the lower rows up into its space.
                    if (_stInitSelect.GroupUse)
                    {   // グループに属する場合
                        this.lblBack3.Visible = true;
                        this.lblBack4.Visible = true;
                        this.lblGroupCallCountDisp.Visible = true;
                        this.lblGroupCallCount.Visible = true;
                        this.lblBack5.Top = 356;
                        this.lblBack6.Top = 413;
                        this.lblBack7.Top = 432;
                        this.lblBack8.Top = 489;
                        this.lblAllBusyTimeDisp.Top = 369;
                        this.lblAllBusyTime.Top = 369;
                        this.lblBusyCountDisp.Top = 446;
                        this.lblBusyCount.Top = 446;
                        this.lblGroupSelect.Visible = true;
                        this.cbxGroup.Visible = true;
                        foreach (T_GROUP it in _GrpTbl)
                        {   // グループテーブルを検索
                            // The Where/Count test only checks that some line group belongs to
                            // this group.
                            if (_LineGrpTbl.Where(x => x.GroupId == it.GroupId).Count() > 0)
                            {   // 当該グループに対象の回線グループがある場合
                                this.cbxGroup.Items.Add(string.Format("{0,2}：{1}", it.GroupId, it.GroupName));
                            }
                        }
                    }
                    else
                    {
                        this.lblBack3.Visible = false;
                        this.lblBack4.Visible = false;
                        this.lblGroupCallCountDisp.Visible = false;
                        this.lblGroupCallCount.Visible = false;
                        this.lblBack5.Top = 277;
                        this.lblBack6.Top = 335;
                        this.lblBack7.Top = 356;
                        this.lblBack8.Top = 413;
                        this.lblAllBusyTimeDisp.Top = 290;
                        this.lblAllBusyTime.Top = 290;
                        this.lblBusyCountDisp.Top = 369;
                        this.lblBusyCount.Top = 369;
                        this.lblGroupSelect.Visible = false;
                        this.cbxGroup.Visible = false;
                        // Non-group mode lists only the first group, and the combo box is hidden,
                        // so the tick handler's non-group branch shows the device-wide totals. If
                        // _GrpTbl is empty, this indexer throws and the catch below handles it
                        // like a communication failure and closes the form.
                        this.cbxGroup.Items.Add(string.Format("{0,2}：{1}", _GrpTbl[0].GroupId, _GrpTbl[0].GroupName));
                    }
                    if (this.cbxGroup.Items.Count > 0) { this.cbxGroup.SelectedIndex = 0; }
                    else { this.cbxGroup.Enabled = false; }
                }

            }
            catch (Exception ex)
            {
                // Any exception during setup is logged and shown, and then the finally block
                // closes the form.
                _Connect = false;
                ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("本体装置との通信に失敗しました。({0})", ex.Message));
                MessageBox.Show("本体装置との通信に失敗しました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // On failure the form disconnects if still connected and closes; on success
                // CommandTimeout is widened to 30 * 1000 for the polling queries.
                if (_Connect == false)
                {   // 画面処理を終わる
                    if (_TcpLogic.TcpStatus())
                    {   // 接続されている
                        _TcpLogic.DisConnect();
                    }
                    Close();
                }
                else
                {
                    _TcpLogic.CommandTimeout = 30 * 1000;
                }
            }

            // Close() called inside Load does not end this method, so this return keeps the timer
            // from starting on a form that is closing.
            if (_Connect == false) { return; }
            if (cbxGroup.Items.Count > 0) { cbxGroup.SelectedIndex = 0; }

            _Timer.Elapsed += OnElapsed_TimersTimer;
            // The first tick comes after 500 ms so the wait dialog is short; the tick's finally
            // block raises the interval to 1000 ms.
            _Timer.Interval = 500;                          // 初回時間を短くする
            _Timer.Start();
        }
        private void frmCountMonitor_Shown(object sender, EventArgs e)
        {
            // ShowDialog blocks this handler until the first tick closes the dialog through
            // Invoke, which the dialog's own message loop services.
            if (_Timer.Interval < 3000 && _MesDisp == true)
            {
                _printMessage.Message = "しばらくお待ちください。";
                _printMessage.ShowDialog(this);
                _printMessage.Refresh();
            }

        }

        /// <summary>
        /// For each tick, sends query 30103, decodes the reply into _count_data and builds four
        /// label texts for the current mode and selection; in select mode it also sends 30104 for
        /// message counts before writing the labels. A failed 30103 query shows an error and closes
        /// the form, exceptions are only logged, and the connection is dropped whenever _Connecting
        /// ends false.
        /// </summary>
        private void OnElapsed_TimersTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool _Connecting = true;
            // Both queries send an empty payload.
            byte[] btWork = new byte[0];
            // Passed by ref, so SendRecv may return a different array; the length checks below
            // test the array that comes back.
            byte[] m_btRecBuffer = new byte[8192];

            // Countdown after a clear. With _CountClear at 3, the next tick makes it 2 and
            // returns, the next makes it 1 and returns, and the third reaches 0 and polls. The
            // timer is not stopped on these early returns, so at 1000 ms the zeroed labels stay
            // for about two seconds.
            if (_CountClear > 0)
            {   // 全件数クリア直後
                _CountClear--;
                if (_CountClear > 0)
                {
                    Console.WriteLine("clea count:{0}", _CountClear);
                    return;
                }
            }
            // The timer is stopped for the whole query so a slow reply cannot let a second tick
            // run on top of this one; it is restarted at the end unless the form is closing.
            _Timer.Stop();
            _dtEnd = DateTime.Now;
            try
            {
                string _AllCallCountText = string.Empty;
                string _GroupCallCountText = string.Empty;
                string _AllBusyTimeText = string.Empty;
                string _BusyCountText = string.Empty;

                _Connecting = _TcpLogic.SendRecv(30103, btWork, ref m_btRecBuffer, false);
                if (_Connecting)
                {   // 通信OK
                    // In basic mode a good 30103 reply enables the controls; select mode waits for
                    // the 30104 reply below.
                    if (_ActMode == ActionMode.TS500F_Basic) {
                        if (!btnLineMonitor.Enabled && !_frmClose) { Invoke((Action)(() => { btnLineMonitor.Enabled = true; })); }
                        if (!btnAllClear.Enabled && !_frmClose) { Invoke((Action)(() => { btnAllClear.Enabled = true; })); }
                        if (!btnReturn.Enabled && !_frmClose) { Invoke((Action)(() => { btnReturn.Enabled = true; })); }
                        if (!cbxGroup.Enabled && !_frmClose) { Invoke((Action)(() => { cbxGroup.Enabled = true; })); }
                    }
                    if (_TcpLogic.ErrorCode == 0)
                    {   // 正常
                        // The reply is decoded from offset 4 only if at least 188 bytes came back;
                        // otherwise the labels keep their previous text.
                        if (m_btRecBuffer.Length >= 188)
                        {
                            int len = _count_data.GetSize();
                            _count_data.SetData(m_btRecBuffer, 4);

                            // Years are padded to four digits, while months, days, hours and
                            // minutes are shown without padding.
                            if (!_frmClose)Invoke((Action)(() => { MonitorPeriod.Text = string.Format("{0:D4}年{1}月{2}日 {3}時{4}分 ～ {5:D4}年{6}月{7}日 {8}時{9}分", _count_data.StartTime.Year, _count_data.StartTime.Month, _count_data.StartTime.Day, _count_data.StartTime.Hour, _count_data.StartTime.Minute, _count_data.EndTime.Year, _count_data.EndTime.Month, _count_data.EndTime.Day, _count_data.EndTime.Hour, _count_data.EndTime.Minute); }));

                            // Totals above int.MaxValue are folded back with % 2147483647 before
                            // display; for example, 2147483650 is shown as 3件. The same rule is
                            // applied to every count on this form.
                            if (CStatisticDownloadLogic.GetTotalCallCount(_count_data) > 2147483647)
                            {
                                _AllCallCountText = string.Format("{0}件", CStatisticDownloadLogic.GetTotalCallCount(_count_data) % 2147483647);
                            }
                            else
                            {
                                _AllCallCountText = string.Format("{0}件", CStatisticDownloadLogic.GetTotalCallCount(_count_data));
                            }

                            // cbxGroup.Visible is false in non-group basic mode, which sends that
                            // case to the device-wide branch below.
                            if (this.cbxGroup.Visible && _SelectedGroupId > 0)
                            {   // グループ選択可能で
                                if (_ActMode == ActionMode.TS500F_Basic) {
                                    // GroupInfo is indexed by group id minus one, so group 3 reads
                                    // GroupInfo[2].
                                    if (_count_data.GroupInfo[_SelectedGroupId - 1].LineCallCount > 2147483647)
                                    {
                                        _GroupCallCountText = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].LineCallCount % 2147483647);
                                    }
                                    else
                                    {
                                        _GroupCallCountText = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].LineCallCount);
                                    }
                                    _AllBusyTimeText = CStatisticDownloadLogic.GetTimeStr(_count_data.GroupInfo[_SelectedGroupId - 1].AllCallTime);
                                    if (_count_data.GroupInfo[_SelectedGroupId - 1].AllCallCount > 2147483647)
                                    {
                                        _BusyCountText = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].AllCallCount % 2147483647);
                                    }
                                    else
                                    {
                                        _BusyCountText = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].AllCallCount);
                                    }
                                } else {
                                    // Select mode fills the relabeled rows: the group row gets the
                                    // all-line busy time and the busy-time row gets the all-line
                                    // busy count; the bottom row is filled after the 30104 query.
                                    _GroupCallCountText = CStatisticDownloadLogic.GetTimeStr(_count_data.AllCallTime);
                                    if (_count_data.AllCallCount > 2147483647)
                                    {
                                        _AllBusyTimeText = string.Format("{0}件", _count_data.AllCallCount % 2147483647);
                                    }
                                    else
                                    {
                                        _AllBusyTimeText = string.Format("{0}件", _count_data.AllCallCount);
                                    }
                                }
                            }
                            else
                            {   // グループに対象の回線でない
                                // Non-group mode leaves _GroupCallCountText empty because that row
                                // is hidden.
                                _AllBusyTimeText = CStatisticDownloadLogic.GetTimeStr(_count_data.AllCallTime);
                                if (_count_data.AllCallCount > 2147483647)
                                {
                                    _BusyCountText = string.Format("{0}件", _count_data.AllCallCount % 2147483647);
                                }
                                else
                                {
                                    _BusyCountText = string.Format("{0}件", _count_data.AllCallCount);
                                }
                            }
                            // Select mode skips this step and writes all four labels after the
                            // second query, so the results of both replies appear together.
                            if (_ActMode == ActionMode.TS500F_Basic && !_frmClose) {
                                Invoke((Action)(() => { lblAllCallCount.Text = _AllCallCountText; }));
                                Invoke((Action)(() => { lblGroupCallCount.Text = _GroupCallCountText; }));
                                Invoke((Action)(() => { lblAllBusyTime.Text = _AllBusyTimeText; }));
                                Invoke((Action)(() => { lblBusyCount.Text = _BusyCountText; }));
                            }
                        }
                    }
                    else
                    {   // エラー発生
                        if (!_frmClose)
                        {
                            // A reply with a nonzero ErrorCode is logged, shown and closes the
                            // form; setting _Connecting to false makes the finally block
                            // disconnect.
                            _Connecting = false;
                            ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, true));
                            Invoke((Action)(() => { MessageBox.Show(this, CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", _TcpLogic.ErrorCode, false), ProgramBase._STR_TITLE, MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(_TcpLogic.ErrorCode)); }));
                            // Close must run on the UI thread; it raises FormClosing, which sets
                            // _frmClose so the timer is not restarted.
                            Invoke((Action)(() => { Close(); }));  //マルチスレッド環境下
                            return;
                        }
                    }
                }
                else
                {
                    if (!_frmClose)
                    {
                        _Connecting = false;
                        ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, true));
                        Invoke((Action)(() => { MessageBox.Show(this, CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", _TcpLogic.ErrorCode, false), ProgramBase._STR_TITLE, MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(_TcpLogic.ErrorCode)); }));
                        Invoke((Action)(() => { Close(); }));  //マルチスレッド環境下
                        return;
                    }
                }

                if (_ActMode == ActionMode.TS500F_Select) {
                    //案内メッセージ件数取得(30104)
                    _Connecting = _TcpLogic.SendRecv(30104, btWork, ref m_btRecBuffer, false);
                    if (_Connecting)
                    {   // 通信OK
                        if (!btnLineMonitor.Enabled && !_frmClose) { Invoke((Action)(() => { btnLineMonitor.Enabled = true; })); }
                        if (!btnAllClear.Enabled && !_frmClose) { Invoke((Action)(() => { btnAllClear.Enabled = true; })); }
                        if (!btnReturn.Enabled && !_frmClose) { Invoke((Action)(() => { btnReturn.Enabled = true; })); }
                        if (!cbxGroup.Enabled && !_frmClose) { Invoke((Action)(() => { cbxGroup.Enabled = true; })); }

                        if (_TcpLogic.ErrorCode == 0)
                        {   // 正常
                            // Decoded from offset 4 + 16 only if at least 148 bytes arrived.
                            if (m_btRecBuffer.Length >= 148)
                            {
                                _SelectInfo.SetData(m_btRecBuffer, 4 + 16);

                                if (this.cbxGroup.Visible && _SelectedGroupId > 0)
                                {   // グループ選択可能で
                                    // Id 1 reads MessageCount, id 32 reads FinMessageCount, and
                                    // any other id reads InfoMessageCount[id - 2]; for the entry "
                                    // 5ch：name" the handler sets id 6, so this reads
                                    // InfoMessageCount[4].
                                    if (_SelectedGroupId == 1)
                                    {
                                        if (_SelectInfo.MessageCount > 2147483647)
                                        {
                                            _BusyCountText = string.Format("{0}件", _SelectInfo.MessageCount % 2147483647);
                                        }
                                        else
                                        {
                                            _BusyCountText = string.Format("{0}件", _SelectInfo.MessageCount);
                                        }
                                    } else if (_SelectedGroupId == 32) {
                                        if (_SelectInfo.FinMessageCount > 2147483647)
                                        {
                                            _BusyCountText = string.Format("{0}件", _SelectInfo.FinMessageCount % 2147483647);
                                        }
                                        else
                                        {
                                            _BusyCountText = string.Format("{0}件", _SelectInfo.FinMessageCount);
                                        }
                                    } else
                                    {
                                        if (_SelectInfo.InfoMessageCount[_SelectedGroupId - 1 - 1] > 2147483647)
                                        {
                                            _BusyCountText = string.Format("{0}件", _SelectInfo.InfoMessageCount[_SelectedGroupId - 1 - 1] % 2147483647);
                                        }
                                        else
                                        {
                                            _BusyCountText = string.Format("{0}件", _SelectInfo.InfoMessageCount[_SelectedGroupId - 1 - 1]);
                                        }
                                    }
                                }
                            }
                        }
                        // The labels are written even when the second reply had a nonzero
                        // ErrorCode; in that case _BusyCountText stays empty.
                        if (!_frmClose)
                        {
                            Invoke((Action)(() => { lblAllCallCount.Text = _AllCallCountText; }));
                            Invoke((Action)(() => { lblGroupCallCount.Text = _GroupCallCountText; }));
                            Invoke((Action)(() => { lblAllBusyTime.Text = _AllBusyTimeText; }));
                            Invoke((Action)(() => { lblBusyCount.Text = _BusyCountText; }));
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Exceptions are only logged: the connection is dropped in the finally block, and
                // unless the form is closing the timer is restarted.
                _Connecting = false;
                ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("本体装置との通信に失敗しました。({0})", ex.Message));
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Only the first tick changes the interval, lifting the 500 ms start value to 1000
                // ms.
                if (_Timer.Interval < 1000)
                {
                    _Timer.Interval = (int)(1000);
                }
                // Closes the wait dialog after the first tick however that tick ended, which also
                // lets the ShowDialog call in Shown return.
                if (_MesDisp)
                {
                    Invoke((Action)(() => { _printMessage.Close(); }));
                    _MesDisp = false;
                }
                if (!_Connecting)
                {
                    if (_TcpLogic.TcpStatus())
                    {
                        _TcpLogic.DisConnect();
                    }
                }
            }
            if (!_frmClose)
            {
                _Timer.Start();
            }
        }

        /// <summary>
        /// Asks for confirmation with No as the default button and sends the call-data delete
        /// command. On success it zeroes the labels to match the current row layout and sets
        /// _CountClear so the poller leaves them alone for two ticks.
        /// </summary>
        private void btnAllClear_Click(object sender, EventArgs e)
        {
            byte[] btOption = new byte[1];

            if (MessageBox.Show("着信データをクリアしてよろしいですか？", ProgramBase._STR_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return;

            btOption[0] |= (0x04);

            // 本体装置と接続
            CTcpLogic _TcpLogic = new CTcpLogic(ProgramBase._stInitSelect.IpAdr, ProgramBase._stInitSelect.Port, 3000);
            try
            {
                if (_TcpLogic.MachineCallDataDeleteCmd(btOption, true))
                {   // 正常応答
                    if (_TcpLogic.ErrorCode == 0)
                    {   // エラーなし
                        // Restores the designer's blank placeholder text for the monitor period.
                        MonitorPeriod.Text = "　　　　　　　　　　　　　　　　　　　　　～　";
                        lblAllCallCount.Text = "0件";
                        // The zero texts follow the row layout: in select mode the group row holds
                        // a time and the busy-time row a count; in group basic mode it is the
                        // other way round; in non-group mode only the busy-time row is visible.
                        if (_ActMode == ActionMode.TS500F_Select) {
                            lblGroupCallCount.Text = "0秒";
                            lblAllBusyTime.Text = "0件";
                        } else {
                            if (this.cbxGroup.Visible && _SelectedGroupId > 0) { lblGroupCallCount.Text = "0件"; lblAllBusyTime.Text = "0秒"; }
                            else { lblAllBusyTime.Text = "0秒"; }
                        }
                        lblBusyCount.Text = "0件";

                        // Makes the poller skip two ticks before it reads the device again; see
                        // the countdown at the top of OnElapsed_TimersTimer.
                        _CountClear = 3;

                        ProgramBase.WriteTextLog(LogType.INFO, 0x1, 0, "着信データをクリアしました。");
                        MessageBox.Show("着信データをクリアしました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, CTcpLogic.ConvCodeToStr(string.Format("着信データのクリアに失敗しました。({0})", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, true));
                        MessageBox.Show(CTcpLogic.ConvCodeToStr(string.Format("着信データのクリアに失敗しました。({0})", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, false), ProgramBase._STR_TITLE, MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(_TcpLogic.ErrorCode));
                    }
                }
                else
                {   // 装置との通信に失敗
                    ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, CTcpLogic.ConvCodeToStr(string.Format("本体装置との通信に失敗しました。({0})", _TcpLogic.ErrorMessage), _TcpLogic.ErrorCode, true));
                    MessageBox.Show(CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", _TcpLogic.ErrorCode, false), ProgramBase._STR_TITLE, MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(_TcpLogic.ErrorCode));
                }
            }
            catch (Exception ex)
            {
                ProgramBase.WriteTextLog(LogType.WARNING, 0x100, 0, string.Format("着信データのクリアに失敗しました。({0})", ex.Message));
                MessageBox.Show("着信データのクリアに失敗しました。", ProgramBase._STR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Stops the timer and raises _frmClose first, so a tick already running sees the flag
        /// before its next Invoke; then it closes the wait dialog if it is open and disconnects.
        /// </summary>
        private void frmCountMonitor_FormClosing(object sender, FormClosingEventArgs e)
        {
            _Timer.Stop();
            _frmClose = true;

            if (_MesDisp)
            {
                Invoke((Action)(() => { _printMessage.Close(); }));
                _MesDisp = false;
            }
            if (_TcpLogic.TcpStatus())
            {
                _TcpLogic.DisConnect();
            }
        }

        /// <summary>
        /// Stores LINE_MONITOR in NextForm before closing; the timer is disposed as well as
        /// stopped, and Close then raises FormClosing, which runs its own stop and disconnect.
        /// </summary>
        private void btnLineMonitor_Click(object sender, EventArgs e)
        {
            _frmClose = true;
            _Timer.Stop();
            _Timer.Dispose();

            _TcpLogic.DisConnect();

            NextForm = TabForm.LINE_MONITOR;
            Close();
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            _frmClose = true;

            _Timer.Stop();
            _Timer.Dispose();

            _TcpLogic.DisConnect();

            // Unlike the line-monitor button, this path leaves NextForm unset.
            this.Visible = false;
            Close();
        }

        private void btnLineMonitor_MouseEnter(object sender, EventArgs e)
        {
            // Hover image; MouseLeave swaps back to the normal tab image.
            btnLineMonitor.BackgroundImage = global::RALDETO.Properties.Resources.TS500上部タブ_回線モニタ03;
        }

        private void btnLineMonitor_MouseLeave(object sender, EventArgs e)
        {
            btnLineMonitor.BackgroundImage = global::RALDETO.Properties.Resources.TS500上部タブ_回線モニタ02;
        }

        /// <summary>
        /// Runs on the UI thread: works out _SelectedGroupId from the selected text and redraws the
        /// labels at once from the last replies stored in _count_data and _SelectInfo.
        /// </summary>
        private void cbxGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ActMode == ActionMode.TS500F_Select) {
                if (cbxGroup.Text.IndexOf("案内メッセージ") >= 0) {
                    _SelectedGroupId = 1;
                    lblBusyCountDisp.Text = "案内メッセージ";
                } else if (cbxGroup.Text.IndexOf("終了案内") >= 0) {
                    _SelectedGroupId = 32;
                    lblBusyCountDisp.Text = "終了案内";
                } else {
                    // Channel entries look like " 5ch：name": IndexOf("：") minus 2 drops "ch", " 5"
                    // parses to 5, and adding one gives 6, which keeps id 1 free for the guide
                    // message.
                    _SelectedGroupId = (byte)int.Parse(this.cbxGroup.Text.Substring(0, this.cbxGroup.Text.IndexOf("：")-2))+1;
                    // Looks up MessageId 151 + id - 2 (155 for id 6) for the channel id and name
                    // shown as the bottom-row caption; FirstOrDefault yields default values when
                    // no message matches.
                    lblBusyCountDisp.Text = string.Format("{0,2}ch：{1}", (from x in _MesTbl where x.MessageId == 151+_SelectedGroupId-1-1 select x.MessageChannelId).FirstOrDefault()
                    , (from x in _MesTbl where x.MessageId == 151 + _SelectedGroupId - 1 - 1 select x.MessageChannelName).FirstOrDefault());
                }
            } else {
                // Basic entries look like " 3：name", so the text before "：" parses straight to the
                // group id, 3.
                _SelectedGroupId = (byte)int.Parse(this.cbxGroup.Text.Substring(0, this.cbxGroup.Text.IndexOf("：")));
            }
            if (_SelectedGroupId > 0)
            {   // グループ選択可能で
                if (CStatisticDownloadLogic.GetTotalCallCount(_count_data) > 2147483647)
                {
                    lblAllCallCount.Text = string.Format("{0}件", CStatisticDownloadLogic.GetTotalCallCount(_count_data) % 2147483647);
                }
                else
                {
                    lblAllCallCount.Text = string.Format("{0}件", CStatisticDownloadLogic.GetTotalCallCount(_count_data));
                }

                if (_ActMode == ActionMode.TS500F_Select) {
                    if (_SelectedGroupId == 1) {
                        if (_SelectInfo.MessageCount > 2147483647) {
                            lblBusyCount.Text = string.Format("{0}件", _SelectInfo.MessageCount % 2147483647);
                        } else {
                            lblBusyCount.Text = string.Format("{0}件", _SelectInfo.MessageCount);
                        }
                    } else if (_SelectedGroupId == 32) {
                        if (_SelectInfo.FinMessageCount > 2147483647) {
                            lblBusyCount.Text = string.Format("{0}件", _SelectInfo.FinMessageCount % 2147483647);
                        } else {
                            lblBusyCount.Text = string.Format("{0}件", _SelectInfo.FinMessageCount);
                        }
                    } else {
                        if (_SelectInfo.InfoMessageCount[_SelectedGroupId - 1 - 1] > 2147483647) {
                            lblBusyCount.Text = string.Format("{0}件", _SelectInfo.InfoMessageCount[_SelectedGroupId - 1 - 1] % 2147483647);
                        } else {
                            lblBusyCount.Text = string.Format("{0}件", _SelectInfo.InfoMessageCount[_SelectedGroupId - 1 - 1]);
                        }
                    }
                    // Select mode fills the relabeled rows from the device-wide totals in
                    // _count_data, the same way the tick handler does.
                    lblGroupCallCount.Text = CStatisticDownloadLogic.GetTimeStr(_count_data.AllCallTime);
                    if (_count_data.AllCallCount > 2147483647) {
                        lblAllBusyTime.Text = string.Format("{0}件", _count_data.AllCallCount % 2147483647);
                    } else {
                        lblAllBusyTime.Text = string.Format("{0}件", _count_data.AllCallCount);
                    }
                } else {
                    // Basic mode reads GroupInfo at the group id minus one, as in the tick
                    // handler.
                    if (_count_data.GroupInfo[_SelectedGroupId - 1].LineCallCount > 2147483647) {
                        lblGroupCallCount.Text = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].LineCallCount % 2147483647);
                    } else {
                        lblGroupCallCount.Text = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].LineCallCount);
                    }
                    lblAllBusyTime.Text = CStatisticDownloadLogic.GetTimeStr(_count_data.GroupInfo[_SelectedGroupId - 1].AllCallTime);
                    if (_count_data.GroupInfo[_SelectedGroupId - 1].AllCallCount > 2147483647) {
                        lblBusyCount.Text = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].AllCallCount % 2147483647);
                    } else {
                        lblBusyCount.Text = string.Format("{0}件", _count_data.GroupInfo[_SelectedGroupId - 1].AllCallCount);
                    }
                }
            }
        }
    }
}
