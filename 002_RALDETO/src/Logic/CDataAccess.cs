using System;
using System.Collections.Generic;

using RALDETO.Base;
using RALDETO.Entities;

namespace RALDETO.Logic
{
    /// <summary>
    /// 設定・スケジュール・メッセージのファイル入出力
    /// </summary>
    partial class CDataAccess
    {
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 読み込んだファイルの動作モード
        /// </summary>
        public ActionMode ActionMode { get; private set; } = ActionMode.TS500F_Basic;

        public bool InitSetExport(string dir)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool InitSetImport(string dir, bool all)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool InitSetImport(string dir, bool write, ref stSetting stSet, ref stInitSelect stSel, ref List<T_LINEGROUP> LineGrpTbl, ref List<T_GROUP> GrpTbl, bool all, bool temp)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool ScheduleSetExport(string dir)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool ScheduleSetImport(string dir, bool all)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool MessageSetExport(string dir, List<T_MESSAGE> MesTbl, List<stExportMes> MesCheck, int MesCnt, bool usb)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool MessageSetImport(string dir, List<stExportMes> MesCheck, int MesCnt, bool write, ref List<T_MESSAGE> MesTbl, bool all, bool allMessages, bool sound)
        {
            throw new NotImplementedException("[usb]");
        }

        public void DeleteExportFile(List<T_MESSAGE> MesTbl, string dir, bool setting, bool schedule, bool message, bool temp)
        {
            throw new NotImplementedException("[usb]");
        }

        public bool ReadStatisticDataFile(string file, ref List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> records, ref ActionMode mode)
        {
            throw new NotImplementedException("[tally]");
        }
    }
}
