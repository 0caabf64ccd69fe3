using System;
using System.IO;
using System.Xml.Linq;

namespace PocketRennoriaInventar
{
    /// <summary>
    /// The settings, kept in "name.xml" in the program's folder. The user context is not stored;
    /// it is fetched again at each sign-in.
    /// </summary>
    public class PocketRennoriaInventarTechnikSettings
    {
        private string sFile;
        private string sWebService;

        /// <summary>The web service address, handed on to the Pocket.ACS.Radix library.</summary>
        public string WebService
        {
            get { return sWebService; }
            set
            {
                sWebService = value;
                Pocket.ACS.Radix.Common.Url = value;
            }
        }
        public string Language { get; set; }
        public string User { get; set; }
        public string UserID { get; set; }
        public Pocket.ACS.Radix.BenutzerNS.UserContext oUserContext { get; set; }
        /// <summary>How many articles fSynchronisation asks for at a time; 0 would ask for none.</summary>
        public int AritkelsyncBlock { get; set; } = 100;

        public void Load(string name)
        {
            sFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".xml");
            if (File.Exists(sFile))
            {
                XElement settings = XElement.Load(sFile);
                WebService = (string)settings.Element("WebService");
                Language = (string)settings.Element("Language");
                User = (string)settings.Element("User");
                UserID = (string)settings.Element("UserID");
                AritkelsyncBlock = (int?)settings.Element("AritkelsyncBlock") ?? 100;
            }
        }

        public void Save()
        {
            new XElement("Settings",
                new XElement("WebService", WebService),
                new XElement("Language", Language),
                new XElement("User", User),
                new XElement("UserID", UserID),
                new XElement("AritkelsyncBlock", AritkelsyncBlock)).Save(sFile);
        }
    }
}
