/*
 * Adapts a DbDataSource to the reader and writer interfaces, so callers run commands set up
 * through a callback without handling command and connection lifetime themselves. Each Query or
 * Execute opens the wrapped source, creates a command from it, lets the callback fill it and runs
 * it. KeepOpen and ThrowException live on the wrapped source, so every controller over one source
 * shares them. The DataSet, DataTable and lower-case execute members throw NotSupportedException.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace SellaVia.DataBase
{
    /// <remarks>
    /// Der DbDataSourceController stellt eine Abstraktion für die Arbeit mit IDataSourceReader und IDataSourceWriter zur 
    /// Verfügung, um den Umgang mit IDbCommand und IDataReader bei Verwendung der IDbDataSource-Schnittstelle zu verbergen.
    /// Verwendung muss bedacht werden, zukünftig sind diese Controller-Klassen weder sinnvoll noch notwendig und würde die Architektur
    /// unnötig verkomplizieren.
    /// </remarks>
    public class DbDataSourceController : IDataSource, IDataSourceReader, IDataSourceWriter
    {
        /// <summary>
        /// Holds all state; KeepOpen and ThrowException are read from and written to this source.
        /// </summary>
        private readonly DbDataSource m_source;

        public DbDataSourceController(DbDataSource source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            m_source = source;
        }

        #region IDataSource Members

        public bool KeepOpen
        {
            get { return m_source.KeepOpen; }
            set { m_source.KeepOpen = value; }
        }

        public bool ThrowException
        {
            get { return m_source.ThrowException; }
            set { m_source.ThrowException = value; }
        }

        #endregion

        #region IDataSourceReader Members

        /// <summary>
        /// The DataSet and DataTable readers always throw NotSupportedException, whatever the
        /// settings.
        /// </summary>
        public DataSet readDataSet(string sql)
        {
            throw new NotSupportedException();
        }

        public DataSet readDataSet(string sql, string table)
        {
            throw new NotSupportedException();
        }

        public DataSet readDataSet(OleDbCommand cmd, string table)
        {
            throw new NotSupportedException();
        }

        public DataTable readDataTable(string sql, string tableName)
        {
            throw new NotSupportedException();
        }

        public DataTable readDataTable(OleDbCommand command, string tableName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets only CommandText and follows the callback overload's rules.
        /// </summary>
        public IDataReader Query(string query)
        {
            return this.Query(cmd => cmd.CommandText = query);
        }

        public IDataReader Query(Action<IDbCommand> commandSetupCallback)
        {
            if (commandSetupCallback == null)
                throw new ArgumentNullException("commandSetupCallback");

            IDataReader data = null;

            try
            {
                // Open does nothing when the source is already open; a failure to open is thrown
                // only if ThrowException is set, otherwise the later ExecuteReader fails and is
                // handled by the catch below.
                m_source.Open();

                var cmd = m_source.CreateCommand();

                commandSetupCallback(cmd);

                // With KeepOpen off, closing the returned reader closes the source's connection
                // too.
                data = cmd.ExecuteReader(this.KeepOpen ? CommandBehavior.Default : CommandBehavior.CloseConnection);
            }
            catch (Exception e)
            {
                // With ThrowException off the error is dropped and null is returned.
                if (ThrowException)
                    throw e;
            }
            finally
            {
                // Unless KeepOpen is set, the reader closes the source when the caller closes it;
                // without a reader the source is closed here.
                if (!this.KeepOpen && data == null)
                    m_source.Close();
            }

            return data;
        }

        #endregion

        #region IDataSourceWriter Members

        /// <summary>
        /// The lower-case execute always throws NotSupportedException; Execute is the supported
        /// path.
        /// </summary>
        public int execute(string sql)
        {
            throw new NotSupportedException();
        }

        public int Execute(string command)
        {
           return this.Execute(cmd => cmd.CommandText = command);
        }

        /// <summary>
        /// Returns the affected row count, or -1 when an error is swallowed; the command is
        /// disposed before the source is closed.
        /// </summary>
        public int Execute(Action<IDbCommand> commandSetupCallback)
        {
            int changes = -1;

            try
            {
                m_source.Open();

                // The using block disposes the command even when the callback or ExecuteNonQuery
                // throws.
                using (var cmd = m_source.CreateCommand())
                {
                    commandSetupCallback(cmd);

                    changes = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                if (ThrowException)
                    throw e;
            }
            finally
            {
                // Unlike Query there is no reader to keep the connection alive, so the source is
                // closed whenever KeepOpen is off.
                if (!KeepOpen)
                    m_source.Close();
            }

            return changes;
        }

        #endregion
    }//Ende class
    
}
