/*
 * Lets the user set the web service address and the language, prefilled from the shared settings
 * object. OK trims the address, writes both values into that object, saves it to its XML file and
 * closes the dialog with OK. Cancel closes it without touching the settings.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PocketRennoriaInventar
{
    /// <summary>
    /// Dialog for the web service address and the language. OK stores both and returns
    /// DialogResult.OK; Cancel returns DialogResult.Cancel.
    /// </summary>
    public class fConfig : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox edWebService;
        private Label label2;
        private ComboBox cbLanguage;
        private Button btOK;
        private Button btCancel;

        public fConfig()
        {
            InitializeComponent();
        }

        private void fConfig_Load(object sender, EventArgs e)
        {
            edWebService.Text = PocketRennoriaInventarTechnik.Settings.WebService;
            // Any stored language other than "IT", including null when no settings file was read,
            // selects "DE", which matches the German fallback of
            // PocketRennoriaInventarTechnikText.Initialization.
            cbLanguage.SelectedItem = PocketRennoriaInventarTechnik.Settings.Language == "IT" ? "IT" : "DE";
            PocketRennoriaInventarTechnik.SetFormSize(this);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Assigning WebService also passes the address on to Pocket.ACS.Radix.Common.Url, so
            // it takes effect before Save.
            PocketRennoriaInventarTechnik.Settings.WebService = edWebService.Text.Trim();
            PocketRennoriaInventarTechnik.Settings.Language = (string)cbLanguage.SelectedItem;
            // Save writes to the path fixed by Settings.Load, so Load must have run before this
            // dialog opens.
            PocketRennoriaInventarTechnik.Settings.Save();
            DialogResult = DialogResult.OK;
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.edWebService = new TextBox();
            this.label2 = new Label();
            this.cbLanguage = new ComboBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Point(8, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(90, 18);
            this.label1.Text = "Web Service";
            // 
            // edWebService
            // 
            this.edWebService.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.edWebService.Location = new Point(104, 3);
            this.edWebService.Name = "edWebService";
            this.edWebService.Size = new Size(529, 23);
            this.edWebService.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Location = new Point(8, 35);
            this.label2.Name = "label2";
            this.label2.Size = new Size(90, 18);
            this.label2.Text = "Sprache";
            // 
            // cbLanguage
            // 
            this.cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbLanguage.Items.AddRange(new object[] { "DE", "IT" });
            this.cbLanguage.Location = new Point(104, 32);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new Size(80, 23);
            this.cbLanguage.TabIndex = 2;
            // 
            // btOK
            // 
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btOK.Location = new Point(8, 61);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(530, 38);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(544, 61);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(89, 38);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // fConfig
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.edWebService);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbLanguage);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.Name = "fConfig";
            this.Text = "Config";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.fConfig_Load);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
