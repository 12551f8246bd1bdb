using System;
using System.Data;

namespace SellaVia.DataBase
{
    /// <summary>
    /// <para>Schnittstelle zum Aufruf von Datenquellen zum schreiben.</para>
    /// Bietet Zugriff auf die Datenbank, um Änderungen an den Datenbestand zu speihcern.
    /// </summary>
    public interface IDataSourceWriter : IDataSource
    {
        /// <summary>
        /// Führt einen Änderungbefehl durch und gibt Anzahl neuer. Änderungen zurück
        /// </summary>
        /// <param name="sql">SQL Statement (UPDATE, DELETE)</param>
        /// <returns>Anzahl nverderter Zeilen</returns>
        [Obsolete("Wird nur unterstützt, bis das Umstellen von DataBaseReader auf IDataSourceWriter abgeschlossen ist")]
        int execute(string sql);
        /// <summary>
        /// Schendet ein SQL Statemnet ab zum ändern der Datenbankedatei
        /// </summary>
        /// <param name="command">SQL Statement (UPDATE, DELETE)</param>
        /// <returns>Anzahl nverderter Zeilen</returns>
        int Execute(string command);
        /// <summary>
        /// Schendet dem Callback Handler ein IDbCommand Objekt ab und führt das zurückgegebene IDbCommand Statement auf der Datenbank aus. 
        /// </summary>
        int Execute(Action<IDbCommand> commandSetupCallback);
    }
}
