/*
 * Keeps one in-memory XML document of voice sentences and reads and edits it. Under the root there
 * is a block of fifteen numbered template sentences and a user block with a capacity limit, and
 * each sentence has a title, a Message child and optional VTMLTag children. OpenSentenceFile or
 * CreateNewFile fills the shared Xdoc first. The Read methods then copy sentences into caller
 * lists or CTagList objects by their 1-based number attribute. The Write, OverWrite, Delete and
 * UpdateUserSentenceIndex methods change Xdoc in memory, and only SaveFile or CreateNewFile write
 * it to disk. A separate single-sentence form under FileSentence is turned into a string by
 * WriteFileSentence and read back by ReadFileSentenceText and ReadFileSentenceTag, and all three
 * of these replace Xdoc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RALDETO.SoundLogic
{
    class CSentenceFileLogic
    {
        // elementの名称
        private const string elmRoot = "VoiceCreateSentence";
        /// <summary>
        /// Template, UserSentence and FileSentence are the three containers under the root,
        /// Sentence is one entry inside a container, Message holds its text and each VTMLTag child
        /// holds one tag.
        /// </summary>
        private const string elmTemplate = "Template";
        private const string elmUserSentence = "UserSentence";
        private const string elmFileSentence = "FileSentence";
        private const string elmSentence = "Sentence";
        private const string elmMessage = "Message";
        private const string elmVtmlTag = "VTMLTag";

        // 属性の名称
        private const string atrMax = "max";
        /// <summary>
        /// max on a container is its capacity and number is the 1-based position of a sentence.
        /// tag, type and pauseType store enum names as text. value and endIndex are left out when
        /// they are -1, and pauseType is left out when it is unknown, while insertIndex is always
        /// written.
        /// </summary>
        private const string atrType = "type";
        private const string atrNumber = "number";
        private const string atrTitle = "title";
        private const string atrTag = "tag";
        private const string atrValue = "value";
        private const string atrInsertIndex = "insertIndex";
        private const string atrEndIndex = "endIndex";
        private const string atrPauseType = "pauseType";

        #region 初期ファイル作成用定義
        // テンプレートの文章
        private const string Template1 = "はい、○○です。\n現在、火災や災害等は発生しておりません。";
        /// <summary>
        /// These texts are used only by CreateNewFile, which pairs TemplateN with TitleN under
        /// number N. Adding or removing one also means changing the element list there and its max
        /// attribute of 15.
        /// </summary>
        private const string Template2 = "はい、○○です。\n現在、○○地区において、火災や災害等は発生しておりません。";
        private const string Template3 = "はい、○○です。\nご希望の番号を入力してください。\n今、お聞きのメッセージをはじめから聞く場合は、ハチ　ゼロを入力してください。\nではどうぞ。";
        private const string Template4 = "はい、○○です。\nご希望の番号を入力してください。\n○○はゼロ　イチ、○○はゼロ　ニ、○○はゼロ　サン、○○はゼロ　ヨン、○○はゼロ　ゴ、今、お聞きのメッセージをはじめから聞く場合は、ハチ　ゼロを入力してください。\nではどうぞ。";
        private const string Template5 = "はい、○○です。\nご希望の番号を入力してください。\n○○はゼロ　イチ、○○はゼロ　ニ、○○はゼロ　サン、○○はゼロ　ヨン、○○はゼロ　ゴ、メッセージをお聞きになられている間に再度ご希望の番号を入力すると、ほかのメッセージやもう一度同じメッセージを聞くことができます。";
        private const string Template6 = "はい、○○会社でございます。\n折角お電話いただきましたが、本日の業務は終了いたしました。\n当社の業務時間は、平日の午前○時○分から午後○時○分までとなっております。\n誠に恐れ入りますが、業務時間内に、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template7 = "はい、○○会社でございます。\n折角お電話いただきましたが、本日の業務は終了いたしました。\n恐れ入りますが、業務時間内に、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template8 = "はい、○○会社でございます。\n折角お電話いただきましたが、土曜、日曜、祝祭日はお休みをいただいております。\nなお、当社の業務時間は、平日の午前○時○分から午後○時○分までとなっております。\n誠に恐れ入りますが、業務時間内に、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template9 = "はい、○○会社でございます。\n折角お電話いただきましたが、土曜、日曜、祝祭日はお休みをいただいております。\n誠に恐れ入りますが、当社の業務時間内に、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template10 = "はい、○○会社でございます。\n折角お電話いただきましたが、○月○日から○月○日まで夏期休暇の為、お休みをいただいております。\n○月○日より平常業務となりますので、誠に恐れ入りますが、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template11 = "はい、○○会社でございます。\n折角お電話いただきましたが、○月○日から○月○日まで夏期休暇の為、お休みをいただいております。\n誠に恐れ入りますが、当社の業務時間内に、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template12 = "はい、○○会社でございます。\n折角お電話いただきましたが、○月○日から○月○日まで年末年始のお休みをいただいております。\n○月○日より平常業務となりますので、誠に恐れ入りますが、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template13 = "はい、○○会社でございます。\n折角お電話いただきましたが、○月○日から○月○日まで年末年始のお休みをいただいております。\n誠に恐れ入りますが、当社の業務時間内に、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template14 = "はい、○○会社でございます。\n折角お電話いただきましたが、○月○日から○月○日まで社員研修のためお休みをいただいております。\n○月○日より平常業務となりますので、誠に恐れ入りますが、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";
        private const string Template15 = "はい、○○会社でございます。\n折角お電話いただきましたが、○月○日から○月○日まで臨時休業とさせていただいております。\n○月○日より平常業務となりますので、誠に恐れ入りますが、改めてお電話をいただきますようお願いいたします。\nお電話ありがとうございました。";

        // テンプレートのタイトル
        private const string Title1 = "災害無し　Ａ";
        /// <summary>
        /// Each TitleN becomes the title attribute of the template sentence with number N.
        /// </summary>
        private const string Title2 = "災害無し　Ｂ";
        private const string Title3 = "選択モード案内　Ａ";
        private const string Title4 = "選択モード案内　Ｂ";
        private const string Title5 = "選択モード案内　Ｃ";
        private const string Title6 = "業務終了　Ａ";
        private const string Title7 = "業務終了　Ｂ";
        private const string Title8 = "土日祝日　Ａ";
        private const string Title9 = "土日祝日　Ｂ";
        private const string Title10 = "夏期休暇　Ａ";
        private const string Title11 = "夏期休暇　Ｂ";
        private const string Title12 = "年末年始　Ａ";
        private const string Title13 = "年末年始　Ｂ";
        private const string Title14 = "社員研修";
        private const string Title15 = "臨時休業";
        #endregion

        /// <summary>
        /// Because this is a struct, an item taken from a List is a copy, so the Read methods
        /// replace whole entries with RemoveAt and Insert instead of editing fields in place.
        /// </summary>
        public struct VoiceSentence
        {
            public string Title;
            public string Text;

            public VoiceSentence(string title, string text)
            {
                Title = title;
                Text = text;
            }
        }

        /// <summary>
        /// All methods share this document. Until a file is opened or created it has no root, so
        /// reads find nothing and return true, while writes that call First() on the user block
        /// throw and return false.
        /// </summary>
        private XDocument Xdoc;
        /// <summary>
        /// The constructor sets this to empty, and it is only ever set on failure, never cleared,
        /// so it can still hold the text of an earlier error.
        /// </summary>
        public string ErrorMessage;

        public CSentenceFileLogic()
        {
            ErrorMessage = "";
            Xdoc = new XDocument();
        }

        /// <summary>
        /// テンプレートと会話テキストのデータを引き出す（ファイルが無い場合は初期化して作成する）
        /// </summary>
        /// <param name="file">テンプレートのファイル名</param>
        /// <returns>false:失敗（エラーメッセージを設定する）</returns>
        public bool OpenSentenceFile(string file)
        {
            // 指定されたファイル名が正しいか確認する
            if (System.IO.File.Exists(file) == true)
            {
                // テンプレートのファイルからデータを抜き出す
                try
                {
                    // If loading throws, for example on malformed XML, Xdoc keeps its previous
                    // content and the exception text is returned through ErrorMessage.
                    Xdoc = System.Xml.Linq.XDocument.Load(file);
                }
                catch (Exception ex)
                {
                    ErrorMessage = ex.Message;
                    return false;
                }
            }
            else
            {
                // 力技だけど、ファイルが無いなら新規で初期設定ファイルを作る
                CreateNewFile(file);
            }

            // Also reached after CreateNewFile, whose exceptions, such as a failed save, are not
            // caught here and pass on to the caller.
            return true;
        }

        /// <summary>
        /// Replaces Xdoc with a fresh document and saves it at once, overwriting any file at that
        /// path. The declaration carries Shift-JIS as the encoding and standalone set to yes.
        /// </summary>
        public void CreateNewFile(string file)
        {
            Xdoc = new XDocument(
                new XDeclaration("1.0", "Shift-JIS", "yes"));

            Xdoc.Add(
                new XElement(elmRoot,
                // テンプレート記事
                new XElement(elmTemplate, new XAttribute(atrMax, 15),
                    new XElement(elmSentence, new XAttribute(atrNumber, 1), new XAttribute(atrTitle, Title1), new XElement(elmMessage, Template1)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 2), new XAttribute(atrTitle, Title2), new XElement(elmMessage, Template2)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 3), new XAttribute(atrTitle, Title3), new XElement(elmMessage, Template3)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 4), new XAttribute(atrTitle, Title4), new XElement(elmMessage, Template4)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 5), new XAttribute(atrTitle, Title5), new XElement(elmMessage, Template5)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 6), new XAttribute(atrTitle, Title6), new XElement(elmMessage, Template6)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 7), new XAttribute(atrTitle, Title7), new XElement(elmMessage, Template7)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 8), new XAttribute(atrTitle, Title8), new XElement(elmMessage, Template8)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 9), new XAttribute(atrTitle, Title9), new XElement(elmMessage, Template9)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 10), new XAttribute(atrTitle, Title10), new XElement(elmMessage, Template10)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 11), new XAttribute(atrTitle, Title11), new XElement(elmMessage, Template11)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 12), new XAttribute(atrTitle, Title12), new XElement(elmMessage, Template12)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 13), new XAttribute(atrTitle, Title13), new XElement(elmMessage, Template13)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 14), new XAttribute(atrTitle, Title14), new XElement(elmMessage, Template14)),
                    new XElement(elmSentence, new XAttribute(atrNumber, 15), new XAttribute(atrTitle, Title15), new XElement(elmMessage, Template15))
                ),
                //ユーザー記事
                new XElement(elmUserSentence, new XAttribute(atrMax, 100))
            ));
            // The user block starts empty with max 100, which WriteUserSentence reads as the
            // capacity limit.
            Xdoc.Save(file);
        }

        public void SaveFile(string file)
        {
            // Writes the current Xdoc with all in-memory edits. Exceptions are not caught here.
            Xdoc.Save(file);
        }

        /// <summary>
        /// テンプレート文章を List<VoiceSentence> にセットする
        /// </summary>
        public bool ReadTemplateText(ref List<VoiceSentence> sentence)
        {
            try
            {
                // Visits template sentences in document order, and the number attribute, not their
                // position in the file, decides which list slot each one fills.
                foreach (XElement x in Xdoc.Descendants(elmTemplate).Descendants(elmSentence))
                {
                    int index = int.Parse(x.Attribute(atrNumber).Value);
                    // The caller must size the list beforehand. For example, number 3 replaces
                    // sentence[2], but with only 2 items 3-1 is not less than 2 and the method
                    // fails. Slots replaced before a failure stay replaced.
                    if (index - 1 < sentence.Count)
                    {
                        // A number of 0 or less gives -1 here, so RemoveAt throws and the catch
                        // returns false. A missing attribute or Message element throws
                        // NullReferenceException and ends the same way.
                        sentence.RemoveAt(index - 1);
                        sentence.Insert(index - 1, new VoiceSentence(x.Attribute(atrTitle).Value, x.Element(elmMessage).Value));
                    }
                    else 
                    {
                        ErrorMessage = "登録されているテンプレート数が合いません。\r\n";
                        return false;
                    }

                }
            }
            catch(Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool ReadTemplateTag(int index, ref CTagList tag)
        {
            return true;
        }

        /// <summary>
        /// ユーザー文章を List<VoiceSentence> にセットする
        /// </summary>
        public bool ReadUserSentenceText(ref List<VoiceSentence> sentence)
        {
            try
            {
                // Works the same way as ReadTemplateText, but for the user block, so the list must
                // already hold at least as many items as the highest user sentence number.
                foreach (XElement x in Xdoc.Descendants(elmUserSentence).Descendants(elmSentence))
                {
                    int index = int.Parse(x.Attribute(atrNumber).Value);
                    if (index - 1 < sentence.Count)
                    {
                        sentence.RemoveAt(index - 1);
                        sentence.Insert(index - 1, new VoiceSentence(x.Attribute(atrTitle).Value, x.Element(elmMessage).Value));
                    }
                    else
                    {
                        ErrorMessage = "登録されている文章数が合いません。\r\n";
                        return false;
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// ユーザー文章のタグを CTagList に登録する
        /// </summary>
        public bool ReadUserSentenceTag(int index, ref CTagList tag)
        {
            try
            {
                // index is 0-based and the number attribute is 1-based, so index 2 selects number
                // 3. Any number that int.Parse cannot read throws and is caught below.
                var xe = Xdoc.Descendants(elmUserSentence).Descendants(elmSentence).Where(x => int.Parse(x.Attribute(atrNumber).Value) == index + 1);
                // Only exactly one match goes on. Both no match and several matches take the else
                // branch.
                if (xe.Count() == 1)
                {
                    foreach(XElement x in xe.First().Elements(elmVtmlTag).Select(x => x))
                    {
                        // Enum.Parse throws on a name it does not know, which is caught. A missing
                        // value or endIndex becomes -1 and a missing pauseType becomes unknown,
                        // matching what the write methods leave out. Tags are added to whatever
                        // tag already holds.
                        tag.AddTag( (CTagListElement.VTML_TagSet)Enum.Parse(typeof(CTagListElement.VTML_TagSet), x.Attribute(atrTag).Value),
                                    (CTagListElement.VTML_TagType)Enum.Parse(typeof(CTagListElement.VTML_TagType), x.Attribute(atrType).Value),
                                    x.Attributes(atrValue).Any() ? int.Parse(x.Attribute(atrValue).Value) : -1,
                                    int.Parse(x.Attribute(atrInsertIndex).Value),           // 必ずattribute持ってるので
                                    x.Attributes(atrEndIndex).Any() ? int.Parse(x.Attribute(atrEndIndex).Value) : -1,
                                    x.Attributes(atrPauseType).Any() ? (CTagListElement.PauseTypeList)Enum.Parse(typeof(CTagListElement.PauseTypeList), x.Attribute(atrPauseType).Value) : CTagListElement.PauseTypeList.unknown);
                    }
                }
                else
                {
                    ErrorMessage = "同じ番号の文章が複数存在しています。\r\n";
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool ReadUserSentenceTag(int type, int index, ref CTagList tag)
        {
            return true;
        }

        public bool WriteUserSentence(string title, string text, CTagList tag)
        {
            try
            {
                // The new sentence gets count+1, so with sentences 1..3 stored it becomes number
                // 4. This works only while numbers run without gaps, which UpdateUserSentenceIndex
                // restores after a delete.
                int sentence_num = Xdoc.Descendants(elmUserSentence).Elements(elmSentence).Count();
                // With max 100 and 100 sentences already stored, this returns false without
                // setting ErrorMessage.
                if (int.Parse( Xdoc.Descendants(elmUserSentence).Attributes(atrMax).First().Value) <= sentence_num) { return false; }

                // The sentence is added with its Message first, and its tags are attached after it
                // in the loop below.
                Xdoc.Descendants(elmUserSentence).First().Add(new XElement(elmSentence,
                                                                new XAttribute(atrNumber, sentence_num + 1),
                                                                new XAttribute(atrTitle, title),
                                                                new XElement(elmMessage, text)));
                // Each tag becomes one VTMLTag element. Enum values are written by name, which is
                // the form the read methods parse back.
                foreach(var t in tag)
                {
                    XElement tagelement = new XElement(elmVtmlTag, new XAttribute(atrTag, t.Tag),
                                                                    new XAttribute(atrType, t.Type),
                                                                    new XAttribute(atrInsertIndex, t.InsertIndex));
                    // -1 and unknown mean no value, so these attributes are left out and the read
                    // side turns their absence back into -1 or unknown.
                    if (t.Value != -1) { tagelement.Add(new XAttribute(atrValue, t.Value)); }
                    if (t.EndIndex != -1) { tagelement.Add(new XAttribute(atrEndIndex, t.EndIndex)); }
                    if (t.PauseType != CTagListElement.PauseTypeList.unknown) { tagelement.Add(new XAttribute(atrPauseType, t.PauseType)); }

                    // Looks up the new sentence again by its number on each pass and takes the
                    // first match in document order.
                    Xdoc.Descendants(elmUserSentence).Elements(elmSentence).Where(x => int.Parse(x.Attribute(atrNumber).Value) == sentence_num + 1).First().Add(tagelement);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool WriteUserSentence(int type, string text, CTagList tag)
        {
            return true;
        }

        public bool OverWriteUserSentence(int index, string title, string text, CTagList tag)
        {
            try
            {
                // index is 0-based as in ReadUserSentenceTag. If no sentence has number index+1,
                // First() throws InvalidOperationException and the method returns false.
                XElement e = Xdoc.Descendants(elmUserSentence).Elements(elmSentence).Where(x => int.Parse(x.Attribute(atrNumber).Value) == index + 1).First();
                e.Attribute(atrTitle).Value = title;
                e.Element(elmMessage).Value = text;
                // All old tags are removed before the new ones are added, so the tag argument
                // fully replaces the stored set. The number and position of the sentence stay the
                // same.
                e.Elements(elmVtmlTag).Remove();
                foreach (var t in tag)
                {
                    XElement tagelement = new XElement(elmVtmlTag, new XAttribute(atrTag, t.Tag),
                                                                    new XAttribute(atrType, t.Type),
                                                                    new XAttribute(atrInsertIndex, t.InsertIndex));
                    if (t.Value != -1) { tagelement.Add(new XAttribute(atrValue, t.Value)); }
                    if (t.EndIndex != -1) { tagelement.Add(new XAttribute(atrEndIndex, t.EndIndex)); }
                    if (t.PauseType != CTagListElement.PauseTypeList.unknown) { tagelement.Add(new XAttribute(atrPauseType, t.PauseType)); }
                    e.Add(tagelement);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool OverWriteUserSentence(int type, int index, string text, CTagList tag)
        {
            return true;
        }

        public bool DeleteUserSentence(int index)
        {
            try
            {
                // Unlike the read and overwrite methods, index is compared with the number
                // attribute as given, so here it is 1-based. A number that is not present returns
                // false without setting ErrorMessage.
                if(Xdoc.Descendants(elmUserSentence).Elements(elmSentence).Where(x => int.Parse(x.Attribute(atrNumber).Value) == index).Any())
                {
                    // Leaves a gap in the numbering. For example, deleting 2 from 1..4 leaves
                    // 1,3,4 until UpdateUserSentenceIndex is called.
                    Xdoc.Descendants(elmUserSentence).Elements(elmSentence).Where(x => int.Parse(x.Attribute(atrNumber).Value) == index ).First().Remove();
                }
                else { return false; }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool UpdateUserSentenceIndex()
        {
            try
            {
                int i = 1;
                // OrderBy reads all elements before it yields any, so changing numbers during the
                // loop does not affect the sort. Sentences are renumbered from 1 in their old
                // number order, for example 1,3,4 becomes 1,2,3, and their order in the document
                // is not changed.
                foreach(var x in Xdoc.Descendants(elmUserSentence).Elements(elmSentence).OrderBy(x => int.Parse(x.Attribute(atrNumber).Value)))
                {
                    x.Attribute(atrNumber).Value = i.ToString();
                    i++;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool DeleteUserSentence(int type, int index)
        {
            return true;
        }

        public bool ReadFileSentenceText(string doc, ref string text)
        {
            try
            {
                // Replaces the shared document with the parsed string, so user or template data
                // loaded before is no longer held in memory.
                Xdoc = XDocument.Parse(doc);
                // XML parsing turns line breaks into \n, so they are changed to \r\n here. For
                // example, "a\nb" comes back as "a\r\nb". Only the first Message under
                // FileSentence is read.
                text = Xdoc.Descendants(elmFileSentence).Descendants(elmSentence).Elements(elmMessage).First().Value.Replace("\n", "\r\n");
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        public bool ReadFileSentenceTag(string doc, ref CTagList tag)
        {
            try
            {
                Xdoc = XDocument.Parse(doc);
                // The file form must hold exactly one Sentence. More than one, or none, sets the
                // message and returns false.
                var xe = Xdoc.Descendants(elmFileSentence).Descendants(elmSentence);
                if (xe.Count() == 1)
                {
                    foreach (XElement x in xe.First().Elements(elmVtmlTag))
                    {
                        // Tags are parsed with the same attribute and default rules as
                        // ReadUserSentenceTag and are added to tag without clearing it first.
                        tag.AddTag((CTagListElement.VTML_TagSet)Enum.Parse(typeof(CTagListElement.VTML_TagSet), x.Attribute(atrTag).Value),
                                    (CTagListElement.VTML_TagType)Enum.Parse(typeof(CTagListElement.VTML_TagType), x.Attribute(atrType).Value),
                                    x.Attributes(atrValue).Any() ? int.Parse(x.Attribute(atrValue).Value) : -1,
                                    int.Parse(x.Attribute(atrInsertIndex).Value),           // 必ずattribute持ってるので
                                    x.Attributes(atrEndIndex).Any() ? int.Parse(x.Attribute(atrEndIndex).Value) : -1,
                                    x.Attributes(atrPauseType).Any() ? (CTagListElement.PauseTypeList)Enum.Parse(typeof(CTagListElement.PauseTypeList), x.Attribute(atrPauseType).Value) : CTagListElement.PauseTypeList.unknown);
                    }
                }
                else
                {
                    ErrorMessage = "同じ番号の文章が複数存在しています。\r\n";
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// ファイル用に変換して、文章を取得する
        /// </summary>
        public string WriteFileSentence(string text, CTagList tag)
        {
            // Replaces the shared Xdoc with a new document, so calling SaveFile after this writes
            // the file form instead of the loaded sentence file.
            Xdoc = new XDocument(
                new XDeclaration("1.0", "Shift-JIS", "yes"));

            Xdoc.Add(
                new XElement(elmRoot, new XElement(elmFileSentence)
                ));

            // The file form has no number or title attribute. It holds only one Sentence with its
            // Message and tags.
            Xdoc.Descendants(elmFileSentence).First().Add(new XElement(elmSentence, new XElement(elmMessage, text)));
            foreach (var t in tag)
            {
                XElement tagelement = new XElement(elmVtmlTag, new XAttribute(atrTag, t.Tag),
                                                                new XAttribute(atrType, t.Type),
                                                                new XAttribute(atrInsertIndex, t.InsertIndex));
                if (t.Value != -1) { tagelement.Add(new XAttribute(atrValue, t.Value)); }
                if (t.EndIndex != -1) { tagelement.Add(new XAttribute(atrEndIndex, t.EndIndex)); }
                if (t.PauseType != CTagListElement.PauseTypeList.unknown) { tagelement.Add(new XAttribute(atrPauseType, t.PauseType)); }

                Xdoc.Descendants(elmFileSentence).Elements(elmSentence).First().Add(tagelement);
            }

            // XDocument.ToString leaves out the declaration, so it is added in front followed by
            // CRLF. The returned string is what ReadFileSentenceText and ReadFileSentenceTag
            // parse.
            return Xdoc.Declaration.ToString() + "\r\n" + Xdoc.ToString();
        }
    }
}
