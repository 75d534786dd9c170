namespace RALDETO
{
    partial class frmMainMenu
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windowsフォームデザイナで生成されたコード

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMainMenu));
            this.btnCountMonitor = new System.Windows.Forms.Button();
            this.btnUsbRead = new System.Windows.Forms.Button();
            this.btnUsbWrite = new System.Windows.Forms.Button();
            this.btnMachineRead = new System.Windows.Forms.Button();
            this.btnMachineWrite = new System.Windows.Forms.Button();
            this.btnChannelEdit = new System.Windows.Forms.Button();
            this.btnRegPassword = new System.Windows.Forms.Button();
            this.btnEnd = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCountMonitor
            // 
            this.btnCountMonitor.Location = new System.Drawing.Point(20, 20);
            this.btnCountMonitor.Name = "btnCountMonitor";
            this.btnCountMonitor.Size = new System.Drawing.Size(200, 40);
            this.btnCountMonitor.TabIndex = 0;
            this.btnCountMonitor.Text = "件数モニタ";
            this.btnCountMonitor.Click += new System.EventHandler(this.btnCountMonitor_Click);
            // 
            // btnUsbRead
            // 
            this.btnUsbRead.Location = new System.Drawing.Point(20, 70);
            this.btnUsbRead.Name = "btnUsbRead";
            this.btnUsbRead.Size = new System.Drawing.Size(200, 40);
            this.btnUsbRead.TabIndex = 1;
            this.btnUsbRead.Text = "USB読込";
            this.btnUsbRead.Click += new System.EventHandler(this.btnUsbRead_Click);
            // 
            // btnUsbWrite
            // 
            this.btnUsbWrite.Location = new System.Drawing.Point(240, 70);
            this.btnUsbWrite.Name = "btnUsbWrite";
            this.btnUsbWrite.Size = new System.Drawing.Size(200, 40);
            this.btnUsbWrite.TabIndex = 2;
            this.btnUsbWrite.Text = "USB書込";
            this.btnUsbWrite.Click += new System.EventHandler(this.btnUsbWrite_Click);
            // 
            // btnMachineRead
            // 
            this.btnMachineRead.Location = new System.Drawing.Point(20, 120);
            this.btnMachineRead.Name = "btnMachineRead";
            this.btnMachineRead.Size = new System.Drawing.Size(200, 40);
            this.btnMachineRead.TabIndex = 3;
            this.btnMachineRead.Text = "装置読込";
            this.btnMachineRead.Click += new System.EventHandler(this.btnMachineRead_Click);
            // 
            // btnMachineWrite
            // 
            this.btnMachineWrite.Location = new System.Drawing.Point(240, 120);
            this.btnMachineWrite.Name = "btnMachineWrite";
            this.btnMachineWrite.Size = new System.Drawing.Size(200, 40);
            this.btnMachineWrite.TabIndex = 4;
            this.btnMachineWrite.Text = "装置書込";
            this.btnMachineWrite.Click += new System.EventHandler(this.btnMachineWrite_Click);
            // 
            // btnChannelEdit
            // 
            this.btnChannelEdit.Location = new System.Drawing.Point(20, 170);
            this.btnChannelEdit.Name = "btnChannelEdit";
            this.btnChannelEdit.Size = new System.Drawing.Size(200, 40);
            this.btnChannelEdit.TabIndex = 5;
            this.btnChannelEdit.Text = "メッセージ名編集";
            this.btnChannelEdit.Click += new System.EventHandler(this.btnChannelEdit_Click);
            // 
            // btnRegPassword
            // 
            this.btnRegPassword.Location = new System.Drawing.Point(240, 170);
            this.btnRegPassword.Name = "btnRegPassword";
            this.btnRegPassword.Size = new System.Drawing.Size(200, 40);
            this.btnRegPassword.TabIndex = 6;
            this.btnRegPassword.Text = "パスワード変更";
            this.btnRegPassword.Click += new System.EventHandler(this.btnRegPassword_Click);
            // 
            // btnEnd
            // 
            this.btnEnd.Location = new System.Drawing.Point(240, 230);
            this.btnEnd.Name = "btnEnd";
            this.btnEnd.Size = new System.Drawing.Size(200, 40);
            this.btnEnd.TabIndex = 7;
            this.btnEnd.Text = "終了";
            this.btnEnd.Click += new System.EventHandler(this.btnEnd_Click);
            // 
            // frmMainMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 290);
            this.Controls.Add(this.btnCountMonitor);
            this.Controls.Add(this.btnUsbRead);
            this.Controls.Add(this.btnUsbWrite);
            this.Controls.Add(this.btnMachineRead);
            this.Controls.Add(this.btnMachineWrite);
            this.Controls.Add(this.btnChannelEdit);
            this.Controls.Add(this.btnRegPassword);
            this.Controls.Add(this.btnEnd);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmMainMenu";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "TS-500Fデータ入力ソフト";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCountMonitor;
        private System.Windows.Forms.Button btnUsbRead;
        private System.Windows.Forms.Button btnUsbWrite;
        private System.Windows.Forms.Button btnMachineRead;
        private System.Windows.Forms.Button btnMachineWrite;
        private System.Windows.Forms.Button btnChannelEdit;
        private System.Windows.Forms.Button btnRegPassword;
        private System.Windows.Forms.Button btnEnd;
    }
}
