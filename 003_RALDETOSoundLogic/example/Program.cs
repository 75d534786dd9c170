/*
 * Creates a sentence file in the given folder, writes a user sentence, overwrites entry 0 with a
 * text that carries tags, and saves. A second instance then reopens the file and prints the
 * template entries, user entry 0 and its tags. It exits with 1 on a missing argument or a failed
 * reopen, and with 0 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RALDETO.SoundLogic
{
    /// <summary>
    /// 文章ファイルの使用例：指定フォルダに文章ファイルを作成し、ユーザー文章を書込・上書きして読み戻す
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("使い方: mono SentenceExample.exe <フォルダ>");
                return 1;
            }
            string file = Path.Combine(args[0], "sentence.xml");
            // The folder must exist before File.Delete, which does not throw for a missing file
            // but does for a missing directory.
            Directory.CreateDirectory(args[0]);
            File.Delete(file);

            CSentenceFileLogic logic = new CSentenceFileLogic();
            logic.OpenSentenceFile(file);

            CTagList tags = new CTagList();
            // A speed range of 120 over characters 0–4; the pause type is unknown because this is
            // not a pause tag.
            tags.AddTag(CTagListElement.VTML_TagSet.speed, CTagListElement.VTML_TagType.range, 120, 0, 4, CTagListElement.PauseTypeList.unknown);
            // A point pause at character 5; its value and end are -1, meaning unset.
            tags.AddTag(CTagListElement.VTML_TagSet.pause, CTagListElement.VTML_TagType.point, -1, 5, -1, CTagListElement.PauseTypeList.longPause);
            logic.WriteUserSentence("お知らせ", "本日は休業です。", new CTagList());
            // Index 0 is the sentence just written with an empty tag list.
            logic.OverWriteUserSentence(0, "お知らせ", "本日は臨時休業です。", tags);
            logic.SaveFile(file);

            CSentenceFileLogic reader = new CSentenceFileLogic();
            if (!reader.OpenSentenceFile(file))
            {
                Console.WriteLine(reader.ErrorMessage);
                return 1;
            }
            // The list starts with 15 default entries, and the loop prints whatever it holds after
            // the read.
            List<CSentenceFileLogic.VoiceSentence> templates = new List<CSentenceFileLogic.VoiceSentence>(new CSentenceFileLogic.VoiceSentence[15]);
            reader.ReadTemplateText(ref templates);
            foreach (CSentenceFileLogic.VoiceSentence t in templates)
            {
                // Newlines are replaced so each template prints on one line.
                Console.WriteLine("[テンプレート] {0}: {1}", t.Title, t.Text.Replace("\n", " "));
            }
            List<CSentenceFileLogic.VoiceSentence> users = new List<CSentenceFileLogic.VoiceSentence>(new CSentenceFileLogic.VoiceSentence[1]);
            reader.ReadUserSentenceText(ref users);
            CTagList read = new CTagList();
            reader.ReadUserSentenceTag(0, ref read);
            Console.WriteLine("[ユーザー文章] {0}: {1}", users[0].Title, users[0].Text);
            foreach (CTagListElement t in read)
            {
                Console.WriteLine("  タグ {0} {1} 値={2} 位置={3}～{4} ポーズ={5}", t.Tag, t.Type, t.Value, t.InsertIndex, t.EndIndex, t.PauseType);
            }
            return 0;
        }
    }
}
