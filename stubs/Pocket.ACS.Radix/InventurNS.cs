// Stand-in for the stock-taking web service of the Pocket.ACS.Radix library (see Radix.cs):
// inventories, depots with their locations and articles are elements of the data file, and each
// accepted movement is added to it as a <Bewegung> element.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Pocket.ACS.Radix.InventurNS
{
    public class IvDepot
    {
        public string Depotid { get; set; }
        public int Depotsummejestellplatz { get; set; }
    }

    public class IvLagerinventar
    {
        public string Lagerinvid { get; set; }
        public string Lagerinvkode { get; set; }
        public string Lagerinvbezeichnung1 { get; set; }
        public DateTime Lagerinvdatumvon { get; set; }
        public DateTime Lagerinvdatumbis { get; set; }
        public IvDepot Depot { get; set; }
    }

    public class IvStellplatz
    {
        public string Stplid { get; set; }
        public string Stplkode { get; set; }
    }

    public class IvArtikel
    {
        public string Artid { get; set; }
        public string Artkode { get; set; }
        public string Barcode { get; set; }
        public string Artbezeichnung { get; set; }
        public string Masskode { get; set; }
        public bool ArtMitSeriennummern { get; set; }
    }

    public class UserContext
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Mitarbeiter { get; set; }
    }

    public class Inventur
    {
        private readonly Daten daten = new Daten();

        /// <summary>The inventories in which the employee counts (attribute Mitarbeiter, a list).</summary>
        public ServiceResult GetLagerinventarkodes(string mitarbeiter, out IvLagerinventar[] liste)
        {
            liste = daten.Wurzel.Elements("Lagerinventar")
                .Where(l => ((string)l.Attribute("Mitarbeiter") ?? "").Split(' ').Contains(mitarbeiter))
                .Select(Lagerinventar).ToArray();
            return ServiceResult.OK();
        }

        public IvLagerinventar GetLagerinventarFromScan(string kode)
        {
            XElement lagerinventar = daten.Finde("Lagerinventar", "Lagerinvkode", kode);
            return lagerinventar == null ? null : Lagerinventar(lagerinventar);
        }

        /// <summary>The locations of the inventory's depot.</summary>
        public ServiceResult GetStellplatzidlistwithLagerinventarkode(string lagerinvid, out string[] ids)
        {
            ids = null;
            XElement lagerinventar = daten.Finde("Lagerinventar", "Lagerinvid", lagerinvid);
            if (lagerinventar == null)
            {
                return ServiceResult.Fehler("Lagerinventar " + lagerinvid + " unbekannt");
            }
            XElement depot = daten.Finde("Depot", "Depotid", (string)lagerinventar.Attribute("Depotid"));
            ids = depot == null ? new string[0] : depot.Elements("Stellplatz").Select(s => (string)s.Attribute("Stplid")).ToArray();
            return ServiceResult.OK();
        }

        public IvStellplatz GetStellplatzFromID(string stplid)
        {
            XElement stellplatz = daten.Finde("Stellplatz", "Stplid", stplid);
            return stellplatz == null ? null : Daten.Lesen<IvStellplatz>(stellplatz);
        }

        /// <summary>Every article is counted in every inventory.</summary>
        public ServiceResult GetArtikelidlistwithLagerinventarkode(string lagerinvid, out string[] ids)
        {
            bool bekannt = daten.Finde("Lagerinventar", "Lagerinvid", lagerinvid) != null;
            ids = bekannt ? daten.Wurzel.Elements("Artikel").Select(a => (string)a.Attribute("Artid")).ToArray() : null;
            return bekannt ? ServiceResult.OK() : ServiceResult.Fehler("Lagerinventar " + lagerinvid + " unbekannt");
        }

        public ServiceResult GetArtikellistFromIDInSprache(string[] ids, string mitarbeiter, string sprache, out IvArtikel[] artikel)
        {
            artikel = daten.Wurzel.Elements("Artikel").Where(a => ids.Contains((string)a.Attribute("Artid"))).Select(Daten.Lesen<IvArtikel>).ToArray();
            return ServiceResult.OK();
        }

        public ServiceResult CreateLagerinventarbewegungWithStellplatztext(string lagerinvid, DateTime datum, bool bErfassen, string artid, string seriennummer, string stellplatztext, decimal menge, bool bBuchen, UserContext userContext)
        {
            return Bewegung(lagerinvid, datum, artid, seriennummer, new XAttribute("Stellplatztext", stellplatztext), menge, userContext);
        }

        public ServiceResult CreateLagerinventarbewegungWithUserContext(string lagerinvid, DateTime datum, bool bErfassen, string artid, string seriennummer, string stplid, decimal menge, bool bBuchen, UserContext userContext)
        {
            if (!string.IsNullOrEmpty(stplid) && daten.Finde("Stellplatz", "Stplid", stplid) == null)
            {
                return ServiceResult.Fehler("Stellplatz " + stplid + " unbekannt");
            }
            return Bewegung(lagerinvid, datum, artid, seriennummer, new XAttribute("Stplid", stplid ?? ""), menge, userContext);
        }

        private ServiceResult Bewegung(string lagerinvid, DateTime datum, string artid, string seriennummer, XAttribute stellplatz, decimal menge, UserContext userContext)
        {
            if (daten.Finde("Lagerinventar", "Lagerinvid", lagerinvid) == null)
            {
                return ServiceResult.Fehler("Lagerinventar " + lagerinvid + " unbekannt");
            }
            if (daten.Finde("Artikel", "Artid", artid) == null)
            {
                return ServiceResult.Fehler("Artikel " + artid + " unbekannt");
            }
            daten.Wurzel.Add(new XElement("Bewegung", new XAttribute("Lagerinvid", lagerinvid), new XAttribute("Datum", datum),
                new XAttribute("Artid", artid), new XAttribute("Seriennummer", seriennummer ?? ""), stellplatz,
                new XAttribute("Menge", menge.ToString(CultureInfo.InvariantCulture)), new XAttribute("Benutzer", userContext.Name ?? "")));
            daten.Speichern();
            return ServiceResult.OK();
        }

        private IvLagerinventar Lagerinventar(XElement element)
        {
            IvLagerinventar lagerinventar = Daten.Lesen<IvLagerinventar>(element);
            XElement depot = daten.Finde("Depot", "Depotid", (string)element.Attribute("Depotid"));
            lagerinventar.Depot = depot == null ? null : Daten.Lesen<IvDepot>(depot);
            return lagerinventar;
        }
    }
}
