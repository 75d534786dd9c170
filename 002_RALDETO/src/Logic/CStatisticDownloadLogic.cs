using System;
using System.Collections.Generic;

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

        public static long GetTotalCallCount(CStatisticDownloadData.CALL_HIS_MONITOR_INFO info) { throw new NotImplementedException("[monitor]"); }
        public static string GetTimeStr(long seconds) { throw new NotImplementedException("[monitor]"); }
    }
}
