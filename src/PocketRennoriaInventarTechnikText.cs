using System.Globalization;
using System.Threading;

namespace PocketRennoriaInventar
{
    public class PocketRennoriaInventarTechnikText
    {
        public static string Inventur;
        public static string End;
        public static string Laden;

        /// <summary>
        /// Fills the texts for the language, "IT" or else German, and sets the UI culture to it,
        /// since the Pocket.ACS.Radix texts follow the UI culture.
        /// </summary>
        public void Initialization(string language)
        {
            bool bItalienisch = language == "IT";
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(bItalienisch ? "it" : "de");
            Inventur = bItalienisch ? "Inventario" : "Inventur";
            End = bItalienisch ? "Termina" : "Beenden";
            Laden = bItalienisch ? "Carica" : "Laden";
        }
    }
}
