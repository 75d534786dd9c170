/*
 * Drives the channel-edit and password forms and the static helpers against the test database. The
 * tests change shared ProgramBase state such as ActMode and _DataBaseFilePath, which is why the
 * assembly disables parallel runs. The private member names passed as strings to FormHelper must
 * match the forms' members. helper.Messages holds the message texts the assertions inspect.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RALDETO.Base;
using RALDETO.Logic;
using RALDETO.SoundLogic;
using Xunit;

namespace RALDETO.Tests
{
    public class EditTests : TestDatabase
    {
        [Fact]
        public void ChannelRenameAndColourAreStored()
        {
            // The expected IDs below follow TS500F_Select numbering: channel 2 maps to 150 + 2 =
            // 152.
            ProgramBase._stInitSelect.ActMode = ActionMode.TS500F_Select;
            using (FormHelper helper = new FormHelper())
            using (frmChannelEdit form = new frmChannelEdit())
            {
                DataGridView grid = FormHelper.Field<DataGridView>(form, "dgvChannel");
                Assert.Equal("情報メッセージ1", grid.Rows[0].Cells[2].Value);
                grid.Rows[1].Cells[2].Value = "天気予報";
                // After btnSet_Click the test expects exactly one message mentioning unusable
                // characters.
                grid.Rows[2].Cells[2].Value = "名前が十文字を超えている";
                // Colour goes straight to ChLogic for channel 2 as ColorToInt(Red), 0xFF0000.
                FormHelper.Field<CChannelLogic>(form, "ChLogic").UpdateChannelList(2, CCommonLogic.ColorToInt(Color.Red));
                FormHelper.Call(form, "btnSet_Click", null, EventArgs.Empty);
                Assert.Contains("使用できない文字", helper.Messages.Single());
            }

            CChannelLogic logic = new CChannelLogic();
            Assert.True(logic.ReadChannel(1, 30));
            Assert.Equal(30, logic.MesTbl.Count);
            // MesTbl[1] is channel 2.
            Assert.Equal(152, logic.MesTbl[1].MessageId);
            Assert.Equal("天気予報", logic.GetChannelName(2));
            // ARGB values are compared because a Color built by FromArgb does not equal the named
            // Color.Red.
            Assert.Equal(Color.Red.ToArgb(), CCommonLogic.IntToColor(logic.GetViewColor(2)).ToArgb());
            // Channel 3 (row 2, which got the rejected name) keeps its default name.
            Assert.Equal("情報メッセージ3", logic.GetChannelName(3));

            ProgramBase._stInitSelect.ActMode = ActionMode.TS500F_Basic;
            Assert.True(logic.ReadChannel(1, 99));
            // In Basic mode channel 2 maps to ID 2 rather than 152, and it reads a different name.
            Assert.Equal("メッセージ2", logic.GetChannelName(2));

            // a failed read leaves empty rows that can still be selected and drawn
            string path = ProgramBase._DataBaseFilePath;
            // The database path is pointed at a missing file to force the read failure, then
            // restored at the end because it is shared state.
            ProgramBase._DataBaseFilePath = path + ".missing";
            using (FormHelper helper = new FormHelper())
            using (frmChannelEdit form = new frmChannelEdit())
            {
                form.Show();
                Assert.Equal("設定の読み込みに失敗しました。", helper.Messages.Single());
                DataGridView grid = FormHelper.Field<DataGridView>(form, "dgvChannel");
                Exception thrown = null;
                // Application.ThreadException catches exceptions from UI handlers during selection
                // and repaint, which would otherwise not reach the test.
                System.Threading.ThreadExceptionEventHandler record = (s, e) => thrown = e.Exception;
                Application.ThreadException += record;
                grid.Rows[0].Selected = true;
                grid.Refresh();
                Application.ThreadException -= record;
                Assert.Null(thrown);
            }
            ProgramBase._DataBaseFilePath = path;
        }

        [Fact]
        public void LengthCheckRefusesLongNamesAndCharactersTheUnitCannotShow()
        {
            string message = "";
            // Eight kanji and kana plus two full-width characters make exactly 10, and each counts
            // as one; one more character fails.
            Assert.True(ProgramBase.LengthCheck("メッセージ名", "営業時間のご案内Ａ１", 10, ref message));
            Assert.False(ProgramBase.LengthCheck("メッセージ名", "営業時間のご案内Ａ１２", 10, ref message));
            Assert.Contains("10文字以内", message);
            Assert.False(ProgramBase.LengthCheck("メッセージ名", "案内\t", 10, ref message));
            // The message checked is the one left by this last failing call.
            Assert.False(ProgramBase.LengthCheck("メッセージ名", "案内😀", 10, ref message));
            Assert.Contains("使用できない文字", message);
        }

        [Fact]
        public void MessageIdsAndTimesFollowTheMode()
        {
            Assert.Equal(155, CCommonLogic.GetMessageId(5, ActionMode.TS500F_Select));
            Assert.Equal(310, CCommonLogic.GetMessageId(80, ActionMode.TS500F_Select));
            Assert.Equal(80, CCommonLogic.GetMessageId(80, ActionMode.TS500F_Basic));
            Assert.Equal(-1, CCommonLogic.GetMessageId(11, ActionMode.TS500B_Basic));
            Assert.Equal(300, CCommonLogic.GetMessageId(300, ActionMode.TS500B_Select));
            // 65 × 8000 μ-law bytes is 65 s, shown as "1:05"; 40000 PCM16 bytes is 2500 ms.
            Assert.Equal("1:05", CCommonLogic.GetSoundTimeStamp(65 * 8000, CWaveHeader.FormatFlag.MU_LAW8));
            Assert.Equal(2500, CCommonLogic.GetSoundTimeInMchine(40000, CWaveHeader.FormatFlag.PCM16, ActionMode.TS500F_Basic));
        }

        [Fact]
        public void StoredPasswordIsStableHiddenAndDistinct()
        {
            string a = CCryptography.ToHexString(CCryptography.EncryptString("secret"));
            // The assertions require the same input to encrypt to the same hex, and a one-letter
            // case change to give a different result.
            Assert.Equal(a, CCryptography.ToHexString(CCryptography.EncryptString("secret")));
            Assert.DoesNotContain("secret", a);
            Assert.NotEqual(a, CCryptography.ToHexString(CCryptography.EncryptString("secreT")));
        }

        [Fact]
        public void PasswordChangeIsStoredAndReadBack()
        {
            Assert.True(new CSettingLogic().ReadSequrity(ref ProgramBase._stSequrity));
            ProgramBase._stLocalData.LoginUser = LoginUserMode.Master;
            // The session logs in as Master with the stored password, so the form has a current
            // user.
            ProgramBase._stLocalData.Password = ProgramBase._stSequrity.Pass;
            using (FormHelper helper = new FormHelper())
            using (frmRegPassword form = new frmRegPassword())
            {
                FormHelper.Field<TextBox>(form, "txtOldPassword").Text = "1111";
                FormHelper.Field<TextBox>(form, "txtNewPassword1").Text = "2468";
                FormHelper.Field<TextBox>(form, "txtNewPassword2").Text = "2468";
                FormHelper.Call(form, "btnOk_Click", null, EventArgs.Empty);
                Assert.Equal("古いパスワードが間違っています。", helper.Messages.Last());

                // The test database's password must be 0000 for this change to succeed.
                FormHelper.Field<TextBox>(form, "txtOldPassword").Text = "0000";
                FormHelper.Call(form, "btnOk_Click", null, EventArgs.Empty);
                Assert.Equal("パスワードを更新しました。", helper.Messages.Last());

                // a second change in the same run takes the new password as the old one
                FormHelper.Field<TextBox>(form, "txtOldPassword").Text = "2468";
                FormHelper.Field<TextBox>(form, "txtNewPassword1").Text = "1357";
                FormHelper.Field<TextBox>(form, "txtNewPassword2").Text = "1357";
                FormHelper.Call(form, "btnOk_Click", null, EventArgs.Empty);
                Assert.Equal("パスワードを更新しました。", helper.Messages.Last());
            }
            // A fresh struct and a new CSettingLogic read the value back, and the stored Pass is
            // compared with the hex of the encrypted new password.
            stSequrity read = new stSequrity();
            read.init(ref read);
            Assert.True(new CSettingLogic().ReadSequrity(ref read));
            Assert.Equal(CCryptography.ToHexString(CCryptography.EncryptString("1357")), read.Pass);
        }
    }
}
