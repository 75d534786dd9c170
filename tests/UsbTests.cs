/*
 * These tests write the settings, schedule, holiday and message data to a folder acting as a USB
 * stick, and read it back. They do this through the export/import screen and directly through
 * CDataAccess. Each test records messages by placing local wave files and setting ExistFlag. It
 * then changes the local data and checks that an import restores exactly the sections and channels
 * chosen. The tests also check that nothing is written when nothing is ticked or a check fails.
 * Files whose mode or model differs from the loaded settings must be refused with a specific text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;
using RALDETO.Logic;
using Xunit;

namespace RALDETO.Tests
{
    public class UsbTests : TestDatabase
    {
        private readonly string _Stick;
        private readonly string _Store;

        public UsbTests()
        {
            // The trailing separator makes the path usable as a drive root; the screen then adds
            // its TS-500_TAK folder below it.
            _Stick = Path.Combine(Dir, "stick") + Path.DirectorySeparatorChar;
            _Store = Path.Combine(ProgramBase._RegPath, "MESSAGE");
            Directory.CreateDirectory(_Stick);
            // The settings are loaded into the shared static struct; tests that change the mode
            // set ActMode on it directly.
            Assert.True(new CSettingLogic().ReadInitSelect(ref ProgramBase._stInitSelect));
        }

        private static List<T_MESSAGE> Messages()
        {
            List<T_MESSAGE> tbl = new List<T_MESSAGE>();
            new CDbTable_Message().ReadMessageTbl(ref tbl);
            return tbl;
        }

        /// <summary>
        /// ローカルの音声ファイルを置き、メッセージ（チャンネル）を録音済みにする
        /// </summary>
        private void Record(params int[] ids)
        {
            Directory.CreateDirectory(_Store);
            List<T_MESSAGE> tbl = Messages();
            foreach (T_MESSAGE m in tbl.Where(x => ids.Contains(x.MessageId)))
            {
                // The wave size scales with the id: message 1 gets 8000 bytes and message 2 gets
                // 16000. A restored file can therefore be recognized by its length.
                File.WriteAllBytes(Path.Combine(_Store, m.WaveFile), new byte[8000 * m.MessageId]);
                m.ExistFlag = 1;
                m.RecordLength = 8000 * m.MessageId;
            }
            Assert.True(new CDbTable_Message().WriteMessageTbl(tbl));
        }

        private void Rename(int id, string name)
        {
            List<T_MESSAGE> tbl = Messages();
            tbl.First(x => x.MessageId == id).MessageChannelName = name;
            Assert.True(new CDbTable_Message().WriteMessageTbl(tbl));
        }

        /// <summary>
        /// The drive is set before Show, so the form's load-time reading of the stick already uses
        /// it. When null is passed, the form keeps its own default and the drive set on FormHelper
        /// is used.
        /// </summary>
        private static frmExportIｍport Open(FileOperatMode mode, string drive)
        {
            frmExportIｍport form = new frmExportIｍport(mode);
            if (drive != null)
            {
                form.Drive = drive;
            }
            form.Show();
            return form;
        }

        [Fact]
        public void AllSectionsWrittenToTheStickComeBack()
        {
            Record(1, 2);
            // One holiday is written before export; the later import must bring it back after the
            // local table has been emptied.
            Assert.True(new CDbTable_Holiday().WritHolidayTbl(new List<T_HOLIDAY>() { new T_HOLIDAY() { Category = 1, Month = 1, Day = 1, Name = "元日" } }));
            using (FormHelper helper = new FormHelper() { Drive = _Stick })
            {
                using (frmExportIｍport form = Open(FileOperatMode.UsbWrite, null))
                {
                    FormHelper.Field<CheckBox>(form, "chbAllSelect").Checked = true;
                    FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                }
                Assert.Equal("設定の書き込みに成功しました。", helper.Messages.Last());
                Assert.True(File.Exists(Path.Combine(_Stick, "TS-500_TAK", "MESSAGE", "M002.wav")));

                // Each local change made after the write covers a different section: a message
                // name, a base setting, the holiday table and a local wave file.
                Rename(1, "変更後");
                Assert.True(new CDbTable_Setting().WriteSystemSetting("Base", "PreMessage", "1"));
                Assert.True(new CDbTable_Holiday().WritHolidayTbl(new List<T_HOLIDAY>()));
                File.Delete(Path.Combine(_Store, "M001.wav"));

                using (frmExportIｍport form = Open(FileOperatMode.UsbRead, _Stick))
                {
                    DataGridView grid = FormHelper.Field<DataGridView>(form, "dgvMes");
                    // When reading, the first row (a recorded message) is shown normally and the
                    // third row is grayed.
                    Assert.NotEqual(System.Drawing.Color.Gray, grid.Rows[0].DefaultCellStyle.BackColor);
                    Assert.Equal(System.Drawing.Color.Gray, grid.Rows[2].DefaultCellStyle.BackColor);
                    FormHelper.Field<CheckBox>(form, "chbAllSelect").Checked = true;
                    FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                }
                Assert.Equal("設定の読み込みに成功しました。", helper.Messages.Last());
            }
            T_MESSAGE m1 = Messages().First(x => x.MessageId == 1);
            // The name comes back as the default, because the rename happened only after the
            // write.
            Assert.Equal("メッセージ1", m1.MessageChannelName);
            Assert.Equal(1, m1.ExistFlag);
            // 8000 bytes is the size Record gave message 1, so the deleted wave was copied back
            // from the stick.
            Assert.Equal(8000, new FileInfo(Path.Combine(_Store, "M001.wav")).Length);
            List<T_SETTING> pre = new List<T_SETTING>();
            Assert.True(new CDbTable_Setting().ReadSystemSetting(ref pre, "Base", "PreMessage"));
            Assert.Equal("0", pre[0].KeyValue);
            List<T_HOLIDAY> holidays = new List<T_HOLIDAY>();
            Assert.True(new CDbTable_Holiday().ReadHolidayTbl(ref holidays));
            Assert.Equal("元日", holidays.Single().Name);
        }

        [Fact]
        public void StickOfAnotherModeIsRefused()
        {
            CDataAccess data = new CDataAccess();
            // The settings are exported into the stick folder while the database still has its
            // original mode, before that mode is changed to 3.
            Assert.True(data.InitSetExport(Path.Combine(_Stick, "TS-500_TAK")));
            Assert.True(new CDbTable_Setting().WriteSystemSetting("Base", "Mode", "3"));
            ProgramBase._stInitSelect.ActMode = ActionMode.TS500F_Select;
            using (FormHelper helper = new FormHelper())
            {
                using (frmExportIｍport form = Open(FileOperatMode.UsbRead, _Stick))
                {
                    FormHelper.Field<CheckBox>(form, "chbInitSet").Checked = true;
                    FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                }
                // The mode in the stick's settings differs from the current one, so the read is
                // refused with this text.
                Assert.Equal("設定されている動作モードと読み込むデータの\n動作モードが異なる為、データを読み込めません。", helper.Messages.Last());
            }
            List<T_SETTING> mode = new List<T_SETTING>();
            Assert.True(new CDbTable_Setting().ReadSystemSetting(ref mode, "Base", "Mode"));
            // The refused read must leave the stored mode unchanged.
            Assert.Equal("3", mode[0].KeyValue);
        }

        [Fact]
        public void NothingTickedOrAFailedCheckWritesNothing()
        {
            using (FormHelper helper = new FormHelper())
            using (frmExportIｍport form = Open(FileOperatMode.UsbRead, _Stick))
            {
                FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                // With no box ticked, only this single message is shown.
                Assert.Equal("読み込む項目が選択されていません。", helper.Messages.Single());
            }

            // a check that fails part way stops the write: a B message named like the select guidance
            Assert.True(new CDbTable_Setting().WriteSystemSetting("Base", "Mode", ((int)ActionMode.TS500B_Basic).ToString()));
            ProgramBase._stInitSelect.ActMode = ActionMode.TS500B_Basic;
            Record(103);
            // Giving a B Basic message this guidance-like name makes the check before the write
            // fail.
            Rename(103, "案内メッセージ");
            using (FormHelper helper = new FormHelper() { Drive = _Stick })
            using (frmExportIｍport form = Open(FileOperatMode.UsbWrite, null))
            {
                FormHelper.Field<CheckBox>(form, "chbAllSelect").Checked = true;
                FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                Assert.Equal("設定の読み込みに失敗しました。", helper.Messages.Last());
            }
            // The check fails before anything is copied, so the stick's TS-500_TAK folder is never
            // created.
            Assert.False(Directory.Exists(Path.Combine(_Stick, "TS-500_TAK")));
        }

        [Fact]
        public void FileOfAnotherModeOrModelIsRefusedWithItsText()
        {
            CDataAccess data = new CDataAccess();
            // Both files are exported straight to the stick root with the mode loaded from the
            // test database.
            Assert.True(data.InitSetExport(_Stick));
            Assert.True(data.ScheduleSetExport(_Stick));
            ProgramBase._stInitSelect.ActMode = ActionMode.TS500F_Select;
            Assert.False(data.InitSetImport(_Stick, true));
            Assert.Equal("動作モードが異なります。\nファイルを確認してください。", data.ErrorMessage);
            Assert.False(data.ScheduleSetImport(_Stick, true));
            // After the refused schedule import, ActionMode holds the mode read from the file,
            // TS500F_Basic, not the current TS500F_Select.
            Assert.Equal(ActionMode.TS500F_Basic, data.ActionMode);

            string file = Path.Combine(_Stick, "SETTING.xml");
            XElement root = XElement.Load(file);
            // The mode still differs, yet the model message is the one shown, so the model is
            // checked before the mode.
            root.SetAttributeValue("model", "TS-500");
            root.Save(file);
            Assert.False(data.InitSetImport(_Stick, true));
            Assert.Equal("同一モデルのファイルを使用してください。", data.ErrorMessage);
        }

        [Fact]
        public void PartialMessageImportOverwritesOnlyTheTickedChannels()
        {
            Record(1, 2);
            Rename(1, "一番");
            Rename(2, "二番");
            CDataAccess data = new CDataAccess();
            Assert.True(data.MessageSetExport(_Stick, Messages(), new List<stExportMes>() { new stExportMes() { MesCh = 1, MesCheck = true }, new stExportMes() { MesCh = 2, MesCheck = true } }, 2, true));
            Rename(1, "変更一");
            Rename(2, "変更二");
            File.Delete(Path.Combine(_Store, "M001.wav"));

            List<T_MESSAGE> tbl = Messages();
            // Only channel 1 is ticked, so the import must restore channel 1's name and wave and
            // leave channel 2's changed name.
            List<stExportMes> check = new List<stExportMes>() { new stExportMes() { MesCh = 1, MesCheck = true }, new stExportMes() { MesCh = 2, MesCheck = false } };
            // tbl is passed by ref and comes back updated; the next part edits and re-exports this
            // list.
            Assert.True(data.MessageSetImport(_Stick, check, 2, true, ref tbl, false, false, true));
            List<T_MESSAGE> read = Messages();
            Assert.Equal("一番", read.First(x => x.MessageId == 1).MessageChannelName);
            Assert.Equal("変更二", read.First(x => x.MessageId == 2).MessageChannelName);
            Assert.True(File.Exists(Path.Combine(_Store, "M001.wav")));

            // all messages: a channel the files give no sound has none afterwards, local wave or not
            tbl.First(x => x.MessageId == 2).ExistFlag = 0;
            File.Delete(Path.Combine(_Stick, "MESSAGE", "M002.wav"));
            Assert.True(data.MessageSetExport(_Stick, tbl, check, 2, true));
            // With the all-messages flags, channel 1 stays recorded and channel 2 ends with
            // ExistFlag 0 even though its local file still exists.
            Assert.True(data.MessageSetImport(_Stick, check, 2, true, ref tbl, true, true, true));
            Assert.Equal(new[] { 1, 0 }, Messages().Where(x => x.MessageId <= 2).OrderBy(x => x.MessageId).Select(x => x.ExistFlag));
        }

        [Fact]
        public void DeleteExportFileRemovesTheChosenFilesOnly()
        {
            CDataAccess data = new CDataAccess();
            Record(1, 2);
            Assert.True(data.InitSetExport(_Stick));
            Assert.True(data.ScheduleSetExport(_Stick));
            List<stExportMes> all = new List<stExportMes>() { new stExportMes() { MesCh = 1, MesCheck = true }, new stExportMes() { MesCh = 2, MesCheck = true } };
            // All three file kinds and both waves are on the stick before the delete.
            Assert.True(data.MessageSetExport(_Stick, Messages(), all, 2, true));

            // With these flags, SETTING.xml and MESSAGE.xml are removed and SCHEDULE.xml is kept.
            // Among the waves, only those of the messages passed in (here message 1) are deleted.
            data.DeleteExportFile(Messages().Where(x => x.MessageId == 1).ToList(), _Stick, true, false, true, false);
            Assert.False(File.Exists(Path.Combine(_Stick, "SETTING.xml")));
            Assert.True(File.Exists(Path.Combine(_Stick, "SCHEDULE.xml")));
            Assert.False(File.Exists(Path.Combine(_Stick, "MESSAGE.xml")));
            Assert.False(File.Exists(Path.Combine(_Stick, "MESSAGE", "M001.wav")));
            Assert.True(File.Exists(Path.Combine(_Stick, "MESSAGE", "M002.wav")));
        }
    }
}
