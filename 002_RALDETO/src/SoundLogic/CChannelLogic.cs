using System;
using System.Collections.Generic;

using RALDETO.Base;
using RALDETO.Entities;

namespace RALDETO.SoundLogic
{
    /// <summary>
    /// メッセージチャンネルの一覧
    /// </summary>
    public class CChannelLogic
    {
        public List<T_MESSAGE> MesTbl { get; set; } = new List<T_MESSAGE>();

        public string ErrorMessage { get; private set; } = string.Empty;

        public bool ReadChannel(int from, int to) { throw new NotImplementedException("[edit]"); }
        public void ReadChannel(ActionMode mode) { throw new NotImplementedException("[edit]"); }
        public void ReadChannelList(List<T_MESSAGE> messages, ActionMode mode) { throw new NotImplementedException("[edit]"); }
        public bool WriteChannel() { throw new NotImplementedException("[edit]"); }
        public string GetChannelName(int channel) { throw new NotImplementedException("[edit]"); }
        public int GetRecordLength(int channel) { throw new NotImplementedException("[edit]"); }
        public int GetFormat(int channel) { throw new NotImplementedException("[edit]"); }
        public int GetViewColor(int channel) { throw new NotImplementedException("[edit]"); }
        public int GetHoyaFlag(int channel) { throw new NotImplementedException("[edit]"); }
        public void UpdateChannelList(int channel, int color) { throw new NotImplementedException("[edit]"); }
        public void UpdateChannelList(int channel, string name) { throw new NotImplementedException("[edit]"); }
    }
}
