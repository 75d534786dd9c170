/*
 * These tests run the export/import screen and the TCP and FTP logic against UnitStub. They check
 * that writing to the unit and reading back restore the local message table. They check which wave
 * files remain on the unit after partial and full writes, and how command replies and error codes
 * are turned into text and icons. They also check the caution list built before a write. Every
 * test shares the static ProgramBase._stInitSelect; the constructor loads it from the test
 * database and each stub overwrites its address and port. Screen results are read from the
 * messages collected by FormHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;
using RALDETO.Logic;
using Xunit;

namespace RALDETO.Tests
{
    public class UnitTests : TestDatabase
    {
        public UnitTests()
        {
            // The settings must be loaded first because the form and logic classes read their mode
            // and connection data from this static struct.
            Assert.True(new CSettingLogic().ReadInitSelect(ref ProgramBase._stInitSelect));
        }

        private static CFtpLogic Ftp()
        {
            return new CFtpLogic(CCryptography.DecryptBytes(new byte[16]), CCryptography.DecryptBytes(new byte[16]));
        }

        /// <summary>
        /// Each call reads a fresh copy, so edits to a list have no effect until WriteMessageTbl
        /// saves it.
        /// </summary>
        private static List<T_MESSAGE> Messages()
        {
            List<T_MESSAGE> tbl = new List<T_MESSAGE>();
            new CDbTable_Message().ReadMessageTbl(ref tbl);
            return tbl;
        }

        /// <summary>
        /// The form is shown before the click handler runs so that its load-time setup, such as the
        /// grid and the connection, is in place. Ticking the all-select box makes the export cover
        /// every section.
        /// </summary>
        private static void Export(FileOperatMode mode, FormHelper helper)
        {
            using (frmExportIｍport form = new frmExportIｍport(mode))
            {
                form.Show();
                FormHelper.Field<CheckBox>(form, "chbAllSelect").Checked = true;
                FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
            }
        }

        [Fact]
        public void MachineWriteThenMachineReadBringsTheUnitsDataBack()
        {
            string store = Path.Combine(ProgramBase._RegPath, "MESSAGE");
            Directory.CreateDirectory(store);
            List<T_MESSAGE> tbl = Messages();
            // Only messages 1 and 2 get 16000-byte local waves and are marked recorded; these are
            // the two files later expected under MESSAGE on the unit.
            foreach (T_MESSAGE m in tbl.Where(x => x.MessageId == 1 || x.MessageId == 2))
            {
                File.WriteAllBytes(Path.Combine(store, m.WaveFile), new byte[16000]);
                m.ExistFlag = 1;
                m.RecordLength = 16000;
            }
            // The name is saved before the write so it reaches the unit; the later local rename to
            // 変更 must then be overwritten by the read.
            tbl.First(x => x.MessageId == 1).MessageChannelName = "営業案内";
            Assert.True(new CDbTable_Message().WriteMessageTbl(tbl));

            using (UnitStub unit = new UnitStub())
            using (FormHelper helper = new FormHelper())
            {
                // A successful write must leave both XML files and both wave files in the stub's
                // ftp folder.
                Export(FileOperatMode.MachineWrite, helper);
                Assert.Equal("設定の書き込みに成功しました。", helper.Messages.Last());
                Assert.True(File.Exists(unit.Ftp("SETTING.xml")));
                Assert.True(File.Exists(unit.Ftp("SCHEDULE.xml")));
                Assert.True(File.Exists(unit.Ftp("MESSAGE", "M001.wav")));
                Assert.True(File.Exists(unit.Ftp("MESSAGE", "M002.wav")));

                tbl = Messages();
                tbl.First(x => x.MessageId == 1).MessageChannelName = "変更";
                Assert.True(new CDbTable_Message().WriteMessageTbl(tbl));
                Export(FileOperatMode.MachineRead, helper);
                Assert.Equal("設定の読み込みに成功しました。", helper.Messages.Last());
            }
            // This check runs after the stub is disposed, so it shows that the read saved the
            // unit's name into the local database.
            Assert.Equal("営業案内", Messages().First(x => x.MessageId == 1).MessageChannelName);
        }

        [Fact]
        public void PartialWriteKeepsTheOtherMessagesAndAllMessagesReplacesThem()
        {
            string store = Path.Combine(ProgramBase._RegPath, "MESSAGE");
            Directory.CreateDirectory(store);
            List<T_MESSAGE> tbl = Messages();
            foreach (T_MESSAGE m in tbl.Where(x => x.MessageId <= 2))
            {
                // Messages 1 and 2 are recorded and written in full first, so the unit starts with
                // M001.wav and M002.wav.
                File.WriteAllBytes(Path.Combine(store, m.WaveFile), new byte[800]);
                m.ExistFlag = 1;
            }
            Assert.True(new CDbTable_Message().WriteMessageTbl(tbl));
            using (UnitStub unit = new UnitStub())
            using (FormHelper helper = new FormHelper())
            {
                Export(FileOperatMode.MachineWrite, helper);
                tbl = Messages();
                // Locally, message 1 now has no sound and message 3 does, which sets up the
                // contrast between a partial write and a full write.
                tbl.First(x => x.MessageId == 1).ExistFlag = 0;
                tbl.First(x => x.MessageId == 3).ExistFlag = 1;
                File.WriteAllBytes(Path.Combine(store, "M003.wav"), new byte[800]);
                Assert.True(new CDbTable_Message().WriteMessageTbl(tbl));

                using (frmExportIｍport form = new frmExportIｍport(FileOperatMode.MachineWrite))
                {
                    form.Show();
                    // Only the grid row whose second cell holds "3" is ticked, so this write sends
                    // message 3 alone.
                    FormHelper.Field<DataGridView>(form, "dgvMes").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[1].Value == "3").Cells[0].Value = true;
                    FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                }
                Assert.Equal("設定の書き込みに成功しました。", helper.Messages.Last());
                // After the partial write, M001.wav is still on the unit even though it is no
                // longer recorded locally; M003.wav has been added.
                Assert.Equal(new[] { "M001.wav", "M002.wav", "M003.wav" }, Directory.GetFiles(unit.Ftp("MESSAGE")).Select(Path.GetFileName).OrderBy(x => x).ToArray());

                Export(FileOperatMode.MachineWrite, helper);
                // A full write replaces the unit's MESSAGE folder with the local state: M001.wav
                // is gone and M002 and M003 stay.
                Assert.Equal(new[] { "M002.wav", "M003.wav" }, Directory.GetFiles(unit.Ftp("MESSAGE")).Select(Path.GetFileName).OrderBy(x => x).ToArray());
            }
        }

        [Fact]
        public void UnitThatIsNotThereClosesTheScreen()
        {
            // No stub is started and the port is set to 1, so the connection made when the form is
            // shown is expected to fail.
            ProgramBase._stInitSelect.Port = 1;
            using (FormHelper helper = new FormHelper())
            using (frmExportIｍport form = new frmExportIｍport(FileOperatMode.MachineRead))
            {
                form.Show();
                Assert.Equal("本体装置との接続に失敗しました。", helper.Messages.Single());
                // Either outcome is accepted: the form may have closed itself or only hidden
                // itself after the failure message.
                Assert.True(form.IsDisposed || !form.Visible);
            }
        }

        [Fact]
        public void CommandsAnswerFromTheUnitsState()
        {
            // The stub is started with mode 3, and that mode is what the status reply is checked
            // against.
            using (UnitStub unit = new UnitStub(3))
            {
                CTcpLogic tcp = new CTcpLogic("127.0.0.1", unit.Port, 3000);
                byte[] status = new byte[36];
                // Passing true makes the call manage its own connection; TcpStatus being false
                // afterwards shows that no connection is left open.
                Assert.True(tcp.GetMachineStatusCommand(ref status, true));
                Assert.False(tcp.TcpStatus());
                Assert.Equal(1, status[4]);
                Assert.Equal((byte)ActionMode.TS500F_Select, status[5]);

                List<short> need = new List<short>(), held = new List<short>(), s1 = new List<short>(), s2 = new List<short>();
                Assert.True(tcp.GetMesStatusCommand(ref need, ref held, ref s1, ref s2, true));
                // The stub holds no message data, so the held list comes back empty.
                Assert.Empty(held);

                Assert.True(tcp.Connect());
                // These commands use the connection opened by Connect; the final true argument is
                // the same as in the status calls.
                Assert.True(tcp.MachineStartCommand(new byte[] { 0x04, 0x00 }, true));
                Assert.True(tcp.MachineDlEndCmd(true));
                // The stub rejects this upload-end command with code 0xD8. The code must appear in
                // the converted text and must map to a warning icon rather than an error icon.
                Assert.False(tcp.MachineUpEndCommand(new byte[] { 0x01, 0x00 }));
                Assert.Equal(0xD8, tcp.ErrorCode);
                Assert.Contains("0xD8", CTcpLogic.ConvCodeToStr("失敗", tcp.ErrorCode, true));
                Assert.Equal(MessageBoxIcon.Warning, CTcpLogic.ConvCodeToIcon(tcp.ErrorCode));
                byte[] reply = new byte[8192];
                // Command 30999 is not one the stub knows. SendRecv still returns true, but it
                // records 0xD0 and swaps the 8192-byte buffer for a 4-byte reply.
                Assert.True(tcp.SendRecv(30999, new byte[0], ref reply, false));
                Assert.Equal(0xD0, tcp.ErrorCode);
                Assert.Equal(4, reply.Length);
                tcp.DisConnect();
                // After DisConnect, a command that runs on the open connection fails.
                Assert.False(tcp.MachineDlEndCmd(true));
            }
            CTcpLogic refused = new CTcpLogic("127.0.0.1", 1, 3000);
            // A refused connection sets a text message and maps to an Error icon, unlike the
            // Warning icon for codes returned by the unit.
            Assert.False(refused.Connect());
            Assert.NotEmpty(refused.ErrorMessage);
            Assert.Equal(MessageBoxIcon.Error, CTcpLogic.ConvCodeToIcon(refused.ErrorCode));
        }

        [Fact]
        public void FilesGoUpAndComeBackOverFtp()
        {
            using (UnitStub unit = new UnitStub())
            {
                // The upload source is built by hand: a bare SETTING.xml, a MESSAGE.xml listing
                // only message 5, and a three-byte wave, so every file can be checked exactly.
                string up = Path.Combine(Dir, "up");
                Directory.CreateDirectory(Path.Combine(up, "MESSAGE"));
                File.WriteAllText(Path.Combine(up, "SETTING.xml"), "<TS500 model=\"TS-500F\" mode=\"TS500F_Basic\" />");
                File.WriteAllText(Path.Combine(up, "MESSAGE.xml"), "<TS500 model=\"TS-500F\" mode=\"TS500F_Basic\"><T_MESSAGE MessageId=\"5\" WaveFile=\"M005.wav\" ExistFlag=\"1\" /></TS500>");
                File.WriteAllBytes(Path.Combine(up, "MESSAGE", "M005.wav"), new byte[] { 1, 2, 3 });
                List<T_MESSAGE> tbl = new List<T_MESSAGE>() { new T_MESSAGE() { MessageId = 5, MessageChannelId = 5, WaveFile = "M005.wav", ExistFlag = 1 } };
                List<stExportMes> sel = new List<stExportMes>() { new stExportMes() { MesCh = 5, MesCheck = true } };
                CFtpLogic ftp = Ftp();
                // ftp.ErrorMessage is passed as the assertion message, so a failure shows why the
                // upload failed.
                Assert.True(ftp.FtpSetUpload(up, tbl, sel, true, false, true), ftp.ErrorMessage);

                CTcpLogic tcp = new CTcpLogic("127.0.0.1", unit.Port, 3000);
                Assert.True(tcp.Connect());
                // The upload-end command follows the FTP upload. Afterwards the unit's MESSAGE
                // listing must contain only M005.wav.
                Assert.True(tcp.MachineUpEndCommand(new byte[] { 0x03, 0x01 }));
                tcp.DisConnect();
                string list = null;
                Assert.True(ftp.FtpGetList("MESSAGE", ref list));
                Assert.Equal("M005.wav", list.Trim());

                string down = Path.Combine(Dir, "down");
                Assert.True(ftp.FtpSetDownload(down, sel, true, false, true), ftp.ErrorMessage);
                // The downloaded wave must match the three uploaded bytes exactly.
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(down, "MESSAGE", "M005.wav")));
                // The same download with a different set of flags fails and must leave a non-empty
                // error message.
                Assert.False(ftp.FtpSetDownload(down, sel, false, true, false));
                Assert.NotEmpty(ftp.ErrorMessage);
            }
        }

        [Fact]
        public void UnitWriteCheckListsTheMessagesTheSettingsNeed()
        {
            // a B Basic unit written with all of the B Select settings is checked as select mode
            Assert.True(new CDbTable_Setting().WriteSystemSetting("Base", "Mode", ((int)ActionMode.TS500B_Select).ToString()));
            ProgramBase._stInitSelect.ActMode = ActionMode.TS500B_Select;
            using (UnitStub unit = new UnitStub((int)ActionMode.TS500B_Basic))
            using (FormHelper helper = new FormHelper())
            using (frmExportIｍport form = new frmExportIｍport(FileOperatMode.MachineWrite))
            {
                form.Show();
                FormHelper.Field<CheckBox>(form, "chbAllSelect").Checked = true;
                FormHelper.Call(form, "btnExport_Click", null, EventArgs.Empty);
                // _ErrorTbl is the form's private list of check results; it is read after the
                // write so the listed messages can be checked.
                List<stErrorMes> checks = FormHelper.Field<List<stErrorMes>>(form, "_ErrorTbl");
                Assert.Contains(checks, x => x.ErrorMes.StartsWith("割付されている案内メッセージ80が"));
                Assert.DoesNotContain(checks, x => x.ErrorMes.StartsWith("割付されている案内メッセージ1が"));
            }

            // two patterns of one group on the same channel, both already listed, each become one caution
            ProgramBase._stInitSelect.GroupUse = true;
            // This second part needs no stub. The scheduling check is called directly on a new
            // form.
            using (frmExportIｍport form = new frmExportIｍport(FileOperatMode.UsbWrite))
            {
                List<stCheckAllMes> listed = new List<stCheckAllMes>() {
                    new stCheckAllMes() { GrpNo = 1, PattNo = 2, MesCh = 5, Type = LogType.WARNING },
                    new stCheckAllMes() { GrpNo = 1, PattNo = 1, MesCh = 5, Type = LogType.WARNING } };
                // The arguments give one group with two used patterns, both stepping to channel 5,
                // which is used and recorded. The list at index 6 already holds both patterns as
                // warnings.
                object[] args = {
                    new List<T_DAYPATTERN>() { new T_DAYPATTERN() { GroupId = 1, PatternId = 1, UseFlag = 1 }, new T_DAYPATTERN() { GroupId = 1, PatternId = 2, UseFlag = 1 } },
                    new List<T_DAYSTEP>() { new T_DAYSTEP() { GroupId = 1, PatternId = 1, MessageChannel = 5 }, new T_DAYSTEP() { GroupId = 1, PatternId = 2, MessageChannel = 5 } },
                    new List<T_MESSAGE>() { new T_MESSAGE() { MessageChannelId = 5, UseFlag = 1, ExistFlag = 1 } },
                    new List<T_LINEGROUP>() { new T_LINEGROUP() { GroupId = 1 } },
                    new List<short>(), new List<stExportMes>(), listed, 4 };
                FormHelper.Call(form, "MakeSheduleMes", args);
                // The list is read back from the argument array, so any replacement made through a
                // ref parameter is also seen.
                listed = (List<stCheckAllMes>)args[6];
                // No extra entries are added: there is still one entry per pattern, and each has
                // been changed from WARNING to CAUTION.
                Assert.Equal(new short[] { 1, 2 }, listed.Select(x => x.PattNo).OrderBy(x => x).ToArray());
                Assert.All(listed, x => Assert.Equal(LogType.CAUTION, x.Type));
            }
        }
    }
}
