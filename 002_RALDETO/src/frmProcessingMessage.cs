/*
 * Shows a small waiting dialog while a caller-supplied delegate runs on a BackgroundWorker, then
 * closes itself. The caller sets Message and _BackGroundAction before showing the form. Load
 * copies the message into the label, and Shown starts the worker. DoWork invokes the delegate off
 * the UI thread, and RunWorkerCompleted closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALDETO
{
    /// <summary>
    /// 処理中を示す画面クラス
    /// </summary>
    public partial class frmProcessingMessage : Base.frmWinProcBase
    {
        #region フィールド

        private string _Message;

        /// <summary>
        /// Runs on a thread-pool thread inside DoWork, so it should not touch controls directly; it
        /// must be assigned before Shown fires or no work is started.
        /// </summary>
        public Action _BackGroundAction;

        #endregion

        #region プロパティ

        /// <summary>
        /// 画面に表示するメッセージを設定、又は取得します。
        /// </summary>
        [Browsable(true),Description("画面に表示するメッセージを示します。")]
        public string Message
        {
            set
            {
                _Message = value;
            }
            get
            {
                return _Message;
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public frmProcessingMessage()
        {
            InitializeComponent();
        }
        #endregion

        #region オーバーライドメソッド
        /// <summary>
        /// コントロールが作成されるときにオーバーライドが必要なパラメータ。
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams param = base.CreateParams;
                // ORs the 0x200 class-style bit into whatever style the base form returns, keeping
                // the base's bits intact.
                param.ClassStyle = param.ClassStyle | 0x200;
                return param;
            }
        }

        #endregion

        #region イベントメソッド

        private void frmProcessingMessage_Load(object sender, EventArgs e)
        {
            // Null keeps the designer's default text, while an empty string replaces it with a
            // blank label.
            if (Message != null)
            {
                lblMessage.Text = Message;
            }
        }

        private void frmProcessingMessage_Shown(object sender, EventArgs e)
        {
            if (_BackGroundAction != null)
            {
                // Starting in Shown rather than Load lets the dialog appear on screen before the
                // work begins.
                this.bgwAction.RunWorkerAsync();
            }
        }

        private void bgwAction_DoWork(object sender, DoWorkEventArgs e)
        {
            // Any exception thrown here is captured by the BackgroundWorker instead of reaching
            // the UI thread.
            _BackGroundAction.Invoke();
        }

        private void bgwAction_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form closes whether the action finished or threw. An exception from the action
            // arrives in e.Error and is reported to the caller as DialogResult.Abort.
            if (e.Error != null) { DialogResult = DialogResult.Abort; }
            Close();
        }

        #endregion
    }
}
