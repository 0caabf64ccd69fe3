/*
 * Lets the user of a handheld inventory app exchange data with a remote inventory service: it
 * uploads the locally recorded inventory movements and replaces the local master data for one
 * chosen inventory code. On load, the form asks the service for the codes open to the current
 * employee and fills the combo box. "Laden" wipes the Artikel, Inventarkode and Stellplatz tables
 * in fMain.storestammdaten, then downloads the selected code, its storage places (only when the
 * depot counts per place) and its articles. "Inventur schreiben" sends each row of
 * fMain.storeinventur to the service and deletes the rows that were accepted. Loading is refused
 * while any movement is still stored locally, so movements must be written first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using OpenNETCF.ORM;
using PocketRennoriaInventar.Model;
using Pocket.ACS.Radix;
using Pocket.ACS.Radix.InventurNS;
using Inventur = Pocket.ACS.Radix.InventurNS.Inventur;

namespace PocketRennoriaInventar
{
    public class fSynchronisation : Form
    {
        /// <summary>
        /// Filled by InitForm through the out parameter of the service call inside a lambda, which
        /// is why it is a field rather than a local; its codes become the combo box items.
        /// </summary>
        private IvLagerinventar[] liLagerinventar;
        private IContainer components;
        private TextBox laInfo;
        private Button btLaden;
        private Button btBeenden;
        private Label label1;
        private ComboBox cbInventarkode;
        private ProgressBar progressBar;
        private ListBox lbInfo;
        private Button btnSave;

        #region Constructor
        /// <summary>
        /// The texts from PocketRennoriaInventarTechnikText are set after InitializeComponent, so
        /// they replace the designer captions, for example "Annulla" on btBeenden.
        /// </summary>
        public fSynchronisation()
        {
            InitializeComponent();
            this.Text = PocketRennoriaInventarTechnikText.Inventur;
            btBeenden.Text = PocketRennoriaInventarTechnikText.End;
            btLaden.Text = PocketRennoriaInventarTechnikText.Laden;
            
        }

        #endregion constructor

        #region Form

        private void fSynchronisation_Load(object sender, EventArgs e)
        {
            InitForm();
        }

        /// <summary>
        /// Runs on every Load: it empties the combo box, the message list and the cached array
        /// before asking the service again, so nothing from an earlier load remains.
        /// </summary>
        private void InitForm()
        {
            cbInventarkode.Items.Clear();
            lbInfo.Items.Clear();
            liLagerinventar = null;

            Cursor.Current = Cursors.WaitCursor;
            ServiceResult res = InventurProxy.TryGeneric((Inventur q) =>
            {
                return q.GetLagerinventarkodes(fMain.oBenutzer.Mitarbeiter, out liLagerinventar);
            });
            Cursor.Current = Cursors.Default;

            // The combo box is filled only when the call reports success and the array came back
            // non-null; otherwise it stays empty and "Laden" shows the not-selected message.
            if (res.ResultOK && liLagerinventar != null)
            {
                foreach (IvLagerinventar oLagerinventar in liLagerinventar)
                {
                    cbInventarkode.Items.Add(oLagerinventar.Lagerinvkode);
                }
            }
        }

        private void btBeenden_Click(object sender, EventArgs e)
        {
            // The form has no control box, so this button is the way out; the caller receives
            // DialogResult.Abort.
            DialogResult = DialogResult.Abort;
            Close();
        }

        /// <summary>
        /// Loads master data for the selected code in a fixed order: delete the local tables, fetch
        /// and store the inventory code, optionally fetch the storage places, then fetch the
        /// articles. Each step writes a timestamped line to lbInfo.
        /// </summary>
        private void btLaden_Click(object sender, EventArgs e)
        {
            lbInfo.Items.Clear();
            // Any row left in storeinventur blocks loading, because unwritten movements would
            // otherwise sit beside freshly replaced master data; btnSave removes the rows it
            // uploads.
            List<Model.Inventur> liBewegungen = fMain.storeinventur.Select<Model.Inventur>().ToList<Model.Inventur>();
            if (liBewegungen.Count > 0)
            {
                lbInfo.Items.Add("Inventurbewegungen müssen");
                lbInfo.Items.Add("vorher geschrieben werden!");
                return;
            }

            if (cbInventarkode.SelectedIndex > -1)
            {
                // Button1 (Yes) is the default answer, so confirming with Enter starts the delete.
                if (MessageBox.Show("Alle Stammdaten werden gelöscht und neu geladen. Weiter?", "Synchronisation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - Löschen Stammdaten");

                    // All three tables are emptied in one transaction, and it is committed before
                    // anything is downloaded, so the tables stay empty if the later service calls
                    // fail.
                    fMain.storestammdaten.BeginTransaction();
                    Cursor.Current = Cursors.WaitCursor;
                    // Artikel löschen
                    IEnumerable<Artikel> artikels = fMain.storestammdaten.Select<Artikel>();
                    artikels.ToList<Artikel>().ForEach(a => fMain.storestammdaten.Delete(a));
                    // Inventarkode löschen
                    IEnumerable<Inventarkode> inventarkodes = fMain.storestammdaten.Select<Inventarkode>();
                    inventarkodes.ToList<Inventarkode>().ForEach(a => fMain.storestammdaten.Delete(a));
                    // Stellplatz löschen
                    IEnumerable<Stellplatz> stellplaetze = fMain.storestammdaten.Select<Stellplatz>();
                    stellplaetze.ToList<Stellplatz>().ForEach(a => fMain.storestammdaten.Delete(a));
                    
                    Cursor.Current = Cursors.Default;
                    fMain.storestammdaten.Commit();

                    bool bMitStellplaetzen = false;
                    lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - Inventarkode laden");

                    Cursor.Current = Cursors.WaitCursor;
                    IvLagerinventar oLagerinventar = InventurProxy.TryGeneric<IvLagerinventar>((Inventur q) =>
                    {
                        // The lookup uses the combo box text, not the cached liLagerinventar
                        // entry, so it is the shown code string that is sent to the service.
                        return q.GetLagerinventarFromScan(cbInventarkode.Text);
                    });
                    Cursor.Current = Cursors.Default;

                    if (oLagerinventar != null)
                    {
                        bMitStellplaetzen = false;

                        if (oLagerinventar.Depot != null)
                        {
                            // Storage places are loaded only when the depot's
                            // Depotsummejestellplatz equals exactly 1; a missing depot or any
                            // other value leaves this false.
                            bMitStellplaetzen = oLagerinventar.Depot.Depotsummejestellplatz == 1;
                        }

                        fMain.storestammdaten.BeginTransaction();
                        // Code and description are trimmed before storing, and Depotid becomes an
                        // empty string when the inventory has no depot.
                        fMain.storestammdaten.Insert(
                            new Inventarkode
                            {
                                Lagerinvid = oLagerinventar.Lagerinvid,
                                Kode = oLagerinventar.Lagerinvkode.Trim(),
                                Beschreibung = oLagerinventar.Lagerinvbezeichnung1.Trim(),
                                Depotid = oLagerinventar.Depot != null ? oLagerinventar.Depot.Depotid : "",
                                Datumvon = oLagerinventar.Lagerinvdatumvon,
                                Datumbis = oLagerinventar.Lagerinvdatumbis,
								Mitstellplaetze = bMitStellplaetzen
                            }
                        );
                        fMain.storestammdaten.Commit();
                    }

                    if (bMitStellplaetzen)
                    {
                        lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - Stellplätze laden");

                        // DoEvents lets lbInfo repaint the new line before the blocking service
                        // calls.
                        Application.DoEvents();
                        string[] liStellplaetzeids = null;

                        Cursor.Current = Cursors.WaitCursor;
                        ServiceResult resStellplaetze = InventurProxy.Try((Inventur q) =>
                        {
                            return q.GetStellplatzidlistwithLagerinventarkode(oLagerinventar.Lagerinvid, out liStellplaetzeids);
                        });
                        Cursor.Current = Cursors.Default;

                        if (!resStellplaetze.ResultOK)
                        {
                            lbInfo.Items.Add(Common.GetErrorFromServiceResult(resStellplaetze, PocketRennoriaInventarTechnik.Settings.Language));
                        }
                        else
                        {
                            // A successful call that returns a null or empty id list only writes
                            // the "none found" message.
                            if (liStellplaetzeids != null && liStellplaetzeids.Length > 0)
                            {
                                lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - " + liStellplaetzeids.Length.ToString() + " Stellplätze laden");
                                Application.DoEvents();

                                this.progressBar.Minimum = 0;
                                this.progressBar.Maximum = liStellplaetzeids.Length;
                                this.progressBar.Value = 0;
                                int iZaehler = 0;

                                fMain.storestammdaten.BeginTransaction();
                                // Each storage place costs one service call. A null result is
                                // skipped but still counted, so the progress and the batch commits
                                // stay in step with the id list.
                                foreach (string sStplid in liStellplaetzeids)
                                {
                                    IvStellplatz oStellplatz = InventurProxy.TryGeneric<IvStellplatz>((Inventur q) =>
                                    {
                                        return q.GetStellplatzFromID(sStplid);
                                    });

                                    if (oStellplatz != null)
                                    {
                                        fMain.storestammdaten.Insert(
                                            new Stellplatz
                                            {
                                                Stplid = oStellplatz.Stplid,
                                                Kode = oStellplatz.Stplkode.Trim()
                                            }
                                        );
                                    }
                                    iZaehler++;

                                    // The open transaction is committed every 20 ids. For 45 ids,
                                    // commits happen after 20 and 40, and the final commit after
                                    // the loop stores the last 5; the progress bar only moves at
                                    // these steps, so it ends at 40.
                                    if (iZaehler % 20 == 0)
                                    {
                                        this.progressBar.Value = iZaehler;
                                        fMain.storestammdaten.Commit();
                                        fMain.storestammdaten.BeginTransaction();
                                    }
                                }

                                fMain.storestammdaten.Commit();
                            }
                            else
                            {
                                lbInfo.Items.Add("Keine Stellplätze zum Laden gefunden");
                            }
                        }
                    }

                    //laden Artikel
                    lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - Artikel laden");
                    Application.DoEvents();
                    string[] liArtikelids = null;

                    Cursor.Current = Cursors.WaitCursor;
                    // This call reads oLagerinventar.Lagerinvid, so it depends on the inventory
                    // lookup above having returned an object.
                    ServiceResult resArtikelids = InventurProxy.Try((Inventur q) =>
                    {
                        return q.GetArtikelidlistwithLagerinventarkode(oLagerinventar.Lagerinvid, out liArtikelids);
                    });
                    Cursor.Current = Cursors.Default;

                    if (!resArtikelids.ResultOK)
                    {
                        lbInfo.Items.Add(Common.GetErrorFromServiceResult(resArtikelids, PocketRennoriaInventarTechnik.Settings.Language));
                    }
                    else
                    {
                        if (liArtikelids != null && liArtikelids.Length > 0)
                        {
                            lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - " + liArtikelids.Length.ToString() + " Artikel laden");
                            Application.DoEvents();

                            this.progressBar.Minimum = 0;
                            this.progressBar.Maximum = liArtikelids.Length;
                            this.progressBar.Value = 0;

                            int iZaehler = 0;
                            // Block size for the article download, read from the settings; it sets
                            // how many ids each request carries.
                            int iTake = PocketRennoriaInventarTechnik.Settings.AritkelsyncBlock;
                            IvArtikel[] outArtikelliste = null;

                            fMain.storestammdaten.BeginTransaction();
                            // Each requested block leaves the list once its call succeeds; a failed call ends
                            // the download.
                            while (liArtikelids.Length > 0)
                            {
                                Cursor.Current = Cursors.WaitCursor;
                                ServiceResult resArtikel = InventurProxy.Try((Inventur q) =>
                                {
                                    // Take(iTake) sends the first block of the ids still pending,
                                    // together with the employee and the language string "DE "
                                    // exactly as written, trailing space included.
                                    return q.GetArtikellistFromIDInSprache(liArtikelids.Take(iTake).ToArray<string>(), fMain.oBenutzer.Mitarbeiter, "DE ", out outArtikelliste);
                                });
                                Cursor.Current = Cursors.Default;

                                if (resArtikel.ResultOK)
                                {
                                    // iZaehler counts articles actually returned, not ids
                                    // requested. With 250 ids and a block size of 100, three
                                    // requests carry 100, 100 and 50 ids, and the bar advances by
                                    // whatever each reply contained.
                                    foreach (IvArtikel oArtikel in outArtikelliste)
                                    {
                                        fMain.storestammdaten.Insert(
                                            new Artikel
                                            {
                                                Artid = oArtikel.Artid,
                                                Kode = oArtikel.Artkode,
                                                Barcode = oArtikel.Barcode,
                                                Beschreibung = oArtikel.Artbezeichnung,
                                                Masskode = oArtikel.Masskode,
                                                Sn = oArtikel.ArtMitSeriennummern
                                            }
                                        );
                                        iZaehler++;
                                    }
                                    // Drops the requested block from the pending id list, ids the
                                    // service did not return included, so none is asked for again.
                                    liArtikelids = liArtikelids.Skip(iTake).ToArray<string>();
                                    this.progressBar.Value = iZaehler;

                                    // Each successful block is committed on its own, and a new
                                    // transaction is opened for the next block.
                                    fMain.storestammdaten.Commit();
                                    fMain.storestammdaten.BeginTransaction();
                                }
                                else
                                {
                                    lbInfo.Items.Add(Common.GetErrorFromServiceResult(resArtikel, PocketRennoriaInventarTechnik.Settings.Language));
                                    break;
                                }
                            }
                            // Closes the transaction left open either after the last block or by
                            // the break on an error; the articles stored up to that point are
                            // kept.
                            fMain.storestammdaten.Commit();
                        }
                        else
                        {
                            lbInfo.Items.Add("Keine Artikel zum Laden gefunden");
                        }
                    }

                    lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - Laden beendet");
                }
            }
            else
            {
                MessageBox.Show("Inventarkode nicht ausgewählt!");
            }
            // Restores the normal cursor on every path, including the early return of the
            // not-selected case.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Uploads every stored movement one by one, then deletes only those the service accepted.
        /// Failed rows stay in storeinventur for the next attempt, and their errors are listed.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            lbInfo.Items.Clear();
            lbInfo.Items.Add(DateTime.Now.ToLongTimeString() + " - schreiben beginnen");
            Application.DoEvents();

            List<Model.Inventur> inventurLoeschen = new List<Model.Inventur>();

            List<Model.Inventur> liBewegungen = fMain.storeinventur.Select<Model.Inventur>().ToList<Model.Inventur>();

            this.progressBar.Minimum = 0;
            // Maximum holds the number of movements read; the summary line later reuses it as the
            // total.
            this.progressBar.Maximum = liBewegungen.Count;
            this.progressBar.Value = 0;

            foreach (Model.Inventur oBewegung in liBewegungen)
            {
                ServiceResult res;
                Cursor.Current = Cursors.WaitCursor;
                // The text-based call is used only when there is no place id but a place code
                // exists. Example: Stplid "" with Stplkode "A-01" sends "A-01" as text; an empty
                // code goes to the id-based call with the empty Stplid.
                if (String.IsNullOrEmpty(oBewegung.Stplid) && !String.IsNullOrEmpty(oBewegung.Stplkode))
                {
                    res = InventurProxy.Try(q => q.CreateLagerinventarbewegungWithStellplatztext(oBewegung.Lagerinvid, oBewegung.Datum, true, oBewegung.Artid, oBewegung.Snseriennummer, oBewegung.Stplkode, Convert.ToDecimal(oBewegung.Menge), true, Common.ConvertUserContext<UserContext>(PocketRennoriaInventarTechnik.Settings.oUserContext)));
                }
                else
                {
                    res = InventurProxy.Try(q => q.CreateLagerinventarbewegungWithUserContext(oBewegung.Lagerinvid, oBewegung.Datum, true, oBewegung.Artid, oBewegung.Snseriennummer, oBewegung.Stplid, Convert.ToDecimal(oBewegung.Menge), true, Common.ConvertUserContext<UserContext>(PocketRennoriaInventarTechnik.Settings.oUserContext)));
                }
                Cursor.Current = Cursors.Default;

                if (res.ResultOK)
                {
                    // Successful rows are only collected here; deleting them while the foreach is
                    // still going over liBewegungen is avoided by removing them afterwards.
                    inventurLoeschen.Add(oBewegung);
                }
                else
                {
                    lbInfo.Items.Add(Common.GetErrorFromServiceResult(res, PocketRennoriaInventarTechnik.Settings.Language));
                }
                this.progressBar.Value++;
            }

            var counter = inventurLoeschen.Count;

            // All accepted rows are removed in one transaction after the uploads have finished.
            fMain.storeinventur.BeginTransaction();
            foreach (Model.Inventur oBewegung in inventurLoeschen)
            {
                fMain.storeinventur.Delete(oBewegung);
            }
            fMain.storeinventur.Commit();

            // Reports accepted against total. For 10 stored movements with 2 failures the line
            // reads "… es wurden 8 von 10 geschrieben".
            lbInfo.Items.Add(string.Format("{0} - es wurden {1} von {2} geschrieben", DateTime.Now.ToLongTimeString(), counter.ToString(), progressBar.Maximum.ToString()));
        }

        #endregion Form

        #region Designer

        /// <summary>
        /// Disposes the designer's component container when it exists, then lets the base form
        /// release the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls, wires the three button Click handlers and the Load
        /// handler, and shows the form maximized without a control box.
        /// </summary>
        private void InitializeComponent()
        {
            this.laInfo = new TextBox();
            this.btLaden = new Button();
            this.btBeenden = new Button();
            this.label1 = new Label();
            this.cbInventarkode = new ComboBox();
            this.progressBar = new ProgressBar();
            this.lbInfo = new ListBox();
            this.btnSave = new Button();
            this.SuspendLayout();
            // 
            // laInfo
            // 
            this.laInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.laInfo.BackColor = SystemColors.Info;
            this.laInfo.ForeColor = Color.FromArgb(192, 0, 0);
            this.laInfo.Location = new Point(3, 429);
            this.laInfo.Name = "laInfo";
            this.laInfo.ReadOnly = true;
            this.laInfo.Size = new Size(632, 23);
            this.laInfo.TabIndex = 27;
            this.laInfo.TabStop = false;
            // 
            // btLaden
            // 
            this.btLaden.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btLaden.Location = new Point(3, 71);
            this.btLaden.Name = "btLaden";
            this.btLaden.Size = new Size(632, 28);
            this.btLaden.TabIndex = 24;
            this.btLaden.Text = "Laden";
            this.btLaden.Click += new EventHandler(this.btLaden_Click);
            // 
            // btBeenden
            // 
            this.btBeenden.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.btBeenden.Location = new Point(3, 386);
            this.btBeenden.Name = "btBeenden";
            this.btBeenden.Size = new Size(632, 37);
            this.btBeenden.TabIndex = 25;
            this.btBeenden.Text = "Annulla";
            this.btBeenden.Click += new EventHandler(this.btBeenden_Click);
            // 
            // label1
            // 
            this.label1.Location = new Point(4, 40);
            this.label1.Name = "label1";
            this.label1.Size = new Size(65, 20);
            this.label1.Text = "Inv.Kode";
            // 
            // cbInventarkode
            // 
            this.cbInventarkode.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbInventarkode.Font = new Font("Tahoma", 14F, FontStyle.Regular);
            this.cbInventarkode.Location = new Point(75, 36);
            this.cbInventarkode.Name = "cbInventarkode";
            this.cbInventarkode.Size = new Size(560, 29);
            this.cbInventarkode.TabIndex = 29;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.Location = new Point(4, 360);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(631, 20);
            // 
            // lbInfo
            // 
            this.lbInfo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbInfo.Location = new Point(3, 105);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new Size(632, 242);
            this.lbInfo.TabIndex = 31;
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.btnSave.Location = new Point(3, 3);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(632, 28);
            this.btnSave.TabIndex = 34;
            this.btnSave.Text = "Inventur schreiben";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // fSynchronisation
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.lbInfo);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.cbInventarkode);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.laInfo);
            this.Controls.Add(this.btLaden);
            this.Controls.Add(this.btBeenden);
            this.Name = "fSynchronisation";
            this.Text = "Synchronisation";
            this.WindowState = FormWindowState.Maximized;
            this.Load += new EventHandler(this.fSynchronisation_Load);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
