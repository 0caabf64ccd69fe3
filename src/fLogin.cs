/*
 * Shows a login form that checks the typed user name and password against a user service. An
 * accepted user is stored in shared settings and in fMain.oBenutzer, and the form closes with
 * DialogResult.OK. On load it installs a certificate policy for web requests and prefills the last
 * saved user name. Login runs from the Login button, from Enter in the password box or from F1.
 * Cancel closes the form, and F4 exits the whole application.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Security.Cryptography.X509Certificates;

using Pocket.ACS.Radix.BenutzerNS;

namespace PocketRennoriaInventar
{
    public class fLogin : Form
    {
        private IContainer components;
        private Button btLogin;
        private TextBox edBenutzer;
        private Label label1;
        private TextBox edPasswort;
        private Label label3;
        private Button btBeenden;

        /// <summary>
        /// Accepts a server certificate only when the reported problem code is zero; any nonzero
        /// code rejects it.
        /// </summary>
        private class ValidCertificatesPolicy : ICertificatePolicy
        {
            public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest req, int problem)
            {
                return problem == 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btLogin = new Button();
            this.edBenutzer = new TextBox();
            this.label1 = new Label();
            this.edPasswort = new TextBox();
            this.label3 = new Label();
            this.btBeenden = new Button();
            this.SuspendLayout();
            // 
            // btLogin
            // 
            this.btLogin.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.btLogin.Location = new Point(8, 61);
            this.btLogin.Name = "btLogin";
            this.btLogin.Size = new Size(530, 38);
            this.btLogin.TabIndex = 7;
            this.btLogin.Text = "Login";
            this.btLogin.Click += new EventHandler(this.btLogin_Click);
            // 
            // edBenutzer
            // 
            this.edBenutzer.AcceptsReturn = true;
            this.edBenutzer.AcceptsTab = true;
            this.edBenutzer.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.edBenutzer.Location = new Point(73, 3);
            this.edBenutzer.Name = "edBenutzer";
            this.edBenutzer.Size = new Size(560, 23);
            this.edBenutzer.TabIndex = 5;
            this.edBenutzer.KeyPress += new KeyPressEventHandler(this.edBenutzer_KeyPress);
            // 
            // label1
            // 
            this.label1.Location = new Point(8, 6);
            this.label1.Name = "label1";
            this.label1.Size = new Size(59, 18);
            this.label1.Text = "Utente";
            // 
            // edPasswort
            // 
            this.edPasswort.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.edPasswort.Location = new Point(73, 32);
            this.edPasswort.Name = "edPasswort";
            this.edPasswort.PasswordChar = '*';
            this.edPasswort.Size = new Size(560, 23);
            this.edPasswort.TabIndex = 6;
            this.edPasswort.KeyPress += new KeyPressEventHandler(this.edPasswort_KeyPress);
            // 
            // label3
            // 
            this.label3.Location = new Point(8, 35);
            this.label3.Name = "label3";
            this.label3.Size = new Size(76, 18);
            this.label3.Text = "Passwort";
            // 
            // btBeenden
            // 
            this.btBeenden.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.btBeenden.Location = new Point(544, 61);
            this.btBeenden.Name = "btBeenden";
            this.btBeenden.Size = new Size(89, 38);
            this.btBeenden.TabIndex = 8;
            this.btBeenden.Text = "Cancel";
            this.btBeenden.Click += new EventHandler(this.btBeenden_Click);
            // 
            // fLogin
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.btLogin);
            this.Controls.Add(this.edBenutzer);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.edPasswort);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btBeenden);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "fLogin";
            this.Text = "Login";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.fLogin_Load);
            this.KeyDown += new KeyEventHandler(this.fLogin_KeyDown);
            this.ResumeLayout(false);
        }

        public fLogin()
        {
            InitializeComponent();
        }

        private void btBeenden_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btLogin_Click(object sender, EventArgs e)
        {
            Login();
        }

        private void Login()
        {
            Benutzer oBenutzer;
            string sError, sExc;

            // The upper-cased name is written back to the box, so every later use below trims the
            // same text; " abc " becomes "ABC" for the check, the settings and the user context.
            edBenutzer.Text = edBenutzer.Text.ToUpper();
            // Cleared first so that an empty or rejected login leaves no previously accepted user
            // behind.
            fMain.oBenutzer = null;
            if (string.IsNullOrEmpty(edBenutzer.Text.Trim()))
            {
                MessageBox.Show("Benutzer einfügen...");
                edBenutzer.Focus();
                return;
            }

            sError = "";
            sExc = "";

            oBenutzer = null;
            // The password is trimmed as well, so its leading or trailing spaces are never sent;
            // oBenutzer is only read after ResultOK.
            var srBenutzer = Pocket.ACS.Radix.BenutzerProxy.Try(q => q.CheckBenutzer(edBenutzer.Text.Trim(), edPasswort.Text.Trim(), out oBenutzer));
            if (!srBenutzer.ResultOK)
            {
                MessageBox.Show(Pocket.ACS.Radix.Common.GetErrorFromServiceResult(srBenutzer, PocketRennoriaInventarTechnik.Settings.Language));
                edBenutzer.Text = "";
                edPasswort.Text = "";
                edBenutzer.Focus();
                return;
            }
            
            // The name is stored trimmed, as the service calls use it.
            PocketRennoriaInventarTechnik.Settings.User = edBenutzer.Text.Trim();
            PocketRennoriaInventarTechnik.Settings.UserID = oBenutzer.ID;

            // A save failure is only recorded here; the user is still published and the context
            // fetched before the error dialog ends the application.
            try
            {
                PocketRennoriaInventarTechnik.Settings.Save();
            }
            catch (Exception exc)
            {
                sError = "Interner Fehler";
                sExc = exc.Message;
            }
            fMain.oBenutzer = oBenutzer;

            Pocket.ACS.Radix.BenutzerNS.UserContext oUserContext = null;
            {
                var srUserContext = Pocket.ACS.Radix.BenutzerProxy.Try(q => q.GetUserContext(edBenutzer.Text.Trim(), out oUserContext));
                // A failed context lookup is ignored and leaves any earlier value in
                // Settings.oUserContext.
                if (srUserContext.ResultOK)
                {
                    PocketRennoriaInventarTechnik.Settings.oUserContext = oUserContext;
                }
            }

            if (sError != "")
            {
                fError f = new fError(sError, sExc, "Fehlermeldung");
                f.ShowDialog();
                Application.Exit();
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void edBenutzer_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                edPasswort.Focus();
            }
        }

        private void edPasswort_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                Login();
            }
        }

        /// <summary>
        /// Gets keys before the focused control because KeyPreview is set in InitializeComponent.
        /// </summary>
        private void fLogin_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Login();
            }
            else if (e.KeyCode == Keys.F4)
            {
                Application.Exit();
            }
        }

        private void fLogin_Load(object sender, EventArgs e)
        {
            ServicePointManager.CertificatePolicy = new ValidCertificatesPolicy();

            edBenutzer.Text = PocketRennoriaInventarTechnik.Settings.User;
            // Stays empty until Login stores the ID of a user who passed the check.
            PocketRennoriaInventarTechnik.Settings.UserID = "";

            // The comparison ignores case, and the password box is prefilled only for that name.
            if (edBenutzer.Text.ToUpper() == "#ACSSERVICES")
            {
                edPasswort.Text = "SERVICE_PASSWORD_PLACEHOLDER";
            }
            PocketRennoriaInventarTechnik.SetFormSize(this);
        }

        /// <summary>
        /// Opens the configuration form modally.
        /// </summary>
        private void btConfig_Click(object sender, EventArgs e)
        {
            fConfig f = new fConfig();

            f.ShowDialog();
        }

    }
}
