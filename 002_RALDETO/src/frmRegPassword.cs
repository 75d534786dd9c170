/*
 * Lets the logged-in master, User1 or User2 account change its own password. The OK handler
 * validates in a fixed order and stops at the first failure: all three fields filled, old password
 * correct, both new entries equal, new differs from old, and new differs from the other two
 * accounts. Passwords are compared as CCryptography.EncryptString output converted by ToHexString,
 * never as stored plain text. ExecChangePassword then writes four settings for the account,
 * updates the shared ProgramBase state and reloads security settings. DialogResult becomes OK only
 * when all of that succeeds; the cancel button returns Cancel.
 */
using System;
using System.Windows.Forms;
using RALDETO.Base;
using RALDETO.Logic;
using RALDETO.Database;

namespace RALDETO
{
    /// <summary>
    /// ログインパスワード変更画面
    /// </summary>
    public partial class frmRegPassword : Base.frmWinProcBase
    {
        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public frmRegPassword()
        {
            InitializeComponent();
        }
        #endregion

        #region イベントメソッド
        /// <summary>
        /// Each failed check shows a warning, focuses and selects the offending box, and returns
        /// without setting DialogResult, so the form stays open for another try.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // 古いパスワードの入力チェック
            if (this.txtOldPassword.Text.Length == 0)
            {
                MessageBox.Show("古いパスワードが入力されていません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtOldPassword.Focus();
                this.txtOldPassword.SelectAll();
                return;
            }

            // 新しいパスワードの入力チェック
            if (this.txtNewPassword1.Text.Length == 0)
            {
                MessageBox.Show("新しいパスワードが入力されていません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtNewPassword1.Focus();
                this.txtNewPassword1.SelectAll();
                return;
            }

            // 新しいパスワード（再入力）の入力チェック
            if (this.txtNewPassword2.Text.Length == 0)
            {
                MessageBox.Show("新しいパスワード（再入力）が入力されていません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtNewPassword2.Focus();
                this.txtNewPassword2.SelectAll();
                return;
            }

            // 古いパスワードのチェック
            string strCryptOldPassDb = String.Format("{0}", CCryptography.ToHexString(CCryptography.EncryptString(this.txtOldPassword.Text)));
            // The stored value is compared against the encrypted hex form of the typed text, so
            // the match only succeeds if both were produced by the same EncryptString and
            // ToHexString pipeline.
            if (ProgramBase._stLocalData.Password != strCryptOldPassDb)
            {
                MessageBox.Show("古いパスワードが間違っています。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtOldPassword.Focus();
                this.txtOldPassword.SelectAll();
                return;
            }

            // 新しいパスワードと新しいパスワード（再入力）のチェック
            if (txtNewPassword1.Text != this.txtNewPassword2.Text)
            {
                MessageBox.Show("再入力したパスワードが一致しません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtNewPassword2.Focus();
                this.txtNewPassword2.SelectAll();
                return;
            }
            // 古いパスワードと新しいパスワードのチェック
            if (this.txtOldPassword.Text == this.txtNewPassword1.Text)
            {
                // This compares plain text with ordinary C# string equality, which is
                // case-sensitive, so "Abc" after "abc" is accepted as a different password.
                MessageBox.Show("同じパスワードを使用することはできません。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.txtNewPassword1.Focus();
                this.txtNewPassword1.SelectAll();
                return;
            }
            // マスターパスワードと新しいパスワードのチェック
            string strCryptNewPass1 = String.Format("{0}", CCryptography.ToHexString(CCryptography.EncryptString(this.txtNewPassword1.Text)));
            // Each role checks the encrypted new password against the other two accounts: master
            // against stUser[0] and stUser[1], User1 against the master Pass and stUser[1], and
            // User2 against the master Pass and stUser[0]. A LoginUser value matching none of the
            // three skips these checks.
            if (ProgramBase._stLocalData.LoginUser == LoginUserMode.Master)
            {
                if (strCryptNewPass1 == ProgramBase._stSequrity.stUser[0].Pass)
                {
                    MessageBox.Show("マスターパスワードどユーザー１のパスワードが同じです。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtNewPassword1.Focus();
                    this.txtNewPassword1.SelectAll();
                    return;
                }
                else if (strCryptNewPass1 == ProgramBase._stSequrity.stUser[1].Pass)
                {
                    MessageBox.Show("マスターパスワードどユーザー２のパスワードが同じです。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtNewPassword1.Focus();
                    this.txtNewPassword1.SelectAll();
                    return;
                }

            }
            // ユーザー１と新しいパスワードのチェック
            else if (ProgramBase._stLocalData.LoginUser == LoginUserMode.User1)
            {
                if (strCryptNewPass1 == ProgramBase._stSequrity.Pass)
                {
                    MessageBox.Show("ユーザー１とマスターパスワードのパスワードが同じです。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtNewPassword1.Focus();
                    this.txtNewPassword1.SelectAll();
                    return;
                }
                else if (strCryptNewPass1 == ProgramBase._stSequrity.stUser[1].Pass)
                {
                    MessageBox.Show("ユーザー１とユーザー２のパスワードが同じです。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtNewPassword1.Focus();
                    this.txtNewPassword1.SelectAll();
                    return;
                }
            }
            // ユーザー２と新しいパスワードのチェック
            else if (ProgramBase._stLocalData.LoginUser == LoginUserMode.User2)
            {
                if (strCryptNewPass1 == ProgramBase._stSequrity.Pass)
                {
                    MessageBox.Show("ユーザー２とマスターパスワードのパスワードが同じです。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtNewPassword1.Focus();
                    this.txtNewPassword1.SelectAll();
                    return;
                }
                else if (strCryptNewPass1 == ProgramBase._stSequrity.stUser[0].Pass)
                {
                    MessageBox.Show("ユーザー２とユーザー１のパスワードが同じです。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtNewPassword1.Focus();
                    this.txtNewPassword1.SelectAll();
                    return;
                }
            }
            // パスワード変更実行
            if (ExecChangePassword())
            {
                // btnOk has no DialogResult of its own, so this assignment is what closes the
                // dialog with OK; when ExecChangePassword fails, the form stays open.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }

        }
        /// <summary>
        /// All three password boxes share this handler, and the cast relies on the designer wiring
        /// it only to TextBox controls.
        /// </summary>
        private void txtPassword_Enter(object sender, EventArgs e)
        {
            TextBox txt = (TextBox)sender;
            txt.SelectAll();
        }
        
        #endregion

        #region メソッド

        // パスワード変更実行
        private bool ExecChangePassword()
        {
            
            // データベース管理クラスのインスタンス化
            CDbTable_Setting cSysInfo = new CDbTable_Setting();
            // ユーザー名用
            string strUserName = string.Empty;
            // データベース登録用パスワード新しいパスワード
            string strCryptNewPass = String.Format("{0}", CCryptography.ToHexString(CCryptography.EncryptString(this.txtNewPassword1.Text)));
            // 現在日付
            DateTime dt = DateTime.Now;
            // 有効期限日用
            DateTime dt2 = new DateTime();
            // ロジッククラスのインスタンス化
            CSettingLogic lgcSetting = new CSettingLogic();
            // データベース登録用の変数
            string strDbStartTime = String.Format("{0:D4}/{1:D2}/{2:D2} 00:00:00",dt.Year,dt.Month,dt.Day);
            // データベース登録用の変数
            string strDbEndTime = string.Empty;
            // 利用可能期間が設定されている場合
            if (ProgramBase._stSequrity.PassLimit == "1")
            {
                // 有効期限計算
                dt2 = dt.AddDays(Int32.Parse(ProgramBase._stSequrity.PassPeriod));
                // The end date is one day before today plus PassPeriod. For example, with
                // PassPeriod "30", today counts as day 1 and EndTime falls on day 30 at 23:59:59,
                // which gives 30 days including today. Int32.Parse throws if PassPeriod is not
                // numeric. When PassLimit is not "1", strDbEndTime stays empty and is written
                // as-is.
                dt2 = dt2.AddDays(-1);
                // データベース登録用文字列
                strDbEndTime = String.Format("{0:D4}/{1:D2}/{2:D2} 23:59:59", dt2.Year, dt2.Month, dt2.Day);
            }
            
            #region ユーザー設定変更部分
            // マスターとしてログインした場合
            if (ProgramBase._stLocalData.LoginUser == LoginUserMode.Master)
            {
                // ユーザー名設定
                strUserName = "Security";
            }
            // ユーザー１としてログインした場合
            else if (ProgramBase._stLocalData.LoginUser == LoginUserMode.User1)
            {
                // ユーザー名設定
                strUserName = "User1";
            }
            // ユーザー２としてログインした場合
            else
            {
                // ユーザー名設定
                strUserName = "User2";                
            }

            // パスワード更新
            if (!cSysInfo.WriteSystemSetting(strUserName, "Password", strCryptNewPass))
            {
                // Each of the four writes is checked separately, and this method undoes none of
                // them. If a later write fails, the earlier ones stay in place, a warning is
                // logged with the ErrorMessage, an error box is shown, LoginStatus is cleared, and
                // the method returns false.
                Base.ProgramBase.WriteTextLog(LogType.WARNING, ProcessResult.UE_WARNING, LogCodeDetail._USER_W_RegPasswordFail, String.Format("設定の書き込みに失敗しました。({0})", cSysInfo.ErrorMessage));
                MessageBox.Show("設定の書き込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProgramBase._stLocalData.LoginStatus = false;
                return false;
            }
            // PasswordCheck receives the same encrypted value as Password.
            if (!cSysInfo.WriteSystemSetting(strUserName, "PasswordCheck", strCryptNewPass))
            {
                Base.ProgramBase.WriteTextLog(LogType.WARNING, ProcessResult.UE_WARNING, LogCodeDetail._USER_W_RegPasswordFail, String.Format("設定の書き込みに失敗しました。({0})", cSysInfo.ErrorMessage));
                MessageBox.Show("設定の書き込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProgramBase._stLocalData.LoginStatus = false;
                return false;
            }
            // 利用開始日の設定
            if (!cSysInfo.WriteSystemSetting(strUserName, "StartTime", strDbStartTime))
            {
                // StartTime is today at midnight, formatted with a four-digit year and two-digit
                // month and day.
                Base.ProgramBase.WriteTextLog(LogType.WARNING, ProcessResult.UE_WARNING, LogCodeDetail._USER_W_RegPasswordFail, String.Format("設定の書き込みに失敗しました。({0})", cSysInfo.ErrorMessage));
                MessageBox.Show("設定の書き込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProgramBase._stLocalData.LoginStatus = false;
                return false;
            }
            // 利用終了日の設定
            if (!cSysInfo.WriteSystemSetting(strUserName, "EndTime", strDbEndTime))
            {
                // When no usage period is set, an empty string is written here.
                Base.ProgramBase.WriteTextLog(LogType.WARNING, ProcessResult.UE_WARNING, LogCodeDetail._USER_W_RegPasswordFail, String.Format("設定の書き込みに失敗しました。({0})", cSysInfo.ErrorMessage));
                MessageBox.Show("設定の書き込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ProgramBase._stLocalData.LoginStatus = false;
                return false;
            }
            // 現在情報の更新
            ProgramBase._stLocalData.Password = strCryptNewPass;
            // マスターユーザーの場合
            if (ProgramBase._stLocalData.LoginUser == LoginUserMode.Master)
            {
                // The in-memory copies are changed only after all four writes succeed, so the next
                // old-password check compares against the new value.
                ProgramBase._stSequrity.Pass = strCryptNewPass;
                ProgramBase._stSequrity.PassCheck = strCryptNewPass;
            }
            // ユーザー１の場合
            else if (ProgramBase._stLocalData.LoginUser == LoginUserMode.User1)
            {
                ProgramBase._stSequrity.stUser[0].Pass = strCryptNewPass;
                ProgramBase._stSequrity.stUser[0].PassCheck = strCryptNewPass;
            }
            // ユーザー２の場合
            else
            {
                // This else branch catches any LoginUser that is neither Master nor User1,
                // matching the "User2" name chosen above.
                ProgramBase._stSequrity.stUser[1].Pass = strCryptNewPass;
                ProgramBase._stSequrity.stUser[1].PassCheck = strCryptNewPass;
            }

            // システム設定読み込み
            if (!lgcSetting.ReadSequrity(ref ProgramBase._stSequrity))
            {
                // ReadSequrity refills _stSequrity by reference from storage, replacing the values
                // just assigned. If it fails, the new password is already saved, but false is
                // returned so DialogResult stays unset, and LoginStatus is left untouched, unlike
                // after a failed write.
                Base.ProgramBase.WriteTextLog(LogType.WARNING, ProcessResult.UE_WARNING, LogCodeDetail._USER_W_RegPasswordFail, String.Format("設定読み込みに失敗しました。({0})", lgcSetting.ErrorMessage));
                MessageBox.Show("設定読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            #endregion

            Base.ProgramBase.WriteTextLog(LogType.INFO, ProcessResult.SUCCESS, LogCodeDetail._COMMON_I_Common, "パスワードを更新しました。");
            
            MessageBox.Show("パスワードを更新しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            // Returning true lets btnOk_Click set DialogResult to OK, which closes the dialog.
            return true;
        }
        #endregion
    }
}
