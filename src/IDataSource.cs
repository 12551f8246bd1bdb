using System.Data.OleDb;

namespace SellaVia.DataBase
{
    /// <summary>
    /// <para>Schnittstelle zu einer Datenquelle</para>
    /// Die Schnittstelle bietet hilfsmethoden, um auf die einstellungen der Datenquelle, wie beispielsweise
    /// das automatische öffenen und schließen, zuzugreifen.
    /// </summary>
    public interface IDataSource
    { 
        /// <summary>
        /// Verbindung wird nicht geschlossen und muss daher vom Benutzer geschlossen werden
        /// </summary>
        bool KeepOpen { get; set; }

        /// <summary>
        /// Bestimmt, ob Exceptions geworfen oder abgefangen werden sollen
        /// </summary>
        bool ThrowException { get; set; }
    }
}
