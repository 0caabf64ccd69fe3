using OpenNETCF.ORM;

namespace PocketRennoriaInventar.Model
{
    /// <summary>
    /// Kode is indexed ascending for lookups during counting.
    /// </summary>
    [Entity(KeyScheme = KeyScheme.None)]
    public class Stellplatz
    {
        #region Properties
        [Field(IsPrimaryKey = true)]
        public string Stplid { get; set; }
        [Field(SearchOrder = FieldSearchOrder.Ascending)]
        public string Kode { get; set; }
        #endregion
    }
}
