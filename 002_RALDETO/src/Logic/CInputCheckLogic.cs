/*
 * Clamps every line-group entry in place, so a group number outside 1 to 10, a use flag other than
 * 0 or 1, or a negative channel number is replaced by a fixed default; an empty list is left as it
 * is.
 */
using System.Collections.Generic;

using RALDETO.Entities;

namespace RALDETO.Logic
{
    /// <summary>
    /// 入力値の検証
    /// </summary>
    public class CInputCheckLogic
    {
        /// <summary>
        /// グループ番号の範囲
        /// </summary>
        private const int GROUP_MIN = 1;
        private const int GROUP_MAX = 10;

        /// <summary>
        /// 回線設定を検証し、範囲外の値を補正する
        /// （グループ番号 1～10 以外は 1、使用フラグ 0/1 以外は 0、負のチャンネル番号は 0）
        /// </summary>
        public void CheckLineData(List<T_LINEGROUP> LineGrpTbl)
        {
            foreach (T_LINEGROUP line in LineGrpTbl)
            {
                if (line.GroupId < GROUP_MIN || line.GroupId > GROUP_MAX)
                {
                    // Falls back to group 1 rather than to the nearest bound, so 11 becomes 1, not
                    // 10.
                    line.GroupId = GROUP_MIN;
                }
                if (line.UseFlag != 0 && line.UseFlag != 1)
                {
                    line.UseFlag = 0;
                }
                if (line.MessageChannelId < 0)
                {
                    line.MessageChannelId = 0;
                }
            }
        }
    }
}
