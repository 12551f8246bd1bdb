// Stand-in for JRO, the Jet Replication Objects COM library on Windows. CompactDatabase writes a
// compacted copy of the source database to the target with SQLite's VACUUM INTO, which, like
// JRO, refuses a target file that already exists.
using System.Data.OleDb;

namespace JRO
{
    public interface JetEngine
    {
        void CompactDatabase(string SourceConnection, string Destconnection);
    }

    public class JetEngineClass : JetEngine
    {
        public void CompactDatabase(string SourceConnection, string Destconnection)
        {
            using (OleDbConnection source = new OleDbConnection(SourceConnection))
            {
                source.Open();
                OleDbCommand command = new OleDbCommand("VACUUM INTO ?", source);
                command.Parameters.AddWithValue("target", OleDbConnection.DataSourceOf(Destconnection));
                command.ExecuteNonQuery();
            }
        }
    }
}
