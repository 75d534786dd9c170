/*
 * Exercises the call count monitor screen end to end. Each screen test writes settings and call
 * records for a UnitStub, opens frmCountMonitor, and pumps messages until its labels show the
 * expected counts and times. FormHelper closes and records the message boxes the screen raises,
 * and its reflection helpers reach the private labels, combo box and click handlers. The last test
 * checks the decoding of raw monitor replies and the time text format without any screen.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using RALDETO.Base;
using RALDETO.Logic;
using Xunit;

namespace RALDETO.Tests
{
    public class MonitorTests : TestDatabase
    {
        public MonitorTests()
        {
            // The TestDatabase constructor has already built a fresh database, so this loads its
            // initial selection into the shared static that Prepare and the tests then change.
            Assert.True(new CSettingLogic().ReadInitSelect(ref ProgramBase._stInitSelect));
        }

        /// <summary>
        /// 装置の代替に設定を置き（[unit] の書込と同じファイル）、着信記録を書く
        /// </summary>
        private static void Prepare(UnitStub unit, ActionMode mode, params string[] calls)
        {
            // The mode goes both to the settings table and to the in-memory selection, so code
            // reading either source sees the same mode.
            Assert.True(new RALDETO.Database.CDbTable_Setting().WriteSystemSetting("Base", "Mode", ((int)mode).ToString()));
            ProgramBase._stInitSelect.ActMode = mode;
            Assert.True(new CDataAccess().InitSetExport(unit.Ftp()));
            File.WriteAllLines(Path.Combine(unit.Root, "calls.txt"), calls);
        }

        private static string Now(int seconds = 0)
        {
            return DateTime.Now.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 画面のメッセージを処理しながら、条件が満たされるまで待つ
        /// </summary>
        private static void WaitFor(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The monitor updates through timers and UI callbacks, which only run while DoEvents
            // pumps messages; after 8 seconds the loop gives up and the final Assert reports the
            // unmet condition.
            while (!done() && watch.ElapsedMilliseconds < 8000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(done());
        }

        [Fact]
        public void MonitorShowsTheCallsPerGroupAndClearsThem()
        {
            ProgramBase._stInitSelect.GroupUse = true;
            RALDETO.Database.CDbTable_LineGroup lineTbl = new RALDETO.Database.CDbTable_LineGroup();
            System.Collections.Generic.List<RALDETO.Entities.T_LINEGROUP> lines = null;
            Assert.True(lineTbl.ReadLineGroupTbl(ref lines));
            // Puts the fifth line in group 2, giving the monitor a second group to choose at index
            // 1.
            lines[4].GroupId = 2;
            Assert.True(lineTbl.WriteLineGrpTbl(lines, false, false));
            using (UnitStub unit = new UnitStub())
            using (FormHelper helper = new FormHelper())
            {
                // Five C records and one B record whose last field is 75; with the default group
                // the totals expected are 5 in all and 3 in the group.
                Prepare(unit, ActionMode.TS500F_Basic,
                    "C," + Now(1) + ",1,1,30,0", "C," + Now(1) + ",2,1,40,0", "C," + Now(1) + ",3,1,50,0",
                    "C," + Now(1) + ",4,2,60,0", "C," + Now(1) + ",5,2,70,0", "B," + Now(1) + ",2,75");
                using (frmCountMonitor form = new frmCountMonitor())
                {
                    form.Show();
                    Label all = FormHelper.Field<Label>(form, "lblAllCallCount");
                    Label group = FormHelper.Field<Label>(form, "lblGroupCallCount");
                    ComboBox combo = FormHelper.Field<ComboBox>(form, "cbxGroup");
                    WaitFor(() => all.Text == "5件" && group.Text == "3件");
                    Assert.Equal("0秒", FormHelper.Field<Label>(form, "lblAllBusyTime").Text);
                    combo.SelectedIndex = 1;
                    // With the second group chosen the count is 2, and the B record's 75 seconds
                    // is shown in GetTimeStr's format: 75 = 60 + 15 gives 1分15秒.
                    WaitFor(() => group.Text == "2件" && FormHelper.Field<Label>(form, "lblAllBusyTime").Text == "1分15秒");

                    // A record appended while the form is open must be picked up by a later poll,
                    // raising the total from 5 to 6.
                    File.AppendAllText(Path.Combine(unit.Root, "calls.txt"), "C," + Now(1) + ",6,2,10,0\n");
                    WaitFor(() => all.Text == "6件");

                    // The clear handler shows a message box, and FormHelper's timer closes it and
                    // keeps its text, so the call returns with the total already at 0.
                    FormHelper.Call(form, "btnAllClear_Click", null, EventArgs.Empty);
                    Assert.Equal("着信データをクリアしました。", helper.Messages.Last());
                    Assert.Equal("0件", all.Text);
                    System.Threading.Thread.Sleep(3500);
                    WaitFor(() => all.Text == "0件" && group.Text == "0件");
                    FormHelper.Call(form, "btnReturn_Click", null, EventArgs.Empty);
                }

                // no group holds a line: nothing to choose, the totals are still polled
                lines.ForEach(x => x.GroupId = 0);
                Assert.True(lineTbl.WriteLineGrpTbl(lines, false, false));
                Prepare(unit, ActionMode.TS500F_Basic, "C," + Now(1) + ",1,1,30,0");
                using (frmCountMonitor form = new frmCountMonitor())
                {
                    form.Show();
                    Assert.Empty(FormHelper.Field<ComboBox>(form, "cbxGroup").Items);
                    WaitFor(() => FormHelper.Field<Label>(form, "lblAllCallCount").Text == "1件");
                    FormHelper.Call(form, "btnReturn_Click", null, EventArgs.Empty);
                }
            }
        }

        [Fact]
        public void SelectModeCountsFollowTheMessages()
        {
            using (UnitStub unit = new UnitStub(3))
            using (FormHelper helper = new FormHelper())
            {
                Prepare(unit, ActionMode.TS500F_Select, "C," + Now(1) + ",1,1,30,5", "C," + Now(1) + ",1,1,30,5", "C," + Now(1) + ",2,1,30,80");
                using (frmCountMonitor form = new frmCountMonitor())
                {
                    form.Show();
                    ComboBox combo = FormHelper.Field<ComboBox>(form, "cbxGroup");
                    Label count = FormHelper.Field<Label>(form, "lblBusyCount");
                    Assert.Equal(31, combo.Items.Count);
                    Assert.Equal(" 5ch：情報メッセージ5", combo.Items[5]);
                    // The default entry counts 1, and entry 5 counts the two records whose last
                    // field is 5.
                    WaitFor(() => count.Text == "1件");
                    combo.SelectedIndex = 5;
                    WaitFor(() => count.Text == "2件");
                    FormHelper.Call(form, "btnReturn_Click", null, EventArgs.Empty);
                }
            }
        }

        [Fact]
        public void StoppedUnitEndsTheMonitor()
        {
            using (FormHelper helper = new FormHelper())
            {
                using (UnitStub unit = new UnitStub())
                {
                    // a unit whose message list can't be fetched ends the monitor as it opens
                    Prepare(unit, ActionMode.TS500F_Basic);
                    File.Delete(unit.Ftp("MESSAGE.xml"));
                    // The form disposes itself, so it is not wrapped in using; the failure text is
                    // taken from the box FormHelper closed.
                    frmCountMonitor noList = new frmCountMonitor();
                    noList.Show();
                    WaitFor(() => noList.IsDisposed);
                    Assert.Equal("本体装置との通信に失敗しました。", helper.Messages.Last());
                }
                // Created outside the unit's using block so that the form outlives the unit; after
                // the unit is disposed, the monitor must close itself and report the same failure.
                frmCountMonitor form = new frmCountMonitor();
                using (UnitStub unit = new UnitStub())
                {
                    Prepare(unit, ActionMode.TS500F_Basic);
                    form.Show();
                    WaitFor(() => FormHelper.Field<Label>(form, "lblAllCallCount").Text == "0件");
                }
                WaitFor(() => form.IsDisposed);
                Assert.Equal("本体装置との通信に失敗しました。", helper.Messages.Last());
            }
        }

        [Fact]
        public void CountsAndTimesAreReadFromTheReply()
        {
            // A four-byte prefix is followed by one 184-byte record, so SetData is given offset 4
            // and the record offsets below are written as 4 + n.
            byte[] reply = new byte[4 + 184];
            byte[] time = { 0x07, 0xEA, 12, 13, 9, 30, 0, 0 };
            Array.Copy(time, 0, reply, 4, 8);
            Array.Copy(time, 0, reply, 12, 8);
            // Counts are four bytes with the most significant first: a 2 in the last byte at
            // offset 16 gives AllCallCount 2, and a 1 in the third byte at offset 20 gives
            // AllCallTime 1 × 256 = 256.
            reply[4 + 16 + 3] = 2;
            reply[4 + 20 + 2] = 1;
            // GroupInfo[1].LineCallCount sits at record offset 40; 0x80 in its first byte and 3 in
            // its fourth give 2^31 + 3 = 2147483651, so the value is read unsigned into a long.
            reply[4 + 24 + 16 + 0] = 0x80;
            reply[4 + 24 + 16 + 3] = 3;
            CStatisticDownloadData.CALL_HIS_MONITOR_INFO info = new CStatisticDownloadData.CALL_HIS_MONITOR_INFO(10);
            Assert.Equal(184, info.GetSize());
            info.SetData(reply, 4);
            Assert.Equal(new DateTime(2026, 12, 13, 9, 30, 0), info.StartTime);
            Assert.Equal(2, info.AllCallCount);
            Assert.Equal(256, info.AllCallTime);
            Assert.Equal(2147483651L, info.GroupInfo[1].LineCallCount);
            Assert.Equal(2147483651L, CStatisticDownloadLogic.GetTotalCallCount(info));

            byte[] select = new byte[148];
            // The select record starts at offset 20, with MessageCount in its bytes 0 to 3, thirty
            // 4-byte InfoMessageCount values from byte 4, and FinMessageCount right after them at
            // byte 4 + 120 = 124.
            select[20 + 3] = 7;
            select[20 + 4 + 4 * 29 + 3] = 9;
            select[20 + 4 + 4 * 30 + 3] = 4;
            CStatisticDownloadData.CALL_HIS_RECORD_SELECT_INFO sel = new CStatisticDownloadData.CALL_HIS_RECORD_SELECT_INFO(30);
            sel.SetData(select, 20);
            Assert.Equal(new long[] { 7, 9, 4 }, new[] { sel.MessageCount, sel.InfoMessageCount[29], sel.FinMessageCount });

            // Smaller zero units are still written once a larger unit appears: 60 gives 1分0秒, and
            // 3605 = 3600 + 5 gives 1時間0分5秒.
            Assert.Equal("0秒", CStatisticDownloadLogic.GetTimeStr(0));
            Assert.Equal("1分0秒", CStatisticDownloadLogic.GetTimeStr(60));
            Assert.Equal("1時間0分5秒", CStatisticDownloadLogic.GetTimeStr(3605));
        }
    }
}
