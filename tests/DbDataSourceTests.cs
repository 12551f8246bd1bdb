/*
 * Checks DbDataSource, built here over an OleDbConnection to the per-test file, and
 * DbDataSourceController, which runs commands on it. The tests cover repeated and failing opens,
 * transactions, when the controller closes the source and its error values. They also check that
 * the controller refuses the DataSet-style members. Each test starts from TestData's fresh
 * three-row Artikel table.
 */
using System;
using System.Data;
using System.Data.OleDb;
using SellaVia.DataBase;
using Xunit;

namespace DataBase.Tests
{
    public class DbDataSourceTests : TestData
    {
        private DbDataSource Source(string file)
        {
            return new DbDataSource(new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file));
        }

        [Fact]
        public void OpenAndCloseAreHarmlessWhenRepeated()
        {
            DbDataSource source = Source(m_file);
            source.Open();
            source.Open();
            Assert.True(source.IsOpen());
            source.Close();
            source.Close();
            Assert.False(source.IsOpen());
        }

        [Fact]
        public void FailedOpenIsSwallowedUnlessThrowException()
        {
            // Appending .fehlt names a file that does not exist, so the open fails; without
            // ThrowException it only leaves the source closed.
            DbDataSource source = Source(m_file + ".fehlt");
            source.Open();
            Assert.False(source.IsOpen());

            source.ThrowException = true;
            Assert.ThrowsAny<Exception>(() => source.Open());
        }

        [Fact]
        public void TransactionRollsBackOrCommits()
        {
            DbDataSource source = Source(m_file);
            source.Open();
            // Rollback runs first, so the rows come back and the commit pass can delete 3 again;
            // in the other order that pass would find 0.
            foreach (bool commit in new[] { false, true })
            {
                IDbTransaction transaction = source.BeginTransaction();
                IDbCommand cmd = source.CreateCommand();
                cmd.Transaction = transaction;
                cmd.CommandText = "DELETE FROM Artikel";
                Assert.Equal(3, cmd.ExecuteNonQuery());
                if (commit)
                    transaction.Commit();
                else
                    transaction.Rollback();

                // A new command without the transaction, run after it has ended, sees the
                // rolled-back 3 rows or the committed 0.
                cmd = source.CreateCommand();
                cmd.CommandText = "SELECT * FROM Artikel";
                Assert.Equal(commit ? 0 : 3, Count(cmd.ExecuteReader()));
            }
        }

        [Fact]
        public void ControllerClosesSourceAfterEachCallUnlessKeepOpen()
        {
            DbDataSource source = Source(m_file);
            DbDataSourceController controller = new DbDataSourceController(source);
            Assert.Equal(1, Insert(controller, "Artikel", 4, "Regal", 89.0));
            Assert.False(source.IsOpen());

            IDataReader reader = controller.Query(cmd =>
            {
                cmd.CommandText = "SELECT Name FROM Artikel WHERE Preis < ?";
                AddParameter(cmd, 100.0);
            });
            // After the insert, Tisch at 129.0 is the only one of four rows not under 100, so 3
            // rows are read.
            Assert.Equal(3, Count(reader));
            Assert.False(source.IsOpen());

            // With KeepOpen the controller leaves the source open after both an Execute and a
            // fully read reader.
            source.KeepOpen = true;
            Assert.Equal(4, controller.Execute("UPDATE Artikel SET Preis = Preis + Preis"));
            Assert.True(source.IsOpen());
            Assert.Equal(4, Count(controller.Query("SELECT Name FROM Artikel")));
            Assert.True(source.IsOpen());
        }

        [Fact]
        public void ControllerSwallowsErrorsUnlessThrowExceptionAndRejectsOldMembers()
        {
            DbDataSource source = Source(m_file);
            DbDataSourceController controller = new DbDataSourceController(source);
            // Errors come back as -1 from Execute and as a null reader from Query, and the source
            // is closed either way.
            Assert.Equal(-1, controller.Execute("DELETE FROM Fehlt"));
            Assert.Null(controller.Query("SELECT * FROM Fehlt"));
            Assert.False(source.IsOpen());

            controller.ThrowException = true;
            Assert.ThrowsAny<Exception>(() => controller.Execute("DELETE FROM Fehlt"));
            Assert.ThrowsAny<Exception>(() => controller.Query("SELECT * FROM Fehlt"));
            Assert.False(source.IsOpen());

            // The DataSet-style members and lowercase execute are expected to refuse with
            // NotSupportedException rather than run.
            Assert.Throws<NotSupportedException>(() => controller.readDataSet("SELECT * FROM Artikel"));
            Assert.Throws<NotSupportedException>(() => controller.readDataSet("SELECT * FROM Artikel", "Artikel"));
            Assert.Throws<NotSupportedException>(() => controller.readDataSet(new OleDbCommand("SELECT * FROM Artikel", null), "Artikel"));
            Assert.Throws<NotSupportedException>(() => controller.readDataTable("SELECT * FROM Artikel", "Artikel"));
            Assert.Throws<NotSupportedException>(() => controller.readDataTable(new OleDbCommand("SELECT * FROM Artikel", null), "Artikel"));
            Assert.Throws<NotSupportedException>(() => controller.execute("DELETE FROM Artikel"));
        }
    }
}
