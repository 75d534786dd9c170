/*
 * Shows message channels in a grid, lets the user rename a channel or change its display colour,
 * and saves the edits. The constructor takes the action mode from ProgramBase and sizes the grid
 * for that mode in SetListView. ShowListView then reads the matching channel range through
 * CChannelLogic into MesTbl and fills one row per entry. Grid edits go to
 * CChannelLogic.UpdateChannelList, keyed by the row's MessageChannelId. Only the set button writes
 * them, through WriteChannel, and the form closes just when that write succeeds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALDETO.Base;
using RALDETO.Controls;
using RALDETO.SoundLogic;

namespace RALDETO
{
  public class frmChannelEdit : frmWinProcBase
  {
    /// <summary>
    /// Holds MesTbl, the channel list that every grid handler reads; grid row i corresponds to
    /// MesTbl[i].
    /// </summary>
    protected CChannelLogic ChLogic;

    /// <summary>
    /// Fixed once at construction; it picks both how many rows the grid gets and which channel
    /// range is read.
    /// </summary>
    protected ActionMode Mode;

    private CColorDialog ColorDialog;

    private System.ComponentModel.IContainer components;

    protected DataGridView dgvChannel;

    private Button btnClose;

    private Button btnSet;

    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;

    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn5;

    public frmChannelEdit()
    {
      this.InitializeComponent();
      // Mode must be set before SetListView and ShowListView, because both switch on it.
      this.Mode = ProgramBase._stInitSelect.ActMode;
      this.ChLogic = new CChannelLogic();
      this.ColorDialog = new CColorDialog();
      this.dgvChannel.RowsDefaultCellStyle.BackColor = ProgramBase.LISTVIEW_EVENROW_COLOR;
      this.dgvChannel.AlternatingRowsDefaultCellStyle.BackColor = ProgramBase.LISTVIEW_ODDROW_COLOR;
      // Rows must exist before the fill, because the fill writes into Rows[i] by index.
      this.SetListView();
      this.ShowListView();
    }

    /// <summary>
    /// Returns the result of WriteChannel unchanged; a false result keeps the form open in
    /// btnSet_Click.
    /// </summary>
    protected bool UpdateMessageTbl()
    {
      if (!this.ChLogic.WriteChannel())
      {
        return false;
      }
      return true;
    }

    private void SetListView()
    {
      this.dgvChannel.Rows.Clear();
      // The row counts match the upper bounds that ShowListView passes to ReadChannel: 99, 30 and
      // 10. For TS500_ExtSound no rows are added and nothing is read, so the grid stays empty.
      switch (this.Mode)
      {
      case ActionMode.TS500_Basic:
        this.dgvChannel.Rows.Add(99);
        break;
      case ActionMode.TS500F_Basic:
        this.dgvChannel.Rows.Add(99);
        break;
      case ActionMode.TS500F_Select:
        this.dgvChannel.Rows.Add(30);
        break;
      case ActionMode.TS500B_Basic:
        this.dgvChannel.Rows.Add(10);
        break;
      case ActionMode.TS500B_Select:
        this.dgvChannel.Rows.Add(10);
        break;
      case ActionMode.TS500_ExtSound:
        break;
      }
    }

    protected void ShowListView()
    {
      switch (this.Mode)
      {
      case ActionMode.TS500_Basic:
        this.ShowListView_NomalBasic();
        break;
      case ActionMode.TS500F_Basic:
        this.ShowListView_NomalBasic();
        break;
      case ActionMode.TS500F_Select:
        this.ShowListView_FSelect();
        break;
      case ActionMode.TS500B_Basic:
        this.ShowListView_B();
        break;
      case ActionMode.TS500B_Select:
        this.ShowListView_B();
        break;
      case ActionMode.TS500_ExtSound:
        break;
      }
    }

    /// <summary>
    /// Clears MesTbl, reads channels 1 to 99, then fills the columns in ChannelList order. The
    /// "{0,2}" format pads the id, so 7 shows as " 7". The colour column gets only a background
    /// colour, and the time column comes from the record length and format. If the read fails, a
    /// warning is logged and shown, and the rows stay blank.
    /// </summary>
    protected void ShowListView_NomalBasic()
    {
      this.ChLogic.MesTbl.Clear();
      if (!this.ChLogic.ReadChannel(1, 99))
      {
        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("データベースの読み込みに失敗しました。{0}{1}", "\r\n", this.ChLogic.ErrorMessage));
        MessageBox.Show("設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        return;
      }
      for (int i = 0; i < this.ChLogic.MesTbl.Count; i++)
      {
        int num = this.ChLogic.MesTbl[i].MessageChannelId;
        this.dgvChannel.Rows[i].Cells[0].Value = string.Format("{0,2}", num);
        this.dgvChannel.Rows[i].Cells[2].Value = this.ChLogic.GetChannelName(num);
        this.dgvChannel.Rows[i].Cells[3].Value = CCommonLogic.GetSoundTimeStamp(this.ChLogic.GetRecordLength(num), (CWaveHeader.FormatFlag)this.ChLogic.GetFormat(num));
        this.dgvChannel.Rows[i].Cells[1].Style.BackColor = CCommonLogic.IntToColor(this.ChLogic.GetViewColor(num));
        this.dgvChannel.Rows[i].Cells[4].Value = CCommonLogic.GetHoyaFlagImage(this.ChLogic.GetHoyaFlag(num));
      }
    }

    /// <summary>
    /// Same fill as ShowListView_NomalBasic, limited to channels 1 to 30.
    /// </summary>
    protected void ShowListView_FSelect()
    {
      this.ChLogic.MesTbl.Clear();
      if (!this.ChLogic.ReadChannel(1, 30))
      {
        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("データベースの読み込みに失敗しました。{0}{1}", "\r\n", this.ChLogic.ErrorMessage));
        MessageBox.Show("設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        return;
      }
      for (int i = 0; i < this.ChLogic.MesTbl.Count; i++)
      {
        int num = this.ChLogic.MesTbl[i].MessageChannelId;
        this.dgvChannel.Rows[i].Cells[0].Value = string.Format("{0,2}", num);
        this.dgvChannel.Rows[i].Cells[2].Value = this.ChLogic.GetChannelName(num);
        this.dgvChannel.Rows[i].Cells[3].Value = CCommonLogic.GetSoundTimeStamp(this.ChLogic.GetRecordLength(num), (CWaveHeader.FormatFlag)this.ChLogic.GetFormat(num));
        this.dgvChannel.Rows[i].Cells[1].Style.BackColor = CCommonLogic.IntToColor(this.ChLogic.GetViewColor(num));
        this.dgvChannel.Rows[i].Cells[4].Value = CCommonLogic.GetHoyaFlagImage(this.ChLogic.GetHoyaFlag(num));
      }
    }

    /// <summary>
    /// Same fill again, limited to channels 1 to 10; both TS500B modes use it.
    /// </summary>
    protected void ShowListView_B()
    {
      this.ChLogic.MesTbl.Clear();
      if (!this.ChLogic.ReadChannel(1, 10))
      {
        ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, string.Format("データベースの読み込みに失敗しました。{0}{1}", "\r\n", this.ChLogic.ErrorMessage));
        MessageBox.Show("設定の読み込みに失敗しました。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        return;
      }
      for (int i = 0; i < this.ChLogic.MesTbl.Count; i++)
      {
        int num = this.ChLogic.MesTbl[i].MessageChannelId;
        this.dgvChannel.Rows[i].Cells[0].Value = string.Format("{0,2}", num);
        this.dgvChannel.Rows[i].Cells[2].Value = this.ChLogic.GetChannelName(num);
        this.dgvChannel.Rows[i].Cells[3].Value = CCommonLogic.GetSoundTimeStamp(this.ChLogic.GetRecordLength(num), (CWaveHeader.FormatFlag)this.ChLogic.GetFormat(num));
        this.dgvChannel.Rows[i].Cells[1].Style.BackColor = CCommonLogic.IntToColor(this.ChLogic.GetViewColor(num));
        this.dgvChannel.Rows[i].Cells[4].Value = CCommonLogic.GetHoyaFlagImage(this.ChLogic.GetHoyaFlag(num));
      }
    }

    private void dgvChannel_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
    {
      // Acts only on the colour column. It skips the header row (-1) and any row past the end of
      // MesTbl.
      if (e.ColumnIndex == 1 && e.RowIndex != -1 && e.RowIndex < this.ChLogic.MesTbl.Count)
      {
        // The dialog opens preset to the cell's current colour.
        this.ColorDialog.SelectedColor = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor;
        if (this.ColorDialog.ShowDialog() == DialogResult.OK)
        {
          // Stores the colour as an int through ColorToInt. The change stays in ChLogic until
          // WriteChannel runs.
          this.ChLogic.UpdateChannelList(this.ChLogic.MesTbl[e.RowIndex].MessageChannelId, CCommonLogic.ColorToInt(this.ColorDialog.SelectedColor));
          ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = this.ColorDialog.SelectedColor;
        }
      }
    }

    private void dgvChannel_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Setting a cell value in code also raises this event, so each name written by the
      // ShowListView fill also passes through this check.
      if (e.ColumnIndex == 2 && e.RowIndex >= 0 && e.RowIndex < this.ChLogic.MesTbl.Count)
      {
        string text = ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
        string text2 = "";
        // The limit of 10 matches MaxInputLength on the name column. On failure, the cell is reset
        // to the stored name from GetChannelName.
        if (!ProgramBase.LengthCheck("メッセージ名", text, 10, ref text2))
        {
          ProgramBase.WriteTextLog(LogType.WARNING, 256, 0, "メッセージ名に使用できない文字が含まれています。");
          MessageBox.Show("メッセージ名に使用できない文字が含まれています。", "TS-500Fデータ入力ソフト", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
          ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Value = this.ChLogic.GetChannelName(this.ChLogic.MesTbl[e.RowIndex].MessageChannelId);
        }
        else
        {
          this.ChLogic.UpdateChannelList(this.ChLogic.MesTbl[e.RowIndex].MessageChannelId, text);
        }
      }
    }

    private void btnSet_Click(object sender, EventArgs e)
    {
      // If the write fails, the form stays open and the edits remain in ChLogic.
      if (this.UpdateMessageTbl())
      {
        base.Close();
      }
    }

    private void btnClose_Click(object sender, EventArgs e)
    {
      // Closes without calling WriteChannel, so edits held in ChLogic are not written by this
      // form.
      base.Close();
    }

    private void dgvChannel_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
    {
      // Applies only to a selected row whose MesTbl entry has ExistFlag 1, and only when the
      // background is being painted. It sets the colour cell from that entry's ViewColor, so the
      // full-row selection does not hide the channel colour.
      if (e.RowIndex != -1 && e.ColumnIndex == 1 && this.dgvChannel.Rows[e.RowIndex].Selected && e.RowIndex < this.ChLogic.MesTbl.Count && this.ChLogic.MesTbl[e.RowIndex].ExistFlag == 1 && (e.PaintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
      {
        ((DataGridView)sender).Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = CCommonLogic.IntToColor(this.ChLogic.MesTbl[e.RowIndex].ViewColor);
        // Paints only the background. Setting Handled then stops the default painting, including
        // the selection highlight, for this cell.
        e.Paint(e.ClipBounds, DataGridViewPaintParts.Background);
        e.Handled = true;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChannelEdit));
      this.dgvChannel = new DataGridView();
      this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
      this.dataGridViewTextBoxColumn5 = new DataGridViewTextBoxColumn();
      this.btnClose = new Button();
      this.btnSet = new Button();
      ((System.ComponentModel.ISupportInitialize)this.dgvChannel).BeginInit();
      base.SuspendLayout();
      this.dgvChannel.AllowUserToAddRows = false;
      this.dgvChannel.AllowUserToDeleteRows = false;
      this.dgvChannel.AllowUserToResizeColumns = false;
      this.dgvChannel.AllowUserToResizeRows = false;
      this.dgvChannel.ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
      dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle.BackColor = SystemColors.Control;
      dataGridViewCellStyle.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
      dataGridViewCellStyle.ForeColor = SystemColors.WindowText;
      dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
      dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
      dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
      this.dgvChannel.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
      this.dgvChannel.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvChannel.Columns.AddRange(new DataGridViewColumn[]
      {
        this.dataGridViewTextBoxColumn1,
        this.dataGridViewTextBoxColumn2,
        this.dataGridViewTextBoxColumn3,
        this.dataGridViewTextBoxColumn4,
        this.dataGridViewTextBoxColumn5
      });
      this.dgvChannel.Location = new Point(12, 12);
      this.dgvChannel.MultiSelect = false;
      this.dgvChannel.Name = "dgvChannel";
      dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle2.BackColor = SystemColors.Control;
      dataGridViewCellStyle2.Font = new Font("MS UI Gothic", 9f, FontStyle.Regular, GraphicsUnit.Point, 128);
      dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
      dataGridViewCellStyle2.NullValue = null;
      dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
      dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
      dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
      this.dgvChannel.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
      this.dgvChannel.RowHeadersVisible = false;
      this.dgvChannel.RowHeadersWidth = 25;
      dataGridViewCellStyle3.NullValue = null;
      this.dgvChannel.RowsDefaultCellStyle = dataGridViewCellStyle3;
      this.dgvChannel.RowTemplate.Height = 21;
      this.dgvChannel.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.dgvChannel.Size = new Size(310, 475);
      this.dgvChannel.StandardTab = true;
      this.dgvChannel.TabIndex = 0;
      this.dgvChannel.CellDoubleClick += this.dgvChannel_CellDoubleClick;
      this.dgvChannel.CellPainting += this.dgvChannel_CellPainting;
      this.dgvChannel.CellValueChanged += this.dgvChannel_CellValueChanged;
      dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
      this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle4;
      this.dataGridViewTextBoxColumn1.HeaderText = "ch";
      this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
      this.dataGridViewTextBoxColumn1.ReadOnly = true;
      this.dataGridViewTextBoxColumn1.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.dataGridViewTextBoxColumn1.Width = 25;
      this.dataGridViewTextBoxColumn2.HeaderText = "";
      this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
      this.dataGridViewTextBoxColumn2.ReadOnly = true;
      this.dataGridViewTextBoxColumn2.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.dataGridViewTextBoxColumn2.Width = 20;
      this.dataGridViewTextBoxColumn3.HeaderText = "メッセージ名";
      this.dataGridViewTextBoxColumn3.MaxInputLength = 10;
      this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
      this.dataGridViewTextBoxColumn3.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.dataGridViewTextBoxColumn3.Width = 135;
      dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
      this.dataGridViewTextBoxColumn4.DefaultCellStyle = dataGridViewCellStyle5;
      this.dataGridViewTextBoxColumn4.HeaderText = "時間";
      this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
      this.dataGridViewTextBoxColumn4.ReadOnly = true;
      this.dataGridViewTextBoxColumn4.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.dataGridViewTextBoxColumn4.Width = 50;
      dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleCenter;
      this.dataGridViewTextBoxColumn5.DefaultCellStyle = dataGridViewCellStyle6;
      this.dataGridViewTextBoxColumn5.HeaderText = "音声合成";
      this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
      this.dataGridViewTextBoxColumn5.ReadOnly = true;
      this.dataGridViewTextBoxColumn5.SortMode = DataGridViewColumnSortMode.NotSortable;
      this.dataGridViewTextBoxColumn5.Width = 60;
      this.btnClose.Location = new Point(222, 501);
      this.btnClose.Name = "btnClose";
      this.btnClose.Size = new Size(100, 30);
      this.btnClose.TabIndex = 2;
      this.btnClose.Text = "閉じる";
      this.btnClose.UseVisualStyleBackColor = true;
      this.btnClose.Click += this.btnClose_Click;
      this.btnSet.Location = new Point(96, 501);
      this.btnSet.Name = "btnSet";
      this.btnSet.Size = new Size(100, 30);
      this.btnSet.TabIndex = 1;
      this.btnSet.Text = "登録";
      this.btnSet.UseVisualStyleBackColor = true;
      this.btnSet.Click += this.btnSet_Click;
      base.AutoScaleDimensions = new SizeF(6f, 12f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(334, 542);
      base.Controls.Add(this.btnSet);
      base.Controls.Add(this.btnClose);
      base.Controls.Add(this.dgvChannel);
      base.FormBorderStyle = FormBorderStyle.FixedDialog;
      base.Icon = (Icon)resources.GetObject("$this.Icon");
      base.MaximizeBox = false;
      base.MinimizeBox = false;
      base.Name = "frmChannelEdit";
      base.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "メッセージ名編集";
      ((System.ComponentModel.ISupportInitialize)this.dgvChannel).EndInit();
      base.ResumeLayout(false);
    }

    /// <summary>
    /// Values 0 to 4 match the column indexes that the fill and handlers use as literal numbers;
    /// for example, NAME is 2, the only editable column.
    /// </summary>
    public enum ChannelList
    {
      CHANNEL,
      COLOR,
      NAME,
      LENGTH,
      HOYA
    }
  }
}
