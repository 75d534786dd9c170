/*
 * Moves the settings, schedule and message tables between the database and XML files in a folder,
 * and parses a binary statistics file. Every public method except DeleteExportFile runs its work
 * through Run. Run turns any exception into ErrorMessage and a false result, including the
 * exceptions that Check raises when a table read or write returns false. Export builds a root
 * element stamped with the current action mode, adds one element per row by reflection, and saves
 * it. Import goes through Load, which checks the model, records the file's mode in ActionMode and
 * optionally requires it to match the current mode, and then rebuilds rows from their attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;
using RALDETO.SoundLogic;

namespace RALDETO.Logic
{
    /// <summary>
    /// 設定・スケジュール・メッセージのファイル入出力（USBメモリー、本体装置との転送用の作業フォルダ）
    ///
    /// フォルダ dir の中のファイル（UTF-8 の XML）：
    ///   SETTING.xml   設定：&lt;stSetting .../&gt; &lt;stInitSelect .../&gt; と &lt;T_LINEGROUP .../&gt;・&lt;T_GROUP .../&gt; の行
    ///   SCHEDULE.xml  スケジュール：&lt;T_DAYPATTERN/&gt;・&lt;T_DAYSTEP/&gt;・&lt;T_CALENDAR/&gt;・&lt;T_HOLIDAY/&gt;・&lt;T_YEAR/&gt; の行
    ///   MESSAGE.xml   メッセージ：&lt;T_MESSAGE/&gt; の行（動作モードで使う全メッセージ）
    ///   MESSAGE\      メッセージの音声ファイル（T_MESSAGE.WaveFile）
    /// どのファイルもルート要素 &lt;TS500 model="TS-500F" mode="動作モード名"&gt; で、要素の属性名は列名・フィールド名と同じ。
    /// 読込では別機種のファイルと、書き込む時に現在と動作モードが異なるファイルをエラーにする。
    /// ローカルのメッセージ音声は ProgramBase._RegPath\MESSAGE に置く。
    /// </summary>
    partial class CDataAccess
    {
        private const string MODEL = "TS-500F";
        internal const string FILE_SETTING = "SETTING.xml";
        internal const string FILE_SCHEDULE = "SCHEDULE.xml";
        internal const string FILE_MESSAGE = "MESSAGE.xml";
        internal const string FOLDER_MESSAGE = "MESSAGE";
        private const string ERR_MODE = "動作モードが異なります。\nファイルを確認してください。";
        private const string ERR_MODEL = "同一モデルのファイルを使用してください。";

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// 最後に読み込んだファイルの動作モード
        /// </summary>
        public ActionMode ActionMode { get; private set; } = ActionMode.TS500F_Basic;

        #region 設定

        /// <summary>
        /// 設定（共通設定・初期選択・回線グループ・グループ）を書き出す
        /// </summary>
        public bool InitSetExport(string dir)
        {
            return Run(() =>
            {
                CSettingLogic logic = new CSettingLogic();
                stSetting set = new stSetting();
                stInitSelect sel = new stInitSelect();
                List<T_LINEGROUP> lines = new List<T_LINEGROUP>();
                List<T_GROUP> groups = new List<T_GROUP>();
                CDbTable_LineGroup lineTbl = new CDbTable_LineGroup();
                CDbTable_Group groupTbl = new CDbTable_Group();
                // The && stops early, so ReadInitSelect is skipped when ReadSetting fails. Either
                // failure throws with the settings logic's ErrorMessage.
                Check(logic.ReadSetting(ref set) && logic.ReadInitSelect(ref sel), logic.ErrorMessage);
                // The group-use value comes from the in-memory settings rather than the stored
                // row, so the export reflects what the program is using now.
                sel.GroupUse = ProgramBase._stInitSelect.GroupUse;
                Check(lineTbl.ReadLineGroupTbl(ref lines), lineTbl.ErrorMessage);
                Check(groupTbl.ReadGroupTbl(ref groups), groupTbl.ErrorMessage);
                XElement root = NewRoot();
                // Import finds these elements by name, so their order in the file does not matter.
                root.Add(ToElement("stSetting", set), ToElement("stInitSelect", sel));
                AddRows(root, lines);
                AddRows(root, groups);
                Save(root, dir, FILE_SETTING);
            });
        }

        /// <summary>
        /// 設定を読み込み、データベースに書き込む
        /// </summary>
        /// <param name="all">true:初期選択（装置名・接続先）も読み込む</param>
        public bool InitSetImport(string dir, bool all)
        {
            stSetting set = new stSetting();
            stInitSelect sel = new stInitSelect();
            List<T_LINEGROUP> lines = new List<T_LINEGROUP>();
            List<T_GROUP> groups = new List<T_GROUP>();
            // Writes to the database, and the values that were read are thrown away. Internally
            // temp is always false here.
            return InitSetImport(dir, true, ref set, ref sel, ref lines, ref groups, all, false);
        }

        /// <summary>
        /// 設定を読み込む
        /// </summary>
        /// <param name="write">true:データベースに書き込む（動作モードの一致も確認する）</param>
        /// <param name="all">true:初期選択（装置名・接続先）もファイルの値にする　false:現在の値のまま</param>
        /// <param name="temp">呼び出し元はすべて false（使用しない）</param>
        public bool InitSetImport(string dir, bool write, ref stSetting stSet, ref stInitSelect stSel, ref List<T_LINEGROUP> LineGrpTbl, ref List<T_GROUP> GrpTbl, bool all, bool temp)
        {
            // Ref parameters cannot be captured by a lambda, so the work uses locals. The caller's
            // variables are assigned only after Run succeeds, which leaves them untouched on
            // failure.
            stSetting set = stSet;
            stInitSelect sel = stSel;
            List<T_LINEGROUP> lines = null;
            List<T_GROUP> groups = null;
            bool result = Run(() =>
            {
                // The model is always checked. The action mode must match only when writing, so a
                // file from another mode can still be read for display.
                XElement root = Load(dir, FILE_SETTING, write);
                // If either element is missing, FromElement receives null and throws. Run catches
                // this and the method returns false.
                set = FromElement<stSetting>(root.Element("stSetting"));
                stInitSelect read = FromElement<stInitSelect>(root.Element("stInitSelect"));
                // When all is false, the device name, data name, IP address and port keep their
                // current values, so an import cannot redirect the connection.
                if (!all)
                {
                    read.MachineName = ProgramBase._stInitSelect.MachineName;
                    read.DataName = ProgramBase._stInitSelect.DataName;
                    read.IpAdr = ProgramBase._stInitSelect.IpAdr;
                    read.Port = ProgramBase._stInitSelect.Port;
                }
                sel = read;
                lines = Rows<T_LINEGROUP>(root);
                groups = Rows<T_GROUP>(root);
                // The writes run in sequence, so a failure in a later write leaves the earlier
                // tables already written. GroupUse in memory changes only after all three writes
                // succeed.
                if (write)
                {
                    WriteDbSet(set, sel);
                    WriteDbLineGroup(lines);
                    CDbTable_Group groupTbl = new CDbTable_Group();
                    Check(groupTbl.WriteGroupTbl(groups), groupTbl.ErrorMessage);
                    ProgramBase._stInitSelect.GroupUse = sel.GroupUse;
                }
            });
            if (result)
            {
                stSet = set;
                stSel = sel;
                LineGrpTbl = lines;
                GrpTbl = groups;
            }
            return result;
        }

        #endregion

        #region スケジュール

        /// <summary>
        /// スケジュール（日パターン・日ステップ・カレンダー・祝日・年間）を書き出す
        /// </summary>
        public bool ScheduleSetExport(string dir)
        {
            return Run(() =>
            {
                List<T_DAYPATTERN> patterns = new List<T_DAYPATTERN>();
                List<T_DAYSTEP> steps = new List<T_DAYSTEP>();
                List<T_CALENDAR> calendar = new List<T_CALENDAR>();
                List<T_HOLIDAY> holidays = new List<T_HOLIDAY>();
                List<T_YEAR> years = new List<T_YEAR>();
                CDbTable_DayPattern patternTbl = new CDbTable_DayPattern();
                CDbTable_DayStep stepTbl = new CDbTable_DayStep();
                CDbTable_Calendar calendarTbl = new CDbTable_Calendar();
                CDbTable_Holiday holidayTbl = new CDbTable_Holiday();
                CDbTable_Year yearTbl = new CDbTable_Year();
                Check(patternTbl.ReadDayPatternTbl(ref patterns), patternTbl.ErrorMessage);
                Check(stepTbl.ReadDayStepTbl(ref steps), stepTbl.ErrorMessage);
                Check(calendarTbl.ReadCalendarTbl(ref calendar), calendarTbl.ErrorMessage);
                Check(holidayTbl.ReadHolidayTbl(ref holidays), holidayTbl.ErrorMessage);
                Check(yearTbl.ReadYearTbl(ref years), yearTbl.ErrorMessage);
                XElement root = NewRoot();
                AddRows(root, patterns);
                AddRows(root, steps);
                AddRows(root, calendar);
                AddRows(root, holidays);
                AddRows(root, years);
                Save(root, dir, FILE_SCHEDULE);
            });
        }

        /// <summary>
        /// スケジュールを読み込み、データベースの各テーブルを置き換える
        /// </summary>
        /// <param name="all">全項目選択（スケジュールは常に全体を置き換える）</param>
        public bool ScheduleSetImport(string dir, bool all)
        {
            return Run(() =>
            {
                // The mode is always checked because this import always writes to the database.
                XElement root = Load(dir, FILE_SCHEDULE, true);
                CDbTable_DayPattern patternTbl = new CDbTable_DayPattern();
                CDbTable_DayStep stepTbl = new CDbTable_DayStep();
                CDbTable_Calendar calendarTbl = new CDbTable_Calendar();
                CDbTable_Holiday holidayTbl = new CDbTable_Holiday();
                CDbTable_Year yearTbl = new CDbTable_Year();
                // Each table is replaced from the rows of its own element name. If a later table
                // fails, the tables before it are already replaced.
                Check(patternTbl.WriteDayPatternTbl(Rows<T_DAYPATTERN>(root)), patternTbl.ErrorMessage);
                Check(stepTbl.WriteDayStepTbl(Rows<T_DAYSTEP>(root)), stepTbl.ErrorMessage);
                Check(calendarTbl.WriteCalendarTbl(Rows<T_CALENDAR>(root)), calendarTbl.ErrorMessage);
                Check(holidayTbl.WritHolidayTbl(Rows<T_HOLIDAY>(root)), holidayTbl.ErrorMessage);
                Check(yearTbl.WriteYearTbl(Rows<T_YEAR>(root)), yearTbl.ErrorMessage);
            });
        }

        #endregion

        #region メッセージ

        /// <summary>
        /// メッセージ一覧を書き出し、選択されたメッセージの音声ファイルをコピーする
        /// </summary>
        /// <param name="MesTbl">書き出すメッセージ一覧</param>
        /// <param name="MesCheck">画面の選択（チャンネルごと）</param>
        /// <param name="MesCnt">音声のあるメッセージ数（画面の表示行）</param>
        /// <param name="usb">true:USBメモリー　false:本体装置への送信用の作業フォルダ（前回の音声ファイルを消してから書く）</param>
        public bool MessageSetExport(string dir, List<T_MESSAGE> MesTbl, List<stExportMes> MesCheck, int MesCnt, bool usb)
        {
            return Run(() =>
            {
                string folder = Path.Combine(dir, FOLDER_MESSAGE);
                // Before a transfer to the device, the work folder is emptied so that sound files
                // left from an earlier selection are not uploaded again. A USB target keeps its
                // existing files and overwrites them by name.
                if (!usb)
                {
                    Utility.DeleteDir(folder);
                }
                Directory.CreateDirectory(folder);
                HashSet<int> ids = SelectedIds(MesCheck);
                // Only selected messages flagged as having sound are copied. If the local sound
                // file is missing, that message is skipped without error.
                foreach (T_MESSAGE m in MesTbl.Where(x => ids.Contains(x.MessageId) && x.ExistFlag == 1))
                {
                    string src = Path.Combine(ProgramBase._RegPath, FOLDER_MESSAGE, m.WaveFile);
                    if (File.Exists(src))
                    {
                        File.Copy(src, Path.Combine(folder, m.WaveFile), true);
                    }
                }
                XElement root = NewRoot();
                // The list file contains every row of MesTbl, not only the selected ones.
                AddRows(root, MesTbl);
                Save(root, dir, FILE_MESSAGE);
            });
        }

        /// <summary>
        /// メッセージ一覧を読み込む
        /// </summary>
        /// <param name="MesCheck">画面の選択（チャンネルごと）</param>
        /// <param name="MesCnt">音声のあるメッセージ数（画面の表示行）</param>
        /// <param name="write">true:選択されたメッセージを MesTbl に上書きしてデータベースに書き込む　false:ファイルの一覧を MesTbl にする</param>
        /// <param name="all">全項目選択</param>
        /// <param name="allMessages">true:ファイルの全メッセージを読み込む　false:MesCheck で選択されたものだけ</param>
        /// <param name="sound">true:音声ファイルもローカルにコピーする</param>
        public bool MessageSetImport(string dir, List<stExportMes> MesCheck, int MesCnt, bool write, ref List<T_MESSAGE> MesTbl, bool all, bool allMessages, bool sound)
        {
            List<T_MESSAGE> table = MesTbl;
            bool result = Run(() =>
            {
                // When previewing (write false), a file from a different action mode is accepted.
                List<T_MESSAGE> rows = Rows<T_MESSAGE>(Load(dir, FILE_MESSAGE, write));
                // A preview returns the file's rows as they are, without touching the database or
                // any sound file.
                if (!write)
                {
                    table = rows;
                    return;
                }
                HashSet<int> ids = SelectedIds(MesCheck);
                string store = Path.Combine(ProgramBase._RegPath, FOLDER_MESSAGE);
                Directory.CreateDirectory(store);
                // With allMessages true, every row in the file is applied, whatever MesCheck says.
                foreach (T_MESSAGE src in rows.Where(x => allMessages || ids.Contains(x.MessageId)))
                {
                    // A file row can only overwrite an existing entry with the same MessageId.
                    // Rows with no match are dropped and never added.
                    T_MESSAGE dst = table.FirstOrDefault(x => x.MessageId == src.MessageId);
                    if (dst == null)
                    {
                        continue;
                    }
                    string wave = Path.Combine(dir, FOLDER_MESSAGE, src.WaveFile);
                    // Sound is taken only when requested, flagged in the file and actually present
                    // under the MESSAGE subfolder of dir.
                    bool withSound = sound && src.ExistFlag == 1 && File.Exists(wave);
                    if (withSound)
                    {
                        File.Copy(wave, Path.Combine(store, src.WaveFile), true);
                    }
                    // This copies every public property, including ExistFlag, which the next step
                    // then overrides.
                    foreach (PropertyInfo p in typeof(T_MESSAGE).GetProperties())
                    {
                        p.SetValue(dst, p.GetValue(src));
                    }
                    // For example, a file row with ExistFlag 1 imported with sound false becomes
                    // ExistFlag 0, even if an older local sound file remains.
                    dst.ExistFlag = withSound ? 1 : 0;
                }
                // The whole table is written, including the entries that were not overwritten.
                WriteDbMessage(table);
            });
            if (result)
            {
                MesTbl = table;
            }
            return result;
        }

        /// <summary>
        /// 書き出したファイルを削除する
        /// </summary>
        /// <param name="MesTbl">音声ファイルを削除するメッセージ</param>
        /// <param name="setting">設定ファイル</param>
        /// <param name="schedule">スケジュールファイル</param>
        /// <param name="message">メッセージ一覧と MesTbl の音声ファイル</param>
        /// <param name="temp">呼び出し元はすべて false（使用しない）</param>
        public void DeleteExportFile(List<T_MESSAGE> MesTbl, string dir, bool setting, bool schedule, bool message, bool temp)
        {
            // This method does not use Run, so exceptions from File.Delete reach the caller. A
            // file that does not exist is not an error for File.Delete.
            List<string> files = new List<string>();
            if (setting)
            {
                files.Add(FILE_SETTING);
            }
            if (schedule)
            {
                files.Add(FILE_SCHEDULE);
            }
            if (message)
            {
                files.Add(FILE_MESSAGE);
                // Sound files are removed by relative path under the MESSAGE folder of dir. Rows
                // with an empty file name are skipped.
                files.AddRange(MesTbl.Where(x => !string.IsNullOrEmpty(x.WaveFile)).Select(x => Path.Combine(FOLDER_MESSAGE, x.WaveFile)));
            }
            foreach (string file in files)
            {
                File.Delete(Path.Combine(dir, file));
            }
        }

        #endregion

        #region 集計ファイル

        /// <summary>
        /// 集計ファイルの着信記録と動作モードを読み込む
        /// 形式："TS5S" 動作モード(1) 件数(4) の後に 17 バイトのレコード：
        /// 時刻(年(2) 月 日 時 分 秒 予備) 回線(1) グループ(1) 秒数(4) チャンネル(2) 話中(1)。数値はビッグエンディアン
        /// </summary>
        public bool ReadStatisticDataFile(string file, ref List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> records, ref ActionMode mode)
        {
            List<CStatisticDownloadData.CALL_HIS_RECORD_INFO> list = new List<CStatisticDownloadData.CALL_HIS_RECORD_INFO>();
            ActionMode fileMode = mode;
            bool result = Run(() =>
            {
                byte[] data = File.ReadAllBytes(file);
                // Nine bytes is the header alone: 4 bytes of signature, 1 mode byte and a 4-byte
                // count.
                if (data.Length < 9 || System.Text.Encoding.ASCII.GetString(data, 0, 4) != "TS5S")
                {
                    throw new Exception("集計ファイルの形式が違います。");
                }
                // The mode byte is cast without checking that it names a defined value.
                fileMode = (ActionMode)data[4];
                // The count is not compared with the file length. For example, a count of 2 needs
                // records at offsets 9 and 26, so the file must be at least 43 bytes. A shorter
                // file throws while reading, and Run returns false.
                long count = CStatisticDownloadData.ReadUInt(data, 5);
                for (int i = 0, pos = 9; i < count; i++, pos += 17)
                {
                    list.Add(new CStatisticDownloadData.CALL_HIS_RECORD_INFO()
                    {
                        CallTime = CStatisticDownloadData.ReadTime(data, pos),
                        LineNo = data[pos + 8],
                        GroupId = data[pos + 9],
                        Seconds = CStatisticDownloadData.ReadUInt(data, pos + 10),
                        Channel = (short)CStatisticDownloadData.ReadUShort(data, pos + 14),
                        Busy = data[pos + 16] == 1
                    });
                }
            });
            if (result)
            {
                records = list;
                mode = fileMode;
            }
            return result;
        }

        #endregion

        #region ファイル形式

        /// <summary>
        /// 処理を行い、例外を ErrorMessage にして false を返す
        /// </summary>
        private bool Run(Action action)
        {
            // ErrorMessage is only written on failure, so after a success it still holds any
            // earlier message.
            try
            {
                action();
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Turns a false result from a table or logic call into an exception carrying that object's
        /// ErrorMessage, which stops the action inside Run.
        /// </summary>
        private static void Check(bool result, string message)
        {
            if (!result)
            {
                throw new Exception(message);
            }
        }

        /// <summary>
        /// 画面で選択されたチャンネルのメッセージID（現在の動作モード）
        /// </summary>
        internal static HashSet<int> SelectedIds(List<stExportMes> MesCheck)
        {
            // Only checked entries count, and duplicate channels collapse into one ID. The ID
            // depends on the current action mode, so changing the mode maps the same channels to
            // different IDs.
            return new HashSet<int>(MesCheck.Where(x => x.MesCheck).Select(x => CCommonLogic.GetMessageId(x.MesCh, ProgramBase._stInitSelect.ActMode)));
        }

        private static XElement NewRoot()
        {
            // XAttribute writes the enum by its name, which Enum.Parse in Load reads back.
            return new XElement("TS500", new XAttribute("model", MODEL), new XAttribute("mode", ProgramBase._stInitSelect.ActMode));
        }

        private static void Save(XElement root, string dir, string name)
        {
            Directory.CreateDirectory(dir);
            // Creates the folder if needed and overwrites any existing file of the same name.
            root.Save(Path.Combine(dir, name));
        }

        /// <summary>
        /// ファイルを読み、機種と（checkMode の時）動作モードを確認する
        /// </summary>
        private XElement Load(string dir, string name, bool checkMode)
        {
            XElement root = XElement.Load(Path.Combine(dir, name));
            // A missing model attribute reads as null and fails this comparison, so the file is
            // reported as a different model.
            if ((string)root.Attribute("model") != MODEL)
            {
                throw new Exception(ERR_MODEL);
            }
            // If the mode attribute is missing or its name is unknown, Enum.Parse throws. Run
            // reports this as a failure.
            ActionMode = (ActionMode)Enum.Parse(typeof(ActionMode), (string)root.Attribute("mode"));
            if (checkMode && ActionMode != ProgramBase._stInitSelect.ActMode)
            {
                throw new Exception(ERR_MODE);
            }
            return root;
        }

        /// <summary>
        /// 公開フィールド・プロパティを属性にした要素
        /// </summary>
        private static XElement ToElement(string name, object obj)
        {
            XElement e = new XElement(name);
            // GetMembers also returns methods and other members. For those the value is null, so
            // they add no attribute.
            foreach (MemberInfo m in obj.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = m is FieldInfo ? ((FieldInfo)m).GetValue(obj) : (m is PropertyInfo ? ((PropertyInfo)m).GetValue(obj) : null);
                // Null members, such as a null string, are left out. On import, such a member
                // stays at its default value.
                if (value != null)
                {
                    e.Add(new XAttribute(m.Name, value));
                }
            }
            return e;
        }

        /// <summary>
        /// 要素の属性から T を作る（属性の無いメンバーは既定値）
        /// </summary>
        private static T FromElement<T>(XElement e) where T : new()
        {
            // The instance is held as object so that, when T is a value type, SetValue changes
            // this single boxed copy, which is what gets returned.
            object obj = new T();
            foreach (XAttribute a in e.Attributes())
            {
                // When a field and a property share the attribute's name, the field is used.
                // Attributes that match neither are ignored.
                FieldInfo f = typeof(T).GetField(a.Name.LocalName);
                PropertyInfo p = typeof(T).GetProperty(a.Name.LocalName);
                Type type = f != null ? f.FieldType : (p != null ? p.PropertyType : null);
                if (type == null)
                {
                    continue;
                }
                // For example, "3" becomes the int 3 and an enum name becomes that value. Text
                // that cannot be converted throws, and the import fails through Run.
                object value = type.IsEnum ? Enum.Parse(type, a.Value) : Convert.ChangeType(a.Value, type);
                if (f != null)
                {
                    f.SetValue(obj, value);
                }
                else
                {
                    p.SetValue(obj, value);
                }
            }
            return (T)obj;
        }

        private static void AddRows<T>(XElement root, IEnumerable<T> rows)
        {
            foreach (T row in rows)
            {
                // Each element is named after the row class, for example T_GROUP, and Rows relies
                // on that name to find the rows again.
                root.Add(ToElement(typeof(T).Name, row));
            }
        }

        private static List<T> Rows<T>(XElement root) where T : new()
        {
            // Only direct children with the class name are read. If none exist, the result is an
            // empty list, which the table writes receive as is.
            return root.Elements(typeof(T).Name).Select(FromElement<T>).ToList();
        }

        #endregion
    }
}
