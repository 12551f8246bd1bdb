/*
 * Base for the test classes. xUnit makes a new instance for each test, so each test gets its own
 * randomly named temp file holding an Artikel table of three rows, and Dispose deletes that file
 * and any .BAK beside it. The static helpers insert rows through positional ? parameters, count
 * and close readers, and add unnamed parameters.
 */
using System;
using System.Data;
using System.IO;
using SellaVia.DataBase;

namespace DataBase.Tests
{
    /// <summary>
    /// Legt für jeden Test eine Datenbankdatei im temporären Ordner an: eine Tabelle mit drei Artikeln.
    /// </summary>
    public abstract class TestData : IDisposable
    {
        protected readonly string m_file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected TestData()
        {
            File.Create(m_file).Close();
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            // Setup throws on failure, so a test does not start with a half-built table.
            db.ThrowException = true;
            CreateTable(db, "Artikel");
        }

        protected static void CreateTable(IDataSourceWriter db, string table)
        {
            // The table name goes into the SQL unquoted, so callers pass names like [Sheet1$] with
            // their brackets.
            db.Execute("CREATE TABLE " + table + " (ID INTEGER PRIMARY KEY, Name TEXT(50), Preis DOUBLE)");
            Insert(db, table, 1, "Tisch", 129.0);
            Insert(db, table, 2, "Stuhl", 45.5);
            Insert(db, table, 3, "Lampe", 19.9);
        }

        public void Dispose()
        {
            File.Delete(m_file);
            File.Delete(m_file + ".BAK");
        }

        protected static int Insert(IDataSourceWriter db, string table, int id, string name, double price)
        {
            return db.Execute(cmd =>
            {
                cmd.CommandText = "INSERT INTO " + table + " (ID, Name, Preis) VALUES (?, ?, ?)";
                AddParameter(cmd, id);
                AddParameter(cmd, name);
                AddParameter(cmd, price);
            });
        }

        protected static int Count(IDataReader reader)
        {
            int rows = 0;
            while (reader.Read())
                rows++;
            reader.Close();
            return rows;
        }

        protected static void AddParameter(IDbCommand cmd, object value)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.Value = value;
            cmd.Parameters.Add(parameter);
        }
    }
}
