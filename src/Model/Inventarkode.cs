using System;
using OpenNETCF.ORM;

namespace PocketRennoriaInventar.Model
{
    /// <summary>
    /// The inventory that the master data were loaded for; Lagerinvid comes from the service.
    /// </summary>
    [Entity(KeyScheme = KeyScheme.None)]
    public class Inventarkode
    {
        #region Properties
        [Field(IsPrimaryKey = true)]
        public string Lagerinvid { get; set; }
        [Field]
        public string Kode { get; set; }
        [Field]
        public string Beschreibung { get; set; }
        [Field]
        public string Depotid { get; set; }
        [Field]
        public DateTime Datumvon { get; set; }
        [Field]
        public DateTime Datumbis { get; set; }
        [Field]
        public bool Mitstellplaetze { get; set; }
        #endregion
    }
}
