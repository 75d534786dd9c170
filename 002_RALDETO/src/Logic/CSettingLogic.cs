/*
 * Moves several groups of application settings between typed structures and section/key/value rows
 * held by CDbTable_Setting. Each group has a template list of T_SETTING rows, built per instance,
 * and a set of integer constants giving each row's position in that list. A read copies the
 * template and passes it by ref to ReadSystemSetting. It then picks KeyValue strings out by
 * position, turning a few into bool, enum or int values. A write copies the same template, fills
 * KeyValue by position, and hands the whole list to WriteSystemSetting. The Update methods copy a
 * structure into the shared ProgramBase statics, and CorrectSetting passes the line-group table
 * through CInputCheckLogic.CheckLineData before writing it back.
 */
using System.Collections.Generic;

using RALDETO.Base;
using RALDETO.Entities;
using RALDETO.Database;
namespace RALDETO.Logic
{
    /// <summary>
    /// The only state an instance keeps besides its templates is the last error text. Every public
    /// Read/Write method here creates its own CDbTable_Setting, so no database object is held
    /// between calls. Every method that can fail reports it with a false return and leaves the
    /// reason in ErrorMessage.
    /// </summary>
    public class CSettingLogic
    {
        #region "自動清算設定"
        /// <summary>
        /// Positions inside READ_LIST_ACCOUNT_AUTO. Each value must equal the place of its item in
        /// that list, or reads and writes hit the wrong key. For example, INDEX_AUTO_START_HOUR = 3
        /// selects the fourth item, ("AutoAccount", "AutoStartTimeHour").
        /// </summary>
        private const int INDEX_AUTO_ACCOUNT = 0;
        private const int INDEX_AUTO_START_MODE = 1;
        private const int INDEX_AUTO_START_WEEK = 2;
        private const int INDEX_AUTO_START_HOUR = 3;
        private const int INDEX_AUTO_START_MINUTE = 4;

        // 読み込み項目の定義
        private readonly List<T_SETTING> READ_LIST_ACCOUNT_AUTO = new List<T_SETTING>()
        {
            MakeSettingItem("AutoAccount", "AutoAccount"),
            MakeSettingItem("AutoAccount", "AutoStartMode"),
            MakeSettingItem("AutoAccount", "AutoStartWeek"),
            MakeSettingItem("AutoAccount", "AutoStartTimeHour"),
            MakeSettingItem("AutoAccount", "AutoStartTimeMinute")
        };

