/*
 * Writes settings, screen selections, line groups and messages through database helper classes.
 * Any helper that returns false becomes an exception carrying its ErrorMessage, so each method
 * returns true whenever it returns at all. The settings writer also stores the group-use flag and
 * then refreshes the in-memory setting and selection data.
 */
using System;
using System.Collections.Generic;

using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;

namespace RALDETO.Logic
{
	partial class CDataAccess
	{
		// 設定テーブル書き込み
		private bool WriteDbSet(stSetting stSet, stInitSelect stSel)
		{
			CSettingLogic Logic = new CSettingLogic();
			string Group = string.Empty;

			// 設定テーブルの更新
			if (!Logic.WriteSetting(stSet))
			{
				throw new Exception(Logic.ErrorMessage);
			}

			// 画面選択情報の更新
			if (!Logic.WriteInitSelect(stSel))
			{
				throw new Exception(Logic.ErrorMessage);
			}

			CDbTable_Setting TblSetting = new CDbTable_Setting();
			if (stSel.GroupUse)
			{
				Group = "1";
			}
			else
			{
				Group = "0";
			}

			// Group use is saved as the text "1" or "0". The in-memory updates below run only if
			// this write and both earlier writes succeed, because any failure throws first.
			if (!TblSetting.WriteSystemSetting("Base", "Group", Group))
			{
				throw new Exception(TblSetting.ErrorMessage);
			}

			// 共有メモリへ展開
			Logic.UpdateSettingData(stSet);
			Logic.UpdateSelectData(stSel);

			return true;
		}

		// ライングループテーブル更新
		private bool WriteDbLineGroup(List<T_LINEGROUP> LineGrpTbl)
		{
			CDbTable_LineGroup Tbl = new CDbTable_LineGroup();

			// The two true arguments are passed straight through; how WriteLineGrpTbl uses them is
			// decided there.
			if (!Tbl.WriteLineGrpTbl(LineGrpTbl, true, true))
			{
				throw new Exception(Tbl.ErrorMessage);
			}

			return true;
		}

		// メッセージテーブル書き込み
		private bool WriteDbMessage(List<T_MESSAGE> MessageTbl)
		{
			CDbTable_Message Tbl = new CDbTable_Message();

			if (!Tbl.WriteMessageTbl(MessageTbl))
			{
				throw new Exception(Tbl.ErrorMessage);
			}

			return true;
		}
	}
}
