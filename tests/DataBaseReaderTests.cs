/*
 * Checks DataBaseReader against the fresh three-row Artikel table that TestData builds for each
 * test. The tests cover the connection strings built for each database type and security level,
 * the row counts returned by writes, and reads into DataSets, DataTables and readers. They also
 * cover error values and exceptions and when the connection is closed. Connection strings are
 * compared as exact text, so the order of the parts and trailing semicolons matter.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using SellaVia.DataBase;
using Xunit;

namespace DataBase.Tests
{
    public class DataBaseReaderTests : TestData
    {
        /// <summary>
        /// Names are read in table order and cast to string, so comparisons need an ORDER BY, and a
        /// NULL name would throw InvalidCastException.
        /// </summary>
        private static string[] Names(DataTable table)
        {
            string[] names = new string[table.Rows.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = (string)table.Rows[i]["Name"];
            return names;
        }

        [Fact]
        public void AccessUsesAdminOrDatabasePassword()
        {
            // Without a user, Access gets the admin account and an empty password. With TRUST and
            // a UserInfo, the account part gives way to just the database password, and the user
            // name does not appear.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb;User Id=admin;Password=;",
                new DataBaseProperties("a.mdb", DataBaseTypes.ACCESS).getConnectionString());
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb;Jet OLEDB:Database Password=geheim;",
                new DataBaseProperties("a.mdb", DataBaseTypes.ACCESS, DataBaseSecurityLevel.TRUST, new UserInfo("admin", "geheim")).getConnectionString());

            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS, DataBaseSecurityLevel.TRUST, new UserInfo("admin", "geheim"));
            Assert.Equal(new[] { "Tisch", "Stuhl", "Lampe" }, Names(db.readDataTable("SELECT Name FROM Artikel ORDER BY ID", "Artikel")));
        }

        [Fact]
        public void Access2007UsesPersistSecurityInfoOrDatabasePassword()
        {
            Assert.Equal("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=a.accdb;Persist Security Info=False;",
                new DataBaseProperties("a.accdb", DataBaseTypes.ACCESS2007).getConnectionString());
            Assert.Equal("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=a.accdb;Jet OLEDB:Database Password=geheim;",
                new DataBaseProperties("a.accdb", DataBaseTypes.ACCESS2007, DataBaseSecurityLevel.TRUST, new UserInfo("admin", "geheim")).getConnectionString());
            // TRUST without a UserInfo still uses the database-password form, with the password
            // left empty.
            Assert.Equal("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=a.accdb;Jet OLEDB:Database Password=;",
                new DataBaseProperties("a.accdb", DataBaseTypes.ACCESS2007, DataBaseSecurityLevel.TRUST).getConnectionString());

            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS2007, DataBaseSecurityLevel.TRUST);
            Assert.Equal(3, db.readDataTable("SELECT Name FROM Artikel", "Artikel").Rows.Count);
        }

        [Fact]
        public void ExcelHasNoSecurityPartAndExtendedPropertiesLast()
        {
            // Extended Properties is quoted because it holds semicolons itself, and TRUST adds no
            // security part for Excel.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.xls;Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1\";",
                new DataBaseProperties("a.xls", DataBaseTypes.EXCEL, DataBaseSecurityLevel.TRUST).getConnectionString());

            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.EXCEL);
            // The [Sheet1$] table is built beside Artikel in the same file; the brackets keep the
            // $ inside one name.
            CreateTable(db, "[Sheet1$]");
            Assert.Equal(new[] { "Tisch", "Stuhl", "Lampe" }, Names(db.readDataTable("SELECT Name FROM [Sheet1$] ORDER BY ID", "Sheet1")));
        }

        [Fact]
        public void WritesReturnRowsChanged()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            Assert.Equal(1, Insert(db, "Artikel", 4, "Regal", 89.0));
            // Worked numbers: there are four rows after the insert, so UPDATE touches 4 and
            // doubles the prices to 258, 91, 39.8 and 178. DELETE then drops the 3 rows below the
            // maximum of 258, leaving only Tisch.
            Assert.Equal(4, db.Execute("UPDATE Artikel SET Preis = Preis + Preis"));
            Assert.Equal(3, db.execute("DELETE FROM Artikel WHERE Preis < (SELECT MAX(Preis) FROM Artikel)"));
            Assert.Equal(new[] { "Tisch" }, Names(db.readDataTable("SELECT Name FROM Artikel", "Artikel")));
        }

        [Fact]
        public void ReadsIntoDataSetsAndDataTables()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            Assert.Equal(3, db.readDataSet("SELECT * FROM Artikel").Tables[0].Rows.Count);
            Assert.Equal(3, db.readDataSet("SELECT * FROM Artikel", "Artikel").Tables["Artikel"].Rows.Count);
            Assert.Equal(new[] { "Tisch", "Stuhl", "Lampe" }, Names(db.readDataTable("SELECT Name FROM Artikel ORDER BY ID", "Artikel")));

            // OLE DB bindet jedes ? nach seiner Stelle, die Namen zählen nicht.
            OleDbCommand cmd = new OleDbCommand("SELECT Name FROM Artikel WHERE Preis < ? AND Name <> ? ORDER BY ID", null);
            // The names b and a are given in reverse order to show they are ignored. 100.0 fills
            // the first ? and Lampe the second, so of Stuhl and Lampe, both under 100, only Stuhl
            // remains.
            cmd.Parameters.AddWithValue("b", 100.0);
            cmd.Parameters.AddWithValue("a", "Lampe");
            Assert.Equal(new[] { "Stuhl" }, Names(db.readDataTable(cmd, "Artikel")));
        }

        [Fact]
        public void ReadIdGivesFirstMatchOrZero()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            // The maximum price, 129.0, belongs to ID 1; no price is NULL, so 0 stands for no
            // match.
            Assert.Equal(1, db.readID("Artikel", "Preis = (SELECT MAX(Preis) FROM Artikel)"));
            Assert.Equal(0, db.readID("Artikel", "Preis IS NULL"));
        }

        [Fact]
        public void QueryReadsAllRowsAndClosesConnectionWithReader()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            Assert.Equal(3, Count(db.Query("SELECT Name FROM Artikel")));
            // Close() gives true only when it still had an open connection, so false here shows
            // that Query's connection closed along with the reader that Count closed.
            Assert.False(db.Close());

            // Query can also take a callback that fills the command; Stuhl and Lampe cost under
            // 100, giving 2.
            Assert.Equal(2, Count(db.Query(cmd =>
            {
                cmd.CommandText = "SELECT Name FROM Artikel WHERE Preis < ?";
                AddParameter(cmd, 100.0);
            })));
            Assert.False(db.Close());

            db.KeepOpen = true;
            Assert.Equal(3, Count(db.Query("SELECT Name FROM Artikel")));
            Assert.True(db.Close());
        }

        [Fact]
        public void ErrorsAreLoggedAndSwallowedUnlessThrowException()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Console output is captured to check the error log and restored in finally, so a
            // failing assert does not leave later output going into this StringWriter.
            Console.SetOut(log);
            try
            {
                // Each member has its own error value for a missing table: an empty DataSet, null,
                // 0, -1 or a null reader.
                Assert.Empty(db.readDataSet("SELECT * FROM Fehlt").Tables);
                Assert.Null(db.readDataTable("SELECT * FROM Fehlt", "Fehlt"));
                Assert.Equal(0, db.readID("Fehlt", "Preis IS NULL"));
                Assert.Equal(-1, db.execute("DELETE FROM Fehlt"));
                Assert.Equal(-1, db.Execute("DELETE FROM Fehlt"));
                Assert.Null(db.Query("SELECT * FROM Fehlt"));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("DataBaseReader:readID:", log.ToString());
            Assert.False(db.Close());

            db.ThrowException = true;
            Assert.ThrowsAny<Exception>(() => db.readDataSet("SELECT * FROM Fehlt"));
            Assert.ThrowsAny<Exception>(() => db.readID("Fehlt", "Preis IS NULL"));
            Assert.ThrowsAny<Exception>(() => db.execute("DELETE FROM Fehlt"));
            Assert.ThrowsAny<Exception>(() => db.Execute("DELETE FROM Fehlt"));
            Assert.ThrowsAny<Exception>(() => db.Query("SELECT * FROM Fehlt"));
            Assert.False(db.Close());
        }

        [Fact]
        public void ConnectionIsClosedAfterEachCallUnlessKeepOpen()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            db.readDataSet("SELECT * FROM Artikel");
            Assert.False(db.Close());

            db.KeepOpen = true;
            db.readID("Artikel", "Preis IS NULL");
            Assert.True(DataBaseReader.Close(db));
            Assert.False(DataBaseReader.Close(db));
            Assert.False(DataBaseReader.Close(null));

            db.Execute("DELETE FROM Artikel");
            // KeepOpen is still on, so Execute leaves the connection open; Dispose is expected to
            // close it, which the false from Close() confirms.
            db.Dispose();
            Assert.False(db.Close());
        }

        [Fact]
        public void ObsoleteConstructorUsesJetWithExtraProperties()
        {
            DataBaseReader db = new DataBaseReader(m_file, "Mode=Share Deny None");
            // The obsolete constructor appends its extra text verbatim after the Jet Data Source
            // part, with no closing semicolon.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + m_file + ";Mode=Share Deny None", db.getConnectionString());
            Assert.Equal(1, Insert(db, "Artikel", 4, "Regal", 89.0));
            Assert.Equal(4, db.readDataTable("SELECT Name FROM Artikel", "Artikel").Rows.Count);

            // The bool argument is expected to turn on throwing, since the failed DELETE must
            // raise an exception rather than return -1.
            db = new DataBaseReader(m_file, "", true);
            Assert.ThrowsAny<Exception>(() => db.execute("DELETE FROM Fehlt"));
        }

        [Fact]
        public void CompactShrinksFileInPlaceAndKeepsRows()
        {
            DataBaseReader db = new DataBaseReader(m_file, DataBaseTypes.ACCESS);
            db.ThrowException = true;
            // 190 rows with 50-character names are added and then deleted, leaving freed space for
            // compaction to reclaim; ThrowException makes a failed insert end the test.
            for (int id = 10; id < 200; id++)
                Insert(db, "Artikel", id, new string('x', 50), 1.0);
            db.Execute(cmd =>
            {
                cmd.CommandText = "DELETE FROM Artikel WHERE ID >= ?";
                AddParameter(cmd, 10);
            });
            long before = new FileInfo(m_file).Length;
            // A stale .BAK beside the file must not block compaction and is expected to be gone
            // afterwards.
            File.WriteAllText(m_file + ".BAK", "alt");

            AccessDataBaseCompress.CompactAndRepairDatabase(m_file);

            Assert.True(new FileInfo(m_file).Length < before);
            Assert.False(File.Exists(m_file + ".BAK"));
            Assert.Equal(new[] { "Tisch", "Stuhl", "Lampe" }, Names(db.readDataTable("SELECT Name FROM Artikel ORDER BY ID", "Artikel")));
        }
    }
}
