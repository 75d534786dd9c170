/*
 * Drives Windows Forms screens from tests. A 50 ms timer answers the drive selection and data
 * check dialogs, and it records and closes message boxes. Static helpers read non-public fields
 * and invoke non-public handlers by reflection. The timer only fires while the UI thread pumps
 * messages, so dialogs are answered only inside ShowDialog, a message box or a DoEvents loop.
 * Drive must be set before a drive selection dialog appears, and Messages keeps growing for the
 * helper's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace RALDETO.Tests
{
    /// <summary>
    /// 画面のテスト用：非公開のコントロールとイベント処理を呼び、表示されたメッセージボックスを記録して閉じる
    /// </summary>
    public sealed class FormHelper : IDisposable
    {
        private const BindingFlags ANY = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// A Windows Forms timer, so each tick runs on the UI thread that created the helper.
        /// </summary>
        private readonly Timer _Timer = new Timer() { Interval = 50 };

        /// <summary>
        /// 閉じたメッセージボックスの本文
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>
        /// ドライブ選択画面で選ぶフォルダ（区切り文字で終わる）
        /// </summary>
        public string Drive;

        public FormHelper()
        {
            _Timer.Tick += (s, e) =>
            {
                // The forms are copied first because closing a form removes it from
                // Application.OpenForms during the loop.
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (f is frmDriveSelect && f.Visible)
                    {
                        // Drive is added to the list before it is selected, so the dialog returns
                        // that folder whatever entries the list held.
                        ComboBox combo = Field<ComboBox>(f, "cmbDrive");
                        combo.Items.Add(Drive);
                        combo.SelectedItem = Drive;
                        f.DialogResult = DialogResult.OK;
                    }
                    else if (f is frmCheckData && f.Visible)
                    {
                        f.DialogResult = DialogResult.OK;
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        // AllText returns the private msgbox_text field when the form type has one
                        // and the form's Text otherwise; a box with no controls uses Text
                        // directly.
                        Messages.Add(f.Controls.Count > 0 ? AllText(f) : f.Text);
                        f.DialogResult = DialogResult.OK;
                        f.Close();
                    }
                }
            };
            _Timer.Start();
        }

        private static string AllText(Control c)
        {
            string text = c.Text;
            FieldInfo msg = c.GetType().GetField("msgbox_text", ANY);
            return msg != null ? (string)msg.GetValue(c) : text;
        }

        public static T Field<T>(object obj, string name)
        {
            // Walks up the base types because GetField does not return private fields declared on
            // a base class; MissingFieldException is thrown if no level has the name.
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, ANY);
                if (f != null)
                {
                    return (T)f.GetValue(obj);
                }
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object obj, string name, params object[] args)
        {
            object result = obj.GetType().GetMethod(name, ANY).Invoke(obj, args);
            // 作業スレッドが処理中画面を閉じて破棄し終えるまで待つ（その前に画面を破棄すると作業スレッドの Invoke が失敗する）
            FieldInfo field = obj.GetType().GetField("_waitProgressForm", ANY);
            Form wait = field == null ? null : (Form)field.GetValue(obj);
            while (wait != null && !wait.IsDisposed)
            {
                Application.DoEvents();
            }
            return result;
        }

        public void Dispose()
        {
            _Timer.Dispose();
        }
    }

    internal static class FormCollectionExtensions
    {
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms)
            {
                yield return f;
            }
        }
    }
}
