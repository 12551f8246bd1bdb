using System;
using System.Data;

namespace SellaVia.DataBase
{
    /// <summary>
    /// Wraps any IDbConnection. Open and Close check the state first, so repeated calls are
    /// harmless. Dispose disposes the wrapped connection, so this object owns it.
    /// </summary>
    public class DbDataSource : IDbConnection, IDataSource 
    {
        //Verbindung zur Quelle
        private readonly IDbConnection m_connection;

        public DbDataSource(IDbConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            m_connection = connection;
        }

        #region IDbConnection Members

        /// <summary>
        /// Die Verbindungszeichenfolge, die vom System zum Öffnen einer Verbindung verwendet wird.
        /// </summary>
        public string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        /// <summary>
        /// Ruft den aktuellen Zustand der Verbindung ab.
        /// </summary>
        public ConnectionState State
        {
            get { return m_connection.State; }
        }

        /// <summary>
        /// Ruft das Zeitlimit für den Verbindungsaufbau ab.
        /// </summary>
        public int ConnectionTimeout
        {
            get { return m_connection.ConnectionTimeout;}
        }

        /// <summary>
        /// Ruft den aktuellen Datenbanknamen ab.
        /// </summary>
        public string Database
        {
            get { return m_connection.Database; }
        }

        #endregion

        #region IDataSource Members

        /// <summary>
        /// Verbindung NICHT schließen - muss von Benutzer geschlossen werden
        /// </summary>
        public bool KeepOpen
        {
            // This class never reads KeepOpen itself. DbDataSourceController uses it to decide
            // whether to close after each call.
            get;set;
        }
        
        /// <summary>
        /// Exceptionweitergabe
        /// </summary>
        public bool ThrowException
        {
            get; set;
        }

        #endregion

        /// <summary>
        /// Verbindung Dispose
        /// </summary>
        public void Dispose()
        {
            m_connection.Dispose();
        }

        #region IDBConnection Members

        /// <summary>
        /// Startet eine Datenbanktransaktion.
        /// </summary>
        /// <param name="il">Gibt das zu verwendende Transaktionsisolierungsniveau an.</param>
        /// <returns>
        /// Ein object, das die neue Transaktion darstellt.
        /// </returns>
        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            return m_connection.BeginTransaction(il);
        }

        /// <summary>
        /// Beginnt eine Datenbanktransaktion.
        /// </summary>
        /// <returns>
        /// Ein object, das die neue Transaktion darstellt.
        /// </returns>
        public IDbTransaction BeginTransaction()
        {
            return m_connection.BeginTransaction();
        }

        /// <summary>
        /// Ändert die aktuelle Datenbank für eine geöffnete Verbindung.
        /// </summary>
        /// <param name="databaseName">
        /// Gibt den Namen der für die geöffnete Verbindung zu verwendenden Datenbank an.
        /// </param>
        public void ChangeDatabase(string databaseName)
        {
            m_connection.ChangeDatabase(databaseName);
        }

        /// <summary>
        /// Schließt die Verbindung mit der Datenbank. Dies ist die bevorzugte Methode zum Schließen einer offenen Verbindung.
        /// </summary>
        public void Close()
        {
            // Closes when the state is Open or Broken, so that a broken connection can be opened
            // again. A second call, or a call on a connection in any other state, does nothing.
            if(IsOpen() || State == ConnectionState.Broken)
                m_connection.Close();
        }

        /// <summary>
        /// Erstellt und gibt ein IDbCommand object zurück, das der <see cref="System.Data.IDbConnection"/> zugeordnet ist.
        /// </summary>
        /// <returns>
        /// Ein IDbCommand object was führt einen SQL Befehl auf gedn <see cref="System.Data.IDbConnection"/>
        /// durch.
        /// </returns>
        public IDbCommand CreateCommand()
        {
            return m_connection.CreateCommand();
        }

        /// <summary>
        /// Öffnet eine Datenbankverbindung unter Verwendung der von der ConnectionString-Eigenschaft festgelegten Einstelllung.
        /// </summary>
        public void Open()
        {
            try
            {
                // Checking first avoids the InvalidOperationException raised when opening a
                // connection that is already open.
                if (!IsOpen())
                    m_connection.Open();
            }
            catch (Exception e)
            {
                // With ThrowException off, a failed open leaves the connection closed. The failure
                // then appears only at the next command.
                if (ThrowException)
                    throw e;
            }
        }

        #endregion

        public bool IsOpen()
        {
            // Only the exact state Open counts as open.
            return State == ConnectionState.Open;
        }
    }
}
