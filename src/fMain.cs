/*
 * Main menu form that opens the two ORM data stores at construction. On load it reads the settings
 * and forces a successful config dialog when no web service is set. It then applies the language
 * texts. Inventory opens a modal dialog directly. Synchronisation first requires a login and a
 * successful user lookup through the service proxy before its dialog opens.
 */
using System;
using System.Windows.Forms;

namespace PocketRennoriaInventar
{
    public partial class fMain : Form
    {
        /// <summary>
        /// Shown in the info box with a "V: " prefix.
        /// </summary>
        public static string sVersion = "01.03.";
        /// <summary>
        /// Filled through the out parameter of GetBenutzer during synchronisation; stays null until
        /// a lookup has run.
        /// </summary>
        public static Pocket.ACS.Radix.BenutzerNS.Benutzer oBenutzer = null;

        public fMain()
        {
            InitializeComponent();
            // Static fields, so each new fMain reopens and replaces both stores.
            storestammdaten = DataStoreHelper.GetDataStore("STAMMDATEN");
            storeinventur = DataStoreHelper.GetDataStore("INVENTUR");
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void fMain_Load(object sender, EventArgs e)
        {
            // Cleared so no user from an earlier session is shown.
            oBenutzer = null;
            PocketRennoriaInventarTechnik.Settings = new PocketRennoriaInventarTechnikSettings();
            PocketRennoriaInventarTechnik.Settings.Load("PocketRennoriaInventarTechnik");
            if (string.IsNullOrEmpty(PocketRennoriaInventarTechnik.Settings.WebService))
            {
                fConfig configForm = new fConfig();
                // Cancelling leaves no usable service, so the application quits; the return stops
                // the rest of this handler from running after Exit.
                if (configForm.ShowDialog() != DialogResult.OK)
                {
                    Application.Exit();
                    return;
                }
            }
            PocketRennoriaInventarTechnik.SetFormSize(this);
            if (string.IsNullOrEmpty(PocketRennoriaInventarTechnik.Settings.Language))
            {
                // Falls back to German so text initialization always gets a language.
                PocketRennoriaInventarTechnik.Settings.Language = "DE";
            }
            PocketRennoriaInventarTechnikText cText = new PocketRennoriaInventarTechnikText();
            // Must run before the static text properties below are read.
            cText.Initialization(PocketRennoriaInventarTechnik.Settings.Language);
            this.Text = Pocket.ACS.Radix.ACSText.Menu;
            btInventur.Text = PocketRennoriaInventarTechnikText.Inventur;
            btClose.Text = PocketRennoriaInventarTechnikText.End;
            laInfo.Text = "V: " + sVersion;
        }

        private void fMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4)
            {
                Application.Exit();
            }
        }

        private void btConfig_Click(object sender, EventArgs e)
        {
            fConfig configForm = new fConfig();
            configForm.ShowDialog();
            // Rebuilt from the version each time, so the user name is appended only once.
            laInfo.Text = "V: " + sVersion;
            if (oBenutzer != null)
            {
                laInfo.Text += " - " + oBenutzer.Name;
            }
        }

        private void btInventur_Click(object sender, EventArgs e)
        {
            fInventur fform = new fInventur();
            fform.ShowDialog();
            fform.Dispose();
        }

        private void btnSynchronisation_Click(object sender, EventArgs e)
        {
            fLogin loginForm = new fLogin();
            if (loginForm.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // A non-empty sFS marks failure and blocks the synchronisation dialog.
            string sFS = "", sMP = "";
            oBenutzer = null;
            try
            {
                var result = Pocket.ACS.Radix.BenutzerProxy.Try(b => b.GetBenutzer(PocketRennoriaInventarTechnik.Settings.User, out oBenutzer));
                // Every failed lookup shows the service error and reopens the config dialog, then
                // retries with the possibly changed user; cancelling exits the application.
                while (!result.ResultOK)
                {
                    MessageBox.Show(Pocket.ACS.Radix.Common.GetErrorFromServiceResult(result, PocketRennoriaInventarTechnik.Settings.Language));
                    fConfig configForm = new fConfig();
                    if (configForm.ShowDialog() != DialogResult.OK)
                    {
                        Application.Exit();
                        return;
                    }
                    result = Pocket.ACS.Radix.BenutzerProxy.Try(b => b.GetBenutzer(PocketRennoriaInventarTechnik.Settings.User, out oBenutzer));
                }
                laInfo.Text = string.Format("V:{0} - {1}", sVersion, oBenutzer.Name);
            }
            catch (Exception except)
            {
                // Any exception in the lookup or the retry loop ends in the error dialog instead
                // of synchronisation.
                sFS = "Interner Fehler...";
                sMP = except.Message;
            }
            if (sFS != "")
            {
                fError fr = new fError(sFS, sMP, "Fehlermeldung");
                fr.ShowDialog();
                return;
            }
            fSynchronisation fsynch = new fSynchronisation();
            fsynch.ShowDialog();
            fsynch.Dispose();
        }

        #region store
        /// <summary>
        /// Public static, so they can be reached without a form instance.
        /// </summary>
        public static OpenNETCF.ORM.IDataStore storestammdaten;
        public static OpenNETCF.ORM.IDataStore storeinventur;
        #endregion
    }
}
