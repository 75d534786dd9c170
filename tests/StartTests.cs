/*
 * Checks start-up and settings code against the passworded copy of the template database that
 * TestDatabase makes for each test. It covers the password requirement, version comparison, and
 * setting rows written and read back through fresh CSettingLogic instances. It also covers repair
 * of line group values and the processing dialog's result when its background action throws.
 * Reading back with a new instance shows that the values came from the database and not from the
 * writer's fields.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;
using RALDETO.Logic;
using Xunit;

namespace RALDETO.Tests
{
    public class StartTests : TestDatabase
    {
        private readonly CSettingLogic _Logic = new CSettingLogic();

        [Fact]
        public void TemplateDatabaseGetsThePasswordAndNeedsIt()
        {
            // A connection string without the password opens, but reading a table throws.
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + ProgramBase._DataBaseFilePath))
            {
                conn.Open();
                SQLiteCommand cmd = new SQLiteCommand("SELECT count(*) FROM T_SETTING", conn);
                Assert.Throws<SQLiteException>(() => cmd.ExecuteScalar());
            }
            List<T_SETTING> ver = new List<T_SETTING>();
            Assert.True(new CDbTable_Setting().ReadSystemSetting(ref ver, "Base", "DatabaseVer"));
            Assert.True(ProgramBase.VerCheck(ver[0].KeyValue, "1.1.2.0"));
            // The base constructor already set the password, so setting it again returns false.
            Assert.False(new CSqLite().SqlitePassSet());
        }

        [Fact]
        public void VerCheckAcceptsTheNeededVersionOrNewer()
        {
            Assert.True(ProgramBase.VerCheck("1.1.2.0", "1.1.2.0"));
            Assert.True(ProgramBase.VerCheck("1.2.0.0", "1.1.2.0"));
            Assert.False(ProgramBase.VerCheck("1.0.0.0", "1.1.2.0"));
            Assert.False(ProgramBase.VerCheck("", "1.1.2.0"));
        }

        [Fact]
        public void MissingKeyIsReportedAndNothingIsWritten()
        {
            CDbTable_Setting table = new CDbTable_Setting();
            List<T_SETTING> rows = new List<T_SETTING>();
            Assert.False(table.ReadSystemSetting(ref rows, "Base", "NoSuchKey"));
            // The error message names the key that was not found.
            Assert.Contains("NoSuchKey", table.ErrorMessage);
            List<T_SETTING> write = new List<T_SETTING>()
            {
                new T_SETTING() { Section = "Base", KeyName = "Group", KeyValue = "1" },
                new T_SETTING() { Section = "Base", KeyName = "NoSuchKey", KeyValue = "1" }
            };
            // One missing key fails the whole write, so the valid Group row keeps the template's
            // 0.
            Assert.False(table.WriteSystemSetting(write));
            Assert.True(table.ReadSystemSetting(ref rows, "Base", "Group"));
            Assert.Equal("0", rows[0].KeyValue);
        }

        [Fact]
        public void AutoAccountIsWrittenAndReadBack()
        {
            stAutoAccount acc = new stAutoAccount() { AutoAccount = true, AutoStartMode = AutoAccountMode.Day, AutoStartWeek = 3, AutoStartTimeHour = 7, AutoStartTimeMinute = 45 };
            Assert.True(_Logic.WriteAutoAccount(acc));
            stAutoAccount read = new stAutoAccount();
            Assert.True(new CSettingLogic().ReadAutoAccount(ref read));
            // Compares whole structs, so every field written must come back unchanged.
            Assert.Equal(acc, read);
        }

        [Fact]
        public void InitialSelectionIsWrittenAndReadBack()
        {
            stInitSelect sel = new stInitSelect();
            Assert.True(_Logic.ReadInitSelect(ref sel));
            // These are the template's values before anything is written.
            Assert.Equal(ActionMode.TS500F_Basic, sel.ActMode);
            Assert.Equal("127.0.0.1", sel.IpAdr);
            sel.ActMode = ActionMode.TS500B_Select;
            sel.Port = 5000;
            sel.ScheduleUse = true;
            Assert.True(_Logic.WriteInitSelect(sel));
            stInitSelect read = new stInitSelect();
            Assert.True(new CSettingLogic().ReadInitSelect(ref read));
            Assert.Equal(ActionMode.TS500B_Select, read.ActMode);
            Assert.Equal(5000, read.Port);
            Assert.True(read.ScheduleUse);
        }

        [Fact]
        public void SecurityIsUpdatedInTheDatabaseAndInMemory()
        {
            stSequrity seq = new stSequrity();
            // init runs before reading, the same way the TestDatabase constructor prepares
            // ProgramBase._stSequrity.
            seq.init(ref seq);
            Assert.True(_Logic.ReadSequrity(ref seq));
            seq.PassUse = "1";
            seq.LogoffTime = "15";
            seq.Pass = "ABCD";
            seq.stUser[1].Pass = "EF01";
            Assert.True(_Logic.UpdateSequrity(seq));
            // UpdateSequrity also copies into ProgramBase._stSequrity, so the new logoff time is
            // there before any reload; UpdateSequrityData then reloads the values from the
            // database.
            Assert.Equal("15", ProgramBase._stSequrity.LogoffTime);
            Assert.True(ProgramBase.UpdateSequrityData());
            Assert.Equal("ABCD", ProgramBase._stSequrity.Pass);
            Assert.Equal("EF01", ProgramBase._stSequrity.stUser[1].Pass);
        }

        [Fact]
        public void SettingsAndBSettingsAreWrittenAndReadBack()
        {
            stSetting set = new stSetting();
            Assert.True(_Logic.ReadSetting(ref set));
            Assert.Equal("", set.NtpIpAddress);
            set.EndMessageUse = "1";
            set.NtpHour = 4;
            set.Command40 = "*9";
            Assert.True(_Logic.WriteSetting(set));
            stSetting read = new stSetting();
            Assert.True(new CSettingLogic().ReadSetting(ref read));
            Assert.Equal("1", read.EndMessageUse);
            Assert.Equal(4, read.NtpHour);
            Assert.Equal("*9", read.Command40);

            stBSetting b = new stBSetting();
            Assert.True(_Logic.ReadBSetting(ref b));
            b.BulkDeleteMin3 = "30";
            b.Command10 = "#1";
            Assert.True(_Logic.WriteBSetting(b));
            stBSetting bread = new stBSetting();
            Assert.True(new CSettingLogic().ReadBSetting(ref bread));
            Assert.Equal("30", bread.BulkDeleteMin3);
            Assert.Equal("#1", bread.Command10);
        }

        [Fact]
        public void CorrectSettingRepairsLineGroups()
        {
            CDbTable_LineGroup table = new CDbTable_LineGroup();
            List<T_LINEGROUP> lines = new List<T_LINEGROUP>();
            Assert.True(table.ReadLineGroupTbl(ref lines));
            lines[0].GroupId = 11;
            lines[1].UseFlag = 5;
            lines[2].MessageChannelId = -3;
            lines[3].GroupId = 4;
            Assert.True(table.WriteLineGrpTbl(lines, false, false));

            Assert.True(_Logic.CorrectSetting(null));
            List<T_LINEGROUP> read = new List<T_LINEGROUP>();
            Assert.True(table.ReadLineGroupTbl(ref read));
            // Out-of-range values are repaired: GroupId 11 becomes 1, UseFlag 5 and
            // MessageChannelId -3 become 0, and GroupId 4 is kept.
            Assert.Equal(new[] { 1, 0, 0, 4 }, new[] { read[0].GroupId, read[1].UseFlag, read[2].MessageChannelId, read[3].GroupId });

            // the database handed in is the one corrected
            Assert.True(table.WriteLineGrpTbl(lines, false, false));
            string path = ProgramBase._DataBaseFilePath;
            CSqLite db = new CSqLite();
            db.Open();
            // Pointing the global path at a missing file shows that CorrectSetting works through
            // the open connection it is given.
            ProgramBase._DataBaseFilePath = path + ".missing";
            Assert.True(_Logic.CorrectSetting(db));
            db.Close(true);
            // Restored before reading so the table class opens the real file again.
            ProgramBase._DataBaseFilePath = path;
            Assert.True(table.ReadLineGroupTbl(ref read));
            Assert.Equal(1, read[0].GroupId);
        }

        [Fact]
        public void ProcessingDialogTellsTheCallerThatItsActionFailed()
        {
            using (frmProcessingMessage wait = new frmProcessingMessage() { _BackGroundAction = () => { throw new System.IO.IOException(); } })
            {
                // An exception in the background action ends the dialog with Abort rather than
                // escaping ShowDialog.
                Assert.Equal(System.Windows.Forms.DialogResult.Abort, wait.ShowDialog());
            }
        }
    }
}
