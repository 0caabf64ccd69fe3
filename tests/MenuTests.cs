/*
 * Check start-up and the settings dialog. With no stored settings the program opens fConfig first.
 * Cancel ends without writing the settings file, while OK stores the address and language and
 * shows the menu in that language. With stored settings the menu opens at once. Settings are read
 * back from the file through Setting, and the menu texts are compared in German and Italian.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;
using static PocketRennoriaInventar.Tests.Ui;

namespace PocketRennoriaInventar.Tests
{
    public class MenuTests
    {
        [Fact]
        public void FirstStartAsksForTheSettings_CancelEnds_OkStoresThemAndShowsTheMenuInThatLanguage()
        {
            Fresh(null);
            // Cancel is the only step, so closing the dialog without OK has to end the program and
            // leave no settings file.
            Run(On<fConfig>(f => Click(f, "btCancel")));
            Assert.False(File.Exists(SettingsFile));

            Run(On<fConfig>(f =>
                {
                    // The web service address is set to the data file itself, a plain path that
                    // the services open directly.
                    Find(f, "edWebService").Text = Data;
                    ((ComboBox)Find(f, "cbLanguage")).SelectedItem = "IT";
                    Click(f, "btOK");
                }),
                On<fMain>(f =>
                {
                    // In Italian the title is "Menu", as ACSText.Menu gives for an it UI culture.
                    // The version line carries no user because nobody has signed in yet.
                    Assert.Equal(new[] { "Menu", "V: 01.03.", "Inventario", "Termina" },
                        new[] { f.Text, Find(f, "laInfo").Text, Find(f, "btInventur").Text, Find(f, "btClose").Text });
                    Click(f, "btClose");
                }));
            Assert.Equal(Data, Setting("WebService"));
            Assert.Equal("IT", Setting("Language"));
        }

        [Fact]
        public void NextStartOpensTheMenuAtOnceWithTheStoredSettings()
        {
            Fresh("DE");
            Run(On<fMain>(f =>
            {
                Assert.Equal(new[] { "Menü", "V: 01.03.", "Inventur", "Beenden" },
                    new[] { f.Text, Find(f, "laInfo").Text, Find(f, "btInventur").Text, Find(f, "btClose").Text });
                Click(f, "btClose");
            }));
        }

        [Fact]
        public void ConfigStoresTheChangesAndRebuildsTheInfoLineWithTheSignedInUser()
        {
            Fresh("DE");
            // The copy, for example RadixDaten.copy.xml beside Data, gives the changed address an
            // existing file to open.
            string other = Path.ChangeExtension(Data, ".copy.xml");
            File.Copy(Data, other);
            Run(SignIn("HUBER", "lager17"),
                On<fSynchronisation>(f => Click(f, "btBeenden")),
                On<fMain>(f => Click(f, "btConfig")),
                On<fConfig>(f =>
                {
                    Assert.Equal(Data, Find(f, "edWebService").Text);
                    Find(f, "edWebService").Text = other;
                    ((ComboBox)Find(f, "cbLanguage")).SelectedItem = "IT";
                    Click(f, "btOK");
                }),
                On<fMain>(f =>
                {
                    // After OK the info line is rebuilt with the user who signed in earlier, in
                    // the form "V: 01.03. - HUBER".
                    Assert.Equal("V: 01.03. - HUBER", Find(f, "laInfo").Text);
                    Click(f, "btClose");
                }));
            Assert.Equal(other, Setting("WebService"));
            Assert.Equal("IT", Setting("Language"));
        }

        [Fact]
        public void F4EndsTheProgramWhileAButtonHasTheFocus()
        {
            Fresh("DE");
            // No btClose step follows, so the F4 key pressed while btInventur has the focus has to
            // end the program by itself.
            Run(On<fMain>(f => Key(Find(f, "btInventur"), Keys.F4)));
        }
    }
}
