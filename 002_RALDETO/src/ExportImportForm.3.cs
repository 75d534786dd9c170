/*
 * Holds part of the import dialog: a wait on the TCP send flag, processing-mode constants,
 * disposal, and the designer layout that wires the message grid, the select-all checkboxes and the
 * read and close buttons to their handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Threading;
using RALDETO.Base;

namespace RALDETO
{
    public partial class frmExportIｍport : frmWinProcBase
    {
        /// <summary>
        /// Blocks the calling thread while _TcpSending is set, polling every 500 ms, and gives up
        /// after 11 sleeps (Cnt 0 to 10), about 5.5 seconds, even if sending continues.
        /// </summary>
        private void WaitTcpSend()
        {
            int Cnt = 0;

            if (_TcpSending)
            {
                while (true)
                {
                    if (_TcpSending == false)
                    {
                        break;
                    }
                    else if (Cnt > 10)
                    {
                        break;
                    }
                    Cnt++;
                    Thread.Sleep(500);
                }
            }
        }

        public static int PROC_MODE_NONE = 0;      //なにもしてない
        public static int PROC_MODE_PROCESS = 1;   //処理中
        public static int PROC_MODE_FIN = 2;       //処理終了

        /// <summary>
        /// Designer components are released only on explicit disposal, before the base form cleans
        /// up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windowsフォームデザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportIｍport));
            this.btnExport = new System.Windows.Forms.Button();
            this.btnReturn = new System.Windows.Forms.Button();
            this.chbAllSelect = new System.Windows.Forms.CheckBox();
            this.gbxAllSelect = new System.Windows.Forms.GroupBox();
            this.lblMes = new System.Windows.Forms.Label();
            this.chbMes = new System.Windows.Forms.CheckBox();
            this.chbSchedule = new System.Windows.Forms.CheckBox();
            this.chbInitSet = new System.Windows.Forms.CheckBox();
            this.gbxMes = new System.Windows.Forms.GroupBox();
            this.chbMessAllSelect = new System.Windows.Forms.CheckBox();
            this.dgvMes = new System.Windows.Forms.DataGridView();
            this.check = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Chanel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MessageName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.gbxAllSelect.SuspendLayout();
            this.gbxMes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMes)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(406, 364);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(100, 46);
            this.btnExport.TabIndex = 2;
            this.btnExport.Text = "読込";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnReturn
            // 
            this.btnReturn.Location = new System.Drawing.Point(512, 364);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(100, 46);
            this.btnReturn.TabIndex = 3;
            this.btnReturn.Text = "閉じる";
            this.btnReturn.UseVisualStyleBackColor = true;
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            // 
            // chbAllSelect
            // 
            this.chbAllSelect.AutoSize = true;
            this.chbAllSelect.Location = new System.Drawing.Point(11, 7);
            this.chbAllSelect.Name = "chbAllSelect";
            this.chbAllSelect.Size = new System.Drawing.Size(45, 16);
            this.chbAllSelect.TabIndex = 0;
            this.chbAllSelect.Text = "全て";
            this.chbAllSelect.UseVisualStyleBackColor = true;
            this.chbAllSelect.CheckedChanged += new System.EventHandler(this.chbAllSelect_CheckedChanged);
            // 
            // gbxAllSelect
            // 
            this.gbxAllSelect.Controls.Add(this.lblMes);
            this.gbxAllSelect.Controls.Add(this.chbMes);
            this.gbxAllSelect.Controls.Add(this.chbSchedule);
            this.gbxAllSelect.Controls.Add(this.chbInitSet);
            this.gbxAllSelect.Controls.Add(this.gbxMes);
            this.gbxAllSelect.Location = new System.Drawing.Point(12, 18);
            this.gbxAllSelect.Name = "gbxAllSelect";
            this.gbxAllSelect.Size = new System.Drawing.Size(600, 328);
            this.gbxAllSelect.TabIndex = 1;
            this.gbxAllSelect.TabStop = false;
            // 
            // lblMes
            // 
            this.lblMes.AutoSize = true;
            this.lblMes.Location = new System.Drawing.Point(39, 147);
            this.lblMes.Name = "lblMes";
            this.lblMes.Size = new System.Drawing.Size(134, 12);
            this.lblMes.TabIndex = 2;
            this.lblMes.Text = "・全メッセージ選択した場合";
            // 
            // chbMes
            // 
            this.chbMes.AutoSize = true;
            this.chbMes.Checked = true;
            this.chbMes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbMes.Location = new System.Drawing.Point(223, 18);
            this.chbMes.Name = "chbMes";
            this.chbMes.Size = new System.Drawing.Size(69, 16);
            this.chbMes.TabIndex = 0;
            this.chbMes.Text = "メッセージ";
            this.chbMes.UseVisualStyleBackColor = true;
            this.chbMes.Visible = false;
            // 
            // chbSchedule
            // 
            this.chbSchedule.AutoSize = true;
            this.chbSchedule.Location = new System.Drawing.Point(41, 96);
            this.chbSchedule.Name = "chbSchedule";
            this.chbSchedule.Size = new System.Drawing.Size(80, 16);
            this.chbSchedule.TabIndex = 1;
            this.chbSchedule.Text = "スケジュール";
            this.chbSchedule.UseVisualStyleBackColor = true;
            // 
            // chbInitSet
            // 
            this.chbInitSet.AutoSize = true;
            this.chbInitSet.Location = new System.Drawing.Point(41, 56);
            this.chbInitSet.Name = "chbInitSet";
            this.chbInitSet.Size = new System.Drawing.Size(48, 16);
            this.chbInitSet.TabIndex = 0;
            this.chbInitSet.Text = "設定";
            this.chbInitSet.UseVisualStyleBackColor = true;
            // 
            // gbxMes
            // 
            this.gbxMes.Controls.Add(this.chbMessAllSelect);
            this.gbxMes.Controls.Add(this.dgvMes);
            this.gbxMes.Location = new System.Drawing.Point(298, 18);
            this.gbxMes.Name = "gbxMes";
            this.gbxMes.Size = new System.Drawing.Size(296, 291);
            this.gbxMes.TabIndex = 1;
            this.gbxMes.TabStop = false;
            // 
            // chbMessAllSelect
            // 
            this.chbMessAllSelect.AutoSize = true;
            this.chbMessAllSelect.Location = new System.Drawing.Point(28, 23);
            this.chbMessAllSelect.Name = "chbMessAllSelect";
            this.chbMessAllSelect.Size = new System.Drawing.Size(15, 14);
            this.chbMessAllSelect.TabIndex = 0;
            this.chbMessAllSelect.UseVisualStyleBackColor = true;
            this.chbMessAllSelect.CheckedChanged += new System.EventHandler(this.chbMessAllSelect_CheckedChanged);
            // 
            // dgvMes
            // 
            this.dgvMes.AllowUserToAddRows = false;
            this.dgvMes.AllowUserToDeleteRows = false;
            this.dgvMes.AllowUserToResizeColumns = false;
            this.dgvMes.AllowUserToResizeRows = false;
            this.dgvMes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvMes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.check,
            this.Chanel,
            this.MessageName});
            this.dgvMes.Location = new System.Drawing.Point(20, 18);
            this.dgvMes.Name = "dgvMes";
            this.dgvMes.RowHeadersVisible = false;
            this.dgvMes.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvMes.RowTemplate.Height = 21;
            this.dgvMes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvMes.Size = new System.Drawing.Size(256, 253);
            this.dgvMes.StandardTab = true;
            this.dgvMes.TabIndex = 2;
            this.dgvMes.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvMes_CellContentClick);
            // 
            // check
            // 
            this.check.HeaderText = "";
            this.check.Name = "check";
            this.check.Width = 30;
            // 
            // Chanel
            // 
            this.Chanel.HeaderText = "ch";
            this.Chanel.Name = "Chanel";
            this.Chanel.ReadOnly = true;
            this.Chanel.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Chanel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Chanel.Width = 40;
            // 
            // MessageName
            // 
            this.MessageName.HeaderText = "メッセージ名";
            this.MessageName.Name = "MessageName";
            this.MessageName.ReadOnly = true;
            this.MessageName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.MessageName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.MessageName.Width = 165;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chbAllSelect);
            this.panel2.Location = new System.Drawing.Point(18, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(93, 30);
            this.panel2.TabIndex = 0;
            // 
            // ExportImportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 422);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.gbxAllSelect);
            this.Controls.Add(this.btnReturn);
            this.Controls.Add(this.btnExport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(640, 460);
            this.MinimizeBox = false;
            this.Name = "frmExportIｍport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "読込";
            this.Load += new System.EventHandler(this.frmExportIｍport_Load);
            this.gbxAllSelect.ResumeLayout(false);
            this.gbxAllSelect.PerformLayout();
            this.gbxMes.ResumeLayout(false);
            this.gbxMes.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvMes)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
