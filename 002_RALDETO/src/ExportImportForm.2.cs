/*
 * Collects message channel numbers from several sources into lists of stCheckAllMes entries. Each
 * entry holds a channel, may also hold a group and pattern number, and carries a LogType. The
 * helpers in the first three regions fill a required-channel list from channel lists, settings
 * rows, line groups and day patterns. MakeSend fills a separate send list from the message grid
 * and the current channels. Apart from the grid scan, each helper first looks for a matching entry
 * and appends only when none exists. Because of that check, the first helper to add a channel
 * decides its type, unless the line-group or schedule helper replaces the entry for its own Status
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;

using RALDETO.Base;
using RALDETO.Entities;

using System.Drawing;

namespace RALDETO
{
    public partial class frmExportIｍport : frmWinProcBase
    {
        #region MakeNecessary
        /// <summary>
        /// Adds every positive channel that is not yet listed as a caution.
        /// </summary>
        /// <param name="NecessaryMesTbl"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakeNecessaryMes(List<short> NecessaryMesTbl,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            // One entry value is filled and appended for each new channel. The presence check
            // compares only MesCh, so a channel that is already listed under any type or group
            // keeps its existing entry. Example: [5, 0, 5, 7] on an empty list adds cautions for 5
            // and 7. The 0 is skipped, and the second 5 is found by the check.
            stCheckAllMes stCheckMes = new stCheckAllMes();

            foreach (short Li in NecessaryMesTbl)
            {
                if (Li <= 0) continue;

                if (NecessaryAllMesTbl.
                   Where(x => x.MesCh == Li).
                   Count() == 0)
                {
                    stCheckMes.Type = LogType.CAUTION;
                    stCheckMes.MesCh = Li;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }//foreach
        }

        /// <summary>
        /// Adds the greeting channel (300) as a caution when it is required.
        /// </summary>
        /// <param name="NecessaryMesTbl"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakeNecessaryPreMes(List<short> NecessaryMesTbl,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            stCheckAllMes stCheckMes = new stCheckAllMes();

            // Only channel 300 is considered here, and every other value in the list is ignored.
            // Nothing is added when 300 is already present, whatever its type.
            if (NecessaryMesTbl.Contains(300))
            {
                if (NecessaryAllMesTbl.
                    Where(x => x.MesCh == 300).
                    Count() == 0)
                {
                    stCheckMes.Type = LogType.CAUTION;
                    stCheckMes.MesCh = 300;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }
        }

        /// <summary>
        /// Adds the required guidance channels (except 300) as cautions.
        /// </summary>
        /// <param name="NecessaryMesTbl"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakeNecessaryGuideMes(List<short> NecessaryMesTbl,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            stCheckAllMes stCheckMes = new stCheckAllMes();

            foreach (short Li in NecessaryMesTbl)
            {
                // This loop never adds 300, so channel 300 enters the list only through
                // MakeNecessaryPreMes or another helper. Example: [300, 12, -1] adds a caution for
                // 12 only.
                if ((Li <= 0) || (Li == 300)) continue;

                if (NecessaryAllMesTbl.
                       Where(x => x.MesCh == Li).
                       Count() == 0)
                {
                    stCheckMes.Type = LogType.CAUTION;
                    stCheckMes.MesCh = Li;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }//foreach
        }

        /// <summary>
        /// Adds the guidance (80) and end guidance (90) channels as cautions when required.
        /// </summary>
        /// <param name="NecessaryMesTbl"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakeNecessarySelGuideEndMes(List<short> NecessaryMesTbl,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            stCheckAllMes stCheckMes = new stCheckAllMes();

            // Channels 80 and 90 are checked independently, so either one can be added without the
            // other. Other values in the list are ignored.
            if (NecessaryMesTbl.Contains(80))
            {
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 80))
                {
                    stCheckMes.Type = LogType.CAUTION;
                    stCheckMes.MesCh = 80;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }
            if (NecessaryMesTbl.Contains(90))
            {
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 90))
                {
                    stCheckMes.Type = LogType.CAUTION;
                    stCheckMes.MesCh = 90;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }
        }

        /// <summary>
        /// Adds the required channels (except 330) as warnings.
        /// </summary>
        /// <param name="AMesTbl"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakeNecessaryAMes(List<short> AMesTbl,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            stCheckAllMes stCheckMes = new stCheckAllMes();

            foreach (short Li in AMesTbl)
            {
                // Entries from this helper are warnings. The presence check ignores the type, so a
                // channel that an earlier helper already added as a caution stays a caution.
                // Channel 330 is skipped along with zero and negative values.
                if ((Li <= 0) || (Li == 330)) continue;

                if (!NecessaryAllMesTbl.Any(x => x.MesCh == Li))
                {
                    stCheckMes.Type = LogType.WARNING;
                    stCheckMes.MesCh = Li;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }//foreach
        }

        /// <summary>
        /// Adds the current channels that are not yet in the send list.
        /// </summary>
        /// <param name="NowMesTbl"></param>
        /// <param name="SendAllMesTbl"></param>
        private void MakeNowMes(List<short> NowMesTbl,
            ref List<stCheckAllMes> SendAllMesTbl)
        {
            stCheckAllMes stCheckMes = new stCheckAllMes();

            // Entries already in the send list, such as those from the grid scan, are kept. Each
            // positive current channel not yet present is appended as UNKNOWN, so a channel
            // repeated in NowMesTbl is added only once.
            foreach (short Li in NowMesTbl)
            {
                if (Li <= 0) continue;

                if (SendAllMesTbl.
                       Where(x => x.MesCh == Li).
                       Count() == 0)
                {
                    stCheckMes.Type = LogType.UNKNOWN;
                    stCheckMes.MesCh = Li;
                    SendAllMesTbl.Add(stCheckMes);
                }
            }//foreach
        }
        #endregion

        #region MakeMes
        /// <summary>
        /// Adds the greeting channel (300) when the setting is enabled.
        /// </summary>
        /// <param name="SetTbl"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakePreMes(List<T_SETTING> SetTbl,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            // The first setting row is read without a check, so the list must contain at least one
            // row or the indexer throws. Only a KeyValue of exactly "1" enables channel 300; any
            // other string, such as "0" or " 1", adds nothing.
            stCheckAllMes stCheckMes = new stCheckAllMes();

            //挨拶(メッセージチャンネル：300)
            if (SetTbl[0].KeyValue == "1")
            {
                if (NecessaryAllMesTbl.
                       Where(x => x.MesCh == 300).
                       Count() == 0)
                {
                    stCheckMes.MesCh = 300;
                    stCheckMes.Type = LogType.CAUTION;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }
        }


        /// <summary>
        /// Adds the guidance channel (80) and, when enabled, the end guidance channel (90).
        /// </summary>
        /// <param name="SetTbl2"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        private void MakeSelGuideEndMes(List<T_SETTING> SetTbl2,
            ref List<stCheckAllMes> NecessaryAllMesTbl)
        {
            // Channel 80 is added whenever it is absent, without consulting any setting. Channel
            // 90 depends on the first row of SetTbl2 holding exactly "1". That row is read on
            // every call, so the list must not be empty.
            stCheckAllMes stCheckMes = new stCheckAllMes();

            //接客起動待ち案内(メッセージチャンネル：80)
            if (!NecessaryAllMesTbl.Any(x => x.MesCh == 80))
            {
                stCheckMes.MesCh = 80;
                stCheckMes.Type = LogType.CAUTION;
                NecessaryAllMesTbl.Add(stCheckMes);
            }

            //終了案内(メッセージチャンネル：90)
            if (SetTbl2[0].KeyValue == "1")
            {
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 90))
                {
                    stCheckMes.MesCh = 90;
                    stCheckMes.Type = LogType.CAUTION;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }
        }

        /// <summary>
        /// Adds the machine channels (340 to 343) depending on the operation mode and settings.
        /// </summary>
        /// <param name="SetTblSelAlarm"></param>
        /// <param name="SetTblOpeGuide"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        /// <param name="Status"></param>
        private void MakeBMes(List<T_SETTING> SetTblSelAlarm,
            List<T_SETTING> SetTblOpeGuide,

            ref List<stCheckAllMes> NecessaryAllMesTbl, int Status)
        {
            // The four machine channels share one rule for their type: CAUTION when Status is 6
            // and WARNING for any other value. Both setting lists must contain at least one row,
            // because their first rows are read on every call.
            stCheckAllMes stCheckMes = new stCheckAllMes();

            // Channels 340 and 341 are added together in two cases. The first is when the machine
            // mode and the initial action mode are both TS500B_Select. The second is when the
            // machine mode is TS500B_Basic, the initial action mode is anything else, and
            // chbAllSelect is checked. Example: if both modes are TS500B_Basic, neither channel is
            // added, whatever the check box shows.
            if ((_MachineMode == ActionMode.TS500B_Select &&
                 ProgramBase._stInitSelect.ActMode == ActionMode.TS500B_Select) ||
                (_MachineMode == ActionMode.TS500B_Basic &&
                    ProgramBase._stInitSelect.ActMode != ActionMode.TS500B_Basic && chbAllSelect.Checked))
            {
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 340))
                {
                    if(Status == 6)
                    {
                        stCheckMes.Type = LogType.CAUTION;
                    }
                    else
                    {
                        stCheckMes.Type = LogType.WARNING;
                    }                   
                    stCheckMes.MesCh = 340;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 341))
                {
                    if (Status == 6)
                    {
                        stCheckMes.Type = LogType.CAUTION;
                    }
                    else
                    {
                        stCheckMes.Type = LogType.WARNING;
                    }
                    stCheckMes.MesCh = 341;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }

            //機器チェックアラーム(メッセージチャンネル：342)
            if (SetTblSelAlarm[0].KeyValue == "1")
            {
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 342))
                {
                    if (Status == 6)
                    {
                        stCheckMes.Type = LogType.CAUTION;
                    }
                    else
                    {
                        stCheckMes.Type = LogType.WARNING;
                    }             
                    stCheckMes.MesCh = 342;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }

            //操作ガイド起動異常(メッセージチャンネル：343)
            if (SetTblOpeGuide[0].KeyValue == "1")
            {
                if (!NecessaryAllMesTbl.Any(x => x.MesCh == 343))
                {
                    if (Status == 6)
                    {
                        stCheckMes.Type = LogType.CAUTION;
                    }
                    else
                    {
                        stCheckMes.Type = LogType.WARNING;
                    }                   
                    stCheckMes.MesCh = 343;
                    NecessaryAllMesTbl.Add(stCheckMes);
                }
            }
        }

        /// <summary>
        /// Adds the channels used by the line groups that are not among the checked messages.
        /// </summary>
        /// <param name="LineGrpTbl"></param>
        /// <param name="NowMesTbl"></param>
        /// <param name="MessageCheck"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        /// <param name="Status"></param>
        private void MakeManualMes(List<T_LINEGROUP> LineGrpTbl,
                                   List<short> NowMesTbl,
                                   List<stExportMes> MessageCheck,
                                   ref List<stCheckAllMes> NecessaryAllMesTbl, int Status)
        {
            // The query takes group and channel pairs from the line groups and drops zero,
            // negative and 350 channels. Distinct compares the anonymous type by value, so a
            // repeated pair is handled once. A pair that appears in MessageCheck is never added or
            // replaced here.
            stCheckAllMes stCheckMes = new stCheckAllMes();           

            foreach (var item in (from a in LineGrpTbl
                                  where (a.MessageChannelId > 0) && (a.MessageChannelId != 350)
                                  select new
                                  {
                                      a.GroupId,
                                      MesChId = a.MessageChannelId
                                  }).Distinct())
            {
                // The lookup matches on GrpNo and MesCh together, so the same channel under a
                // different group counts as absent. New entries are cautions when Status is 2 and
                // warnings otherwise.
                if (NecessaryAllMesTbl.Where(a => a.GrpNo == item.GroupId && a.MesCh == item.MesChId).Count() == 0)
                {
                    if (MessageCheck.Where(a => a.GrpNo == item.GroupId && a.MesCh == item.MesChId).Count() == 0)
                    {
                        if (Status == 2)
                        {
                            stCheckMes.Type = LogType.CAUTION;
                        }
                        else
                        {
                            stCheckMes.Type = LogType.WARNING;
                        }                       

                        // GrpNo is assigned only when groups are in use; otherwise the appended
                        // entry sets only the channel.
                        if (ProgramBase._stInitSelect.GroupUse)
                        {
                            stCheckMes.MesCh = (short)item.MesChId;
                            stCheckMes.GrpNo = (short)item.GroupId;
                        }
                        else
                        {
                            stCheckMes.MesCh = (short)item.MesChId;
                        }
                        NecessaryAllMesTbl.Add(stCheckMes);

                    }
                }
                else
                {
                    // An existing entry is replaced only when Status is 2. The first match is
                    // removed and a CAUTION entry for the same pair is appended at the end of the
                    // list, so an earlier warning becomes a caution but changes position. For any
                    // other Status the existing entry is left unchanged.
                    if (MessageCheck.Where(a => a.GrpNo == item.GroupId && a.MesCh == item.MesChId).Count() == 0)
                    {
                        if (Status == 2)
                        {                         
                            stCheckAllMes _check = new stCheckAllMes();
                            _check = NecessaryAllMesTbl.FirstOrDefault(a => a.GrpNo == item.GroupId && a.MesCh == item.MesChId);
                            NecessaryAllMesTbl.Remove(_check);

                            stCheckMes.Type = LogType.CAUTION;

                            if (ProgramBase._stInitSelect.GroupUse)
                            {
                                stCheckMes.MesCh = (short)item.MesChId;
                                stCheckMes.GrpNo = (short)item.GroupId;
                            }
                            else
                            {
                                stCheckMes.MesCh = (short)item.MesChId;
                            }
                            NecessaryAllMesTbl.Add(stCheckMes);
                        }                            
                    }                   
                }
            }
        }
        #endregion

        #region Sheduleov
        /// <summary>
        /// Adds the channels used by the active day patterns.
        /// </summary>
        /// <param name="DayPatternTbl"></param>
        /// <param name="DayStepTbl"></param>
        /// <param name="MesTbl"></param>
        /// <param name="LineGrp"></param>
        /// <param name="NowMesTbl"></param>
        /// <param name="MessageCheck"></param>
        /// <param name="NecessaryAllMesTbl"></param>
        /// <param name="Status"></param>
        private void MakeSheduleMes(List<T_DAYPATTERN> DayPatternTbl,
                                    List<T_DAYSTEP> DayStepTbl,
                                    List<T_MESSAGE> MesTbl,
                                    List<T_LINEGROUP> LineGrp,
                                    List<short> NowMesTbl,
                                    List<stExportMes> MessageCheck,
                                    ref List<stCheckAllMes> NecessaryAllMesTbl, int Status)
        {
            // Each row of the query joins an active day pattern (UseFlag 1) with its steps for the
            // same pattern and group. It then adds the message row for each step's channel and
            // requires a line group with the pattern's group. Patterns whose group has no
            // line-group row therefore add nothing. Channels that are zero, negative or 350 are
            // dropped. Distinct merges repeats that arise when several steps or line-group rows
            // give the same group, pattern, channel and flags.
            stCheckAllMes stCheckMes = new stCheckAllMes();         

            foreach (var item in
                (from a in DayPatternTbl
                 join b in DayStepTbl
                 on a.PatternId equals b.PatternId
                 join c in MesTbl
                 on b.MessageChannel equals c.MessageChannelId
                 join d in LineGrp
                 on a.GroupId equals d.GroupId
                 where a.GroupId == b.GroupId
                 && a.UseFlag == 1
                 && b.MessageChannel > 0
                 && b.MessageChannel != 350
                 select new
                 {
                     a.GroupId,
                     a.PatternId,
                     MesChId = c.MessageChannelId,
                     c.UseFlag,
                     c.ExistFlag
                 }).Distinct())//グループ、パターン、メッセージチャンネル重複
            {
                // Only messages with UseFlag 1 and ExistFlag 0 or 1 pass this test. Example:
                // UseFlag 1 with ExistFlag 2 is skipped, and UseFlag 0 is skipped whatever its
                // ExistFlag.
                if (item.ExistFlag == 0 && item.UseFlag == 1 || item.ExistFlag == 1 && item.UseFlag == 1)
                {
                    // Presence is keyed on group, pattern and channel together. New entries are
                    // cautions when Status is 4 and warnings otherwise. When groups are not used,
                    // GrpNo is not assigned, but PattNo always is.
                    if (NecessaryAllMesTbl.
                            Where(
                                    a =>  (a.GrpNo == item.GroupId)
                                    && (a.PattNo == item.PatternId)
                                    && (a.MesCh == item.MesChId)
                                  ).
                            Count() == 0)
                    {
                        if (Status == 4)
                        {
                            stCheckMes.Type = LogType.CAUTION;
                        }
                        else
                        {
                            stCheckMes.Type = LogType.WARNING;
                        }                       

                        if (ProgramBase._stInitSelect.GroupUse)
                        {
                            stCheckMes.MesCh = (short)item.MesChId;
                            stCheckMes.GrpNo = (short)item.GroupId;
                            stCheckMes.PattNo = (short)item.PatternId;
                            NecessaryAllMesTbl.Add(stCheckMes);
                        }
                        else
                        {
                            stCheckMes.MesCh = (short)item.MesChId;
                            stCheckMes.PattNo = (short)item.PatternId;
                            NecessaryAllMesTbl.Add(stCheckMes);
                        }
                    }
                    else
                    {
                        // When Status is 4, the first matching entry is removed and re-added as a
                        // caution at the end of the list. For any other Status the existing entry
                        // is kept, whatever its type.
                        if (Status == 4)
                        {
                            stCheckAllMes _check = new stCheckAllMes();
                            _check = NecessaryAllMesTbl.FirstOrDefault(a => a.GrpNo == item.GroupId && a.PattNo == item.PatternId && a.MesCh == item.MesChId);
                            NecessaryAllMesTbl.Remove(_check);

                            stCheckMes.Type = LogType.CAUTION;

                            if (ProgramBase._stInitSelect.GroupUse)
                            {
                                stCheckMes.MesCh = (short)item.MesChId;
                                stCheckMes.GrpNo = (short)item.GroupId;
                                stCheckMes.PattNo = (short)item.PatternId;
                                NecessaryAllMesTbl.Add(stCheckMes);
                            }
                            else
                            {
                                stCheckMes.MesCh = (short)item.MesChId;
                                stCheckMes.PattNo = (short)item.PatternId;
                                NecessaryAllMesTbl.Add(stCheckMes);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region MakeSend
        /// <summary>
        /// Collects the checked, enabled rows of the message grid.
        /// </summary>
        /// <param name="SendAllMesTbl"></param>
        private void MakeSendAll(ref List<stCheckAllMes> SendAllMesTbl)
        {
            // Each row that is not gray and has its cell 0 check box set adds one UNKNOWN entry.
            // If cell 1 holds text, that text is parsed as the channel number. If cell 1 is empty,
            // the label in cell 2 selects the fixed channel 300, 80 or 90. Every cell that is read
            // must hold a value, and cell 0 must hold a bool, or the ToString calls and casts
            // throw.
            stCheckAllMes stCheckMes = new stCheckAllMes();
          
            foreach (DataGridViewRow row in dgvMes.Rows)
            {
                // The comparison uses Color equality, which also compares a color's name state. A
                // row colored with the same ARGB values through Color.FromArgb is therefore not
                // treated as gray.
                if (row.DefaultCellStyle.BackColor != Color.Gray)
                {
                    // short.Parse throws when the text is not an integer within the short range.
                    // No presence check is made here, so a channel that appears on two checked
                    // rows is added twice.
                    if (!String.IsNullOrEmpty(row.Cells[1].Value.ToString()))
                    {
                        if ((bool)row.Cells[0].Value)
                        {
                            stCheckMes.Type = LogType.UNKNOWN;
                            stCheckMes.MesCh = short.Parse(row.Cells[1].Value.ToString());
                            SendAllMesTbl.Add(stCheckMes);
                        }
                    }
                    else if (row.Cells[2].Value.ToString() == "挨拶メッセージ")
                    {
                        if ((bool)row.Cells[0].Value)
                        {
                            stCheckMes.Type = LogType.UNKNOWN;
                            stCheckMes.MesCh = 300;
                            SendAllMesTbl.Add(stCheckMes);
                        }
                    }
                    else if (row.Cells[2].Value.ToString() == "案内メッセージ")
                    {
                        if ((bool)row.Cells[0].Value)
                        {
                            stCheckMes.Type = LogType.UNKNOWN;
                            stCheckMes.MesCh = 80;
                            SendAllMesTbl.Add(stCheckMes);
                        }
                    }
                    else if (row.Cells[2].Value.ToString() == "終了案内")
                    {
                        if ((bool)row.Cells[0].Value)
                        {
                            stCheckMes.Type = LogType.UNKNOWN;
                            stCheckMes.MesCh = 90;
                            SendAllMesTbl.Add(stCheckMes);
                        }
                    }
                }
            }//foreach
        }

        /// <summary>
        /// Builds the send list from the grid and the current channels.
        /// </summary>
        /// <param name="NowMesTbl"></param>
        /// <param name="SendAllMesTbl"></param>
        private void MakeSend(List<short> NowMesTbl,
            ref List<stCheckAllMes> SendAllMesTbl)
        {
            // The grid is scanned first, so its rows open the list in grid order. MakeNowMes then
            // appends only the current channels that the grid did not already supply. All entries
            // from both steps are UNKNOWN.
            MakeSendAll(ref SendAllMesTbl);

            MakeNowMes(NowMesTbl, ref SendAllMesTbl);
        }
        #endregion
    }
}
