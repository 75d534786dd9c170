/*
 * Validates the data that an export or import is about to move and collects every finding in
 * _ErrorTbl. In MachineWrite mode it first asks the device over TCP for its message status lists
 * and a status buffer, then reads the calendar, step, pattern, holiday, year, message, line-group
 * and two system-setting tables in a fixed chain that stops at the first failed read. The checks
 * then depend on which of chbMes, chbInitSet and chbSchedule are ticked: total recording time,
 * lines in use, and registered patterns, schedules and holidays. In MachineWrite mode it builds
 * two message lists and compares them through CheckSendAllMesData. In other modes it compares
 * required recordings with the rows of dgvMes. _Result reports only device or read failures, and
 * the finally block always closes and disposes _waitProgressForm.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;
using RALDETO.Logic;
using RALDETO.SoundLogic;
using static RALDETO.Base.ProgramBase;

namespace RALDETO
{
    public partial class frmExportIｍport : frmWinProcBase
    {
        /// <summary>
        /// Fills _ErrorTbl with CAUTION and WARNING entries and sets _Result to false only when the
        /// device query, a table read or an exception fails. Dialogs are shown through Invoke on
        /// the form's UI thread. Any return, including the early ones inside try, still runs the
        /// finally block, so _waitProgressForm must exist before this is called.
        /// </summary>
        private void CheckData()
        {
            // Local copies of each table, filled by reference by the Read*Tbl calls below. Rows
            // are read once and shared by all later checks, so a change made to the database
            // during the check is not seen.
            List<T_MESSAGE> stMessages = new List<T_MESSAGE>();
            List<T_DAYSTEP> stDaySteps = new List<T_DAYSTEP>();
            List<T_DAYPATTERN> stDayPatterns = new List<T_DAYPATTERN>();
            List<T_CALENDAR> stDayCalendars = new List<T_CALENDAR>();
            List<T_HOLIDAY> stHolidays = new List<T_HOLIDAY>();
            List<T_YEAR> stScheYears = new List<T_YEAR>();
            List<T_LINEGROUP> stLineGroups = new List<T_LINEGROUP>();

            // One table accessor per list above; each Read* call returns true on success and fills
            // the matching list.
            CDbTable_Message dbMessage = new CDbTable_Message();
            CDbTable_DayStep dbDayStep = new CDbTable_DayStep();
            CDbTable_DayPattern dbDayPattern = new CDbTable_DayPattern();
            CDbTable_Calendar dbCalendar = new CDbTable_Calendar();
            CDbTable_Holiday dbHoliday = new CDbTable_Holiday();
            CDbTable_Year dbSchduleYear = new CDbTable_Year();
            CDbTable_LineGroup dbLineGroup = new CDbTable_LineGroup();

            // stSettingKishaku receives the "Base"/"PreMessage" setting rows and stResKishaku the
            // "Base"/"EndMessageUse" rows. Later checks read element [0] of each and compare its
            // KeyValue with "1", so an empty result would throw and be reported by the catch block
            // as a read failure.
            List<T_SETTING> stSettingKishaku = new List<T_SETTING>();
            List<T_SETTING> stResKishaku = new List<T_SETTING>();
            CDbTable_Setting dbSetting = new CDbTable_Setting();
            // Filled by GetMesStatusCommand from the device reply and used only in MachineWrite
            // mode. sendFlg feeds the MakeNecessary* builders and sendMes feeds MakeSend and
            // MakeManualMes/MakeSheduleMes. In other modes these lists stay empty.
            List<short> sendFlg = new List<short>();
            List<short> sendMes = new List<short>();
            List<short> sendSche = new List<short>();
            List<short> sendSche2 = new List<short>();

            CChannelLogic channelLogic = new CChannelLogic();

            // Receive buffer for GetMachineStatusCommand. Only byte 4 is read back below.
            byte[] machineStReceive = new byte[256];

            // Stays 0 unless the machine status query runs. So outside MachineWrite, every initFlg
            // comparison below is false.
            int initFlg = 0;

            // A fresh list on each call, so findings from an earlier check never carry over into
            // this one.
            _ErrorTbl = new List<stErrorMes>();
            try
            {

                // Only a write to the device needs the live device state. File and USB modes skip
                // straight to the table reads.
                if (_Mode == FileOperatMode.MachineWrite)
                {

                    // A new connection object per check, built from the IP address and port stored
                    // in _stInitSelect.
                    CTcpLogic TcpLogic = new CTcpLogic(_stInitSelect.IpAdr, _stInitSelect.Port, 3000);

                    // The message status query must succeed before the machine status query is
                    // sent. On failure the log line carries TcpLogic.ErrorMessage, while the
                    // dialog shows only the code-based text, with an icon chosen from the same
                    // error code.
                    if (TcpLogic.GetMesStatusCommand(ref sendFlg, ref sendMes, ref sendSche, ref sendSche2, true) == false)
                    {
                        _Result = false;
                        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, CTcpLogic.ConvCodeToStr($"本体装置との通信に失敗しました。({TcpLogic.ErrorMessage})", TcpLogic.ErrorCode, true));
                        this.Invoke(new Action(() =>
                        {
                            MessageBox.Show(this, CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(TcpLogic.ErrorCode));
                        }));
                        // Leaves with _Result false. The finally block still closes the progress
                        // form.
                        return;
                    }
                    // Second query, made only after the message status query has succeeded; it is
                    // handled on failure in the same way.
                    if (TcpLogic.GetMachineStatusCommand(ref machineStReceive, true) == false)
                    {
                        _Result = false;
                        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, CTcpLogic.ConvCodeToStr($"本体装置との通信に失敗しました。({TcpLogic.ErrorMessage})", TcpLogic.ErrorCode, true));
                        this.Invoke(new Action(() =>
                        {
                            MessageBox.Show(this, CTcpLogic.ConvCodeToStr("本体装置との通信に失敗しました。", TcpLogic.ErrorCode, false), "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, CTcpLogic.ConvCodeToIcon(TcpLogic.ErrorCode));
                        }));
                        return;
                    }

                    // The single status byte that selects among the initFlg == 2, 3 and 4 cases in
                    // the message checks below.
                    initFlg = machineStReceive[4];
                }

                // Each read runs only if every earlier read succeeded. _Result therefore ends true
                // only when all nine reads pass, and later reads are skipped after the first
                // failure.
                _Result = dbCalendar.ReadCalendarTbl(ref stDayCalendars);
                if (_Result)
                {
                    _Result = dbDayStep.ReadDayStepTbl(ref stDaySteps);
                }
                if (_Result)
                {
                    _Result = dbDayPattern.ReadDayPatternTbl(ref stDayPatterns);
                }
                if (_Result)
                {
                    _Result = dbHoliday.ReadHolidayTbl(ref stHolidays);
                }
                if (_Result)
                {
                    _Result = dbSchduleYear.ReadYearTbl(ref stScheYears);
                }
                if (_Result)
                {
                    _Result = dbMessage.ReadMessageTbl(ref stMessages);
                    // ReadChannelList takes the rows just read and the action mode from
                    // _stInitSelect. It runs whenever the previous reads passed, even if
                    // ReadMessageTbl itself returned false.
                    channelLogic.ReadChannelList(stMessages, _stInitSelect.ActMode);

                    // From here on stMessages is the list held by channelLogic, not the raw table
                    // rows. Every later lookup by MessageChannelId, MessageId, UseFlag or
                    // ExistFlag sees that list.
                    stMessages = channelLogic.MesTbl;
                }
                if (_Result)
                {
                    _Result = dbLineGroup.ReadLineGroupTbl(ref stLineGroups);
                }

                if (_Result)
                {
                    // Both setting reads stay in the same chain, so a failed line-group read also
                    // leaves these two lists empty.
                    _Result = dbSetting.ReadSystemSetting(ref stSettingKishaku, "Base", "PreMessage");
                }
                if (_Result)
                {
                    _Result = dbSetting.ReadSystemSetting(ref stResKishaku, "Base", "EndMessageUse");
                }

                // A failed read ends the check before any rule runs, and _ErrorTbl stays empty.
                if (_Result == false)
                {
                    // The default mode, MachineRead and UsbRead are treated as reads and get the
                    // "failed to read settings" text. Every other mode, MachineWrite included,
                    // gets the "failed to write settings" text.
                    if (_Mode == default(FileOperatMode) || _Mode == FileOperatMode.MachineRead || _Mode == FileOperatMode.UsbRead)
                    {
                        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, "設定の読み込みに失敗しました。");
                        Invoke(new Action(() =>
                        {
                            MessageBox.Show(this, "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    else
                    {
                        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, "設定の書き込みに失敗しました。");
                        Invoke(new Action(() =>
                        {
                            MessageBox.Show(this, "設定の書き込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }));
                    }
                    return;
                }


                // Sums the device-side playing time, in milliseconds, of every message ticked in
                // _MessageCheck.
                if (chbMes.Checked == true)
                {
                    int totalMesTime = 0;

                    foreach (stExportMes Em in _MessageCheck)
                    {
                        if (Em.MesCheck == true)
                        {
                            // First throws if no row of stMessages has the ticked MesCh as its
                            // MessageChannelId; the catch block then reports a read failure. The
                            // length is converted with the MU_LAW8 format flag and the current
                            // action mode.
                            totalMesTime += CCommonLogic.GetSoundTimeInMchine(stMessages.First(x => x.MessageChannelId == Em.MesCh).RecordLength, CWaveHeader.FormatFlag.MU_LAW8, ProgramBase._stInitSelect.ActMode);
                        }
                    }
                    // 21,600,000 ms is 360 minutes, so exactly 360 minutes still passes. For
                    // example, 21,650,000 ms is reported as 360 minutes 50 seconds: 21,650,000 /
                    // 60000 = 360 and (21,650,000 % 60000) / 1000 = 50.
                    if (totalMesTime > 21600000)
                    {
                        stErrorMes stError = new stErrorMes();
                        stError.Type = ProgramBase.LogTypeConv(LogType.CAUTION);
                        stError.ErrorMes = $"360分以上のメッセージを書き込みできません。（{totalMesTime / 60000}分{((totalMesTime % 60000) / 1000)}秒）";
                        _ErrorTbl.Add(stError);
                    }
                }
                // Only a CAUTION, added when no line-group row has UseFlag 1. An empty
                // stLineGroups also triggers it.
                if (chbInitSet.Checked == true)
                {
                    if (stLineGroups.Where(x => x.UseFlag == 1).Count() == 0)
                    {
                        stErrorMes stError = new stErrorMes();

                        stError.Type = ProgramBase.LogTypeConv(LogType.CAUTION);
                        stError.ErrorMes = "回線が全て使用しないに登録されています。";
                        _ErrorTbl.Add(stError);
                    }
                }

                if (chbSchedule.Checked == true)
                {
                    // An inner join on GroupId keeps only patterns whose group has a line-group
                    // row. The filter keeps patterns with UseFlag 1, StepFlag 0 and a positive
                    // PatternId. Distinct compares the anonymous (GroupId, PatternId) pairs by
                    // value, so a pattern matched by two line-group rows of the same group is
                    // reported once.
                    foreach (var AAA in stDayPatterns.Join(stLineGroups, a => a.GroupId, b => b.GroupId, (a, b) => new { a, b }).Where(a => a.a.UseFlag == 1 && a.a.StepFlag == 0 && a.a.PatternId > 0).Select(b => new { b.a.GroupId,b.a.PatternId}).Distinct())
                    {
                        stErrorMes Err = new stErrorMes();
                        Err.Type = ProgramBase.LogTypeConv(LogType.CAUTION);

                        // With GroupUse set, the group number is added to the message; otherwise
                        // only the pattern number is shown.
                        if (_stInitSelect.GroupUse)
                        {
                            Err.ErrorMes = $"グループ{AAA.GroupId}：日課パターン{AAA.PatternId}は内容が登録されていません。";
                        }
                        else
                        {
                            Err.ErrorMes = $"日課パターン{AAA.PatternId}は内容が登録されていません。";
                        }
                        _ErrorTbl.Add(Err);
                    }

                    // Groups 1 to 10 are scanned. A group counts only if some line-group row has
                    // that GroupId, and it is flagged when no day pattern of that group has
                    // StepFlag 1. Group numbers outside 1..10 are never checked here.
                    for(int i = 1; i <=10; i++)
                    {
                        if (stLineGroups.Where(x => x.GroupId == i).Count() > 0 && stDayPatterns.Where(x => x.StepFlag == 1 && x.GroupId == i).Count() == 0)
                            {
                                if (_stInitSelect.GroupUse)
                                {
                                    stErrorMes Err = new stErrorMes();
                                    Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                    Err.ErrorMes = $"グループ{i}：日課パターンが登録されていません。";
                                    _ErrorTbl.Add(Err);
                                }
                                else
                                {
                                    stErrorMes Err = new stErrorMes();
                                    Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                    Err.ErrorMes = "日課パターンが登録されていません。";
                                    _ErrorTbl.Add(Err);
                                }
                            }
                        }

                    // Same 1..10 scan against stScheYears. A group in use with no ScheduleType 0
                    // row gets the WARNING about a missing weekly schedule.
                    for (int i = 1; i <= 10; i++)
                    {
                        if (stLineGroups.Where(x => x.GroupId == i).Count() > 0 && stScheYears.Where(x => x.ScheduleType == 0 && x.GroupId == i).Count() == 0)
                        {
                            stErrorMes Err = new stErrorMes();
                            Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                            if (_stInitSelect.GroupUse)
                            {
                                Err.ErrorMes = $"グループ{i}：週間スケジュールが登録されていません。";
                            }
                            else
                            {
                                Err.ErrorMes = "週間スケジュールが登録されていません。";
                            }
                                _ErrorTbl.Add(Err);
                            }
                        }

                    // Repeats the scan for ScheduleType 4, which is reported as a missing
                    // variable-day schedule.
                    for (int i = 1; i <= 10; i++)
                    {
                        if (stLineGroups.Where(x => x.GroupId == i).Count() > 0 && stScheYears.Where(x => x.ScheduleType == 4 && x.GroupId == i).Count() == 0)
                        {
                            stErrorMes Err = new stErrorMes();
                            Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);

                            if (_stInitSelect.GroupUse)
                            {
                                Err.ErrorMes = $"グループ{i}：変動日スケジュールが登録されていません。";
                            }
                            else
                            {
                                Err.ErrorMes = "変動日スケジュールが登録されていません。";
                            }
                            _ErrorTbl.Add(Err);
                        }
                    }

                    // Repeats the scan for ScheduleType 1, which is reported as a missing holiday
                    // schedule.
                    for(int i = 1; i <= 10; i++)
                    {
                        if (stLineGroups.Where(x => x.GroupId == i).Count() > 0 && stScheYears.Where(x => x.ScheduleType == 1 && x.GroupId == i).Count() == 0)
                        {
                            stErrorMes Err = new stErrorMes();
                            Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);

                            if (_stInitSelect.GroupUse)
                            {
                                Err.ErrorMes = $"グループ{i}：祝日スケジュールが登録されていません。";
                            }
                            else
                            {
                                Err.ErrorMes = "祝日スケジュールが登録されていません。";
                            }
                            _ErrorTbl.Add(Err);
                        }
                    }

                    // Repeats the scan for ScheduleType 3, which is reported as a missing
                    // specific-day schedule.
                    for (int i = 1; i <= 10; i++)
                    {
                        if (stLineGroups.Where(x => x.GroupId == i).Count() > 0 && stScheYears.Where(x => x.ScheduleType == 3 && x.GroupId == i).Count() == 0)
                        {
                            stErrorMes Err = new stErrorMes();
                            Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);

                            if (_stInitSelect.GroupUse)
                            {
                                Err.ErrorMes = $"グループ{i}：特定日スケジュールが登録されていません。";
                            }
                            else
                            {
                                Err.ErrorMes = "特定日スケジュールが登録されていません。";
                            }
                            _ErrorTbl.Add(Err);
                        }
                    }

                    // Not per group: one WARNING when no holiday row at all has Category 2.
                    if (stHolidays.Where(x => x.Category == 2).Count() == 0)
                    {
                        stErrorMes Err = new stErrorMes();
                        Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                        Err.ErrorMes = "祝日が登録されていません。";
                        _ErrorTbl.Add(Err);
                    }
                }


                // Device writes compare two lists. sendNecessaryMes holds the messages the chosen
                // settings need, and checkNecessaryMes holds the messages that will be sent.
                // CheckSendAllMesData adds its own findings to _ErrorTbl, and the extra initFlg
                // argument lets it react to the device state.
                if (_Mode == FileOperatMode.MachineWrite)
                {
                    List<stCheckAllMes> checkNecessaryMes = new List<stCheckAllMes>();
                    List<stCheckAllMes> sendNecessaryMes = new List<stCheckAllMes>();

                    // The first branch covers a device and settings that are both in Select mode,
                    // or a Basic device with the Select settings of its family when chbAllSelect is
                    // ticked. Every other combination goes to the else branch at 535, which also
                    // builds manual and schedule message lists.
                    if ((_MachineMode == ActionMode.TS500F_Select && ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select) ||
                        (_MachineMode == ActionMode.TS500F_Basic && ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select && chbAllSelect.Checked) ||
                        (_MachineMode == ActionMode.TS500B_Select && ProgramBase._stInitSelect.ActMode == ActionMode.TS500B_Select) ||
                        (_MachineMode == ActionMode.TS500B_Basic && ProgramBase._stInitSelect.ActMode == ActionMode.TS500B_Select && chbAllSelect.Checked))
                    {
                        // Settings only: the required list comes from the local settings rows
                        // (stSettingKishaku, stResKishaku), not from the device flags. Both
                        // initFlg halves make the same calls here.
                        if (chbInitSet.Checked && !chbSchedule.Checked)
                        {
                            if (initFlg == 3 || initFlg == 4)
                            {
                                // In every case below, the sent list comes from MakeSendAll when
                                // chbMessAllSelect is ticked. Otherwise it comes from MakeSend
                                // with the device's sendMes, so the chbMes branch and the final
                                // else branch behave the same.
                                if (chbMessAllSelect.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                        else if (chbSchedule.Checked && !chbInitSet.Checked)
                        {
                            // Schedule only: the settings are not being rewritten, so the required
                            // greeting and end-guide entries come from the device's sendFlg
                            // through the MakeNecessary* builders.
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeNecessarySelGuideEndMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeNecessarySelGuideEndMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeNecessarySelGuideEndMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeNecessarySelGuideEndMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeNecessarySelGuideEndMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeNecessarySelGuideEndMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                        else if(chbInitSet.Checked == true && chbSchedule.Checked == true)
                        {
                            // Settings and schedule together use the local settings rows as in the
                            // settings-only case. In addition, a mode change that needs
                            // chbAllSelect is checked when all messages are selected.
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    // Given the outer condition, a mode mismatch with chbAllSelect
                                    // ticked here means a Basic device receiving Select settings.
                                    // When initFlg is 4 a CAUTION that the mode cannot change
                                    // while responding is added, and the lists are still built and
                                    // compared.
                                    if (_MachineMode != ProgramBase._stInitSelect.ActMode && chbAllSelect.Checked)
                                    {
                                        if (initFlg == 4)
                                        {
                                            stErrorMes stError = new stErrorMes();

                                            stError.Type = ProgramBase.LogTypeConv(LogType.CAUTION);
                                            stError.ErrorMes = $"応答中はモード変更できません。";
                                            _ErrorTbl.Add(stError);
                                        }
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                    else
                                    {
                                        // Same mode on both sides: the same calls, with no
                                        // mode-change caution.
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    if (_MachineMode != ProgramBase._stInitSelect.ActMode && chbAllSelect.Checked)
                                    {
                                        // In this half initFlg is neither 3 nor 4, and the caution
                                        // is raised only when it equals 2. Other values, including
                                        // 0, add nothing.
                                        if (initFlg == 2)
                                        {
                                            stErrorMes stError = new stErrorMes();

                                            stError.Type = ProgramBase.LogTypeConv(LogType.CAUTION);
                                            stError.ErrorMes = $"応答中はモード変更できません。";
                                            _ErrorTbl.Add(stError);
                                        }
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                    else
                                    {
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeSelGuideEndMes(stResKishaku, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                        else
                        {
                            // Neither settings nor schedule ticked: MakeNecessaryMes builds the
                            // required list from sendFlg alone. If neither chbMessAllSelect nor
                            // chbMes is ticked, nothing is built or compared, and no message
                            // finding is added.
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Covers every device/settings combination not matched above. Settings
                        // only: the pre-message from the local setting plus MakeManualMes, built
                        // from the line groups, the device's sendMes and the ticked messages in
                        // _MessageCheck, with initFlg passed along.
                        if (chbInitSet.Checked && !chbSchedule.Checked)
                        {
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    // Only when initFlg is 3 or 4 is MakeNecessaryGuideMes added
                                    // from sendFlg. With any other status only the pre-message and
                                    // manual messages are required.
                                    MakeNecessaryGuideMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeNecessaryGuideMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeNecessaryGuideMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                        else if (chbSchedule.Checked && !chbInitSet.Checked)
                        {
                            // Schedule only: MakeSheduleMes works from the patterns, steps,
                            // message list and line groups. With initFlg 3 or 4, the device's
                            // pre-message entries from sendFlg come first.
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeSheduleMes(stDayPatterns,stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
               
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakeNecessaryPreMes(sendFlg, ref sendNecessaryMes);
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                // With any other initFlg, MakeNecessaryPreMes is not called. In
                                // the all-select and chbMes cases MakeNecessaryMes adds the
                                // device-flag entries after the schedule messages and after the
                                // sent list is built. Only sendNecessaryMes receives them, so
                                // building checkNecessaryMes first leaves it unchanged.
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSendAll(ref checkNecessaryMes);
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    // When neither chbMessAllSelect nor chbMes is ticked,
                                    // MakeNecessaryMes is not called. Only the schedule messages
                                    // are required, compared against the device's sendMes.
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                        else if (chbInitSet.Checked && chbSchedule.Checked)
                        {
                            // Both ticked: the pre-message, manual and schedule builders all add
                            // to the same sendNecessaryMes, in that order, before the sent list is
                            // built.
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    // The same mode-change CAUTION rule as in the first branch,
                                    // raised for initFlg 4 here and initFlg 2 in the other half.
                                    // It never stops the lists from being built and compared.
                                    if (_MachineMode != ProgramBase._stInitSelect.ActMode && chbAllSelect.Checked)
                                    {
                                        if (initFlg == 4)
                                        {
                                            stErrorMes stError = new stErrorMes();

                                            stError.Type = ProgramBase.LogTypeConv(LogType.CAUTION);
                                            stError.ErrorMes = $"応答中はモード変更できません。";
                                            _ErrorTbl.Add(stError);
                                        }
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                    else
                                    {
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    if (_MachineMode != ProgramBase._stInitSelect.ActMode && chbAllSelect.Checked)
                                    {
                                        if (initFlg == 2)
                                        {
                                            stErrorMes stError = new stErrorMes();

                                            stError.Type = ProgramBase.LogTypeConv(LogType.CAUTION);
                                            stError.ErrorMes = $"応答中はモード変更できません。";
                                            _ErrorTbl.Add(stError);
                                        }
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                    else
                                    {
                                        MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                        MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                        MakeSendAll(ref checkNecessaryMes);
                                        CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                    }
                                }
                                else if (chbMes.Checked)
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else
                                {
                                    MakePreMes(stSettingKishaku, ref sendNecessaryMes);
                                    MakeManualMes(stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSheduleMes(stDayPatterns, stDaySteps, stMessages, stLineGroups, sendMes, _MessageCheck, ref sendNecessaryMes, initFlg);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                        else
                        {
                            // Neither settings nor schedule ticked: only the device-flag entries
                            // are required. If neither message checkbox is ticked, no comparison
                            // runs.
                            if (initFlg == 3 || initFlg == 4)
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                            else
                            {
                                if (chbMessAllSelect.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSendAll(ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                                else if (chbMes.Checked)
                                {
                                    MakeNecessaryMes(sendFlg, ref sendNecessaryMes);
                                    MakeSend(sendMes, ref checkNecessaryMes);
                                    CheckSendAllMesData(checkNecessaryMes, sendNecessaryMes, initFlg, ref _ErrorTbl);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // File and USB modes have no device state, so the recordings in stMessages are
                    // compared with the message rows in dgvMes. Only the Select mode tested here
                    // checks the fixed greeting, guide and end messages; every other action mode
                    // checks the channels assigned by schedules and line groups.
                    if (ProgramBase._stInitSelect.ActMode == ActionMode.TS500F_Select)
                    {
                        if (chbInitSet.Checked)
                        {
                            // The greeting check runs only when the settings are written and the
                            // PreMessage setting's first row is "1". Its recording is looked up by
                            // MessageChannelId 300 with ExistFlag 1.
                            if (stSettingKishaku[0].KeyValue == "1")
                            {
                                if (!(stMessages.Any(x => x.MessageChannelId == 300 && x.ExistFlag == 1) == true))
                                {
                                    stErrorMes stError = new stErrorMes();

                                    stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                    stError.ErrorMes = "挨拶メッセージが録音されていません。";
                                    _ErrorTbl.Add(stError);
                                }
                                else
                                {
                                    // Rows with a Gray back colour are skipped. Cells[0] is
                                    // unboxed as bool, so every other row must hold a bool there.
                                    // A row whose Cells[2] text is the greeting message's name and
                                    // that is unticked adds the "not selected" warning.
                                    foreach (DataGridViewRow dr in dgvMes.Rows)
                                    {
                                        if (dr.DefaultCellStyle.BackColor != Color.Gray)
                                        {
                                            if (!(bool)dr.Cells[0].Value)
                                            {
                                                if (dr.Cells[2].Value.ToString() == "挨拶メッセージ")
                                                {
                                                    stErrorMes stError = new stErrorMes();

                                                    stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                                    stError.ErrorMes = "挨拶メッセージが選択されていません。";
                                                    _ErrorTbl.Add(stError);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }


                        // The guide message is checked on every pass through this branch, whatever
                        // the checkboxes say. Its recording is looked up by MessageId 310, not by
                        // channel.
                        if (!(stMessages.Any(x => x.MessageId == 310 && x.ExistFlag == 1) == true))
                        {
                            stErrorMes stError = new stErrorMes();

                            stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                            stError.ErrorMes = "案内メッセージが録音されていません。";
                            _ErrorTbl.Add(stError);
                        }
                        else
                        {
                            // The same grid scan as the greeting check, matching Cells[2] against
                            // the guide message's name. Each matching unticked row adds one
                            // warning.
                            foreach (DataGridViewRow dr in dgvMes.Rows)
                            {
                                if (dr.DefaultCellStyle.BackColor != Color.Gray)
                                {
                                    if (!(bool)dr.Cells[0].Value)
                                    {
                                        if (dr.Cells[2].Value.ToString() == "案内メッセージ")
                                        {
                                            stErrorMes stError = new stErrorMes();

                                            stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                            stError.ErrorMes = "案内メッセージが選択されていません。";
                                            _ErrorTbl.Add(stError);
                                        }
                                    }
                                }
                            }
                        }

                        if (chbInitSet.Checked)
                        {
                            // The end-guide check runs only with settings ticked and the
                            // EndMessageUse first row equal to "1". Its recording is looked up by
                            // MessageId 320.
                            if (stResKishaku[0].KeyValue == "1")
                            {
                                if (!(stMessages.Any(x => x.MessageId == 320 && x.ExistFlag == 1) == true))
                                {
                                    stErrorMes stError = new stErrorMes();

                                    stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                    stError.ErrorMes = "終了案内が録音されていません。";
                                    _ErrorTbl.Add(stError);
                                }
                                else
                                {
                                    foreach (DataGridViewRow dr in dgvMes.Rows)
                                    {
                                        if (dr.DefaultCellStyle.BackColor != Color.Gray)
                                        {
                                            if (!(bool)dr.Cells[0].Value)
                                            {
                                                if (dr.Cells[2].Value.ToString() == "終了案内")
                                                {
                                                    stErrorMes stError = new stErrorMes();

                                                    stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                                    stError.ErrorMes = "終了案内が選択されていません。";
                                                    _ErrorTbl.Add(stError);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Every assigned message channel in the schedule must be recorded and
                        // ticked in the grid.
                        if (chbSchedule.Checked)
                        {
                            // Patterns are joined to steps by PatternId only, so the Where also
                            // requires the pattern and step GroupId to match. Patterns and steps
                            // are then joined to messages on the step's MessageChannel, and to
                            // line groups on the pattern GroupId. Patterns need UseFlag 1, and
                            // channels must be positive and not 350. Distinct removes repeats per
                            // group, pattern and channel, for example one channel used by three
                            // steps of the same pattern.
                            foreach (var AAA in stDayPatterns.Join(stDaySteps, a => a.PatternId, b => b.PatternId, (a, b) => new { a, b })
                                .Join(stMessages, a => a.b.MessageChannel, c => c.MessageChannelId, (a, c) => new { a, c })
                                .Join(stLineGroups, a => a.a.a.GroupId, d => d.GroupId, (a, d) => new { a, d })
                                .Where(a => a.a.a.a.GroupId == a.a.a.b.GroupId && a.a.a.a.UseFlag == 1 && a.a.a.b.MessageChannel > 0 && a.a.a.b.MessageChannel != 350)
                                .Select(a => new { a.a.a.a.GroupId,a.a.a.a.PatternId,a.a.c.MessageChannelId,a.a.c.UseFlag,a.a.c.ExistFlag }).Distinct())
                            {
                                // Only messages with UseFlag 1 are checked. An unrecorded message
                                // (ExistFlag 0) is reported as not recorded; a recorded one is
                                // then looked for among the grid rows.
                                if (AAA.ExistFlag == 0 && AAA.UseFlag == 1)
                                { 
                                    if (_stInitSelect.GroupUse)
                                    {
                                        stErrorMes Err = new stErrorMes();
                                        Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                        Err.ErrorMes = $"グループ{AAA.GroupId}：パターン{AAA.PatternId}で割付されている案内メッセージ{AAA.MessageChannelId}が録音されていません。";
                                        _ErrorTbl.Add(Err);
                                    }
                                    else
                                    {
                                        stErrorMes Err = new stErrorMes();
                                        Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                        Err.ErrorMes = $"パターン{AAA.PatternId}で割付されている案内メッセージ{AAA.MessageChannelId}が録音されていません。";
                                        _ErrorTbl.Add(Err);
                                    }
                                }
                                else if (AAA.ExistFlag == 1 && AAA.UseFlag == 1)
                                {
                                    foreach (DataGridViewRow dr in dgvMes.Rows)
                                    {
                                        if (dr.DefaultCellStyle.BackColor != Color.Gray)
                                        {
                                            // The && order matters: int.Parse runs only on a
                                            // non-empty Cells[1] of an unticked row. An empty
                                            // channel cell is skipped instead of throwing, but a
                                            // non-numeric text would throw and end in the catch
                                            // block.
                                            if (dr.Cells[1].Value.ToString() != string.Empty && !(bool)dr.Cells[0].Value && int.Parse(dr.Cells[1].Value.ToString()) == AAA.MessageChannelId)
                                            {
                                                stErrorMes Err = new stErrorMes();
                                                Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);

                                                if (_stInitSelect.GroupUse)
                                                {
                                                    Err.ErrorMes = $"グループ{AAA.GroupId}：パターン{AAA.PatternId}で割付されている案内メッセージ{AAA.MessageChannelId}が選択されていません。";
                                                }
                                                else
                                                {
                                                    Err.ErrorMes = $"パターン{AAA.PatternId}で割付されている案内メッセージ{AAA.MessageChannelId}が選択されていません。";
                                                }
                                                _ErrorTbl.Add(Err);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Every channel assigned directly to a line group must also be recorded
                        // and ticked in the grid, with channels at or below 0 and channel 350
                        // excluded as in the schedule check.
                        if (chbInitSet.Checked)
                        {
                            // Line groups are joined to messages on MessageChannelId. Distinct on
                            // (GroupId, channel, UseFlag, ExistFlag) reports a channel once per
                            // group, even when several line-group rows of that group carry it.
                            foreach (var AAA in stLineGroups.Join(stMessages, a => a.MessageChannelId, b => b.MessageChannelId, (a, b) => new { a, b })
                               .Where(x => x.a.MessageChannelId > 0 && x.a.MessageChannelId != 350)
                               .Select(x => new { x.a.GroupId,x.b.MessageChannelId,x.b.UseFlag,x.b.ExistFlag }).Distinct() )
                            {
                                stErrorMes Err = new stErrorMes();
                                // Unlike the schedule check, UseFlag is ignored here. ExistFlag 0
                                // alone means not recorded, and any other value leads to the grid
                                // scan.
                                if (AAA.ExistFlag == 0)
                                {
                                    Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);

                                    if (_stInitSelect.GroupUse)
                                    {
                                        Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                        Err.ErrorMes = $"グループ{AAA.GroupId}：割付されている案内メッセージ{AAA.MessageChannelId}が録音されていません。";
                                        _ErrorTbl.Add(Err);
                                    }
                                    else
                                    {
                                        Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                        Err.ErrorMes = $"割付されている案内メッセージ{AAA.MessageChannelId}が録音されていません。";
                                        _ErrorTbl.Add(Err);
                                    }
                                }
                                else
                                {
                                    // Each unticked, non-gray row whose channel matches adds Err
                                    // again. One finding is added per matching row.
                                    foreach (DataGridViewRow dr in dgvMes.Rows)
                                    {
                                        if (dr.DefaultCellStyle.BackColor != Color.Gray)
                                        {
                                            if (dr.Cells[1].Value.ToString() != string.Empty && !(bool)dr.Cells[0].Value && int.Parse(dr.Cells[1].Value.ToString()) == AAA.MessageChannelId)
                                            {
                                                if (_stInitSelect.GroupUse)
                                                {
                                                    Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                                    Err.ErrorMes = $"グループ{AAA.GroupId}：割付されている案内メッセージ{AAA.MessageChannelId}が選択されていません。";
                                                    _ErrorTbl.Add(Err);
                                                }
                                                else
                                                {
                                                    Err.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                                    Err.ErrorMes = $"割付されている案内メッセージ{AAA.MessageChannelId}が選択されていません。";
                                                    _ErrorTbl.Add(Err);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The greeting recording is looked up by channel 300, as in the Select
                            // branch, but only under chbInitSet with the PreMessage setting "1".
                            if (stSettingKishaku[0].KeyValue == "1")
                            {
                                if (!(stMessages.Where(x => x.MessageChannelId == 300 && x.ExistFlag == 1).Count() > 0))
                                {
                                    stErrorMes stError = new stErrorMes();

                                    stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                    stError.ErrorMes = "挨拶メッセージが録音されていません。";
                                    _ErrorTbl.Add(stError);
                                }
                                else
                                {
                                    foreach (DataGridViewRow dr in dgvMes.Rows)
                                    {
                                        if (dr.DefaultCellStyle.BackColor != Color.Gray)
                                        {
                                            // Here the greeting row is found differently: any
                                            // non-gray, unticked row whose Cells[1] channel text
                                            // is empty adds the warning, one per such row.
                                            if (!(bool)dr.Cells[0].Value && dr.Cells[1].Value.ToString() == string.Empty)
                                            {
                                                stErrorMes stError = new stErrorMes();

                                                stError.Type = ProgramBase.LogTypeConv(LogType.WARNING);
                                                stError.ErrorMes = "挨拶メッセージが選択されていません。";
                                                _ErrorTbl.Add(stError);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                // Any exception in the device queries, reads or checks, such as an empty setting
                // list or a missing message for a ticked channel, is reported only as a read
                // failure. The exception message goes to the log line and not to the dialog.
                _Result = false;
                ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("設定の読み込みに失敗しました。({0})", e.Message));
                Invoke(new Action(() =>
                {
                    MessageBox.Show(this, "設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
                return;
            }
            finally
            {
                // Runs after every return and after the catch, so the progress form is always
                // closed and then disposed through two separate Invoke calls on the UI thread.
                Invoke(new Action(() =>
                {
                    _waitProgressForm.Close();
                }));
                Invoke(new Action(() =>
                {
                    _waitProgressForm.Dispose();
                }));
            }
        }
    }
}
