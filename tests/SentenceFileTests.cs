/*
 * Checks the voice sentence XML logic against a file in a fresh temp folder for each test. It
 * covers the templates a new file offers, and user sentences with their VTML tags being written,
 * changed, removed and renumbered. It also checks a standalone sentence document round trip,
 * failure on broken XML, and the limit on user sentences. xUnit builds a new instance for each
 * test, so the constructor and Dispose give every test its own folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using RALDETO.SoundLogic;
using Xunit;

namespace RALDETO.Tests
{
    public class SentenceFileTests : IDisposable
    {
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string _File;

        public SentenceFileTests()
        {
            Directory.CreateDirectory(_Dir);
            _File = Path.Combine(_Dir, "sentence.xml");
        }

        public void Dispose()
        {
            // Deletes recursively, including any file the logic saved.
            Directory.Delete(_Dir, true);
        }

        private static List<CSentenceFileLogic.VoiceSentence> Slots(int n)
        {
            // Gives n default entries for the Read methods to fill in place; the template test
            // shows that 14 slots are too few for 15 templates.
            return new List<CSentenceFileLogic.VoiceSentence>(new CSentenceFileLogic.VoiceSentence[n]);
        }

        private static CTagList Tags(params CTagListElement.VTML_TagSet[] sets)
        {
            CTagList tags = new CTagList();
            foreach (var s in sets)
            {
                // Each tag is a range with value 100 and EndIndex 3, which the renumbering test
                // reads back.
                tags.AddTag(s, CTagListElement.VTML_TagType.range, 100, 1, 3, CTagListElement.PauseTypeList.unknown);
            }
            return tags;
        }

        [Fact]
        public void NewFileHoldsTheFifteenTemplates()
        {
            // A path with no file yet still opens, and the 15 templates are then available.
            Assert.True(new CSentenceFileLogic().OpenSentenceFile(_File));
            CSentenceFileLogic logic = new CSentenceFileLogic();
            Assert.True(logic.OpenSentenceFile(_File));
            var templates = Slots(15);
            Assert.True(logic.ReadTemplateText(ref templates));
            Assert.Equal("災害無し　Ａ", templates[0].Title);
            Assert.Equal("臨時休業", templates[14].Title);
            // A list one slot shorter than the templates makes the read fail.
            var tooFew = Slots(14);
            Assert.False(logic.ReadTemplateText(ref tooFew));
        }

        [Fact]
        public void UserSentencesAreWrittenOverwrittenDeletedAndRenumbered()
        {
            CSentenceFileLogic logic = new CSentenceFileLogic();
            logic.OpenSentenceFile(_File);
            Assert.True(logic.WriteUserSentence("一", "文章一", Tags(CTagListElement.VTML_TagSet.pitch)));
            Assert.True(logic.WriteUserSentence("二", "文章二", new CTagList()));
            Assert.True(logic.WriteUserSentence("三", "文章三", Tags(CTagListElement.VTML_TagSet.volume)));
            // After this overwrite, the delete and the renumbering, the saved file holds 二改 and
            // then 三, and 二改 carries the speed and pause tags.
            Assert.True(logic.OverWriteUserSentence(1, "二改", "文章二改", Tags(CTagListElement.VTML_TagSet.speed, CTagListElement.VTML_TagSet.pause)));
            Assert.True(logic.DeleteUserSentence(1));
            // Deleting index 1 a second time before renumbering is refused.
            Assert.False(logic.DeleteUserSentence(1));
            Assert.True(logic.UpdateUserSentenceIndex());
            logic.SaveFile(_File);

            CSentenceFileLogic reader = new CSentenceFileLogic();
            Assert.True(reader.OpenSentenceFile(_File));
            var users = Slots(2);
            Assert.True(reader.ReadUserSentenceText(ref users));
            Assert.Equal(new[] { "二改", "三" }, users.Select(u => u.Title).ToArray());
            CTagList tags = new CTagList();
            Assert.True(reader.ReadUserSentenceTag(0, ref tags));
            Assert.Equal(new[] { CTagListElement.VTML_TagSet.speed, CTagListElement.VTML_TagSet.pause }, tags.Select(t => t.Tag).ToArray());
            Assert.Equal(3, tags.First().EndIndex);
            // An index past the two stored sentences returns false.
            Assert.False(reader.ReadUserSentenceTag(5, ref tags));
        }

        [Fact]
        public void FileSentenceIsWrittenAndReadBack()
        {
            CSentenceFileLogic logic = new CSentenceFileLogic();
            CTagList tags = new CTagList();
            tags.AddTag(CTagListElement.VTML_TagSet.pause, CTagListElement.VTML_TagType.point, -1, 2, -1, CTagListElement.PauseTypeList.shortPause);
            // Returns the document as a string; the \n in the text comes back as \r\n when read.
            string doc = logic.WriteFileSentence("一行目\n二行目", tags);

            string text = null;
            Assert.True(logic.ReadFileSentenceText(doc, ref text));
            Assert.Equal("一行目\r\n二行目", text);
            CTagList read = new CTagList();
            Assert.True(logic.ReadFileSentenceTag(doc, ref read));
            CTagListElement tag = read.Single();
            Assert.Equal(CTagListElement.PauseTypeList.shortPause, tag.PauseType);
            // A point tag keeps its -1 value and -1 end index through the round trip.
            Assert.Equal(-1, tag.Value);
            Assert.Equal(-1, tag.EndIndex);
        }

        [Fact]
        public void BrokenFileKeepsTheLoadedDocumentAndReportsTheParserMessage()
        {
            CSentenceFileLogic logic = new CSentenceFileLogic();
            logic.OpenSentenceFile(_File);
            string broken = Path.Combine(_Dir, "broken.xml");
            File.WriteAllText(broken, "<VoiceCreateSentence><Template>");

            // A parse failure returns false and fills ErrorMessage, while the document loaded
            // before stays in use.
            Assert.False(logic.OpenSentenceFile(broken));
            Assert.False(string.IsNullOrEmpty(logic.ErrorMessage));
            var templates = Slots(15);
            Assert.True(logic.ReadTemplateText(ref templates));
            Assert.Equal("災害無し　Ｂ", templates[1].Title);
        }

        [Fact]
        public void UserSentencePastTheMaximumIsRefused()
        {
            CSentenceFileLogic logic = new CSentenceFileLogic();
            logic.OpenSentenceFile(_File);
            // 100 user sentences fit, and the 101st is refused.
            for (int i = 0; i < 100; i++)
            {
                Assert.True(logic.WriteUserSentence("t" + i, "s", new CTagList()));
            }
            Assert.False(logic.WriteUserSentence("over", "s", new CTagList()));
        }
    }
}
