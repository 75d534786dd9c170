using System;
using System.Drawing;

using RALDETO.Base;

namespace RALDETO.SoundLogic
{
    /// <summary>
    /// メッセージの共通処理
    /// </summary>
    public static class CCommonLogic
    {
        public static string GetSoundTimeStamp(int recordLength, CWaveHeader.FormatFlag format) { throw new NotImplementedException("[edit]"); }
        public static int GetSoundTimeInMchine(int recordLength, CWaveHeader.FormatFlag format, ActionMode mode) { throw new NotImplementedException("[edit]"); }
        public static Color IntToColor(int color) { throw new NotImplementedException("[edit]"); }
        public static int ColorToInt(Color color) { throw new NotImplementedException("[edit]"); }
        public static Image GetHoyaFlagImage(int flag) { throw new NotImplementedException("[edit]"); }
        public static int GetMessageId(int channel, ActionMode mode) { throw new NotImplementedException("[edit]"); }
    }
}