        // 自動清算設定読込
        public bool ReadAutoAccount(ref stAutoAccount stVal)
        {
            // The List copy constructor copies references, so this is a new list over the same
            // T_SETTING objects as the template field. The ref call below may replace entries in
            // the copy without changing the field's list, but KeyValue changes made through an
            // entry are seen through the field as well.
            var lstSetting = new List<T_SETTING>(READ_LIST_ACCOUNT_AUTO);
            var cDbTbl = new CDbTable_Setting();
            // On failure the table's message is kept and the method returns before any field of
            // stVal is assigned, so the caller's structure keeps its previous contents.
            if (cDbTbl.ReadSystemSetting(ref lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            // Only the exact text "1" turns automatic accounting on. "0", "true", " 1" or any
            // other text gives false.
            if (lstSetting[INDEX_AUTO_ACCOUNT].KeyValue == "1")
            {
                stVal.AutoAccount = true;
            }
            else
            {
                stVal.AutoAccount = false;
            }

            // Three-way decode: "0" gives Time, "1" gives Day, and any other text, such as "2" or
            // "9", falls through to Week.
            if (lstSetting[INDEX_AUTO_START_MODE].KeyValue == "0")
            {
                stVal.AutoStartMode = AutoAccountMode.Time;
            }
            else if (lstSetting[INDEX_AUTO_START_MODE].KeyValue == "1")
            {
                stVal.AutoStartMode = AutoAccountMode.Day;
            }
            else
            {
                stVal.AutoStartMode = AutoAccountMode.Week;
            }

            // int.Parse throws FormatException for non-numeric text and OverflowException beyond
            // the Int32 range. Nothing here catches either, so the exception leaves the method. By
            // then AutoAccount and AutoStartMode are already written into the ref structure. No
            // range check is made, so a stored hour of "25" arrives as 25.
            stVal.AutoStartWeek = int.Parse(lstSetting[INDEX_AUTO_START_WEEK].KeyValue);
            stVal.AutoStartTimeHour = int.Parse(lstSetting[INDEX_AUTO_START_HOUR].KeyValue);
            stVal.AutoStartTimeMinute = int.Parse(lstSetting[INDEX_AUTO_START_MINUTE].KeyValue);
            // Reaching here means all five rows were read and every numeric row parsed.
            return true;
        }

        /// <summary>
        /// Inverse of ReadAutoAccount over the same five rows. It encodes the structure into
        /// KeyValue strings and writes them in one WriteSystemSetting call, and it does not read
        /// the table first.
        /// </summary>
        public bool WriteAutoAccount(stAutoAccount stVal)
        {
            var lstSetting = new List<T_SETTING>(READ_LIST_ACCOUNT_AUTO);
            var cDbTbl = new CDbTable_Setting();
            // Encodes the flag as "1" or "0". ReadAutoAccount turns "1" back into true, so a round
            // trip keeps the value.
            if (stVal.AutoAccount == true)
            {
                lstSetting[INDEX_AUTO_ACCOUNT].KeyValue = "1";
            }
            else
            {
                lstSetting[INDEX_AUTO_ACCOUNT].KeyValue = "0";
            }

            // Time is written as "0" and Day as "1". Week and any other enum value become "2",
            // which ReadAutoAccount decodes as Week, so a stored Week survives a round trip.
            if (stVal.AutoStartMode == AutoAccountMode.Time)
            {
                lstSetting[INDEX_AUTO_START_MODE].KeyValue = "0";
            }
            else if (stVal.AutoStartMode == AutoAccountMode.Day)
            {
                lstSetting[INDEX_AUTO_START_MODE].KeyValue = "1";
            }
            else
            {
                lstSetting[INDEX_AUTO_START_MODE].KeyValue = "2";
            }

            // Plain ToString of the integers, so an hour of 7 is stored as "7", not "07".
            // int.Parse on the read side accepts either form.
            lstSetting[INDEX_AUTO_START_WEEK].KeyValue = stVal.AutoStartWeek.ToString();
            lstSetting[INDEX_AUTO_START_HOUR].KeyValue = stVal.AutoStartTimeHour.ToString();
            lstSetting[INDEX_AUTO_START_MINUTE].KeyValue = stVal.AutoStartTimeMinute.ToString();

            // The whole five-row list goes to the table in a single call. On failure only the
            // table's message is kept and false is returned.
            if (cDbTbl.WriteSystemSetting(lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            return true;
        }
        #endregion

        #region "起動選択基本項目"
        /// <summary>
        /// Positions inside READ_LIST_INIT_SELECT. Rows 2 and 3 come from the "Network" section and
        /// the rest from "Base". For example, INDEX_IP_PORTNO = 3 selects ("Network",
        /// "ControlPort").
        /// </summary>
        private const int INDEX_MACHINE_NAME = 0;
        private const int INDEX_DATA_NAME = 1;
        private const int INDEX_IP_ADDRESS = 2;
        private const int INDEX_IP_PORTNO = 3;
        private const int INDEX_ACT_MODE = 4;
        private const int INDEX_SHEDULE_USE = 5;

        // 読み込み項目の定義
        private readonly List<T_SETTING> READ_LIST_INIT_SELECT = new List<T_SETTING>()
        {
            MakeSettingItem("Base", "MachineName"),
            MakeSettingItem("Base", "DataName"),
            MakeSettingItem("Network", "IpAddress"),
            MakeSettingItem("Network", "ControlPort"),
            MakeSettingItem("Base", "Mode"),
            MakeSettingItem("Base", "Timer")
        };

        // 基本項目読み込み
        public bool ReadInitSelect(ref stInitSelect stVal)
        {
            // Same copy-then-read pattern as ReadAutoAccount. The copy shares T_SETTING objects
            // with READ_LIST_INIT_SELECT.
            var lstSetting = new List<T_SETTING>(READ_LIST_INIT_SELECT);
            var cDbTbl = new CDbTable_Setting();
            if (cDbTbl.ReadSystemSetting(ref lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            // Machine name, data name and address are taken as stored text, with no trimming or
            // validation.
            stVal.MachineName = lstSetting[INDEX_MACHINE_NAME].KeyValue;
            stVal.DataName = lstSetting[INDEX_DATA_NAME].KeyValue;
            stVal.IpAdr = lstSetting[INDEX_IP_ADDRESS].KeyValue;
            // The port is parsed with int.Parse. Non-numeric or out-of-range text throws out of
            // the method after the three string fields above have already been set on the ref
            // structure.
            stVal.Port = int.Parse(lstSetting[INDEX_IP_PORTNO].KeyValue);
            // Code-to-mode decode: "1" ExtSound, "2" TS500F_Basic, "3" TS500F_Select, "4"
            // TS500B_Basic, "5" TS500B_Select. Anything else, such as "0" or "7", lands in the
            // final else as TS500_Basic.
            if (lstSetting[INDEX_ACT_MODE].KeyValue == "1")
            {
                stVal.ActMode = ActionMode.TS500_ExtSound;
            }
            else if (lstSetting[INDEX_ACT_MODE].KeyValue == "2")
            {
                stVal.ActMode = ActionMode.TS500F_Basic;
            }
            else if (lstSetting[INDEX_ACT_MODE].KeyValue == "3")
            {
                stVal.ActMode = ActionMode.TS500F_Select;
            }
            else if (lstSetting[INDEX_ACT_MODE].KeyValue == "4")
            {
                stVal.ActMode = ActionMode.TS500B_Basic;
            }        
            else if (lstSetting[INDEX_ACT_MODE].KeyValue == "5")
            {
                stVal.ActMode = ActionMode.TS500B_Select;
            }
            else
            {
                // The fallback also covers an unrecognised code. A stored "7" therefore reads as
                // TS500_Basic and is written back by WriteInitSelect as "0".
                stVal.ActMode = ActionMode.TS500_Basic;
            }

            // Only "1" enables the schedule, and every other text disables it.
            if (lstSetting[INDEX_SHEDULE_USE].KeyValue == "1")
            {
                stVal.ScheduleUse = true;
            }
            else
            {
                stVal.ScheduleUse = false;
            }

            return true;
        }

        // 基本項目書き込み
        public bool WriteInitSelect(stInitSelect stVal)
        {
            // Write counterpart of ReadInitSelect. It fills all six rows from stVal and stores
            // them in one call.
            var lstSetting = new List<T_SETTING>(READ_LIST_INIT_SELECT);
            var cDbTbl = new CDbTable_Setting();
            lstSetting[INDEX_MACHINE_NAME].KeyValue = stVal.MachineName;
            lstSetting[INDEX_DATA_NAME].KeyValue = stVal.DataName;
            lstSetting[INDEX_IP_ADDRESS].KeyValue = stVal.IpAdr;
            // The port goes back as decimal text, for example 5000 becomes "5000", which int.Parse
            // in ReadInitSelect accepts.
            lstSetting[INDEX_IP_PORTNO].KeyValue = stVal.Port.ToString();
            // The checks run in a different order from ReadInitSelect, but each mode gets the same
            // code the read side decodes. For example, TS500B_Select writes "5", which reads back
            // as TS500B_Select. TS500_Basic and any enum value not listed fall to "0".
            if (stVal.ActMode == ActionMode.TS500_ExtSound)
            {
                lstSetting[INDEX_ACT_MODE].KeyValue = "1";
            }
            else if (stVal.ActMode == ActionMode.TS500B_Basic)
            {
                lstSetting[INDEX_ACT_MODE].KeyValue = "4";
            }
            else if (stVal.ActMode == ActionMode.TS500B_Select)
            {
                lstSetting[INDEX_ACT_MODE].KeyValue = "5";
            }
            else if (stVal.ActMode == ActionMode.TS500F_Basic)
            {
                lstSetting[INDEX_ACT_MODE].KeyValue = "2";
            }
            else if (stVal.ActMode == ActionMode.TS500F_Select)
            {
                lstSetting[INDEX_ACT_MODE].KeyValue = "3";
            }
            else
            {
                lstSetting[INDEX_ACT_MODE].KeyValue = "0";
            }

            // Encoded as "1" or "0", matching the single "1" test in ReadInitSelect.
            if (stVal.ScheduleUse == true)
            {
                lstSetting[INDEX_SHEDULE_USE].KeyValue = "1";
            }
            else
            {
                lstSetting[INDEX_SHEDULE_USE].KeyValue = "0";
            }

            // On a failed write the table's message replaces this instance's error text and false
            // is returned.
            if (cDbTbl.WriteSystemSetting(lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Read-only view of the last failure text. _ErrorMessage is assigned only on failure paths
        /// and is never cleared by a later success, so the value is meaningful only right after a
        /// method returned false.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return _ErrorMessage;
            }
        }

        /// <summary>
        /// Starts empty. Each failing method in this class overwrites it, and CorrectSetting adds
        /// its own suffix.
        /// </summary>
        private string _ErrorMessage = string.Empty;

        /// <summary>
        /// Static because the template list fields call it from their initializers, and C# does not
        /// let an instance field initializer call an instance method. The two-argument form gives
        /// the row an empty starting value.
        /// </summary>
        private static T_SETTING MakeSettingItem(string section, string key)
        {
            return MakeSettingItem(section, key, string.Empty);
        }

        /// <summary>
        /// Builds one section/key/value row. Each call creates a new T_SETTING, so no two template
        /// rows share an object.
        /// </summary>
        private static T_SETTING MakeSettingItem(string section, string key, string value)
        {
            var item = new T_SETTING();
            item.Section = section;
            item.KeyName = key;
            item.KeyValue = value;

            return item;
        }

        #region "セキュリティ設定"

        /// <summary>
        /// Positions inside READ_LIST_SEQQURITY: eight global security rows (0–7), then a 16-row
        /// block for each of two users. User 1 spans 8–23 and user 2 spans 24–39, so every user-2
        /// constant is its user-1 twin plus 16. For example, INDEX_USER1_AUTH5 = 17 and
        /// INDEX_USER2_AUTH5 = 33.
        /// </summary>
        private const int INDEX_PASSWORD_USE = 0;
        private const int INDEX_MASTER_PASSWORD = 1;
        private const int INDEX_MASTER_PASSWORD_CHECK = 2;
        private const int INDEX_MASTER_PASSWORD_PERIOD_START_TIME = 3;
        private const int INDEX_MASTER_PASSWORD_PERIOD_END_TIME = 4;
        private const int INDEX_LOGOFF_TIME = 5;
        private const int INDEX_PASSWORD_LIMIT = 6;
        private const int INDEX_PASSWORD_PERIOD = 7;
        private const int INDEX_USER1 = 8;
        private const int INDEX_USER1_PASSWORD = 9;
        private const int INDEX_USER1_PASSWORD_CHECK = 10;
        private const int INDEX_USER1_PASSWORD_PERIOD_START_TIME = 11;
        private const int INDEX_USER1_PASSWORD_PERIOD_END_TIME = 12;
        private const int INDEX_USER1_AUTH1 = 13;
        private const int INDEX_USER1_AUTH2 = 14;
        private const int INDEX_USER1_AUTH3 = 15;
        private const int INDEX_USER1_AUTH4 = 16;
        private const int INDEX_USER1_AUTH5 = 17;
        private const int INDEX_USER1_AUTH6 = 18;
        private const int INDEX_USER1_AUTH7 = 19;
        private const int INDEX_USER1_AUTH8 = 20;
        private const int INDEX_USER1_AUTH9 = 21;
        private const int INDEX_USER1_AUTH10 = 22;
        private const int INDEX_USER1_AUTH11 = 23;
        private const int INDEX_USER2 = 24;
        private const int INDEX_USER2_PASSWORD = 25;
        private const int INDEX_USER2_PASSWORD_CHECK = 26;
        private const int INDEX_USER2_PASSWORD_PERIOD_START_TIME = 27;
        private const int INDEX_USER2_PASSWORD_PERIOD_END_TIME = 28;
        private const int INDEX_USER2_AUTH1 = 29;
        private const int INDEX_USER2_AUTH2 = 30;
        private const int INDEX_USER2_AUTH3 = 31;
        private const int INDEX_USER2_AUTH4 = 32;
        private const int INDEX_USER2_AUTH5 = 33;
        private const int INDEX_USER2_AUTH6 = 34;
        private const int INDEX_USER2_AUTH7 = 35;
        private const int INDEX_USER2_AUTH8 = 36;
        private const int INDEX_USER2_AUTH9 = 37;
        private const int INDEX_USER2_AUTH10 = 38;
        private const int INDEX_USER2_AUTH11 = 39;

        // 読込み項目
        private readonly List<T_SETTING> READ_LIST_SEQQURITY = new List<T_SETTING>()
        {
            MakeSettingItem("Security", "PasswordUse"),
            MakeSettingItem("Security", "Password"),
            MakeSettingItem("Security", "PasswordCheck"),
            MakeSettingItem("Security", "StartTime"),
            MakeSettingItem("Security", "EndTime"),
            MakeSettingItem("Security", "LogoffTime"),
            MakeSettingItem("Security", "PasswordLimit"),
            MakeSettingItem("Security", "PasswordPeriod"),
            MakeSettingItem("User1", "UserUse"),
            MakeSettingItem("User1", "Password"),
            MakeSettingItem("User1", "PasswordCheck"),
            MakeSettingItem("User1", "StartTime"),
            MakeSettingItem("User1", "EndTime"),
            MakeSettingItem("User1", "Auth1"),
            MakeSettingItem("User1", "Auth2"),
            MakeSettingItem("User1", "Auth3"),
            MakeSettingItem("User1", "Auth4"),
            MakeSettingItem("User1", "Auth5"),
            MakeSettingItem("User1", "Auth6"),
            MakeSettingItem("User1", "Auth7"),
            MakeSettingItem("User1", "Auth8"),
            MakeSettingItem("User1", "Auth9"),
            MakeSettingItem("User1", "Auth10"),
            MakeSettingItem("User1", "Auth11"),
            MakeSettingItem("User2", "UserUse"),
            MakeSettingItem("User2", "Password"),
            MakeSettingItem("User2", "PasswordCheck"),
            MakeSettingItem("User2", "StartTime"),
            MakeSettingItem("User2", "EndTime"),
            MakeSettingItem("User2", "Auth1"),
            MakeSettingItem("User2", "Auth2"),
            MakeSettingItem("User2", "Auth3"),
            MakeSettingItem("User2", "Auth4"),
            MakeSettingItem("User2", "Auth5"),
            MakeSettingItem("User2", "Auth6"),
            MakeSettingItem("User2", "Auth7"),
            MakeSettingItem("User2", "Auth8"),
            MakeSettingItem("User2", "Auth9"),
            MakeSettingItem("User2", "Auth10"),
            MakeSettingItem("User2", "Auth11")
        };

        /// <summary>
        /// セキュリティ設定取得
        /// </summary>
        public bool ReadSequrity(ref stSequrity stVal)
        {
            // Besides the read pattern used elsewhere, this method expects stVal.stUser to already
            // hold at least two entries, because indexes 0 and 1 are assigned below without any
            // length check.
            var lstSetting = new List<T_SETTING>(READ_LIST_SEQQURITY);
            var cDbTbl = new CDbTable_Setting();
            if (cDbTbl.ReadSystemSetting(ref lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            // Every security value stays a string, so unlike the auto-account and network reads,
            // this method has no parse step that can throw on odd stored text.
            stVal.PassUse = lstSetting[INDEX_PASSWORD_USE].KeyValue;
            stVal.Pass = lstSetting[INDEX_MASTER_PASSWORD].KeyValue;
            stVal.PassCheck = lstSetting[INDEX_MASTER_PASSWORD_CHECK].KeyValue;
            stVal.PassPeriodStartTime = lstSetting[INDEX_MASTER_PASSWORD_PERIOD_START_TIME].KeyValue;
            stVal.PassPeriodEndTime = lstSetting[INDEX_MASTER_PASSWORD_PERIOD_END_TIME].KeyValue;
            stVal.LogoffTime = lstSetting[INDEX_LOGOFF_TIME].KeyValue;
            stVal.PassLimit = lstSetting[INDEX_PASSWORD_LIMIT].KeyValue;
            stVal.PassPeriod = lstSetting[INDEX_PASSWORD_PERIOD].KeyValue;
            stVal.PassPeriodStartTime = lstSetting[INDEX_MASTER_PASSWORD_PERIOD_START_TIME].KeyValue;
            stVal.PassPeriodEndTime = lstSetting[INDEX_MASTER_PASSWORD_PERIOD_END_TIME].KeyValue;

            // ユーザー情報１
            stVal.stUser[0].UserUse = lstSetting[INDEX_USER1].KeyValue;
            // The rest of user 1 comes from rows 9–23 in list order: password, check value, period
            // start and end, then Auth1 to Auth11 at rows 13–23.
            stVal.stUser[0].Pass = lstSetting[INDEX_USER1_PASSWORD].KeyValue;
            stVal.stUser[0].PassCheck = lstSetting[INDEX_USER1_PASSWORD_CHECK].KeyValue;
            stVal.stUser[0].PassPeriodStartTime = lstSetting[INDEX_USER1_PASSWORD_PERIOD_START_TIME].KeyValue;
            stVal.stUser[0].PassPeriodEndTime = lstSetting[INDEX_USER1_PASSWORD_PERIOD_END_TIME].KeyValue;
            stVal.stUser[0].Auth1 = lstSetting[INDEX_USER1_AUTH1].KeyValue;
            stVal.stUser[0].Auth2 = lstSetting[INDEX_USER1_AUTH2].KeyValue;
            stVal.stUser[0].Auth3 = lstSetting[INDEX_USER1_AUTH3].KeyValue;
            stVal.stUser[0].Auth4 = lstSetting[INDEX_USER1_AUTH4].KeyValue;
            stVal.stUser[0].Auth5 = lstSetting[INDEX_USER1_AUTH5].KeyValue;
            stVal.stUser[0].Auth6 = lstSetting[INDEX_USER1_AUTH6].KeyValue;
            stVal.stUser[0].Auth7 = lstSetting[INDEX_USER1_AUTH7].KeyValue;
            stVal.stUser[0].Auth8 = lstSetting[INDEX_USER1_AUTH8].KeyValue;
            stVal.stUser[0].Auth9 = lstSetting[INDEX_USER1_AUTH9].KeyValue;
            stVal.stUser[0].Auth10 = lstSetting[INDEX_USER1_AUTH10].KeyValue;
            stVal.stUser[0].Auth11 = lstSetting[INDEX_USER1_AUTH11].KeyValue;


            // ユーザー情報２
            stVal.stUser[1].UserUse = lstSetting[INDEX_USER2].KeyValue;
            // User 2 mirrors user 1 sixteen rows later. Its password is row 25 and its Auth1 to
            // Auth11 occupy rows 29–39, the last row of the template.
            stVal.stUser[1].Pass = lstSetting[INDEX_USER2_PASSWORD].KeyValue;
            stVal.stUser[1].PassCheck = lstSetting[INDEX_USER2_PASSWORD_CHECK].KeyValue;
            stVal.stUser[1].PassPeriodStartTime = lstSetting[INDEX_USER2_PASSWORD_PERIOD_START_TIME].KeyValue;
            stVal.stUser[1].PassPeriodEndTime = lstSetting[INDEX_USER2_PASSWORD_PERIOD_END_TIME].KeyValue;
            stVal.stUser[1].Auth1 = lstSetting[INDEX_USER2_AUTH1].KeyValue;
            stVal.stUser[1].Auth2 = lstSetting[INDEX_USER2_AUTH2].KeyValue;
            stVal.stUser[1].Auth3 = lstSetting[INDEX_USER2_AUTH3].KeyValue;
            stVal.stUser[1].Auth4 = lstSetting[INDEX_USER2_AUTH4].KeyValue;
            stVal.stUser[1].Auth5 = lstSetting[INDEX_USER2_AUTH5].KeyValue;
            stVal.stUser[1].Auth6 = lstSetting[INDEX_USER2_AUTH6].KeyValue;
            stVal.stUser[1].Auth7 = lstSetting[INDEX_USER2_AUTH7].KeyValue;
            stVal.stUser[1].Auth8 = lstSetting[INDEX_USER2_AUTH8].KeyValue;
            stVal.stUser[1].Auth9 = lstSetting[INDEX_USER2_AUTH9].KeyValue;
            stVal.stUser[1].Auth10 = lstSetting[INDEX_USER2_AUTH10].KeyValue;
            stVal.stUser[1].Auth11 = lstSetting[INDEX_USER2_AUTH11].KeyValue;

            // All forty rows have been copied into stVal by this point.
            return true;
        }
        #endregion

        #region "セキュリティ設定"
        /// <summary>
        /// セキュリティ設定の書き込み
        /// </summary>
        public bool WriteSequrity(stSequrity stVal)
        {
            // Write counterpart of ReadSequrity. It needs the same two-entry stUser in stVal and
            // writes every field back as the stored string, without checking or converting any
            // value.
            var lstSetting = new List<T_SETTING>(READ_LIST_SEQQURITY);
            var cDbTbl = new CDbTable_Setting();

            // The eight global rows are filled in list order, 0 through 7.
            lstSetting[INDEX_PASSWORD_USE].KeyValue = stVal.PassUse;
            lstSetting[INDEX_MASTER_PASSWORD].KeyValue = stVal.Pass;
            lstSetting[INDEX_MASTER_PASSWORD_CHECK].KeyValue = stVal.PassCheck;
            lstSetting[INDEX_MASTER_PASSWORD_PERIOD_START_TIME].KeyValue = stVal.PassPeriodStartTime;
            lstSetting[INDEX_MASTER_PASSWORD_PERIOD_END_TIME].KeyValue = stVal.PassPeriodEndTime;
            lstSetting[INDEX_LOGOFF_TIME].KeyValue = stVal.LogoffTime;
            lstSetting[INDEX_PASSWORD_LIMIT].KeyValue = stVal.PassLimit;
            lstSetting[INDEX_PASSWORD_PERIOD].KeyValue = stVal.PassPeriod;

            // ユーザ情報１
            lstSetting[INDEX_USER1].KeyValue = stVal.stUser[0].UserUse;
            // User 1's remaining fields go to rows 9–23, the same positions ReadSequrity reads
            // from.
            lstSetting[INDEX_USER1_PASSWORD].KeyValue = stVal.stUser[0].Pass;
            lstSetting[INDEX_USER1_PASSWORD_CHECK].KeyValue = stVal.stUser[0].PassCheck;
            lstSetting[INDEX_USER1_PASSWORD_PERIOD_START_TIME].KeyValue = stVal.stUser[0].PassPeriodStartTime;
            lstSetting[INDEX_USER1_PASSWORD_PERIOD_END_TIME].KeyValue = stVal.stUser[0].PassPeriodEndTime;
            lstSetting[INDEX_USER1_AUTH1].KeyValue = stVal.stUser[0].Auth1;
            lstSetting[INDEX_USER1_AUTH2].KeyValue = stVal.stUser[0].Auth2;
            lstSetting[INDEX_USER1_AUTH3].KeyValue = stVal.stUser[0].Auth3;
            lstSetting[INDEX_USER1_AUTH4].KeyValue = stVal.stUser[0].Auth4;
            lstSetting[INDEX_USER1_AUTH5].KeyValue = stVal.stUser[0].Auth5;
            lstSetting[INDEX_USER1_AUTH6].KeyValue = stVal.stUser[0].Auth6;
            lstSetting[INDEX_USER1_AUTH7].KeyValue = stVal.stUser[0].Auth7;
            lstSetting[INDEX_USER1_AUTH8].KeyValue = stVal.stUser[0].Auth8;
            lstSetting[INDEX_USER1_AUTH9].KeyValue = stVal.stUser[0].Auth9;
            lstSetting[INDEX_USER1_AUTH10].KeyValue = stVal.stUser[0].Auth10;
            lstSetting[INDEX_USER1_AUTH11].KeyValue = stVal.stUser[0].Auth11;

            // ユーザ情報２
            lstSetting[INDEX_USER2].KeyValue = stVal.stUser[1].UserUse;
            // User 2's remaining fields go to rows 25–39, sixteen after user 1's.
            lstSetting[INDEX_USER2_PASSWORD].KeyValue = stVal.stUser[1].Pass;
            lstSetting[INDEX_USER2_PASSWORD_CHECK].KeyValue = stVal.stUser[1].PassCheck;
            lstSetting[INDEX_USER2_PASSWORD_PERIOD_START_TIME].KeyValue = stVal.stUser[1].PassPeriodStartTime;
            lstSetting[INDEX_USER2_PASSWORD_PERIOD_END_TIME].KeyValue = stVal.stUser[1].PassPeriodEndTime;
            lstSetting[INDEX_USER2_AUTH1].KeyValue = stVal.stUser[1].Auth1;
            lstSetting[INDEX_USER2_AUTH2].KeyValue = stVal.stUser[1].Auth2;
            lstSetting[INDEX_USER2_AUTH3].KeyValue = stVal.stUser[1].Auth3;
            lstSetting[INDEX_USER2_AUTH4].KeyValue = stVal.stUser[1].Auth4;
            lstSetting[INDEX_USER2_AUTH5].KeyValue = stVal.stUser[1].Auth5;
            lstSetting[INDEX_USER2_AUTH6].KeyValue = stVal.stUser[1].Auth6;
            lstSetting[INDEX_USER2_AUTH7].KeyValue = stVal.stUser[1].Auth7;
            lstSetting[INDEX_USER2_AUTH8].KeyValue = stVal.stUser[1].Auth8;
            lstSetting[INDEX_USER2_AUTH9].KeyValue = stVal.stUser[1].Auth9;
            lstSetting[INDEX_USER2_AUTH10].KeyValue = stVal.stUser[1].Auth10;
            lstSetting[INDEX_USER2_AUTH11].KeyValue = stVal.stUser[1].Auth11;

            // All forty rows are stored in one WriteSystemSetting call, and a failure leaves the
            // table's message here.
            if (cDbTbl.WriteSystemSetting(lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            return true;
        }
        #endregion

        #region "セキュリティ設定の更新"

        /// <summary>
        /// セキュリティ設定の更新
        /// </summary>
        public bool UpdateSequrity(stSequrity stSeq)
        {
            // 登録
            var cSet = new CSettingLogic();
            // Persisting is delegated to a separate CSettingLogic instance, so on failure its
            // ErrorMessage is copied onto this instance. That keeps this object's ErrorMessage
            // meaningful to the caller.
            if (cSet.WriteSequrity(stSeq) == false)
            {
                _ErrorMessage = cSet.ErrorMessage;
                return false;
            }

            // 更新       
            ProgramBase._stSequrity.PassUse = stSeq.PassUse;
            // This is reached only after the write succeeded. A failed write therefore leaves the
            // shared ProgramBase._stSequrity with its old values, and the store and memory do not
            // drift apart through this method.
            ProgramBase._stSequrity.Pass = stSeq.Pass;
            ProgramBase._stSequrity.PassCheck = stSeq.PassCheck;
            ProgramBase._stSequrity.PassPeriodStartTime = stSeq.PassPeriodStartTime;
            ProgramBase._stSequrity.PassPeriodEndTime = stSeq.PassPeriodEndTime;
            ProgramBase._stSequrity.LogoffTime = stSeq.LogoffTime;
            ProgramBase._stSequrity.PassLimit = stSeq.PassLimit;
            ProgramBase._stSequrity.PassPeriod = stSeq.PassPeriod;

            // ユーザー情報１
            ProgramBase._stSequrity.stUser[0].UserUse = stSeq.stUser[0].UserUse;
            // User entries are copied field by field into the shared structure's stUser slots 0
            // and 1, which must already exist there.
            ProgramBase._stSequrity.stUser[0].Pass = stSeq.stUser[0].Pass;
            ProgramBase._stSequrity.stUser[0].PassCheck = stSeq.stUser[0].PassCheck;
            ProgramBase._stSequrity.stUser[0].PassPeriodStartTime = stSeq.stUser[0].PassPeriodStartTime;
            ProgramBase._stSequrity.stUser[0].PassPeriodEndTime = stSeq.stUser[0].PassPeriodEndTime;
            ProgramBase._stSequrity.stUser[0].Auth1 = stSeq.stUser[0].Auth1;
            ProgramBase._stSequrity.stUser[0].Auth2 = stSeq.stUser[0].Auth2;
            ProgramBase._stSequrity.stUser[0].Auth3 = stSeq.stUser[0].Auth3;
            ProgramBase._stSequrity.stUser[0].Auth4 = stSeq.stUser[0].Auth4;
            ProgramBase._stSequrity.stUser[0].Auth5 = stSeq.stUser[0].Auth5;
            ProgramBase._stSequrity.stUser[0].Auth6 = stSeq.stUser[0].Auth6;
            ProgramBase._stSequrity.stUser[0].Auth7 = stSeq.stUser[0].Auth7;
            ProgramBase._stSequrity.stUser[0].Auth8 = stSeq.stUser[0].Auth8;
            ProgramBase._stSequrity.stUser[0].Auth9 = stSeq.stUser[0].Auth9;
            ProgramBase._stSequrity.stUser[0].Auth10 = stSeq.stUser[0].Auth10;
            ProgramBase._stSequrity.stUser[0].Auth11 = stSeq.stUser[0].Auth11;

            // ユーザー情報２
            ProgramBase._stSequrity.stUser[1].UserUse = stSeq.stUser[1].UserUse;
            // Same field-by-field copy for user slot 1.
            ProgramBase._stSequrity.stUser[1].Pass = stSeq.stUser[1].Pass;
            ProgramBase._stSequrity.stUser[1].PassCheck = stSeq.stUser[1].PassCheck;
            ProgramBase._stSequrity.stUser[1].PassPeriodStartTime = stSeq.stUser[1].PassPeriodStartTime;
            ProgramBase._stSequrity.stUser[1].PassPeriodEndTime = stSeq.stUser[1].PassPeriodEndTime;
            ProgramBase._stSequrity.stUser[1].Auth1 = stSeq.stUser[1].Auth1;
            ProgramBase._stSequrity.stUser[1].Auth2 = stSeq.stUser[1].Auth2;
            ProgramBase._stSequrity.stUser[1].Auth3 = stSeq.stUser[1].Auth3;
            ProgramBase._stSequrity.stUser[1].Auth4 = stSeq.stUser[1].Auth4;
            ProgramBase._stSequrity.stUser[1].Auth5 = stSeq.stUser[1].Auth5;
            ProgramBase._stSequrity.stUser[1].Auth6 = stSeq.stUser[1].Auth6;
            ProgramBase._stSequrity.stUser[1].Auth7 = stSeq.stUser[1].Auth7;
            ProgramBase._stSequrity.stUser[1].Auth8 = stSeq.stUser[1].Auth8;
            ProgramBase._stSequrity.stUser[1].Auth9 = stSeq.stUser[1].Auth9;
            ProgramBase._stSequrity.stUser[1].Auth10 = stSeq.stUser[1].Auth10;
            ProgramBase._stSequrity.stUser[1].Auth11 = stSeq.stUser[1].Auth11;

            // True means both the stored rows and the shared in-memory copy now hold stSeq's
            // values.
            return true;
        }
        #endregion

        #region "共通設定　基本項目"
        /// <summary>
        /// Positions inside READ_LIST_SETTING, the common settings group. Rows 0–3 are "Base", 4–8
        /// "Account", 9–13 "TimeCorrection", 14–19 "Snmp", and from 20 on "BaseBF". For example,
        /// INDEX_NTP_HOUR = 12 selects ("TimeCorrection", "NtpHour").
        /// </summary>
        private const int INDEX_RESERVATION_TIME = 0;
        private const int INDEX_DISCONECT_CHECK = 1;
        private const int INDEX_MESSAGE_TIME = 2;
        private const int INDEX_PREMESSAGE = 3;
        private const int INDEX_TIME_ACCOUNT = 4;
        private const int INDEX_DAY_ACCOUNT = 5;
        private const int INDEX_WEEK_ACCOUNT = 6;
        private const int INDEX_MONTH_ACCOUNT = 7;
        private const int INDEX_OVERWRITE = 8;
        private const int INDEX_CORRECTION_WAY = 9;
        private const int INDEX_MAKE_TIME = 10;
        private const int INDEX_NTP_ADDRESS = 11;
        private const int INDEX_NTP_HOUR = 12;
        private const int INDEX_NTP_MINUTE = 13;
        private const int INDEX_SNMP_TRAP = 14;
        private const int INDEX_TRAP_IP_ADDRESS1 = 15;
        private const int INDEX_TRAP_IP_ADDRESS2 = 16;
        private const int INDEX_TRAP_PORT = 17;
        private const int INDEX_POLLING_PORT = 18;
        private const int INDEX_COMMUNITY = 19;
        private const int INDEX_END_MESSAGE_USE = 20;
        private const int INDEX_B_PAUSE_TIME = 20;
        private const int INDEX_REC_START = 21;
        private const int INDEX_PAUSE_TIME = 22;
        // 音声定型文（コマンド１　～　４０）
        private const int INDEX_MF_COMMAND1 = 23;
        /// <summary>
        /// The command numbering skips from 2 to 11. Command1 and Command2 sit at 23 and 24, and
        /// Command11 to Command40 follow at 25–54. So for n from 11 to 40 the position is n + 14,
        /// for example Command20 at 34. Commands 3–10 are handled through READ_LIST_B_SETTING
        /// instead.
        /// </summary>
        private const int INDEX_MF_COMMAND2 = 24;
        private const int INDEX_MF_COMMAND11 = 25;
        private const int INDEX_MF_COMMAND12 = 26;
        private const int INDEX_MF_COMMAND13 = 27;
        private const int INDEX_MF_COMMAND14 = 28;
        private const int INDEX_MF_COMMAND15 = 29;
        private const int INDEX_MF_COMMAND16 = 30;
        private const int INDEX_MF_COMMAND17 = 31;
        private const int INDEX_MF_COMMAND18 = 32;
        private const int INDEX_MF_COMMAND19 = 33;
        private const int INDEX_MF_COMMAND20 = 34;
        private const int INDEX_MF_COMMAND21 = 35;
        private const int INDEX_MF_COMMAND22 = 36;
        private const int INDEX_MF_COMMAND23 = 37;
        private const int INDEX_MF_COMMAND24 = 38;
        private const int INDEX_MF_COMMAND25 = 39;
        private const int INDEX_MF_COMMAND26 = 40;
        private const int INDEX_MF_COMMAND27 = 41;
        private const int INDEX_MF_COMMAND28 = 42;
        private const int INDEX_MF_COMMAND29 = 43;
        private const int INDEX_MF_COMMAND30 = 44;
        private const int INDEX_MF_COMMAND31 = 45;
        private const int INDEX_MF_COMMAND32 = 46;
        private const int INDEX_MF_COMMAND33 = 47;
        private const int INDEX_MF_COMMAND34 = 48;
        private const int INDEX_MF_COMMAND35 = 49;
        private const int INDEX_MF_COMMAND36 = 50;
        private const int INDEX_MF_COMMAND37 = 51;
        private const int INDEX_MF_COMMAND38 = 52;
        private const int INDEX_MF_COMMAND39 = 53;
        private const int INDEX_MF_COMMAND40 = 54;

        // 読込み項目
        private readonly List<T_SETTING> READ_LIST_SETTING = new List<T_SETTING>()
        {
            MakeSettingItem("Base", "ReservationTime"),
            MakeSettingItem("Base", "DisconnectCheck"),
            MakeSettingItem("Base", "MessageTime"),
            MakeSettingItem("Base", "PreMessage"),
            MakeSettingItem("Account", "TimeAccount"),
            MakeSettingItem("Account", "DayAccount"),
            MakeSettingItem("Account", "WeekAccount"),
            MakeSettingItem("Account", "MonthAccount"),
            MakeSettingItem("Account", "Overwrite"),
            MakeSettingItem("TimeCorrection", "CorrectionWay"),
            MakeSettingItem("TimeCorrection", "MakeTime"),
            MakeSettingItem("TimeCorrection", "NtpIpAddress"),
            MakeSettingItem("TimeCorrection", "NtpHour"),
            MakeSettingItem("TimeCorrection", "NtpMinute"),
            MakeSettingItem("Snmp", "SnmpTrap"),
            MakeSettingItem("Snmp", "TrapIpAddress1"),
            MakeSettingItem("Snmp", "TrapIpAddress2"),
            MakeSettingItem("Snmp", "TrapPort"),
            MakeSettingItem("Snmp", "PollingPort"),
            MakeSettingItem("Snmp", "Community"),
            MakeSettingItem("BaseBF", "EndMessageUse"),
            MakeSettingItem("BaseBF", "RecStart"),
            MakeSettingItem("BaseBF", "PauseTime"),
            MakeSettingItem("BaseBF", "Command1"),
            MakeSettingItem("BaseBF", "Command2"),
            MakeSettingItem("BaseBF", "Command11"),
            MakeSettingItem("BaseBF", "Command12"),
            MakeSettingItem("BaseBF", "Command13"),
            MakeSettingItem("BaseBF", "Command14"),
            MakeSettingItem("BaseBF", "Command15"),
            MakeSettingItem("BaseBF", "Command16"),
            MakeSettingItem("BaseBF", "Command17"),
            MakeSettingItem("BaseBF", "Command18"),
            MakeSettingItem("BaseBF", "Command19"),
            MakeSettingItem("BaseBF", "Command20"),
            MakeSettingItem("BaseBF", "Command21"),
            MakeSettingItem("BaseBF", "Command22"),
            MakeSettingItem("BaseBF", "Command23"),
            MakeSettingItem("BaseBF", "Command24"),
            MakeSettingItem("BaseBF", "Command25"),
            MakeSettingItem("BaseBF", "Command26"),
            MakeSettingItem("BaseBF", "Command27"),
            MakeSettingItem("BaseBF", "Command28"),
            MakeSettingItem("BaseBF", "Command29"),
            MakeSettingItem("BaseBF", "Command30"),
            MakeSettingItem("BaseBF", "Command31"),
            MakeSettingItem("BaseBF", "Command32"),
            MakeSettingItem("BaseBF", "Command33"),
            MakeSettingItem("BaseBF", "Command34"),
            MakeSettingItem("BaseBF", "Command35"),
            MakeSettingItem("BaseBF", "Command36"),
            MakeSettingItem("BaseBF", "Command37"),
            MakeSettingItem("BaseBF", "Command38"),
            MakeSettingItem("BaseBF", "Command39"),
            MakeSettingItem("BaseBF", "Command40"),

        };

        // 共通設定項目読込
        public bool ReadSetting(ref stSetting stVal)
        {
            // Reads the 55-row common group with the same copy-then-read pattern. Only four values
            // below are parsed as integers, and the rest stay as text.
            var lstSetting = new List<T_SETTING>(READ_LIST_SETTING);
            var cDbTbl = new CDbTable_Setting();
            if (cDbTbl.ReadSystemSetting(ref lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            // Rows 0–10 are copied as stored strings with no conversion.
            stVal.ReservationTime = lstSetting[INDEX_RESERVATION_TIME].KeyValue;
            stVal.DisconnectCheck = lstSetting[INDEX_DISCONECT_CHECK].KeyValue;
            stVal.MessageTime = lstSetting[INDEX_MESSAGE_TIME].KeyValue;
            stVal.PreMessage = lstSetting[INDEX_PREMESSAGE].KeyValue;
            stVal.TimeAccount = lstSetting[INDEX_TIME_ACCOUNT].KeyValue;
            stVal.DayAccount = lstSetting[INDEX_DAY_ACCOUNT].KeyValue;
            stVal.WeekAccount = lstSetting[INDEX_WEEK_ACCOUNT].KeyValue;
            stVal.MonthAccount = lstSetting[INDEX_MONTH_ACCOUNT].KeyValue;
            stVal.Overwrite = lstSetting[INDEX_OVERWRITE].KeyValue;
            stVal.CorrectionWay = lstSetting[INDEX_CORRECTION_WAY].KeyValue;
            stVal.MakeTime = lstSetting[INDEX_MAKE_TIME].KeyValue;
            if (lstSetting[INDEX_NTP_ADDRESS].KeyValue == "0.0.0.0")
            {
                stVal.NtpIpAddress = "";
            }
            else
            {
                stVal.NtpIpAddress = lstSetting[INDEX_NTP_ADDRESS].KeyValue;
            }

            // NTP hour and minute use int.Parse, so non-numeric text throws out of the method
            // after earlier fields were already set in the ref structure.
            stVal.NtpHour = int.Parse(lstSetting[INDEX_NTP_HOUR].KeyValue);
            stVal.NtpMinute = int.Parse(lstSetting[INDEX_NTP_MINUTE].KeyValue);
            stVal.SnmpTrap = lstSetting[INDEX_SNMP_TRAP].KeyValue;
            if (lstSetting[INDEX_TRAP_IP_ADDRESS1].KeyValue == "0.0.0.0")
            {
                stVal.TrapIpAddress1 = "";
            }
            else
            {
                stVal.TrapIpAddress1 = lstSetting[INDEX_TRAP_IP_ADDRESS1].KeyValue;
            }

            if (lstSetting[INDEX_TRAP_IP_ADDRESS2].KeyValue == "0.0.0.0")
            {
                stVal.TrapIpAddress2 = "";
            }
            else
            {
                stVal.TrapIpAddress2 = lstSetting[INDEX_TRAP_IP_ADDRESS2].KeyValue;
            }

            // Trap and polling ports are parsed like the NTP values, with the same exception
            // behaviour and no range check.
            stVal.TrapPort = int.Parse(lstSetting[INDEX_TRAP_PORT].KeyValue);
            stVal.PollingPort = int.Parse(lstSetting[INDEX_POLLING_PORT].KeyValue);
            stVal.Community = lstSetting[INDEX_COMMUNITY].KeyValue;
            // RecStart is row 21, the ("BaseBF", "RecStart") pair. READ_LIST_B_SETTING also lists
            // this pair at its position 10.
            stVal.RecStart = lstSetting[INDEX_REC_START].KeyValue;
            stVal.EndMessageUse = lstSetting[INDEX_END_MESSAGE_USE].KeyValue;

            // PauseTime is row 22, the last non-command row of this group.
            stVal.PauseTime = lstSetting[INDEX_PAUSE_TIME].KeyValue;

            //音声定型テーブル読込み
            stVal.Command1 = lstSetting[INDEX_MF_COMMAND1].KeyValue;
            // Command2 is row 24. From the next line on, rows 25–54 hold Command11 to Command40 in
            // order.
            stVal.Command2 = lstSetting[INDEX_MF_COMMAND2].KeyValue;
            stVal.Command11 = lstSetting[INDEX_MF_COMMAND11].KeyValue;
            stVal.Command12 = lstSetting[INDEX_MF_COMMAND12].KeyValue;
            stVal.Command13 = lstSetting[INDEX_MF_COMMAND13].KeyValue;
            stVal.Command14 = lstSetting[INDEX_MF_COMMAND14].KeyValue;
            stVal.Command15 = lstSetting[INDEX_MF_COMMAND15].KeyValue;
            stVal.Command16 = lstSetting[INDEX_MF_COMMAND16].KeyValue;
            stVal.Command17 = lstSetting[INDEX_MF_COMMAND17].KeyValue;
            stVal.Command18 = lstSetting[INDEX_MF_COMMAND18].KeyValue;
            stVal.Command19 = lstSetting[INDEX_MF_COMMAND19].KeyValue;
            stVal.Command20 = lstSetting[INDEX_MF_COMMAND20].KeyValue;
            stVal.Command21 = lstSetting[INDEX_MF_COMMAND21].KeyValue;
            stVal.Command22 = lstSetting[INDEX_MF_COMMAND22].KeyValue;
            stVal.Command23 = lstSetting[INDEX_MF_COMMAND23].KeyValue;
            stVal.Command24 = lstSetting[INDEX_MF_COMMAND24].KeyValue;
            stVal.Command25 = lstSetting[INDEX_MF_COMMAND25].KeyValue;
            stVal.Command26 = lstSetting[INDEX_MF_COMMAND26].KeyValue;
            stVal.Command27 = lstSetting[INDEX_MF_COMMAND27].KeyValue;
            stVal.Command28 = lstSetting[INDEX_MF_COMMAND28].KeyValue;
            stVal.Command29 = lstSetting[INDEX_MF_COMMAND29].KeyValue;
            stVal.Command30 = lstSetting[INDEX_MF_COMMAND30].KeyValue;
            stVal.Command31 = lstSetting[INDEX_MF_COMMAND31].KeyValue;
            stVal.Command32 = lstSetting[INDEX_MF_COMMAND32].KeyValue;
            stVal.Command33 = lstSetting[INDEX_MF_COMMAND33].KeyValue;
            stVal.Command34 = lstSetting[INDEX_MF_COMMAND34].KeyValue;
            stVal.Command35 = lstSetting[INDEX_MF_COMMAND35].KeyValue;
            stVal.Command36 = lstSetting[INDEX_MF_COMMAND36].KeyValue;
            stVal.Command37 = lstSetting[INDEX_MF_COMMAND37].KeyValue;
            stVal.Command38 = lstSetting[INDEX_MF_COMMAND38].KeyValue;
            stVal.Command39 = lstSetting[INDEX_MF_COMMAND39].KeyValue;
            stVal.Command40 = lstSetting[INDEX_MF_COMMAND40].KeyValue;

            // True once every one of the 55 rows has been copied or parsed.
            return true;
        }
        #endregion

        #region "文書情報　基本項目"

        /// <summary>
        /// Positions inside READ_LIST_B_SETTING. Rows 0–21 have named constants, and the ten
        /// "BaseBF" Command rows after them (22–31) have no constants. They are reached by offset
        /// from INDEX_BULK_DELETE_MIN3.
        /// </summary>
        private const int INDEX_BOUSAI_GUIDE_TIME = 0;
        private const int INDEX_SELECT_GUIDE_USE = 1;
        private const int INDEX_SELECT_ALARM_USE = 2;
        private const int INDEX_OPERAT_GUIDE_USE = 3;
        private const int INDEX_FAST_PLAYBACK_USE = 4;
        private const int INDEX_BOUSAI_REC_PRIORITY = 5;
        private const int INDEX_BOUSAI_REC_METHOD = 6;
        private const int INDEX_TIME_STAMP_USE = 7;
        private const int INDEX_SELECT_SIGNAL_DIGITS = 8;
        private const int INDEX_REC_COUNT = 9;
        private const int INDEX_B_REC_START = 10;
        private const int INDEX_REC_START_TIME = 11;
        private const int INDEX_REC_END_TIME = 12;
        private const int INDEX_EMERGENCY_DELETE = 13;
        private const int INDEX_DELETE_TIMER = 14;
        private const int INDEX_INDIVISUAL_DELETE = 15;
        private const int INDEX_BULK_DELETE_HOUR1 = 16;
        private const int INDEX_BULK_DELETE_MIN1 = 17;
        private const int INDEX_BULK_DELETE_HOUR2 = 18;
        private const int INDEX_BULK_DELETE_MIN2 = 19;
        private const int INDEX_BULK_DELETE_HOUR3 = 20;
        private const int INDEX_BULK_DELETE_MIN3 = 21;

        /// <summary>
        /// Template for the BF group: 22 named rows plus Command1 to Command10, 32 rows in all,
        /// every one in the "BaseBF" section. RecStart, Command1 and Command2 also appear in
        /// READ_LIST_SETTING with the same section and key.
        /// </summary>
        private readonly List<T_SETTING> READ_LIST_B_SETTING = new List<T_SETTING>()
        {
            MakeSettingItem("BaseBF", "BousaiGuideTime"),
            MakeSettingItem("BaseBF", "SelectGuideUse"),
            MakeSettingItem("BaseBF", "SelectAlarmUse"),
            MakeSettingItem("BaseBF", "OperatGuideUse"),
            MakeSettingItem("BaseBF", "FastPlaybackUse"),
            MakeSettingItem("BaseBF", "BousaiRecPriority"),
            MakeSettingItem("BaseBF", "BousaiRecMethod"),
            MakeSettingItem("BaseBF", "TimeStampUse"),
            MakeSettingItem("BaseBF", "SelectSignalDigits"),
            MakeSettingItem("BaseBF", "RecCount"),
            MakeSettingItem("BaseBF", "RecStart"),
            MakeSettingItem("BaseBF", "SelectDisableStartTime"),
            MakeSettingItem("BaseBF", "SelectDisableEndTime"),
            MakeSettingItem("BaseBF", "EmergencyAllDelete"),
            MakeSettingItem("BaseBF", "DeleteTimer"),
            MakeSettingItem("BaseBF", "IndivisualDelete"),
            MakeSettingItem("BaseBF", "BulkDeleteHour1"),
            MakeSettingItem("BaseBF", "BulkDeleteMin1"),
            MakeSettingItem("BaseBF", "BulkDeleteHour2"),
            MakeSettingItem("BaseBF", "BulkDeleteMin2"),
            MakeSettingItem("BaseBF", "BulkDeleteHour3"),
            MakeSettingItem("BaseBF", "BulkDeleteMin3"),
            MakeSettingItem("BaseBF", "Command1"),
            MakeSettingItem("BaseBF", "Command2"),
            MakeSettingItem("BaseBF", "Command3"),
            MakeSettingItem("BaseBF", "Command4"),
            MakeSettingItem("BaseBF", "Command5"),
            MakeSettingItem("BaseBF", "Command6"),
            MakeSettingItem("BaseBF", "Command7"),
            MakeSettingItem("BaseBF", "Command8"),
            MakeSettingItem("BaseBF", "Command9"),
            MakeSettingItem("BaseBF", "Command10")
        };

        // BF共通設定読込
        public bool ReadBSetting(ref stBSetting stVal)
        {
            // Same copy-then-read pattern. Every value in this group is kept as a string, so no
            // parse step can throw here.
            var lstSetting = new List<T_SETTING>(READ_LIST_B_SETTING);
            var cDbTbl = new CDbTable_Setting();
            // Base offset for the command rows, assigned below once the named rows are done.
            var index = 0;
            if (cDbTbl.ReadSystemSetting(ref lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            // Rows 0–21 map one-to-one onto the structure in list order.
            stVal.BousaiGuideTime = lstSetting[INDEX_BOUSAI_GUIDE_TIME].KeyValue;
            stVal.SelectGuideUse = lstSetting[INDEX_SELECT_GUIDE_USE].KeyValue;
            stVal.SelectAlarmUse = lstSetting[INDEX_SELECT_ALARM_USE].KeyValue;
            stVal.OperatGuideUse = lstSetting[INDEX_OPERAT_GUIDE_USE].KeyValue;
            stVal.FastPlaybackUse = lstSetting[INDEX_FAST_PLAYBACK_USE].KeyValue;
            stVal.BousaiRecPriority = lstSetting[INDEX_BOUSAI_REC_PRIORITY].KeyValue;
            stVal.BousaiRecMethod = lstSetting[INDEX_BOUSAI_REC_METHOD].KeyValue;
            stVal.TimeStampUse = lstSetting[INDEX_TIME_STAMP_USE].KeyValue;
            stVal.SelectSignalDigits = lstSetting[INDEX_SELECT_SIGNAL_DIGITS].KeyValue;
            stVal.RecCount = lstSetting[INDEX_REC_COUNT].KeyValue;
            stVal.RecStart = lstSetting[INDEX_B_REC_START].KeyValue;
            // Row 11 is the ("BaseBF", "SelectDisableStartTime") item, so this constant feeds
            // SelectDisableStartTime, and row 12 feeds SelectDisableEndTime. Go by the list
            // positions, not the constant names.
            stVal.SelectDisableStartTime = lstSetting[INDEX_REC_START_TIME].KeyValue;
            stVal.SelectDisableEndTime = lstSetting[INDEX_REC_END_TIME].KeyValue;
            stVal.EmergencyAllDelete = lstSetting[INDEX_EMERGENCY_DELETE].KeyValue;
            stVal.DeleteTimer = lstSetting[INDEX_DELETE_TIMER].KeyValue;
            stVal.IndivisualDelete = lstSetting[INDEX_INDIVISUAL_DELETE].KeyValue;
            stVal.BulkDeleteHour1 = lstSetting[INDEX_BULK_DELETE_HOUR1].KeyValue;
            stVal.BulkDeleteMin1 = lstSetting[INDEX_BULK_DELETE_MIN1].KeyValue;
            stVal.BulkDeleteHour2 = lstSetting[INDEX_BULK_DELETE_HOUR2].KeyValue;
            stVal.BulkDeleteMin2 = lstSetting[INDEX_BULK_DELETE_MIN2].KeyValue;
            stVal.BulkDeleteHour3 = lstSetting[INDEX_BULK_DELETE_HOUR3].KeyValue;
            stVal.BulkDeleteMin3 = lstSetting[INDEX_BULK_DELETE_MIN3].KeyValue;

            //音声定型テーブル読込み
            index = INDEX_BULK_DELETE_MIN3;
            // The offset starts at 21 (INDEX_BULK_DELETE_MIN3), so Command1 is row 22 and
            // Command10 is row 21 + 10 = 31, the last row. Adding a named row before the commands
            // means moving this base as well.
            stVal.Command1 = lstSetting[index + 1].KeyValue;
            stVal.Command2 = lstSetting[index + 2].KeyValue;
            stVal.Command3 = lstSetting[index + 3].KeyValue;
            stVal.Command4 = lstSetting[index + 4].KeyValue;
            stVal.Command5 = lstSetting[index + 5].KeyValue;
            stVal.Command6 = lstSetting[index + 6].KeyValue;
            stVal.Command7 = lstSetting[index + 7].KeyValue;
            stVal.Command8 = lstSetting[index + 8].KeyValue;
            stVal.Command9 = lstSetting[index + 9].KeyValue;
            stVal.Command10 = lstSetting[index + 10].KeyValue;

            // True once all 32 rows were copied.
            return true;
        }

        // 設定値の書き込み
        public bool WriteSetting(stSetting stVal)
        {
            // Write counterpart of ReadSetting over the same 55-row template. It takes every value
            // from stVal and stores the group in one call.
            var lstSetting = new List<T_SETTING>(READ_LIST_SETTING);
            var cDbTbl = new CDbTable_Setting();

            lstSetting[INDEX_RESERVATION_TIME].KeyValue = stVal.ReservationTime;
            lstSetting[INDEX_DISCONECT_CHECK].KeyValue = stVal.DisconnectCheck;
            lstSetting[INDEX_MESSAGE_TIME].KeyValue = stVal.MessageTime;
            lstSetting[INDEX_PREMESSAGE].KeyValue = stVal.PreMessage;
            lstSetting[INDEX_TIME_ACCOUNT].KeyValue = stVal.TimeAccount;
            lstSetting[INDEX_DAY_ACCOUNT].KeyValue = stVal.DayAccount;
            lstSetting[
                INDEX_WEEK_ACCOUNT].KeyValue = stVal.WeekAccount;
            lstSetting[INDEX_MONTH_ACCOUNT].KeyValue = stVal.MonthAccount;
            lstSetting[INDEX_OVERWRITE].KeyValue = stVal.Overwrite;
            lstSetting[INDEX_CORRECTION_WAY].KeyValue = stVal.CorrectionWay;
            lstSetting[INDEX_MAKE_TIME].KeyValue = stVal.MakeTime;
            lstSetting[INDEX_NTP_ADDRESS].KeyValue = stVal.NtpIpAddress;
            // Integers go back as decimal text, for example NtpHour 3 becomes "3", which
            // ReadSetting's int.Parse accepts.
            lstSetting[INDEX_NTP_HOUR].KeyValue = stVal.NtpHour.ToString();
            lstSetting[INDEX_NTP_MINUTE].KeyValue = stVal.NtpMinute.ToString();
            lstSetting[INDEX_SNMP_TRAP].KeyValue = stVal.SnmpTrap;
            lstSetting[INDEX_TRAP_IP_ADDRESS1].KeyValue = stVal.TrapIpAddress1;
            lstSetting[INDEX_TRAP_IP_ADDRESS2].KeyValue = stVal.TrapIpAddress2;
            lstSetting[INDEX_TRAP_PORT].KeyValue = stVal.TrapPort.ToString();
            lstSetting[INDEX_POLLING_PORT].KeyValue = stVal.PollingPort.ToString();
            lstSetting[INDEX_COMMUNITY].KeyValue = stVal.Community;
            // Rows 20–22 are written through their own constants, so their order in the code does
            // not matter, only the constant values do.
            lstSetting[INDEX_REC_START].KeyValue = stVal.RecStart;
            lstSetting[INDEX_END_MESSAGE_USE].KeyValue = stVal.EndMessageUse;
            lstSetting[INDEX_PAUSE_TIME].KeyValue = stVal.PauseTime;

            //音声定型テーブル書き込み
            lstSetting[INDEX_MF_COMMAND1].KeyValue = stVal.Command1;
            // Command2 goes to row 24. From the next line on, Command11 to Command40 go to rows
            // 25–54, mirroring ReadSetting.
            lstSetting[INDEX_MF_COMMAND2].KeyValue = stVal.Command2;
            lstSetting[INDEX_MF_COMMAND11].KeyValue = stVal.Command11;
            lstSetting[INDEX_MF_COMMAND12].KeyValue = stVal.Command12;
            lstSetting[INDEX_MF_COMMAND13].KeyValue = stVal.Command13;
            lstSetting[INDEX_MF_COMMAND14].KeyValue = stVal.Command14;
            lstSetting[INDEX_MF_COMMAND15].KeyValue = stVal.Command15;
            lstSetting[INDEX_MF_COMMAND16].KeyValue = stVal.Command16;
            lstSetting[INDEX_MF_COMMAND17].KeyValue = stVal.Command17;
            lstSetting[INDEX_MF_COMMAND18].KeyValue = stVal.Command18;
            lstSetting[INDEX_MF_COMMAND19].KeyValue = stVal.Command19;
            lstSetting[INDEX_MF_COMMAND20].KeyValue = stVal.Command20;
            lstSetting[INDEX_MF_COMMAND21].KeyValue = stVal.Command21;
            lstSetting[INDEX_MF_COMMAND22].KeyValue = stVal.Command22;
            lstSetting[INDEX_MF_COMMAND23].KeyValue = stVal.Command23;
            lstSetting[INDEX_MF_COMMAND24].KeyValue = stVal.Command24;
            lstSetting[INDEX_MF_COMMAND25].KeyValue = stVal.Command25;
            lstSetting[INDEX_MF_COMMAND26].KeyValue = stVal.Command26;
            lstSetting[INDEX_MF_COMMAND27].KeyValue = stVal.Command27;
            lstSetting[INDEX_MF_COMMAND28].KeyValue = stVal.Command28;
            lstSetting[INDEX_MF_COMMAND29].KeyValue = stVal.Command29;
            lstSetting[INDEX_MF_COMMAND30].KeyValue = stVal.Command30;
            lstSetting[INDEX_MF_COMMAND31].KeyValue = stVal.Command31;
            lstSetting[INDEX_MF_COMMAND32].KeyValue = stVal.Command32;
            lstSetting[INDEX_MF_COMMAND33].KeyValue = stVal.Command33;
            lstSetting[INDEX_MF_COMMAND34].KeyValue = stVal.Command34;
            lstSetting[INDEX_MF_COMMAND35].KeyValue = stVal.Command35;
            lstSetting[INDEX_MF_COMMAND36].KeyValue = stVal.Command36;
            lstSetting[INDEX_MF_COMMAND37].KeyValue = stVal.Command37;
            lstSetting[INDEX_MF_COMMAND38].KeyValue = stVal.Command38;
            lstSetting[INDEX_MF_COMMAND39].KeyValue = stVal.Command39;
            lstSetting[INDEX_MF_COMMAND40].KeyValue = stVal.Command40;

            // The full list, including the "BaseBF" RecStart and Command1/Command2 rows that
            // WriteBSetting also writes, goes out in a single call.
            if (cDbTbl.WriteSystemSetting(lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }

            return true;
        }

        // BF共通設定書き込み
        public bool WriteBSetting(stBSetting stVal)
        {
            // Write counterpart of ReadBSetting over the 32-row BF template. Every value is stored
            // as the string held in stVal.
            var lstSetting = new List<T_SETTING>(READ_LIST_B_SETTING);
            var cDbTbl = new CDbTable_Setting();
            var index = 0;

            lstSetting[INDEX_BOUSAI_GUIDE_TIME].KeyValue = stVal.BousaiGuideTime;
            lstSetting[INDEX_SELECT_GUIDE_USE].KeyValue = stVal.SelectGuideUse;
            lstSetting[INDEX_SELECT_ALARM_USE].KeyValue = stVal.SelectAlarmUse;
            lstSetting[INDEX_OPERAT_GUIDE_USE].KeyValue = stVal.OperatGuideUse;
            lstSetting[INDEX_FAST_PLAYBACK_USE].KeyValue = stVal.FastPlaybackUse;
            lstSetting[INDEX_BOUSAI_REC_PRIORITY].KeyValue = stVal.BousaiRecPriority;
            lstSetting[INDEX_BOUSAI_REC_METHOD].KeyValue = stVal.BousaiRecMethod;
            lstSetting[INDEX_TIME_STAMP_USE].KeyValue = stVal.TimeStampUse;
            lstSetting[INDEX_SELECT_SIGNAL_DIGITS].KeyValue = stVal.SelectSignalDigits;
            lstSetting[INDEX_REC_COUNT].KeyValue = stVal.RecCount;
            // RecStart is written to row 10, the ("BaseBF", "RecStart") pair that WriteSetting
            // also writes from stSetting.RecStart.
            lstSetting[INDEX_B_REC_START].KeyValue = stVal.RecStart;
            lstSetting[INDEX_REC_START_TIME].KeyValue = stVal.SelectDisableStartTime;
            lstSetting[INDEX_REC_END_TIME].KeyValue = stVal.SelectDisableEndTime;
            lstSetting[INDEX_EMERGENCY_DELETE].KeyValue = stVal.EmergencyAllDelete;
            lstSetting[INDEX_DELETE_TIMER].KeyValue = stVal.DeleteTimer;
            lstSetting[
                INDEX_INDIVISUAL_DELETE].KeyValue = stVal.IndivisualDelete;
            lstSetting[INDEX_BULK_DELETE_HOUR1].KeyValue = stVal.BulkDeleteHour1;
            lstSetting[INDEX_BULK_DELETE_MIN1].KeyValue = stVal.BulkDeleteMin1;
            lstSetting[INDEX_BULK_DELETE_HOUR2].KeyValue = stVal.BulkDeleteHour2;
            lstSetting[INDEX_BULK_DELETE_MIN2].KeyValue = stVal.BulkDeleteMin2;
            lstSetting[INDEX_BULK_DELETE_HOUR3].KeyValue = stVal.BulkDeleteHour3;
            lstSetting[INDEX_BULK_DELETE_MIN3].KeyValue = stVal.BulkDeleteMin3;

            //音声定型テーブル書き込み
            index = INDEX_BULK_DELETE_MIN3;
            // Same offset scheme as ReadBSetting: base 21 plus 1 to 10 gives rows 22–31 for
            // Command1 to Command10.
            lstSetting[index + 1].KeyValue = stVal.Command1;
            lstSetting[
                index + 2].KeyValue = stVal.Command2;
            lstSetting[index + 3].KeyValue = stVal.Command3;
            lstSetting[index + 4].KeyValue = stVal.Command4;
            lstSetting[index + 5].KeyValue = stVal.Command5;
            lstSetting[index + 6].KeyValue = stVal.Command6;
            lstSetting[index + 7].KeyValue = stVal.Command7;
            lstSetting[index + 8].KeyValue = stVal.Command8;
            lstSetting[index + 9].KeyValue = stVal.Command9;
            lstSetting[index + 10].KeyValue = stVal.Command10;

            // The BF group is stored in one call, and a failure leaves the table's message here.
            if (cDbTbl.WriteSystemSetting(lstSetting) == false)
            {
                _ErrorMessage = cDbTbl.ErrorMessage;
                return false;
            }


            // True means the table accepted all 32 rows.
            return true;
        }
        #endregion

        #region "設定値データの更新"

        /// <summary>
        /// 共通設定画面　設定データの更新
        /// </summary>
        public void UpdateSettingData(stSetting stSet)
        {
            // Copies every common-setting field into the shared static ProgramBase._stSetting.
            // Nothing here touches the store, since WriteSetting is the persisting call, and the
            // void return means this step cannot report failure.
            ProgramBase._stSetting.ReservationTime = stSet.ReservationTime;
            ProgramBase._stSetting.DisconnectCheck = stSet.DisconnectCheck;
            ProgramBase._stSetting.MessageTime = stSet.MessageTime;
            ProgramBase._stSetting.PreMessage = stSet.PreMessage;
            ProgramBase._stSetting.TimeAccount = stSet.TimeAccount;
            ProgramBase._stSetting.DayAccount = stSet.DayAccount;
            ProgramBase._stSetting.WeekAccount = stSet.WeekAccount;
            ProgramBase._stSetting.MonthAccount = stSet.MonthAccount;
            ProgramBase._stSetting.Overwrite = stSet.Overwrite;
            ProgramBase._stSetting.CorrectionWay = stSet.CorrectionWay;
            ProgramBase._stSetting.MakeTime = stSet.MakeTime;
            ProgramBase._stSetting.NtpIpAddress = stSet.NtpIpAddress;
            // NtpHour, NtpMinute and the two ports are copied as integers, so no text conversion
            // happens on this path.
            ProgramBase._stSetting.NtpHour = stSet.NtpHour;
            ProgramBase._stSetting.NtpMinute = stSet.NtpMinute;
            ProgramBase._stSetting.SnmpTrap = stSet.SnmpTrap;
            ProgramBase._stSetting.TrapIpAddress1 = stSet.TrapIpAddress1;
            ProgramBase._stSetting.TrapIpAddress2 = stSet.TrapIpAddress2;
            ProgramBase._stSetting.TrapPort = stSet.TrapPort;
            ProgramBase._stSetting.PollingPort = stSet.PollingPort;
            ProgramBase._stSetting.Community = stSet.Community;
            ProgramBase._stSetting.RecStart = stSet.RecStart;
            ProgramBase._stSetting.EndMessageUse = stSet.EndMessageUse;
            ProgramBase._stSetting.PauseTime = stSet.PauseTime;

            //音声定型テーブル更新
            ProgramBase._stSetting.Command1 = stSet.Command1;
            // The command copy follows the same 1, 2, 11–40 numbering as the common group's rows.
            ProgramBase._stSetting.Command2 = stSet.Command2;
            ProgramBase._stSetting.Command11 = stSet.Command11;
            ProgramBase._stSetting.Command12 = stSet.Command12;
            ProgramBase._stSetting.Command13 = stSet.Command13;
            ProgramBase._stSetting.Command14 = stSet.Command14;
            ProgramBase._stSetting.Command15 = stSet.Command15;
            ProgramBase._stSetting.Command16 = stSet.Command16;
            ProgramBase._stSetting.Command17 = stSet.Command17;
            ProgramBase._stSetting.Command18 = stSet.Command18;
            ProgramBase._stSetting.Command19 = stSet.Command19;
            ProgramBase._stSetting.Command20 = stSet.Command20;
            ProgramBase._stSetting.Command21 = stSet.Command21;
            ProgramBase._stSetting.Command22 = stSet.Command22;
            ProgramBase._stSetting.Command23 = stSet.Command23;
            ProgramBase._stSetting.Command24 = stSet.Command24;
            ProgramBase._stSetting.Command25 = stSet.Command25;
            ProgramBase._stSetting.Command26 = stSet.Command26;
            ProgramBase._stSetting.Command27 = stSet.Command27;
            ProgramBase._stSetting.Command28 = stSet.Command28;
            ProgramBase._stSetting.Command29 = stSet.Command29;
            ProgramBase._stSetting.Command30 = stSet.Command30;
            ProgramBase._stSetting.Command31 = stSet.Command31;
            ProgramBase._stSetting.Command32 = stSet.Command32;
            ProgramBase._stSetting.Command33 = stSet.Command33;
            ProgramBase._stSetting.Command34 = stSet.Command34;
            ProgramBase._stSetting.Command35 = stSet.Command35;
            ProgramBase._stSetting.Command36 = stSet.Command36;
            ProgramBase._stSetting.Command37 = stSet.Command37;
            ProgramBase._stSetting.Command38 = stSet.Command38;
            ProgramBase._stSetting.Command39 = stSet.Command39;
            ProgramBase._stSetting.Command40 = stSet.Command40;

        }

        /// <summary>
        /// BF共通設定画面　設定データの更新
        /// </summary>
        public void UpdateBSettingData(stBSetting stSet)
        {
            // Same idea for the BF group: fields are copied into the shared
            // ProgramBase._stBSetting without persisting them.
            ProgramBase._stBSetting.BousaiGuideTime = stSet.BousaiGuideTime;
            ProgramBase._stBSetting.SelectGuideUse = stSet.SelectGuideUse;
            ProgramBase._stBSetting.SelectAlarmUse = stSet.SelectAlarmUse;
            ProgramBase._stBSetting.OperatGuideUse = stSet.OperatGuideUse;
            ProgramBase._stBSetting.FastPlaybackUse = stSet.FastPlaybackUse;
            ProgramBase._stBSetting.BousaiRecPriority = stSet.BousaiRecPriority;
            ProgramBase._stBSetting.BousaiRecMethod = stSet.BousaiRecMethod;
            ProgramBase._stBSetting.TimeStampUse = stSet.TimeStampUse;
            ProgramBase._stBSetting.SelectSignalDigits = stSet.SelectSignalDigits;
            ProgramBase._stBSetting.RecCount = stSet.RecCount;
            ProgramBase._stBSetting.RecStart = stSet.RecStart;
            ProgramBase._stBSetting.SelectDisableStartTime = stSet.SelectDisableStartTime;
            ProgramBase._stBSetting.SelectDisableEndTime = stSet.SelectDisableEndTime;
            ProgramBase._stBSetting.EmergencyAllDelete = stSet.EmergencyAllDelete;
            ProgramBase._stBSetting.DeleteTimer = stSet.DeleteTimer;
            ProgramBase._stBSetting.IndivisualDelete = stSet.IndivisualDelete;
            ProgramBase._stBSetting.BulkDeleteHour1 = stSet.BulkDeleteHour1;
            ProgramBase._stBSetting.BulkDeleteMin1 = stSet.BulkDeleteMin1;
            ProgramBase._stBSetting.BulkDeleteHour2 = stSet.BulkDeleteHour2;
            ProgramBase._stBSetting.BulkDeleteMin2 = stSet.BulkDeleteMin2;
            ProgramBase._stBSetting.BulkDeleteHour3 = stSet.BulkDeleteHour3;
            ProgramBase._stBSetting.BulkDeleteMin3 = stSet.BulkDeleteMin3;

            //音声定型テーブル更新
            ProgramBase._stBSetting.Command1 = stSet.Command1;
            // Command1 to Command10 are copied in order, matching the ten command rows of the BF
            // template.
            ProgramBase._stBSetting.Command2 = stSet.Command2;
            ProgramBase._stBSetting.Command3 = stSet.Command3;
            ProgramBase._stBSetting.Command4 = stSet.Command4;
            ProgramBase._stBSetting.Command5 = stSet.Command5;
            ProgramBase._stBSetting.Command6 = stSet.Command6;
            ProgramBase._stBSetting.Command7 = stSet.Command7;
            ProgramBase._stBSetting.Command8 = stSet.Command8;
            ProgramBase._stBSetting.Command9 = stSet.Command9;
            ProgramBase._stBSetting.Command10 = stSet.Command10;
        }
        #endregion

        #region "共通設定初期選択データの更新"


        /// <summary>
        /// 共通設定初期選択の更新
        /// </summary>
        public void UpdateSelectData(stInitSelect stSel)
        {
            // Copies the six start-up selection fields into the shared ProgramBase._stInitSelect.
            // WriteInitSelect is the persisting counterpart.
            ProgramBase._stInitSelect.MachineName = stSel.MachineName;
            ProgramBase._stInitSelect.DataName = stSel.DataName;
            ProgramBase._stInitSelect.IpAdr = stSel.IpAdr;
            ProgramBase._stInitSelect.Port = stSel.Port;
            // ActMode is copied as the enum value itself, so the numeric codes used in storage are
            // not involved here.
            ProgramBase._stInitSelect.ActMode = stSel.ActMode;
            ProgramBase._stInitSelect.ScheduleUse = stSel.ScheduleUse;
        }
        #endregion

        #region "「回線設定」画面を使って、重要なシステム情報データを更新する"

        /// <summary>
        /// 指定のデータベースに対して、設定値を修正する
        /// </summary>
        /// <param name="Db">処理対象のデータベースオブジェクト</param>
        public bool CorrectSetting(CSqLite Db = null)
        {
            // Read-check-write pass over the line-group table. The list starts empty and is filled
            // by ReadLineGroupTbl through the ref argument.
            var lstLines = new List<T_LINEGROUP>();
            // With no Db argument the table object uses its parameterless constructor. Otherwise
            // it is built on the given CSqLite object, so the same pass can target another
            // database.
            var cDbTbl = Db == null ? new CDbTable_LineGroup() : new CDbTable_LineGroup(Db);
            // The line data is passed through CheckLineData before being written back.
            var cInputLgc = new CInputCheckLogic();

            // 回線情報の読み込み
            cDbTbl.ReadLineGroupTbl(ref lstLines);

            // 回線情報を検証する
            cInputLgc.CheckLineData(lstLines);

            // 回線情報を更新する
            if (cDbTbl.WriteLineGrpTbl(lstLines, false, false) == false)
            {
                // The table's message gets a fixed suffix naming the line-settings data, so the
                // caller can tell this failure apart from a plain settings write.
                _ErrorMessage = cDbTbl.ErrorMessage + "「回線設定」データ修正失敗";
                return false;
            }

            // True once the checked line list has been written back.
            return true;
        }
        #endregion
    }
}
