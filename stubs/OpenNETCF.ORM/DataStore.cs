// Stand-in for the OpenNETCF ORM library, which no package registry serves: the attributes and the
// store members that this program calls, and one store that keeps the entities in SQLite through
// Mono.Data.Sqlite. A table per entity is made from its [Field] properties on first use.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace OpenNETCF.ORM
{
    public enum KeyScheme { None, Identity }

    public enum FieldSearchOrder { NotSearchable, Ascending }

    [AttributeUsage(AttributeTargets.Class)]
    public class EntityAttribute : Attribute
    {
        public KeyScheme KeyScheme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FieldAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public FieldSearchOrder SearchOrder { get; set; }
    }

    public interface IDataStore
    {
        IEnumerable<T> Select<T>() where T : new();
        void Insert(object item);
        void Delete(object item);
        void BeginTransaction();
        void Commit();
    }

    public class SQLiteDataStore : IDataStore
    {
        private readonly SqliteConnection connection;
        private SqliteTransaction transaction;
        private readonly HashSet<Type> tables = new HashSet<Type>();

        /// <summary>Opens the store in the given file; SQLite creates the file when it is missing.</summary>
        public SQLiteDataStore(string fileName)
        {
            connection = new SqliteConnection("Data Source=" + fileName);
            connection.Open();
        }

        public IEnumerable<T> Select<T>() where T : new()
        {
            PropertyInfo[] fields = Fields(typeof(T));
            List<T> items = new List<T>();
            using (SqliteCommand command = Command("SELECT " + string.Join(", ", fields.Select(f => f.Name)) + " FROM " + typeof(T).Name))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    T item = new T();
                    for (int i = 0; i < fields.Length; i++)
                    {
                        object value = reader.GetValue(i);
                        Type type = fields[i].PropertyType;
                        fields[i].SetValue(item, value is DBNull ? null : type == typeof(DateTime) ? new DateTime(Convert.ToInt64(value)) : Convert.ChangeType(value, type));
                    }
                    items.Add(item);
                }
            }
            return items;
        }

        public void Insert(object item)
        {
            Type type = item.GetType();
            PropertyInfo key = Key(type);
            bool identity = type.GetCustomAttribute<EntityAttribute>().KeyScheme == KeyScheme.Identity;
            PropertyInfo[] fields = Fields(type).Where(f => !(identity && f == key)).ToArray();
            string sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", type.Name,
                string.Join(", ", fields.Select(f => f.Name)), string.Join(", ", fields.Select((f, i) => "@p" + i)));
            using (SqliteCommand command = Command(sql, fields.Select(f => f.GetValue(item)).ToArray()))
            {
                command.ExecuteNonQuery();
            }
            if (identity)
            {
                using (SqliteCommand command = Command("SELECT last_insert_rowid()"))
                {
                    key.SetValue(item, Convert.ChangeType(command.ExecuteScalar(), key.PropertyType));
                }
            }
        }

        public void Delete(object item)
        {
            PropertyInfo key = Key(item.GetType());
            using (SqliteCommand command = Command(string.Format("DELETE FROM {0} WHERE {1} = @p0", item.GetType().Name, key.Name), key.GetValue(item)))
            {
                command.ExecuteNonQuery();
            }
        }

        public void BeginTransaction()
        {
            transaction = connection.BeginTransaction();
        }

        public void Commit()
        {
            transaction.Commit();
            transaction = null;
        }

        private static PropertyInfo Key(Type type)
        {
            return type.GetProperties().First(p => p.GetCustomAttribute<FieldAttribute>() != null && p.GetCustomAttribute<FieldAttribute>().IsPrimaryKey);
        }

        /// <summary>The entity's [Field] properties; its table and indexes are made the first time.</summary>
        private PropertyInfo[] Fields(Type type)
        {
            PropertyInfo[] fields = type.GetProperties().Where(p => p.GetCustomAttribute<FieldAttribute>() != null).ToArray();
            if (tables.Add(type))
            {
                bool identity = type.GetCustomAttribute<EntityAttribute>().KeyScheme == KeyScheme.Identity;
                string columns = string.Join(", ", fields.Select(f => f.Name + " " + (f.PropertyType == typeof(string) ? "TEXT" : f.PropertyType == typeof(double) ? "REAL" : "INTEGER")
                    + (f.GetCustomAttribute<FieldAttribute>().IsPrimaryKey ? (identity ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY") : "")));
                using (SqliteCommand command = Command(string.Format("CREATE TABLE IF NOT EXISTS {0} ({1})", type.Name, columns)))
                {
                    command.ExecuteNonQuery();
                }
                foreach (PropertyInfo field in fields.Where(f => f.GetCustomAttribute<FieldAttribute>().SearchOrder == FieldSearchOrder.Ascending))
                {
                    using (SqliteCommand command = Command(string.Format("CREATE INDEX IF NOT EXISTS IX_{0}_{1} ON {0} ({1} ASC)", type.Name, field.Name)))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            return fields;
        }

        /// <summary>A command in the open transaction, with the values as parameters @p0, @p1, ...</summary>
        private SqliteCommand Command(string sql, params object[] values)
        {
            SqliteCommand command = new SqliteCommand(sql, connection, transaction);
            for (int i = 0; i < values.Length; i++)
            {
                object value = values[i];
                command.Parameters.AddWithValue("@p" + i, value == null ? DBNull.Value : value is DateTime ? ((DateTime)value).Ticks : value);
            }
            return command;
        }
    }
}
