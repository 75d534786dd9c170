namespace RALDETO
{
    partial class frmExportIｍport
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnReturn;
        private System.Windows.Forms.CheckBox chbAllSelect;
        private System.Windows.Forms.GroupBox gbxAllSelect;
        private System.Windows.Forms.CheckBox chbSchedule;
        private System.Windows.Forms.CheckBox chbInitSet;
        private System.Windows.Forms.GroupBox gbxMes;
        private System.Windows.Forms.CheckBox chbMessAllSelect;
        private System.Windows.Forms.CheckBox chbMes;
        private System.Windows.Forms.DataGridViewTextBoxColumn Chanel;
        private System.Windows.Forms.DataGridViewTextBoxColumn MessageName;
        private System.Windows.Forms.DataGridView dgvMes;
        private System.Windows.Forms.Label lblMes;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.DataGridViewCheckBoxColumn check;
    }
}
