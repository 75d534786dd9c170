/*
 * A ColorDialog whose SelectedColor property reads and writes the dialog's own Color directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace RALDETO.Controls
{
    /// <summary>
    /// 表示色の選択画面
    /// </summary>
    public class CColorDialog : ColorDialog
    {
        /// <summary>
        /// 選択した色
        /// </summary>
        public Color SelectedColor
        {
            get { return Color; }
            set { Color = value; }
        }
    }
}
