using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RALDETO_MAG
{
    partial class frmMain
    {
        private static System.Timers.Timer _Timer = new System.Timers.Timer();
        private static Timer _StartTimer = new Timer();
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.TskTray = new NotifyIcon(components);
            this.TskMenu = new ContextMenuStrip(components);
            this.tsmEnd = new ToolStripMenuItem();
            this.TskMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // TskTray
            // 
            this.TskTray.ContextMenuStrip = this.TskMenu;
            this.TskTray.Icon = (Icon)resources.GetObject("TskTray.Icon");
            this.TskTray.Text = "TS-500PC-MAG";
            // 
            // TskMenu
            // 
            this.TskMenu.Items.AddRange(new ToolStripItem[] { this.tsmEnd });
            this.TskMenu.Name = "TskMenu";
            this.TskMenu.Size = new System.Drawing.Size(118, 26);
            // 
            // tsmEnd
            // 
            this.tsmEnd.Name = "tsmEnd";
            this.tsmEnd.Size = new System.Drawing.Size(117, 22);
            this.tsmEnd.Text = "終了(&E)";
            this.tsmEnd.Click += new System.EventHandler(this.tsmEnd_Click);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(284, 61);
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMain";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.frmMain_Load);
            this.TskMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        public NotifyIcon TskTray;
        private ContextMenuStrip TskMenu;
        private ToolStripMenuItem tsmEnd;
    }
}
