/*
 * Drive the counting form from start to finish. One test loads inventory INV-2026-HL from the data
 * file, counts four articles, writes the movements back and checks the file. The other counts
 * against master data inserted straight into the store and checks each refusal. Count fills the
 * four input fields of fInventur and presses save, so every count takes the same path as an entry
 * typed by a user.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PocketRennoriaInventar.Model;
using Xunit;
using static PocketRennoriaInventar.Tests.Ui;

namespace PocketRennoriaInventar.Tests
{
    public class InventurTests
    {
        /// <summary>
        /// Fills location, article, serial number and quantity in that order, then presses
        /// btSpeichern. An empty string leaves a field blank, which the refusal test uses to
        /// trigger the article and serial-number checks.
        /// </summary>
        private static void Count(Form f, string stellplatz, string artikel, string seriennummer, string menge)
        {
            Find(f, "edStellplatz").Text = stellplatz;
            Find(f, "edArtikel").Text = artikel;
            Find(f, "edSeriennummer").Text = seriennummer;
            Find(f, "edMenge").Text = menge;
            Click(f, "btSpeichern");
        }

        [Fact]
        public void CountingAfterLadenStoresTheMovementsThatInventurSchreibenSends()
        {
            Fresh("DE");
            // Laden replaces all master data, so it has to be confirmed with Yes. The condition on
            // the next step checks that the last info line reports the load as finished before the
            // form is left.
            Run(SignIn("HUBER", "lager17"),
                On<fSynchronisation>(f => { ((ComboBox)Find(f, "cbInventarkode")).SelectedItem = "INV-2026-HL"; Click(f, "btLaden"); }),
                Box("Alle Stammdaten werden gelöscht und neu geladen. Weiter?", "Yes"),
                On<fSynchronisation>(f => Click(f, "btBeenden"), f => ((ListBox)Find(f, "lbInfo")).Items.Cast<string>().Last().EndsWith("Laden beendet")),
                On<fMain>(f => Click(f, "btInventur")),
                On<fInventur>(f =>
                {
                    // The info line joins the inventory code and its description with " - ".
                    Assert.Equal("INV-2026-HL - Jahresinventur Hauptlager", Find(f, "laInfo").Text);
                    Find(f, "edArtikel").Text = "30001";
                    // Enter in the article field looks the article up before saving. 30001 is A4,
                    // an article with serial numbers, so the next step expects the quantity fixed
                    // at 1 and locked, and the serial field open.
                    Key(Find(f, "edArtikel"), Keys.Enter);
                }),
                On<fInventur>(f =>
                {
                    // The label is the description followed by the unit in parentheses:
                    // "Bohrmaschine 750 W" plus " (STK)".
                    Assert.Equal(new object[] { "Bohrmaschine 750 W (STK)", "1", false, true },
                        new object[] { Find(f, "laArtikel").Text, Find(f, "edMenge").Text, Find(f, "edMenge").Enabled, Find(f, "edSeriennummer").Enabled });
                    Count(f, "A-01-01", "30001", "SN-4711", "1");
                }, f => Find(f, "laArtikel").Text != ""),
                On<fInventur>(f => Count(f, "A-01-01", "10001", "", "12"), f => Find(f, "edArtikel").Text == ""),
                On<fInventur>(f => Count(f, "B-02-01", "4012345000028", "", "3"), f => Find(f, "edArtikel").Text == ""),
                On<fInventur>(f => Count(f, "Z-99", "20001", "", "7"), f => Find(f, "edArtikel").Text == ""),
                On<fInventur>(f =>
                {
                    // Each movement is written as Artid, serial, Stplid, Stplkode and Menge joined
                    // by spaces, ordered by Id, which is counting order, so A4 comes first. Empty
                    // parts leave doubled spaces. A1 has no serial, giving "A1  S11". The barcode
                    // 4012345000028 resolved to A2 at B-02-01 (S21). A3 was counted at Z-99, which
                    // has no Stplid, so it has neither serial nor Stplid and shows three spaces.
                    Assert.Equal(new[] { "A4 SN-4711 S11 A-01-01 1", "A1  S11 A-01-01 12", "A2  S21 B-02-01 3", "A3   Z-99 7" },
                        fMain.storeinventur.Select<Model.Inventur>().OrderBy(i => i.Id)
                            .Select(i => string.Join(" ", i.Artid, i.Snseriennummer, i.Stplid, i.Stplkode, i.Menge)));
                    // Every movement carries the Lagerinvid of the loaded inventory, LI2026, not
                    // its code INV-2026-HL.
                    Assert.All(fMain.storeinventur.Select<Model.Inventur>(), i => Assert.Equal("LI2026", i.Lagerinvid));
                    // The condition checks that the fourth movement is stored before the form is
                    // left.
                    Click(f, "btBeenden");
                }, f => Find(f, "edArtikel").Text == "" && fMain.storeinventur.Select<Model.Inventur>().Count() == 4),
                On<fMain>(f => Click(f, "btnSynchronisation")),
                On<fLogin>(f => { Find(f, "edPasswort").Text = "lager17"; Click(f, "btLogin"); }),
                On<fSynchronisation>(f =>
                {
                    ((Button)Find(f, "btnSave")).PerformClick();
                    // Writing needs a new sign-in, and only the password is typed here. The last
                    // info line reports written against total: 4 of 4 when every movement is
                    // accepted.
                    Assert.EndsWith("es wurden 4 von 4 geschrieben", ((ListBox)Find(f, "lbInfo")).Items.Cast<string>().Last());
                    Click(f, "btBeenden");
                }),
                On<fMain>(f => Click(f, "btClose")));
            // Each accepted movement is added to the data file as one Bewegung element, so four
            // counts give four elements, provided the file held none before.
            Assert.Equal(4, XElement.Load(Data).Elements("Bewegung").Count());
        }

        [Fact]
        public void CountingRefusesWithoutInventoryAndAnUnknownArticleAMissingSerialNumberOrAQuantityThatIsNoNumber()
        {
            Fresh("DE");
            // With no inventory in the store, the menu refuses to open counting.
            Run(On<fMain>(f => Click(f, "btInventur")),
                Box("Keine Inventur geladen!"),
                On<fMain>(f =>
                {
                    // Master data goes straight into the store instead of being loaded. The
                    // inventory has an empty Depotid, so the form offers no location field. Of the
                    // two articles, A4 has serial numbers (Sn).
                    fMain.storestammdaten.Insert(new Inventarkode { Lagerinvid = "LI2027", Kode = "INV-2026-AL", Beschreibung = "", Depotid = "" });
                    fMain.storestammdaten.Insert(new Artikel { Artid = "A1", Kode = "10001", Barcode = "", Beschreibung = "Schraube", Masskode = "STK" });
                    fMain.storestammdaten.Insert(new Artikel { Artid = "A4", Kode = "30001", Barcode = "", Beschreibung = "Bohrmaschine", Masskode = "STK", Sn = true });
                    Click(f, "btInventur");
                }),
                On<fInventur>(f => { Assert.False(Find(f, "edStellplatz").Enabled); Count(f, "", "", "", "1"); }),
                Box("Artikel nicht gefunden!"),
                On<fInventur>(f => Count(f, "", "99999", "", "1")),
                Box("Artikel nicht gefunden!"),
                On<fInventur>(f => Count(f, "", "30001", "", "1")),
                Box("Seriennummer fehlt!"),
                On<fInventur>(f => Count(f, "", "10001", "", "viele")),
                Box("Menge ist keine Zahl!"),
                On<fInventur>(f =>
                {
                    // Every refusal stopped before storing, so the store is still empty.
                    Assert.Empty(fMain.storeinventur.Select<Model.Inventur>());
                    Click(f, "btBeenden");
                }),
                On<fMain>(f => Click(f, "btClose")));
        }
    }
}
