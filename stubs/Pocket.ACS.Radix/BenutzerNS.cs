// Stand-in for the user web service of the Pocket.ACS.Radix library (see Radix.cs): users are the
// <Benutzer> elements of the data file.
using System.Xml.Linq;

namespace Pocket.ACS.Radix.BenutzerNS
{
    public class Benutzer
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Mitarbeiter { get; set; }
    }

    public class UserContext
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Mitarbeiter { get; set; }
    }

    public class BenutzerService
    {
        private readonly Daten daten = new Daten();

        public ServiceResult CheckBenutzer(string name, string passwort, out Benutzer benutzer)
        {
            ServiceResult result = Finde(name, out benutzer);
            if (result.ResultOK && (string)daten.Finde("Benutzer", "Name", name).Attribute("Passwort") != passwort)
            {
                benutzer = null;
                return ServiceResult.Fehler("Passwort falsch");
            }
            return result;
        }

        public ServiceResult GetBenutzer(string name, out Benutzer benutzer)
        {
            return Finde(name, out benutzer);
        }

        public ServiceResult GetUserContext(string name, out UserContext context)
        {
            return Finde(name, out context);
        }

        private ServiceResult Finde<T>(string name, out T item) where T : class, new()
        {
            XElement element = daten.Finde("Benutzer", "Name", name);
            item = element == null ? null : Daten.Lesen<T>(element);
            return element == null ? ServiceResult.Fehler("Benutzer " + name + " unbekannt") : ServiceResult.OK();
        }
    }
}
