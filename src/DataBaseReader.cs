/*
 * Runs SQL against an OLE DB source through one connection per instance, built at construction
 * from either a raw path plus extra properties or a DataBaseProperties connection string. Each
 * read or write opens the connection if needed, runs the command, and closes it afterwards unless
 * KeepOpen is set, so a caller wanting several commands on one open connection sets KeepOpen and
 * then calls Close or Dispose. Errors are written to the console and swallowed, returning an empty
 * DataSet, null, 0 or -1, unless ThrowException is set, in which case they are rethrown. Query
 * returns a live reader whose closing also closes the connection when KeepOpen is off.
 */
using System;
using System.Data.OleDb;
using System.Data;


namespace SellaVia.DataBase
{
    [Obsolete("IDataSourceReader verwenden")]
    public class DataBaseReader : IDisposable, IDataSource, IDataSourceWriter, IDataSourceReader
    {
        /// <summary>
        /// Pieces of the legacy connection string; getConnectionString puts the path between them
        /// and appends exProperties.
        /// </summary>
        private const string connectionString0 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
        private const string connectionString1 = ";";

        //Conn String
        private string path = "";
        /// <summary>
        /// Appended unchanged after the path's semicolon by the legacy getConnectionString.
        /// </summary>
        private string exProperties = "";

        //Settings
        private bool keepOpen = false;           //Nicht schließen
        private bool throwExceptions = false;   //false = Fehlermeldung abfangen 

        //Data Base Information
        private DataBaseProperties properties = null;


        //Connection
        private OleDbConnection conn = new OleDbConnection();

