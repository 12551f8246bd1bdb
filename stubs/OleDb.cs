// Stand-in for System.Data.OleDb and the Jet 4.0 and ACE 12.0 engines behind it, which are
// Windows components. It opens the file named by the connection string's Data Source as a SQLite
// database through Microsoft.Data.Sqlite and hands the SQL on to it unchanged, but for numbering
// the ? placeholders. Only the members that the library calls are here.
using System.Collections;
using System.Data.Common;
using System.Text;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Provider, User Id, passwords and Extended Properties are read past. A missing file is an
    /// error, an empty file an empty database; connections are not pooled.
    /// </summary>
    public class OleDbConnection : SqliteConnection
    {
        public OleDbConnection()
        {
        }

        // As OLE DB does, a connection without a connection string refuses to open; SQLite would
        // open a temporary database.
        public override void Open()
        {
            if (string.IsNullOrEmpty(ConnectionString))
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            base.Open();
        }

        public OleDbConnection(string connectionString) :
            base(ToSqlite(connectionString))
        {
        }

        internal static string DataSourceOf(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            return (string)builder["Data Source"];
        }

        private static string ToSqlite(string connectionString)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = DataSourceOf(connectionString);
            builder.Mode = SqliteOpenMode.ReadWrite;
            builder.Pooling = false;
            return builder.ToString();
        }

        public new OleDbCommand CreateCommand()
        {
            return new OleDbCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }
    }

    /// <summary>
    /// Binds the parameters as OLE DB does: each ? by its position, whatever their names. SQLite
    /// binds by name, so the ? are numbered ?1, ?2, ... and the parameters named to match.
    /// </summary>
    public class OleDbCommand : SqliteCommand
    {
        public OleDbCommand(string cmdText, OleDbConnection connection) :
            base(cmdText, connection)
        {
        }

        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = NumberPlaceholders(value); }
        }

        /// <summary>
        /// OleDb hands the text to the provider unchanged; here each ? outside '...', "..." and
        /// [...] gets its number, so "Preis &lt; ? AND Name &lt;&gt; '?'" becomes "Preis &lt; ?1
        /// AND Name &lt;&gt; '?'".
        /// </summary>
        private static string NumberPlaceholders(string sql)
        {
            if (sql == null)
                return null;

            StringBuilder text = new StringBuilder();
            char quote = '\0';
            int position = 0;
            foreach (char c in sql)
            {
                text.Append(c);
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    quote = ']';
                }
                else if (c == '?')
                {
                    text.Append(++position);
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Names set by the caller are overwritten with ?1, ?2, ... before each run, so
        /// ParameterName no longer holds them afterwards, whereas OleDb leaves the names as they
        /// were set.
        /// </summary>
        private void NameParameters()
        {
            for (int i = 0; i < Parameters.Count; i++)
                Parameters[i].ParameterName = "?" + (i + 1);
        }

        public override int ExecuteNonQuery()
        {
            NameParameters();
            return base.ExecuteNonQuery();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            NameParameters();
            return base.ExecuteDbDataReader(behavior);
        }

        public new OleDbDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(ExecuteDbDataReader(behavior));
        }
    }

    /// <summary>
    /// Hands every call on to the SQLite reader it wraps.
    /// </summary>
    public class OleDbDataReader : DbDataReader
    {
        private readonly DbDataReader m_reader;

        internal OleDbDataReader(DbDataReader reader)
        {
            m_reader = reader;
        }

        public override int Depth
        {
            get { return m_reader.Depth; }
        }

        public override int FieldCount
        {
            get { return m_reader.FieldCount; }
        }

        public override bool HasRows
        {
            get { return m_reader.HasRows; }
        }

        public override bool IsClosed
        {
            get { return m_reader.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return m_reader.RecordsAffected; }
        }

        public override object this[int ordinal]
        {
            get { return m_reader[ordinal]; }
        }

        public override object this[string name]
        {
            get { return m_reader[name]; }
        }

        public override void Close()
        {
            m_reader.Close();
        }

        public override bool Read()
        {
            return m_reader.Read();
        }

        public override bool NextResult()
        {
            return m_reader.NextResult();
        }

        public override IEnumerator GetEnumerator()
        {
            return m_reader.GetEnumerator();
        }

        public override string GetName(int ordinal)
        {
            return m_reader.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return m_reader.GetOrdinal(name);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return m_reader.GetDataTypeName(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            return m_reader.GetFieldType(ordinal);
        }

        public override bool IsDBNull(int ordinal)
        {
            return m_reader.IsDBNull(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            return m_reader.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            return m_reader.GetValues(values);
        }

        public override bool GetBoolean(int ordinal)
        {
            return m_reader.GetBoolean(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return m_reader.GetByte(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return m_reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal)
        {
            return m_reader.GetChar(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return m_reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return m_reader.GetDateTime(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return m_reader.GetDecimal(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return m_reader.GetDouble(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return m_reader.GetFloat(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return m_reader.GetGuid(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return m_reader.GetInt16(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return m_reader.GetInt32(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return m_reader.GetInt64(ordinal);
        }

        public override string GetString(int ordinal)
        {
            return m_reader.GetString(ordinal);
        }
    }

    /// <summary>
    /// Fill comes from DbDataAdapter; it runs the SelectCommand.
    /// </summary>
    public class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter()
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }
}
