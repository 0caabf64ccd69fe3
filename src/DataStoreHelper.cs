using System;
using System.IO;
using OpenNETCF.ORM;

namespace PocketRennoriaInventar
{
    public static class DataStoreHelper
    {
        /// <summary>Opens the local store of that name in the program's folder, creating it when missing.</summary>
        public static IDataStore GetDataStore(string name)
        {
            return new SQLiteDataStore(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".db"));
        }
    }
}
