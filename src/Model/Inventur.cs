using System;
using OpenNETCF.ORM;

namespace PocketRennoriaInventar.Model
{
    /// <summary>
    /// A counted movement. KeyScheme.Identity makes the key on insert, so each movement can be
    /// deleted on its own once it is written.
    /// </summary>
    [Entity(KeyScheme = KeyScheme.Identity)]
    public class Inventur
    {
        #region Properties
        [Field(IsPrimaryKey = true)]
        public int Id { get; set; }
        [Field]
        public string Lagerinvid { get; set; }
        [Field]
        public DateTime Datum { get; set; }
        [Field]
        public string Artid { get; set; }
        [Field]
        public string Snseriennummer { get; set; }
        [Field]
        public string Stplid { get; set; }
        [Field]
        public string Stplkode { get; set; }
        [Field]
        public double Menge { get; set; }
        #endregion
    }
}
