/*
 * Checks the statistics output. The automatic download, run by reflection, writes four workbooks
 * from a unit's call records. A statistic file of another format is refused. The Excel writer
 * reports no data, success, or an output path it can't open. Sum adds one column over every sheet
 * so that workbook totals can be compared with the records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using ClosedXML.Excel;
using RALDETO.Base;
using RALDETO.Entities;
using RALDETO.Logic;
using Xunit;

namespace RALDETO.Tests
{
    public class TallyTests : TestDatabase
    {
        public TallyTests()
        {
            Assert.True(new CSettingLogic().ReadInitSelect(ref ProgramBase._stInitSelect));
        }

        private static long Sum(string file, int column)
        {
            using (XLWorkbook book = new XLWorkbook(file))
            {
                // Skip(1) drops each sheet's header row, and the cells are read as long.
                return book.Worksheets.Sum(s => s.RowsUsed().Skip(1).Sum(r => r.Cell(column).GetValue<long>()));
            }
        }

        [Fact]
        public void AutoTallyWritesTheFourWorkbooksFromTheUnitsCalls()
        {
            string output = Path.Combine(Dir, "集計");
            // The automatic run takes its output folder from this application setting.
            Properties.Settings.Default.AutoDownloadFilePathHistory = output;
            using (UnitStub unit = new UnitStub())
            {
                ProgramBase._stInitSelect.GroupUse = true;
                Assert.True(new CDataAccess().InitSetExport(unit.Ftp()));
                Assert.True(new CDataAccess().ScheduleSetExport(unit.Ftp()));
                // Six C records over two days with durations from 30 to 80, plus one B record.
                File.WriteAllLines(Path.Combine(unit.Root, "calls.txt"), new[]
                {
                    "C,2026-12-07 09:10:00,1,1,30,0", "C,2026-12-07 09:20:00,2,1,40,0", "C,2026-12-07 10:05:00,1,2,50,0",
                    "C,2026-12-08 09:15:00,1,1,60,0", "C,2026-12-08 10:30:00,3,2,70,0", "C,2026-12-08 10:45:00,1,1,80,0",
                    "B,2026-12-08 10:45:00,1,12"
                });
                // AutoDownload is a non-public nested class of Program, so it is created and run
                // through reflection; Result reports whether the run succeeded.
                Type type = typeof(Program).GetNestedType("AutoDownload", BindingFlags.NonPublic);
                object run = Activator.CreateInstance(type);
                type.GetMethod("GetDownloadFile").Invoke(run, null);
                Assert.True((bool)type.GetProperty("Result").GetValue(run));
            }
            string[] files = Directory.GetFiles(Path.Combine(output, "基本モード"), "*.xlsx").OrderBy(x => x).ToArray();
            Assert.Equal(4, files.Length);
            foreach (string file in files)
            {
                // Each of the four workbooks must total 6 records, 30+40+50+60+70+80 = 330 in
                // column 3, and 1 in column 4.
                Assert.Equal(6, Sum(file, 2));
                Assert.Equal(330, Sum(file, 3));
                Assert.Equal(1, Sum(file, 4));
            }
            using (XLWorkbook hourly = new XLWorkbook(files.Single(x => Path.GetFileName(x).StartsWith("時集計"))))
            {
                Assert.Equal("グループ1", hourly.Worksheet(1).Name);
                // The first group's sheet has four used rows, counting the header.
                Assert.Equal(4, hourly.Worksheet(1).RowsUsed().Count());
            }
            // The run logs to a single Operation_*.log file under the PC log path.
            string log = File.ReadAllText(Directory.GetFiles(ProgramBase._PcLogPath, "Operation_*.log").Single());
            Assert.Contains("集計ファイルを作成しました。", log);
        }

        [Fact]
        public void StatisticFileOfAnotherFormatIsRefused()
        {
            string file = Path.Combine(Dir, "ts500syu.bin");
            // Nine arbitrary bytes, which the reader must refuse, returning an error message
            // instead of records.
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
            List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> records = new List<CStatisticDownloadData.CALL_HIS_RECORD_INFO>();
            ActionMode mode = ActionMode.TS500F_Basic;
            CDataAccess data = new CDataAccess();
            Assert.False(data.ReadStatisticDataFile(file, ref records, ref mode));
            Assert.NotEmpty(data.ErrorMessage);
        }

        [Fact]
        public void ExcelOutcomesAreReported()
        {
            List<T_GROUP> groups = new List<T_GROUP>() { new T_GROUP() { GroupId = 1, GroupName = "G1" } };
            CStatisticDownloadLogic empty = new CStatisticDownloadLogic(Dir, groups, new List<CStatisticDownloadData.CALL_HIS_RECORD_INFO>());
            // An empty record list yields NO_DATA.
            Assert.Equal(CStatisticDownloadLogic.ERROR_CODE.NO_DATA, empty.WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_DAILY, false));

            List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> calls = new List<CStatisticDownloadData.CALL_HIS_RECORD_INFO>()
            {
                new CStatisticDownloadData.CALL_HIS_RECORD_INFO() { CallTime = new DateTime(2026, 12, 1, 9, 0, 0), Channel = 5, Seconds = 10 },
                new CStatisticDownloadData.CALL_HIS_RECORD_INFO() { CallTime = new DateTime(2026, 12, 1, 9, 1, 0), Channel = 90, Seconds = 10 }
            };
            string select = Path.Combine(Dir, "select");
            Assert.Equal(CStatisticDownloadLogic.ERROR_CODE.SUCCESS, new CStatisticDownloadLogic(select, groups, calls).WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_MONTHLY));
            using (XLWorkbook book = new XLWorkbook(Directory.GetFiles(select).Single()))
            {
                IXLRow row = book.Worksheet(1).Row(2);
                Assert.Equal("2026/12", row.Cell(1).GetString());
                // One row for the month: 2 in total, 0 in column 3, and 1 each in columns 8 and
                // 34.
                Assert.Equal(new long[] { 2, 0, 1, 1 }, new[] { row.Cell(2), row.Cell(3), row.Cell(8), row.Cell(34) }.Select(c => c.GetValue<long>()).ToArray());
            }

            string blocked = Path.Combine(Dir, "blocked");
            // A plain file takes the output path, so the writer can't use it as a folder and
            // returns CAN_NOT_OPEN with an error message.
            File.WriteAllText(blocked, "");
            CStatisticDownloadLogic logic = new CStatisticDownloadLogic(blocked, groups, calls);
            Assert.Equal(CStatisticDownloadLogic.ERROR_CODE.CAN_NOT_OPEN, logic.WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_HOURLY, true));
            Assert.NotEmpty(logic.ErrorMessage);
        }
    }
}
