using System;

namespace RALDETO.Logic
{
    /// <summary>
    /// 集計データ
    /// </summary>
    public class CStatisticDownloadData
    {
        /// <summary>
        /// 集計の単位
        /// </summary>
        public enum RECORD_TYPE
        {
            RECORD_TYPE_HOURLY,
            RECORD_TYPE_DAILY,
            RECORD_TYPE_WEEKLY,
            RECORD_TYPE_MONTHLY
        }

        /// <summary>
        /// 着信記録１件
        /// </summary>
        public class CALL_HIS_RECORD_INFO
        {
        }

        /// <summary>
        /// グループごとの件数
        /// </summary>
        public class GROUP_INFO
        {
            public long LineCallCount;
            public long AllCallCount;
            public long AllCallTime;
        }

        /// <summary>
        /// 件数モニタの件数（コマンド 30103 の応答）
        /// </summary>
        public class CALL_HIS_MONITOR_INFO
        {
            public CALL_HIS_MONITOR_INFO(int groups)
            {
                throw new NotImplementedException("[monitor]");
            }

            public DateTime StartTime;
            public DateTime EndTime;
            public long AllCallCount;
            public long AllCallTime;
            public GROUP_INFO[] GroupInfo;

            public int GetSize() { throw new NotImplementedException("[monitor]"); }
            public void SetData(byte[] buffer, int offset) { throw new NotImplementedException("[monitor]"); }
        }

        /// <summary>
        /// 選択モードのメッセージごとの件数（コマンド 30104 の応答）
        /// </summary>
        public class CALL_HIS_RECORD_SELECT_INFO
        {
            public CALL_HIS_RECORD_SELECT_INFO(int channels)
            {
                throw new NotImplementedException("[monitor]");
            }

            public long MessageCount;
            public long FinMessageCount;
            public long[] InfoMessageCount;

            public void SetData(byte[] buffer, int offset) { throw new NotImplementedException("[monitor]"); }
        }
    }
}