        /// <summary>
        /// Legacy form: the connection string is the fixed provider prefix, the path and
        /// exProperties, and no DataBaseProperties is kept.
        /// </summary>
        [Obsolete]
        public DataBaseReader(string path, string exProperties, bool throwExceptions)
        {
            try
            {
                // Set before init, so in this constructor alone the throwExceptions argument
                // decides whether a failure in init is rethrown.
                this.throwExceptions = throwExceptions;
                this.path = path;
                this.exProperties = exProperties;
                init();
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:DataBaseReader:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
        }

        [Obsolete]
        public DataBaseReader(string path, string exProperties) :
            this(path, exProperties, false)
        {

        }

        /// <summary>
        /// throwExceptions is still false while this constructor runs, so an exception from init is
        /// only logged; conn then stays the empty connection from its field initializer and
        /// properties may stay null.
        /// </summary>
        public DataBaseReader(string dataSource, DataBaseTypes type)
        {
            try
            {
                init(dataSource, type);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:DataBaseReader:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
        }

        public DataBaseReader(string dataSource, DataBaseTypes type, DataBaseSecurityLevel securityInfo)
        {
            try
            {
                init(dataSource, type, securityInfo);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:DataBaseReader:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
        }

        public DataBaseReader(string dataSource, DataBaseTypes type, DataBaseSecurityLevel securityInfo, UserInfo userinfo)
        {
            try
            {
                init(dataSource, type, securityInfo, userinfo);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:DataBaseReader:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// A null properties argument raises ArgumentException in init, which is logged and
        /// swallowed here, as throwExceptions is still false.
        /// </summary>
        public DataBaseReader(DataBaseProperties properties)
        {
            try
            {
                init(properties);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:DataBaseReader:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
        }


        /// <summary>
        /// When true, methods leave the connection open after use and the caller must call Close or
        /// Dispose; when false each call closes it in its finally block.
        /// </summary>
        public bool KeepOpen
        {
            get { return keepOpen; }
            set { keepOpen = value; }
        }
        
        /// <summary>
        /// Set after construction, so it governs the read and write methods but not the non-legacy
        /// constructors.
        /// </summary>
        public bool ThrowException
        {
            get { return throwExceptions; }
            set { throwExceptions = value; }
        }


        [Obsolete]
        public string getConnectionString()
        {
            return connectionString0 + path + connectionString1 + exProperties;
        }


        [Obsolete]
        private void init()
        {
            conn = new OleDbConnection(getConnectionString());
        }

        private void init(string dataSource, DataBaseTypes type)
        {
            this.properties = new DataBaseProperties(dataSource, type);
            this.conn = new OleDbConnection(this.properties.getConnectionString());
        }

        private void init(string dataSource, DataBaseTypes type, DataBaseSecurityLevel securityInfo)
        {
            this.properties = new DataBaseProperties(dataSource, type, securityInfo);
            this.conn = new OleDbConnection(this.properties.getConnectionString());
        }

        private void init(string dataSource, DataBaseTypes type, DataBaseSecurityLevel securityInfo, UserInfo userinfo)
        {
            this.properties = new DataBaseProperties(dataSource, type, securityInfo, userinfo);
            this.conn = new OleDbConnection(this.properties.getConnectionString());
        }

        /// <summary>
        /// Keeps the caller's object itself, so later changes to it are visible through this field
        /// but do not rebuild conn.
        /// </summary>
        private void init(DataBaseProperties properties)
        {
            if (properties == null)
                throw new System.ArgumentException("Eigenschaften sind leer", "properties");

            this.properties = properties;
            this.conn = new OleDbConnection(properties.getConnectionString());
        }

        /// <summary>
        /// Returns false for a null reader, otherwise whether an open connection was closed.
        /// </summary>
        public static bool Close(DataBaseReader obj)
        {
            if (obj == null)
                return false;
            return obj.Close();
        }

        public static void Destroy(DataBaseReader obj)
        {
            Close(obj);
            obj = null;
        }

        /// <summary>
        /// Dispose only closes the connection through Close; a second call finds it closed and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }

        /// <summary>
        /// Fills a new DataSet from the query; after a swallowed error the DataSet is still
        /// returned, never null.
        /// </summary>
        public DataSet readDataSet(string sql)
        {
            DataSet data = new DataSet();
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                OleDbCommand tmpcmd = new OleDbCommand(sql, conn);
                OleDbDataAdapter odda = new OleDbDataAdapter();
                odda.SelectCommand = tmpcmd;
                odda.Fill(data);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:readDataSet:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                // Runs on success and on error, so with KeepOpen off this call leaves no
                // connection open.
                if (!keepOpen)
                    conn.Close();
            }
            return data;
        }

        /// <summary>
        /// Same as readDataSet(sql) but names the filled table, so readDataTable can look it up by
        /// that name.
        /// </summary>
        public DataSet readDataSet(string sql, string table)
        {
            DataSet data = new DataSet();
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                OleDbCommand tmpcmd = new OleDbCommand(sql, conn);
                OleDbDataAdapter odda = new OleDbDataAdapter();
                odda.SelectCommand = tmpcmd;
                odda.Fill(data, table);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:readDataSet:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                if (!keepOpen)
                    conn.Close();
            }
            return data;
        }

        /// <summary>
        /// Returns the ID column of the first matching row, or 0 when no row matches or an error is
        /// swallowed.
        /// </summary>
        public int readID(string table, string where)
        {
            // table and where are pasted into the text unchanged; for example readID("T", "A=1")
            // runs SELECT ID FROM T WHERE A=1.
            String s = "SELECT ID FROM " + table + " WHERE " + where;
            int id = 0;
            OleDbDataReader rd = null;
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                OleDbCommand cmd = new OleDbCommand(s, conn);
                rd = cmd.ExecuteReader();
                // Only the first row is read; further matches are ignored.
                if (rd.Read())
                {
                    if (rd[0] != null)
                    {
                        id = Convert.ToInt32(rd[0]);
                    }
                }

            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:readID:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                // rd stays null when the failure came before ExecuteReader, hence the check.
                if (rd != null)
                    rd.Close();
                if (!keepOpen)
                    conn.Close();
            }
            return id;
        }

        /// <summary>
        /// The caller's command is rebound to this reader's connection, replacing any connection it
        /// carried, before the adapter fills the named table.
        /// </summary>
        public DataSet readDataSet(OleDbCommand cmd, string table)
        {
            DataSet data = new DataSet();
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                cmd.Connection = conn;
                OleDbDataAdapter myDA = new OleDbDataAdapter(cmd);
                myDA.Fill(data, table);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:readDataSet:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                if (!keepOpen)
                    conn.Close();
            }
            return data;
        }

        /// <summary>
        /// Returns null when the fill produced no table of that name, which also covers a swallowed
        /// error that left the DataSet empty.
        /// </summary>
        public DataTable readDataTable(string sql, string tableName)
        {
            DataSet data = this.readDataSet(sql, tableName);
            if (data == null || !data.Tables.Contains(tableName))
                return null;

            return data.Tables[tableName];
        }

        public DataTable readDataTable(OleDbCommand command, string tableName)
        {
            DataSet data = this.readDataSet(command, tableName);
            if (data == null || !data.Tables.Contains(tableName))
                return null;

            return data.Tables[tableName];
        }


        /// <summary>
        /// Wraps the text in a callback that sets CommandText, so it follows the callback
        /// overload's open, error and closing rules.
        /// </summary>
        public IDataReader Query(string query)
        {
            return this.Query(cmd => cmd.CommandText = query);
        }

        /// <summary>
        /// Returns null when an error is swallowed. Unless KeepOpen is set, the connection is closed
        /// when the caller closes the returned reader.
        /// </summary>
        public IDataReader Query(Action<IDbCommand> commandSetupCallback)
        {
            if (commandSetupCallback == null)
                throw new ArgumentNullException("commandSetupCallback");

            IDataReader data = null;
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                // The command comes from conn, so it already carries the connection and the
                // callback need only set text, type or parameters.
                var cmd = conn.CreateCommand();
                commandSetupCallback(cmd);

                // With KeepOpen off, CloseConnection ties the connection to the returned reader,
                // so closing the reader closes conn as well.
                data = cmd.ExecuteReader(keepOpen ? CommandBehavior.Default : CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:readDataSet:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                // On success with KeepOpen off the connection must stay open for the reader, so it
                // is closed here only when no reader was produced.
                if (!keepOpen && data == null)
                    conn.Close();
            }
            return data;
        }

        /// <summary>
        /// Returns the affected row count from ExecuteNonQuery, or -1 when an error is swallowed.
        /// </summary>
        public int execute(string sql)
        {
            int changes = -1;
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                OleDbCommand cmd = new OleDbCommand(sql, conn);
                changes = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:execute:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                if (!keepOpen)
                    conn.Close();
            }
            return changes;
        }

        /// <summary>
        /// Same result as execute, but goes through the callback overload.
        /// </summary>
        public int Execute(string command)
        {
            return this.Execute(cmd => cmd.CommandText = command);
        }

        /// <summary>
        /// The callback receives a command already bound to the open connection; the result is the
        /// ExecuteNonQuery count, -1 after a swallowed error, and the connection is closed
        /// afterwards unless KeepOpen is set.
        /// </summary>
        public int Execute(Action<IDbCommand> commandSetupCallback)
        {
            int changes = -1;
            try
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();

                OleDbCommand cmd = conn.CreateCommand();

                commandSetupCallback(cmd);

                changes = cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Console.Write("DataBaseReader:execute:\t{0}\n", e);
                if (throwExceptions)
                {
                    throw e;
                }
            }
            finally
            {
                if (!keepOpen)
                    conn.Close();
            }
            return changes;
        }

        /// <summary>
        /// Closes only an Open connection and reports whether it did; in any other state, such as
        /// Closed or Broken, it returns false and leaves conn as it is.
        /// </summary>
        public bool Close()
        {
            bool close = (conn.State == ConnectionState.Open);
            if (close)
                conn.Close();

            return close;
        }

    } //Ende class

    /// <summary>
    /// Chooses the provider, the security part and, for EXCEL only, the extended properties in
    /// DataBaseProperties.
    /// </summary>
    public enum DataBaseTypes
    {
        ACCESS2007,
        ACCESS,
        EXCEL
    }
    /// <summary>
    /// For ACCESS, STANDARD uses the admin user with an empty password and TRUST sends the database
    /// password; for ACCESS2007 every level other than STANDARD sends the password.
    /// </summary>
    public enum DataBaseSecurityLevel
    {
        STANDARD,
        TRUST
    }
}
