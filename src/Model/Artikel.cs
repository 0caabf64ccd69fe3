/*
 * Maps an article row for the OpenNETCF ORM store, with the article id as primary key and the code
 * and barcode fields marked for ascending search order.
 */
using OpenNETCF.ORM;

namespace PocketRennoriaInventar.Model
{
    /// <summary>
    /// KeyScheme.None means the store does not generate keys, so Artid must be set before insert.
    /// </summary>
    [Entity(KeyScheme = KeyScheme.None)]
    public class Artikel
    {
        #region Properties
        [Field(IsPrimaryKey = true)]
        public string Artid { get; set; }
        [Field(SearchOrder = FieldSearchOrder.Ascending)]
        public string Kode { get; set; }
        [Field(SearchOrder = FieldSearchOrder.Ascending)]
        public string Barcode { get; set; }
        [Field]
        public string Beschreibung { get; set; }
        [Field]
        public string Masskode { get; set; }
        [Field]
        public bool Sn { get; set; }
        #endregion
    }
}
