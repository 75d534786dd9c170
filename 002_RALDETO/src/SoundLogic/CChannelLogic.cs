/*
 * Keeps the in-memory list of message channels for one action mode, filled from the message table
 * and written back to it. The read methods keep only the messages whose MessageId matches the id
 * CCommonLogic.GetMessageId gives for their channel and the mode. Getters and updates find a
 * channel by number in that list. Updates change the list only and reach the database after
 * WriteChannel.
 */
using System.Collections.Generic;
using System.Linq;

using RALDETO.Base;
using RALDETO.Database;
using RALDETO.Entities;

namespace RALDETO.SoundLogic
{
    /// <summary>
    /// 動作モードごとのメッセージチャンネルの一覧
    /// </summary>
    public class CChannelLogic
    {
        /// <summary>
        /// チャンネルの一覧（チャンネル番号で検索・更新する）
        /// </summary>
        public List<T_MESSAGE> MesTbl { get; set; } = new List<T_MESSAGE>();

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// メッセージがその動作モードで使われるか
        /// </summary>
        private static bool IsModeMessage(T_MESSAGE message, ActionMode mode)
        {
            return message.MessageId == CCommonLogic.GetMessageId(message.MessageChannelId, mode);
        }

        /// <summary>
        /// 現在の動作モードのチャンネル from～to をデータベースから読み込む
        /// </summary>
        public bool ReadChannel(int from, int to)
        {
            List<T_MESSAGE> all = new List<T_MESSAGE>();
            CDbTable_Message table = new CDbTable_Message();
            table.ReadMessageTbl(ref all);
            if (table.ErrorMessage.Length > 0)
            {
                ErrorMessage = table.ErrorMessage;
                return false;
            }
            ActionMode mode = ProgramBase._stInitSelect.ActMode;
            // from and to are inclusive, the mode comes from the shared start-up selection, and on
            // a read error MesTbl keeps its previous contents.
            MesTbl = all.Where(x => x.MessageChannelId >= from && x.MessageChannelId <= to && IsModeMessage(x, mode)).ToList();
            return true;
        }

        /// <summary>
        /// 動作モードで使うメッセージをデータベースから読み込む
        /// </summary>
        public void ReadChannel(ActionMode mode)
        {
            List<T_MESSAGE> all = new List<T_MESSAGE>();
            // This overload does not check the table's error message, so a failed read is not
            // reported.
            new CDbTable_Message().ReadMessageTbl(ref all);
            ReadChannelList(all, mode);
        }

        /// <summary>
        /// メッセージ一覧から動作モードで使うメッセージを取り出す
        /// </summary>
        public void ReadChannelList(List<T_MESSAGE> messages, ActionMode mode)
        {
            MesTbl = messages.Where(x => IsModeMessage(x, mode)).ToList();
        }

        /// <summary>
        /// 一覧をデータベースに書き込む
        /// </summary>
        public bool WriteChannel()
        {
            CDbTable_Message table = new CDbTable_Message();
            // On failure ErrorMessage takes the table's message, and the list itself is kept.
            if (!table.WriteMessageTbl(MesTbl))
            {
                ErrorMessage = table.ErrorMessage;
                return false;
            }
            return true;
        }

        private T_MESSAGE Find(int channel)
        {
            // The first match wins if a channel appears twice; when none matches, a new blank
            // message is returned, so getters yield default values and updates change a throwaway
            // object, not MesTbl.
            return MesTbl.FirstOrDefault(x => x.MessageChannelId == channel) ?? new T_MESSAGE();
        }

        public string GetChannelName(int channel)
        {
            return Find(channel).MessageChannelName;
        }

        public int GetRecordLength(int channel)
        {
            return Find(channel).RecordLength;
        }

        public int GetFormat(int channel)
        {
            return Find(channel).Format;
        }

        public int GetViewColor(int channel)
        {
            return Find(channel).ViewColor;
        }

        /// <summary>
        /// 音声合成で作成したメッセージか（1）
        /// </summary>
        public int GetHoyaFlag(int channel)
        {
            // Returns ObnovikFlag of the channel, or its default when the channel is not in the
            // list.
            return Find(channel).ObnovikFlag;
        }

        /// <summary>
        /// 表示色を変更する（一覧のみ。WriteChannel で保存する）
        /// </summary>
        public void UpdateChannelList(int channel, int color)
        {
            Find(channel).ViewColor = color;
        }

        /// <summary>
        /// 名前を変更する（一覧のみ。WriteChannel で保存する）
        /// </summary>
        public void UpdateChannelList(int channel, string name)
        {
            Find(channel).MessageChannelName = name;
        }
    }
}
