using System;
using System.Collections.Generic;
using System.Linq;

using RALDETO.Entities;

namespace RALDETO.Logic
{
    /// <summary>
    /// 集計データの Excel 出力
    /// </summary>
    public class CStatisticDownloadLogic
    {
        public enum ERROR_CODE
        {
            SUCCESS,
            CAN_NOT_OPEN,
            WRITE_ERROR,
            NO_DATA
        }

        public CStatisticDownloadLogic(string dir, List<T_GROUP> groups, List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> records)
        {
            throw new NotImplementedException("[tally]");
        }

        public string ErrorMessage { get; private set; } = string.Empty;

        public ERROR_CODE WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE type) { throw new NotImplementedException("[tally]"); }
        public ERROR_CODE WriteStatisticDataToExcel(CStatisticDownloadData.RECORD_TYPE type, bool groupUse) { throw new NotImplementedException("[tally]"); }

        /// <summary>
        /// 総着信件数（全グループの着信件数の合計）
        /// </summary>
        public static long GetTotalCallCount(CStatisticDownloadData.CALL_HIS_MONITOR_INFO info)
        {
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
                text += string.Format("{0}分", seconds / 60 % 60);
            }
            return text + string.Format("{0}秒", seconds % 60);
        }
    }
}
