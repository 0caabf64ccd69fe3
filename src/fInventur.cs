/*
 * Counting screen: on load it takes the inventory header from the master-data store and closes if
 * there is none. The user enters location, article, serial number and quantity, and Enter steps
 * through the fields. Speichern looks the article up again, checks the serial number and quantity,
 * and inserts one Inventur row into fMain.storeinventur in its own transaction. It then clears the
 * article fields for the next count but keeps the location.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PocketRennoriaInventar.Model;

namespace PocketRennoriaInventar
{
    /// <summary>
    /// Counting screen: stores counted movements for the inventory that the synchronisation loaded,
    /// to be written to the stock-taking service later.
    /// </summary>
    public class fInventur : Form
    {
        private Inventarkode oInventarkode;
        private Artikel oArtikel;
        private IContainer components;
        private TextBox laInfo;
        private Label label1;
        private TextBox edStellplatz;
        private Label label2;
        private TextBox edArtikel;
        private TextBox laArtikel;
        private Label label3;
        private TextBox edSeriennummer;
        private Label label4;
        private TextBox edMenge;
        private Button btSpeichern;
        private Button btBeenden;

        #region Constructor
        public fInventur()
        {
            InitializeComponent();
            this.Text = PocketRennoriaInventarTechnikText.Inventur;
            btBeenden.Text = PocketRennoriaInventarTechnikText.End;
        }
        #endregion Constructor

        #region Form

        private void fInventur_Load(object sender, EventArgs e)
        {
            // If the store holds several inventories, the first one Select returns is used.
            oInventarkode = fMain.storestammdaten.Select<Inventarkode>().FirstOrDefault();
            if (oInventarkode == null)
            {
                MessageBox.Show("Keine Inventur geladen!");
                // The return keeps the rest of Load from reading the null header after Close.
                Close();
                return;
            }
            laInfo.Text = oInventarkode.Kode + " - " + oInventarkode.Beschreibung;
            // The location is asked for only when the inventory's depot counts by location.
            edStellplatz.Enabled = oInventarkode.Mitstellplaetze;
            PocketRennoriaInventarTechnik.SetFormSize(this);
        }

        private void ed_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter, as a scanner sends it after a code, moves on: location, article, then save.
            if (e.KeyChar != '\r')
            {
                return;
            }
            if (sender == edStellplatz)
            {
                edArtikel.Focus();
            }
            else if (sender == edArtikel)
            {
                // Enter in the article field only looks the article up; ArtikelSuchen then moves
                // the focus to the serial number or quantity field.
                ArtikelSuchen();
            }
            else
            {
                // Enter in the serial number or quantity field saves, so scanning a serial number
                // and pressing Enter stores one piece at once.
                Speichern();
            }
        }

        /// <summary>Looks the article field up by code or barcode and shows what is found.</summary>
        private bool ArtikelSuchen()
        {
            string sKode = edArtikel.Text.Trim();
            // Every Artikel row is loaded and filtered in memory, and the first row whose code or
            // barcode matches wins. The sKode != "" test makes an empty field find nothing, even
            // if an article has an empty code or barcode.
            oArtikel = fMain.storestammdaten.Select<Artikel>().FirstOrDefault(a => sKode != "" && (a.Kode == sKode || a.Barcode == sKode));
            if (oArtikel == null)
            {
                laArtikel.Text = "";
                MessageBox.Show("Artikel nicht gefunden!");
                edArtikel.Focus();
                return false;
            }
            laArtikel.Text = oArtikel.Beschreibung + " (" + oArtikel.Masskode + ")";
            // An article with serial numbers is counted one piece at a time.
            edSeriennummer.Enabled = oArtikel.Sn;
            edMenge.Enabled = !oArtikel.Sn;
            if (oArtikel.Sn)
            {
                edMenge.Text = "1";
                edSeriennummer.Focus();
            }
            else
            {
                // Clearing the serial number keeps a serial entered for an earlier serial-number
                // article from being saved with this one.
                edSeriennummer.Text = "";
                edMenge.Focus();
            }
            return true;
        }

        private void Speichern()
        {
            double dMenge;
            // The lookup is repeated so that the saved article matches the field's current text,
            // even if it was edited after the last Enter.
            if (!ArtikelSuchen())
            {
                return;
            }
            if (oArtikel.Sn && edSeriennummer.Text.Trim() == "")
            {
                MessageBox.Show("Seriennummer fehlt!");
                edSeriennummer.Focus();
                return;
            }
            // Parsing follows the thread's current culture, which Initialization leaves as it is
            // because it sets only the UI culture. For example, under a German culture "2,5" gives
            // 2.5.
            if (!double.TryParse(edMenge.Text, out dMenge))
            {
                MessageBox.Show("Menge ist keine Zahl!");
                edMenge.Focus();
                return;
            }

            // A location code that is not in the table is kept as text, without an id.
            string sStplkode = edStellplatz.Enabled ? edStellplatz.Text.Trim() : "";
            // An empty or disabled location field gives null here, so the row gets an empty Stplid
            // and Stplkode.
            Stellplatz oStellplatz = fMain.storestammdaten.Select<Stellplatz>().FirstOrDefault(s => sStplkode != "" && s.Kode == sStplkode);

            // Each movement is committed on its own, so movements already saved stay stored even
            // if a later save fails.
            fMain.storeinventur.BeginTransaction();
            fMain.storeinventur.Insert(
                new Model.Inventur
                {
                    Lagerinvid = oInventarkode.Lagerinvid,
                    Datum = DateTime.Now,
                    Artid = oArtikel.Artid,
                    Snseriennummer = edSeriennummer.Text.Trim(),
                    Stplid = oStellplatz != null ? oStellplatz.Stplid : "",
                    Stplkode = sStplkode,
                    Menge = dMenge
                }
            );
            fMain.storeinventur.Commit();

            // The location field is left filled, so several articles at one location can be
            // counted after a single location scan.
            oArtikel = null;
            edArtikel.Text = "";
            laArtikel.Text = "";
            edSeriennummer.Text = "";
            edMenge.Text = "";
            edArtikel.Focus();
        }

        private void btSpeichern_Click(object sender, EventArgs e)
        {
            Speichern();
        }

        private void btBeenden_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion Form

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
            this.laInfo = new TextBox();
            this.label1 = new Label();
            this.edStellplatz = new TextBox();
            this.label2 = new Label();
            this.edArtikel = new TextBox();
            this.laArtikel = new TextBox();
            this.label3 = new Label();
            this.edSeriennummer = new TextBox();
            this.label4 = new Label();
            this.edMenge = new TextBox();
            this.btSpeichern = new Button();
            this.btBeenden = new Button();
            this.SuspendLayout();
            // 
            // laInfo
            // 
            this.laInfo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.laInfo.BackColor = Color.Cornsilk;
            this.laInfo.Location = new Point(3, 3);
            this.laInfo.Name = "laInfo";
            this.laInfo.ReadOnly = true;
            this.laInfo.Size = new Size(632, 23);
            this.laInfo.TabStop = false;
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 35);
            this.label1.Name = "label1";
            this.label1.Size = new Size(80, 20);
            this.label1.Text = "Stellplatz";
            // 
            // edStellplatz
            // 
            this.edStellplatz.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.edStellplatz.Location = new Point(90, 32);
            this.edStellplatz.Name = "edStellplatz";
            this.edStellplatz.Size = new Size(545, 29);
            this.edStellplatz.TabIndex = 1;
            this.edStellplatz.KeyPress += new KeyPressEventHandler(this.ed_KeyPress);
            // 
            // label2
            // 
            this.label2.Location = new Point(4, 70);
            this.label2.Name = "label2";
            this.label2.Size = new Size(80, 20);
            this.label2.Text = "Artikel";
            // 
            // edArtikel
            // 
            this.edArtikel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.edArtikel.Location = new Point(90, 67);
            this.edArtikel.Name = "edArtikel";
            this.edArtikel.Size = new Size(545, 29);
            this.edArtikel.TabIndex = 2;
            this.edArtikel.KeyPress += new KeyPressEventHandler(this.ed_KeyPress);
            // 
            // laArtikel
            // 
            this.laArtikel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.laArtikel.BackColor = SystemColors.Info;
            this.laArtikel.Location = new Point(90, 102);
            this.laArtikel.Name = "laArtikel";
            this.laArtikel.ReadOnly = true;
            this.laArtikel.Size = new Size(545, 23);
            this.laArtikel.TabStop = false;
            // 
            // label3
            // 
            this.label3.Location = new Point(4, 134);
            this.label3.Name = "label3";
            this.label3.Size = new Size(80, 20);
            this.label3.Text = "Seriennr.";
            // 
            // edSeriennummer
            // 
            this.edSeriennummer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.edSeriennummer.Enabled = false;
            this.edSeriennummer.Location = new Point(90, 131);
            this.edSeriennummer.Name = "edSeriennummer";
            this.edSeriennummer.Size = new Size(545, 29);
            this.edSeriennummer.TabIndex = 3;
            this.edSeriennummer.KeyPress += new KeyPressEventHandler(this.ed_KeyPress);
            // 
            // label4
            // 
            this.label4.Location = new Point(4, 169);
            this.label4.Name = "label4";
            this.label4.Size = new Size(80, 20);
            this.label4.Text = "Menge";
            // 
            // edMenge
            // 
            this.edMenge.Location = new Point(90, 166);
            this.edMenge.Name = "edMenge";
            this.edMenge.Size = new Size(150, 29);
            this.edMenge.TabIndex = 4;
            this.edMenge.KeyPress += new KeyPressEventHandler(this.ed_KeyPress);
            // 
            // btSpeichern
            // 
            this.btSpeichern.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btSpeichern.Location = new Point(3, 205);
            this.btSpeichern.Name = "btSpeichern";
            this.btSpeichern.Size = new Size(632, 37);
            this.btSpeichern.TabIndex = 5;
            this.btSpeichern.Text = "Speichern";
            this.btSpeichern.Click += new EventHandler(this.btSpeichern_Click);
            // 
            // btBeenden
            // 
            this.btBeenden.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btBeenden.Location = new Point(3, 415);
            this.btBeenden.Name = "btBeenden";
            this.btBeenden.Size = new Size(632, 37);
            this.btBeenden.TabIndex = 6;
            this.btBeenden.Text = "Beenden";
            this.btBeenden.Click += new EventHandler(this.btBeenden_Click);
            // 
            // fInventur
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.laInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.edStellplatz);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.edArtikel);
            this.Controls.Add(this.laArtikel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.edSeriennummer);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.edMenge);
            this.Controls.Add(this.btSpeichern);
            this.Controls.Add(this.btBeenden);
            this.Name = "fInventur";
            this.Text = "Inventur";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.fInventur_Load);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
