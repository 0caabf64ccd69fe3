/*
 * Cover the synchronisation path from sign-in to writing: the sign-in checks and the stored user,
 * the fallback to fConfig when the service can't be reached, and the inventory list for the user's
 * employee. They also cover loading master data in blocks and writing counted movements back. The
 * services answer from the XML data file Data and add accepted movements to it. Several tests
 * therefore edit that file to make a call fail, or read it to check what was written. Items
 * returns the text lines of an info list box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using PocketRennoriaInventar.Model;
using Xunit;
using static PocketRennoriaInventar.Tests.Ui;

namespace PocketRennoriaInventar.Tests
{
    public class SynchronisationTests
    {
        private static string[] Items(ListBox list)
        {
            return list.Items.Cast<string>().ToArray();
        }

        [Fact]
        public void SignInRefusesAnEmptyNameAndAWrongPasswordAndStoresTheTrimmedUser()
        {
            Fresh("DE");
            // Signing in with an empty name is refused with a prompt. F1 in the password field
            // also signs in, and there the wrong password "lager" is refused by the service's
            // password check.
            Run(On<fMain>(f => Click(f, "btnSynchronisation")),
                On<fLogin>(f => Click(f, "btLogin")),
                Box("Benutzer einfügen..."),
                On<fLogin>(f => { Find(f, "edBenutzer").Text = "huber"; Find(f, "edPasswort").Text = "lager"; Key(Find(f, "edPasswort"), Keys.F1); }),
                Box("Passwort falsch"),
                On<fLogin>(f =>
                {
                    // After the refused password both fields are cleared, so their concatenation
                    // is empty.
                    Assert.Equal("", Find(f, "edBenutzer").Text + Find(f, "edPasswort").Text);
                    // The name is typed in lower case with a trailing blank. The condition of the
                    // next step checks that Enter moved the focus to the password field.
                    Find(f, "edBenutzer").Text = "huber ";
                    Key(Find(f, "edBenutzer"), Keys.Enter);
                }),
                On<fLogin>(f => { Find(f, "edPasswort").Text = "lager17"; Key(Find(f, "edPasswort"), Keys.Enter); }, f => Find(f, "edPasswort").Focused),
                On<fSynchronisation>(f =>
                {
                    // The stored user is the trimmed, upper-case name. The user id "17" and the
                    // user context come from the service's user record.
                    Assert.Equal(new[] { "HUBER", "17", "HUBER" }, new[] { PocketRennoriaInventarTechnik.Settings.User,
                        PocketRennoriaInventarTechnik.Settings.UserID, PocketRennoriaInventarTechnik.Settings.oUserContext.Name });
                    Assert.Equal("HUBER", Setting("User"));
                    Click(f, "btBeenden");
                }),
                On<fMain>(f => { Assert.Equal("V:01.03. - HUBER", Find(f, "laInfo").Text); Click(f, "btClose"); }));
        }

        [Fact]
        public void AnUnreachableServiceShowsItsMessageThenConfig_CancelEnds_ARightAddressGoesOn()
        {
            // Runs the scenario twice: once leaving fConfig with Cancel, once with OK.
            foreach (bool bCancel in new[] { true, false })
            {
                Fresh("DE");
                string right = Data;
                Ui.Step[] steps =
                {
                    On<fMain>(f => Click(f, "btnSynchronisation")),
                    On<fLogin>(f =>
                    {
                        Find(f, "edBenutzer").Text = "HUBER";
                        Find(f, "edPasswort").Text = "lager17";
                        ((Button)Find(f, "btLogin")).PerformClick();
                        // The service goes out of reach between the sign-in and the user lookup.
                        PocketRennoriaInventarTechnik.Settings.WebService = "/nirgends/RadixDaten.xml";
                    }),
                    Box("Web Service nicht erreichbar: /nirgends/RadixDaten.xml"),
                    On<fConfig>(f =>
                    {
                        // The right address is typed in both runs, so only the button decides
                        // whether it is kept.
                        Find(f, "edWebService").Text = right;
                        Click(f, bCancel ? "btCancel" : "btOK");
                    }),
                    On<fSynchronisation>(f => Click(f, "btBeenden")),
                    On<fMain>(f => Click(f, "btClose"))
                };
                // Cancel ends the program after the dialog, so only the first four steps run. With
                // OK the program goes on to the synchronisation form and the menu.
                Run(bCancel ? steps.Take(4).ToArray() : steps);
                // Cancel keeps the unreachable address set during the sign-in, and OK stores the
                // right one.
                Assert.Equal(bCancel ? "/nirgends/RadixDaten.xml" : right, PocketRennoriaInventarTechnik.Settings.WebService);
            }
        }

        [Fact]
        public void SynchronisationListsTheInventoriesOfTheUsersEmployee()
        {
            Fresh("DE");
            Run(SignIn("ROSSI", "magazzino23"),
                On<fSynchronisation>(f =>
                {
                    // The service lists an inventory when the employee is one of the
                    // blank-separated names in its Mitarbeiter attribute, so only INV-2026-HL
                    // appears for ROSSI.
                    Assert.Equal(new object[] { "INV-2026-HL" }, ((ComboBox)Find(f, "cbInventarkode")).Items.Cast<object>().ToArray());
                    Click(f, "btBeenden");
                }),
                On<fMain>(f => Click(f, "btClose")));
        }

        [Fact]
        public void LadenRefusesWithoutACodeOrWithMovementsLeft_ElseReplacesTheMasterDataInBlocks_UpToABlockThatFails()
        {
            // With block set to 2, articles are fetched two per call, as the later failure of the
            // block A3, A4 shows.
            Fresh("DE", block: 2);
            // True once the last info line ends with " - Laden beendet". The ?. and == true give
            // false for an empty list.
            Func<fSynchronisation, bool> loaded = f => Items((ListBox)Find(f, "lbInfo")).LastOrDefault()?.EndsWith(" - Laden beendet") == true;
            Run(SignIn("HUBER", "lager17"),
                On<fSynchronisation>(f => Click(f, "btLaden")),
                Box("Inventarkode nicht ausgewählt!"),
                On<fSynchronisation>(f =>
                {
                    // One pending movement is enough to block loading. The refusal goes into the
                    // info list without a dialog, and the movement is deleted again before the
                    // next try.
                    Model.Inventur oBewegung = new Model.Inventur { Lagerinvid = "LI2026", Artid = "A1", Menge = 1 };
                    fMain.storeinventur.Insert(oBewegung);
                    ((ComboBox)Find(f, "cbInventarkode")).SelectedItem = "INV-2026-HL";
                    ((Button)Find(f, "btLaden")).PerformClick();
                    Assert.Equal(new[] { "Inventurbewegungen müssen", "vorher geschrieben werden!" }, Items((ListBox)Find(f, "lbInfo")));
                    fMain.storeinventur.Delete(oBewegung);
                    Click(f, "btLaden");
                }),
                Box("Alle Stammdaten werden gelöscht und neu geladen. Weiter?", "Yes"),
                On<fSynchronisation>(f =>
                {
                    // Loading keeps exactly one inventory, the chosen one. Mitstellplaetze is true
                    // here, with depot D1, and false below for an inventory without a depot.
                    Inventarkode oKode = fMain.storestammdaten.Select<Inventarkode>().Single();
                    Assert.Equal(new object[] { "LI2026", "INV-2026-HL", "Jahresinventur Hauptlager", "D1", new DateTime(2026, 12, 1), new DateTime(2026, 12, 31), true },
                        new object[] { oKode.Lagerinvid, oKode.Kode, oKode.Beschreibung, oKode.Depotid, oKode.Datumvon, oKode.Datumbis, oKode.Mitstellplaetze });
                    // The locations are those of depot D1. All five articles arrive because the
                    // service names every article for every known inventory.
                    Assert.Equal(new[] { "S11 A-01-01", "S12 A-01-02", "S21 B-02-01" }, fMain.storestammdaten.Select<Stellplatz>().Select(s => s.Stplid + " " + s.Kode).OrderBy(s => s));
                    Artikel[] artikel = fMain.storestammdaten.Select<Artikel>().OrderBy(a => a.Artid).ToArray();
                    Assert.Equal(new[] { "A1", "A2", "A3", "A4", "A5" }, artikel.Select(a => a.Artid));
                    // After sorting, artikel[3] is A4, the article with serial numbers.
                    Assert.Equal(new object[] { "30001", "4012345000042", "Bohrmaschine 750 W", "STK", true },
                        new object[] { artikel[3].Kode, artikel[3].Barcode, artikel[3].Beschreibung, artikel[3].Masskode, artikel[3].Sn });
                    // The service can't deliver article A4, so the block A3, A4 fails.
                    XElement daten = XElement.Load(Data);
                    // Convert.ChangeType can't turn "ja" into a bool, so reading A4 throws. The
                    // proxy then turns that into a failed result for the whole request.
                    daten.Elements("Artikel").Single(a => (string)a.Attribute("Artid") == "A4").SetAttributeValue("ArtMitSeriennummern", "ja");
                    daten.Save(Data);
                    ((ComboBox)Find(f, "cbInventarkode")).SelectedItem = "INV-2026-AL";
                    Click(f, "btLaden");
                }, loaded),
                Box("Alle Stammdaten werden gelöscht und neu geladen. Weiter?", "Yes"),
                On<fSynchronisation>(f =>
                {
                    Inventarkode oKode = fMain.storestammdaten.Select<Inventarkode>().Single();
                    // LI2027 has no depot: Depotid is empty, Mitstellplaetze is false and no
                    // locations load.
                    Assert.Equal(new object[] { "LI2027", "", false }, new object[] { oKode.Lagerinvid, oKode.Depotid, oKode.Mitstellplaetze });
                    Assert.Empty(fMain.storestammdaten.Select<Stellplatz>());
                    // Only the first block, A1 and A2, arrives. The failing block A3, A4 stops the
                    // load, so A5 is never fetched.
                    Assert.Equal(new[] { "A1", "A2" }, fMain.storestammdaten.Select<Artikel>().Select(a => a.Artid).OrderBy(a => a));
                    Assert.Equal(6, Items((ListBox)Find(f, "lbInfo")).Length);
                    Click(f, "btBeenden");
                }, loaded),
                On<fMain>(f => Click(f, "btClose")));
        }

        [Fact]
        public void InventurSchreibenSendsEachMovementAndKeepsTheRejectedOne()
        {
            Fresh("DE");
            // The store opened by name holds the same movements that fMain.storeinventur shows
            // later.
            OpenNETCF.ORM.IDataStore store = DataStoreHelper.GetDataStore("INVENTUR");
            DateTime datum = new DateTime(2026, 12, 13, 10, 30, 0);
            // A1 has the known location S11, and A4 only the location text Z-99 with no Stplid.
            // A99 is no article in the data file, so the service refuses it.
            store.Insert(new Model.Inventur { Lagerinvid = "LI2026", Datum = datum, Artid = "A1", Snseriennummer = "", Stplid = "S11", Stplkode = "A-01-01", Menge = 12 });
            store.Insert(new Model.Inventur { Lagerinvid = "LI2026", Datum = datum, Artid = "A4", Snseriennummer = "SN-4711", Stplid = "", Stplkode = "Z-99", Menge = 1 });
            store.Insert(new Model.Inventur { Lagerinvid = "LI2026", Datum = datum, Artid = "A99", Snseriennummer = "", Stplid = "", Stplkode = "", Menge = 2 });
            Run(SignIn("HUBER", "lager17"),
                On<fSynchronisation>(f =>
                {
                    ((Button)Find(f, "btnSave")).PerformClick();
                    // info[1] holds the service's message for the refused movement, and info[2]
                    // the tally: 2 written of 3.
                    string[] info = Items((ListBox)Find(f, "lbInfo"));
                    Assert.Equal("Artikel A99 unbekannt", info[1]);
                    Assert.EndsWith(" - es wurden 2 von 3 geschrieben", info[2]);
                    // Accepted movements leave the store, while the refused one stays for a later
                    // attempt.
                    Assert.Equal("A99", fMain.storeinventur.Select<Model.Inventur>().Single().Artid);
                    Click(f, "btBeenden");
                }),
                On<fMain>(f => Click(f, "btClose")));
            // Each Bewegung is written as Artid, Stplid, Stellplatztext, Menge and Benutzer. An
            // absent attribute casts to null, which string.Join writes as empty. A1 went out with
            // its location id and no Stellplatztext, which gives the double space. A4 went out
            // with the text Z-99 and no Stplid. Menge 12 is written with the invariant culture as
            // "12", and Benutzer is the signed-in user's name.
            Assert.Equal(new[] { "A1 S11  12 HUBER", "A4  Z-99 1 HUBER" }, XElement.Load(Data).Elements("Bewegung").Select(b =>
                string.Join(" ", (string)b.Attribute("Artid"), (string)b.Attribute("Stplid"), (string)b.Attribute("Stellplatztext"), (string)b.Attribute("Menge"), (string)b.Attribute("Benutzer"))));
            // The date survives the trip through the XML attribute unchanged: 2026-12-13 10:30.
            Assert.Equal(datum, (DateTime)XElement.Load(Data).Element("Bewegung").Attribute("Datum"));
        }

        [Fact]
        public void ASettingsFileThatCantBeSavedAtSignInShowsTheErrorAndEnds()
        {
            Fresh("DE");
            Run(On<fMain>(f =>
                {
                    // A directory with the settings file's name makes saving the settings at
                    // sign-in fail.
                    File.Delete(SettingsFile);
                    Directory.CreateDirectory(SettingsFile);
                    // This click already opens the sign-in, so only the element at index 1 of
                    // SignIn's steps follows.
                    Click(f, "btnSynchronisation");
                }),
                SignIn("HUBER", "lager17")[1],
                On<fError>(f =>
                {
                    // The error form shows a fixed title, a fixed message and a non-empty
                    // exception text. No menu step follows OK, so the error ends the program.
                    Assert.Equal(new[] { "Fehlermeldung", "Interner Fehler" }, new[] { f.Text, Find(f, "laError").Text });
                    Assert.NotEqual("", Find(f, "laException").Text);
                    Click(f, "btOK");
                }));
        }
    }
}
