/*
 * Maximized read-only error screen: the constructor puts the caption in the title bar, the error
 * in a bold red line and the exception text in a multi-line box, and OK just closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PocketRennoriaInventar
{
    /// <summary>
    /// Shows an error, the message of the exception behind it and a caption; OK closes.
    /// </summary>
    public class fError : Form
    {
        private IContainer components;
        private TextBox laError;
        private TextBox laException;
        private Button btOK;

        public fError(string sError, string sException, string sCaption)
        {
            // The texts are set after InitializeComponent, which would otherwise overwrite the
            // caption with its default "Fehlermeldung".
            InitializeComponent();
            this.Text = sCaption;
            laError.Text = sError;
            laException.Text = sException;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            Close();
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
            this.laError = new TextBox();
            this.laException = new TextBox();
            this.btOK = new Button();
            this.SuspendLayout();
            // 
            // laError
            // 
            this.laError.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.laError.BackColor = SystemColors.Info;
            this.laError.Font = new Font("Tahoma", 12F, FontStyle.Bold);
            this.laError.ForeColor = Color.FromArgb(192, 0, 0);
            this.laError.Location = new Point(3, 3);
            this.laError.Name = "laError";
            this.laError.ReadOnly = true;
            this.laError.Size = new Size(632, 27);
            this.laError.TabStop = false;
            // 
            // laException
            // 
            this.laException.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.laException.Location = new Point(3, 36);
            this.laException.Multiline = true;
            this.laException.Name = "laException";
            this.laException.ReadOnly = true;
            this.laException.Size = new Size(632, 373);
            this.laException.TabStop = false;
            // 
            // btOK
            // 
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btOK.Location = new Point(3, 415);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(632, 37);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // fError
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.laError);
            this.Controls.Add(this.laException);
            this.Controls.Add(this.btOK);
            this.Name = "fError";
            this.Text = "Fehlermeldung";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
