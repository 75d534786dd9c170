/*
 * Turns a list of call records into an Excel workbook with one row per hour, day, week or month.
 * Each public overload picks the sheets, the header and a function that maps one period's records
 * to column values. Both hand these to Write, which groups records by period start, writes the
 * rows in time order and saves the file in the output folder. The outcome is returned as an
 * ERROR_CODE, and the text of any failure is kept in ErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ClosedXML.Excel;

using RALDETO.Entities;

namespace RALDETO.Logic
{
    /// <summary>
    /// 集計データの Excel 出力（集計の単位ごとに１ブック、グループを使う時はグループごとのシート）
    /// </summary>
    public class CStatisticDownloadLogic
    {
        public enum ERROR_CODE
        {
            SUCCESS,
            /// <summary>
            /// ファイルを開けない（他で開いている等）
            /// </summary>
            CAN_NOT_OPEN,
            WRITE_ERROR,
            /// <summary>
            /// 集計する記録が無い（ファイルは作らない）
            /// </summary>
            NO_DATA
        }

        private readonly string _Dir;
        private readonly List<T_GROUP> _Groups;
        private readonly List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> _Records;

        /// <param name="dir">出力先フォルダ</param>
        /// <param name="groups">グループ</param>
        /// <param name="records">着信記録</param>
        public CStatisticDownloadLogic(string dir, List<T_GROUP> groups, List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> records)
        {
            _Dir = dir;
            _Groups = groups;
            _Records = records;
        }

        /// <summary>
        /// Keeps the text of the last failure; a later successful write does not clear it.
        /// </summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 選択モードの集計（メッセージごとの件数）を書き出す
        /// </summary>
        public ERROR_CODE WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE type)
        {
            // 34 columns: period, call count, guide message, 1ch to 30ch and end guide; the value
            // function below yields the 33 values after the period column in this same order.
            string[] head = new[] { "期間", "着信件数", "案内メッセージ" }
                .Concat(Enumerable.Range(1, 30).Select(n => string.Format("{0}ch", n))).Concat(new[] { "終了案内" }).ToArray();
            // Busy records are dropped, so only answered calls are counted; channel 80 is the
            // guide, 90 the end guide, and any other channel, such as 0, adds to the call count
            // only.
            return Write(type, new[] { "選択モード" }, head, new[] { _Records.Where(x => !x.Busy) }, calls => new long[] { calls.Count(), calls.Count(x => x.Channel == 80) }
                .Concat(Enumerable.Range(1, 30).Select(n => (long)calls.Count(x => x.Channel == n))).Concat(new long[] { calls.Count(x => x.Channel == 90) }));
        }

        /// <summary>
        /// 基本モードの集計（着信件数・通話時間・全回線話中）を書き出す
        /// </summary>
        /// <param name="groupUse">true:グループごとのシート</param>
        public ERROR_CODE WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE type, bool groupUse)
        {
            string[] head = { "期間", "着信件数", "通話時間(秒)", "全回線話中回数", "全回線話中時間(秒)" };
            string[] sheets = groupUse ? _Groups.Select(x => x.GroupName).ToArray() : new[] { "全体" };
            // With groups, each sheet gets only the records whose GroupId matches that group, so
            // records of a group not in _Groups appear on no sheet.
            IEnumerable<CStatisticDownloadData.CALL_HIS_RECORD_INFO>[] sets = groupUse
                ? _Groups.Select(g => _Records.Where(x => x.GroupId == g.GroupId)).ToArray()
                : new[] { (IEnumerable<CStatisticDownloadData.CALL_HIS_RECORD_INFO>)_Records };
            // Talk time sums Seconds of the non-busy records and busy time sums Seconds of the
            // busy records, matching the two meanings of Seconds.
            return Write(type, sheets, head, sets, records => new long[]
            {
                records.Count(x => !x.Busy), records.Where(x => !x.Busy).Sum(x => x.Seconds), records.Count(x => x.Busy), records.Where(x => x.Busy).Sum(x => x.Seconds)
            });
        }

        /// <summary>
        /// 記録を期間ごとにまとめて、シートごとに１行１期間で書き出す
        /// </summary>
        /// <param name="sets">シートごとの記録</param>
        /// <param name="values">期間の記録から列の値</param>
        private ERROR_CODE Write(CStatisticDownloadData.RECORD_TYPE type, string[] sheets, string[] head,
            IEnumerable<CStatisticDownloadData.CALL_HIS_RECORD_INFO>[] sets, Func<IEnumerable<CStatisticDownloadData.CALL_HIS_RECORD_INFO>, IEnumerable<long>> values)
        {
            // Checks all records, not the per-sheet sets, so a file is still written when a sheet,
            // or every selected record, is empty; such sheets get only the header row.
            if (_Records.Count == 0)
            {
                ErrorMessage = "集計する着信記録がありません。";
                return ERROR_CODE.NO_DATA;
            }
            // The name ends in the current time to the minute, so two writes of the same type
            // within one minute give the same path and FileMode.Create overwrites the first file.
            string file = Path.Combine(_Dir, string.Format("{0}_{1:yyyyMMdd_HHmm}.xlsx", TypeName(type), DateTime.Now));
            try
            {
                using (XLWorkbook book = new XLWorkbook())
                {
                    for (int s = 0; s < sheets.Length; s++)
                    {
                        IXLWorksheet sheet = book.Worksheets.Add(sheets[s]);
                        for (int c = 0; c < head.Length; c++)
                        {
                            sheet.Cell(1, c + 1).Value = head[c];
                        }
                        int row = 2;
                        // Periods with no records produce no row; ordering by the period start
                        // keeps the rows ascending in time.
                        foreach (var period in sets[s].GroupBy(x => PeriodStart(type, x.CallTime)).OrderBy(x => x.Key))
                        {
                            sheet.Cell(row, 1).Value = PeriodText(type, period.Key);
                            int col = 2;
                            foreach (long v in values(period))
                            {
                                sheet.Cell(row, col++).Value = v;
                            }
                            row++;
                        }
                    }
                    // The workbook is built before the folder and the file are touched, so a
                    // failure while building leaves no file behind.
                    Directory.CreateDirectory(_Dir);
                    // FileShare.None with FileMode.Create makes the open fail with IOException
                    // when the file is held elsewhere, which maps to CAN_NOT_OPEN.
                    using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        book.SaveAs(stream);
                    }
                }
                return ERROR_CODE.SUCCESS;
            }
            catch (IOException ex)
            {
                ErrorMessage = ex.Message;
                return ERROR_CODE.CAN_NOT_OPEN;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return ERROR_CODE.WRITE_ERROR;
            }
        }

        private static string TypeName(CStatisticDownloadData.RECORD_TYPE type)
        {
            switch (type)
            {
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_HOURLY: return "時集計";
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_DAILY: return "日集計";
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_WEEKLY: return "週集計";
                default: return "月集計";
            }
        }

        /// <summary>
        /// 時刻の属する期間の始まり（週は日曜日から）
        /// </summary>
        private static DateTime PeriodStart(CStatisticDownloadData.RECORD_TYPE type, DateTime t)
        {
            switch (type)
            {
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_HOURLY: return new DateTime(t.Year, t.Month, t.Day, t.Hour, 0, 0);
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_DAILY: return t.Date;
                // DayOfWeek counts Sunday as 0, so a Wednesday (3) steps back three days to Sunday
                // and a Sunday stays where it is.
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_WEEKLY: return t.Date.AddDays(-(int)t.DayOfWeek);
                default: return new DateTime(t.Year, t.Month, 1);
            }
        }

        private static string PeriodText(CStatisticDownloadData.RECORD_TYPE type, DateTime start)
        {
            switch (type)
            {
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_HOURLY: return start.ToString("yyyy/MM/dd HH:00");
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_MONTHLY: return start.ToString("yyyy/MM");
                case CStatisticDownloadData.RECORD_TYPE.RECORD_TYPE_WEEKLY: return start.ToString("yyyy/MM/dd") + "～";
                default: return start.ToString("yyyy/MM/dd");
            }
        }

        /// <summary>
        /// 総着信件数（全グループの着信件数の合計）
        /// </summary>
        public static long GetTotalCallCount(CStatisticDownloadData.CALL_HIS_MONITOR_INFO info)
        {
            // Sums the per-group call counts; the header's AllCallCount is a busy count and is not
            // part of this total.
            return info.GroupInfo.Sum(x => x.LineCallCount);
        }

        /// <summary>
        /// 秒数の表示文字列（例：3725 → "1時間2分5秒"、0 → "0秒"）
        /// </summary>
        public static string GetTimeStr(long seconds)
        {
            string text = string.Empty;
            if (seconds >= 3600)
            {
                text += string.Format("{0}時間", seconds / 3600);
            }
            if (seconds >= 60)
            {
                // Minutes are shown whenever the total reaches 60, even when they are zero: 3600
                // gives "1時間0分0秒", while 59 gives just "59秒".
                text += string.Format("{0}分", seconds / 60 % 60);
            }
            return text + string.Format("{0}秒", seconds % 60);
        }
    }
}
