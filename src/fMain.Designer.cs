namespace PocketRennoriaInventar
{
    partial class fMain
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btConfig = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.laInfo = new System.Windows.Forms.TextBox();
            this.btInventur = new System.Windows.Forms.Button();
            this.btnSynchronisation = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btConfig
            // 
            this.btConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btConfig.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.btConfig.Location = new System.Drawing.Point(590, 3);
            this.btConfig.Name = "btConfig";
            this.btConfig.Size = new System.Drawing.Size(45, 19);
            this.btConfig.TabIndex = 76;
            this.btConfig.Text = "Config";
            this.btConfig.Click += new System.EventHandler(this.btConfig_Click);
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btClose.Location = new System.Drawing.Point(3, 415);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(632, 37);
            this.btClose.TabIndex = 75;
            this.btClose.Text = "Termina";
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // laInfo
            // 
            this.laInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.laInfo.BackColor = System.Drawing.Color.Cornsilk;
            this.laInfo.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.laInfo.Location = new System.Drawing.Point(3, 3);
            this.laInfo.Name = "laInfo";
            this.laInfo.ReadOnly = true;
            this.laInfo.Size = new System.Drawing.Size(581, 19);
            this.laInfo.TabIndex = 74;
            this.laInfo.TabStop = false;
            // 
            // btInventur
            // 
            this.btInventur.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btInventur.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btInventur.Location = new System.Drawing.Point(3, 28);
            this.btInventur.Name = "btInventur";
            this.btInventur.Size = new System.Drawing.Size(632, 30);
            this.btInventur.TabIndex = 79;
            this.btInventur.Text = "Inventario";
            this.btInventur.Click += new System.EventHandler(this.btInventur_Click);
            // 
            // btnSynchronisation
            // 
            this.btnSynchronisation.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSynchronisation.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnSynchronisation.Location = new System.Drawing.Point(3, 64);
            this.btnSynchronisation.Name = "btnSynchronisation";
            this.btnSynchronisation.Size = new System.Drawing.Size(632, 30);
            this.btnSynchronisation.TabIndex = 81;
            this.btnSynchronisation.Text = "Synchronisation";
            this.btnSynchronisation.Click += new System.EventHandler(this.btnSynchronisation_Click);
            // 
            // fMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.btnSynchronisation);
            this.Controls.Add(this.btInventur);
            this.Controls.Add(this.btConfig);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.laInfo);
            this.KeyPreview = true;
            this.Name = "fMain";
            this.Text = "Menü";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.fMain_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fMain_KeyDown);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Button btConfig;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.TextBox laInfo;
        private System.Windows.Forms.Button btInventur;
        private System.Windows.Forms.Button btnSynchronisation;
    }
}
