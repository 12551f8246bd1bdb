using System;
using System.Data;
using System.Data.OleDb;

namespace SellaVia.DataBase
{
    /// <summary>
    /// <para>Schnittstelle zum Aufruf von Datenquellen zum lesen</para>
    /// Bietet nicht änderende Zugriff auf die Datenbank, welche genutzt werden können und für 
    /// das auslesen der Datenquelle bereitgestellt werden.
    /// </summary>
    public interface IDataSourceReader : IDataSource
    {
        /// <summary>
        /// Führt einen Select Befehl durch anchließt einen Ergebnis DataSource zurück
        /// </summary>
        /// <param name="sql">SQL Statement (SELECT)</param>
        /// <returns>ADO.NET Datenbank Ergebnis</returns>
        [Obsolete("Wird nur unterstützt, bis das Umstellen von DataBaseReader auf IDataSourceReader abgeschlossen ist")]
        DataSet readDataSet(string sql);
        /// <summary>
        /// Führt einen Select Befehl durch anchließt einen Ergebnis DataSource zurück
        /// </summary>
        /// <param name="sql">SQL Statement (SELECT)</param>
        /// <param name="table">Name der Tabelle</param>
        /// <returns>ADO.NET Datenbank Ergebnis</returns>
        [Obsolete("Wird nur unterstützt, bis das Umstellen von DataBaseReader auf IDataSourceReader abgeschlossen ist")]
        DataSet readDataSet(string sql, string table);
        /// <summary>
        /// Execute Reader
        /// </summary>
        /// <param name="cmd">SQL Statement (SELECT)</param>
        /// <param name="table">Name der Tabelle</param>
        /// <returns>ADO.NET Datenbank Ergebnis</returns>
        [Obsolete("Wird nur unterstützt, bis das Umstellen von DataBaseReader auf IDataSourceReader abgeschlossen ist")]
        DataSet readDataSet(OleDbCommand cmd, string table);

        /// <summary>
        /// Schendet einen OLE Befehl von Typ SELECT ab und gibt ein ADO.NET Objekt Typ DataTable zurück
        /// </summary>
        /// <param name="sql">SQL Statement (SELECT)</param>
        /// <param name="tableName">Name der Tabelle</param>
        /// <returns>Ergebnis Objekt</returns>
        [Obsolete("Wird nur unterstützt, bis das Umstellen von DataBaseReader auf IDataSourceReader abgeschlossen ist")]
        DataTable readDataTable(string sql, string tableName);
        /// <summary>
        /// Schendet einen OLE Befehl von Typ SELECT ab und gibt ein ADO.NET Objekt Typ DataTable zurück
        /// </summary>
        /// <param name="command">SQL Statement (SELECT)</param>
        /// <param name="tableName">Name der Tabelle</param>
        /// <returns>Ergebnis Objekt</returns>
        [Obsolete("Wird nur unterstützt, bis das Umstellen von DataBaseReader auf IDataSourceReader abgeschlossen ist")]
        DataTable readDataTable(OleDbCommand command, string tableName);
        /// <summary>
        /// Schendet einen OLE Befehl von Typ SELECT ab und gibt ein ADO.NET Objekt Typ IDataReader zurück
        /// </summary>
        /// <param name="query">SQL Statement (SELECT)</param>
        /// <returns>Ergebnis Objekt</returns>
        IDataReader Query(string query);
        /// <summary>
        /// Schendet einen Befehl des Typs IDbCommand und gibt ein Objekt vom Typ IDataReader zurück
        /// </summary>
        /// <param name="commandSetupCallback">IDbCommand Objekt</param>
        /// <returns>IDataReader Objekt Ergebnis</returns>
        IDataReader Query(Action<IDbCommand> commandSetupCallback);
    }
}
