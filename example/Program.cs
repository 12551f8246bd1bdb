/*
 * Creates an empty database file (the first argument, or Beispiel.mdb in the temp folder), makes
 * an Artikel table, and inserts three rows through parameterized commands. It then prints every
 * row and the ID of the dearest one, compacts the file and prints its size. ThrowException is
 * turned on first, so a failing step stops the program with an exception instead of returning an
 * error value.
 */
using System;
using System.Data;
using System.IO;
using SellaVia.DataBase;

namespace Example
{
    /// <summary>
    /// Legt eine Datenbankdatei an, schreibt Artikel hinein, liest sie zurück und komprimiert die Datei.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "Beispiel.mdb");
            File.Delete(file);
            File.Create(file).Close();

            DataBaseReader db = new DataBaseReader(file, DataBaseTypes.ACCESS);
            db.ThrowException = true;
            db.Execute("CREATE TABLE Artikel (ID INTEGER PRIMARY KEY, Name TEXT(50), Preis DOUBLE)");

            string[] names = { "Tisch", "Stuhl", "Lampe" };
            double[] prices = { 129.0, 45.5, 19.9 };
            for (int i = 0; i < names.Length; i++)
            {
                // These copies are taken on each pass, and the lambda captures them rather than i,
                // which a for loop shares across all passes.
                int id = i + 1;
                string name = names[i];
                double price = prices[i];
                db.Execute(cmd =>
                {
                    // The ? are bound by position in the order AddParameter adds them, e.g. 1,
                    // Tisch, 129.0 on the first pass.
                    cmd.CommandText = "INSERT INTO Artikel (ID, Name, Preis) VALUES (?, ?, ?)";
                    AddParameter(cmd, id);
                    AddParameter(cmd, name);
                    AddParameter(cmd, price);
                });
            }

            DataTable table = db.readDataSet("SELECT ID, Name, Preis FROM Artikel ORDER BY ID", "Artikel").Tables["Artikel"];
            foreach (DataRow row in table.Rows)
                Console.WriteLine("{0}\t{1}\t{2}", row["ID"], row["Name"], row["Preis"]);

            Console.WriteLine("Teuerster Artikel: ID {0}", db.readID("Artikel", "Preis = (SELECT MAX(Preis) FROM Artikel)"));

            AccessDataBaseCompress.CompactAndRepairDatabase(file);
            Console.WriteLine("{0} komprimiert: {1} Bytes", file, new FileInfo(file).Length);
        }

        private static void AddParameter(IDbCommand cmd, object value)
        {
            IDbDataParameter parameter = cmd.CreateParameter();
            parameter.Value = value;
            cmd.Parameters.Add(parameter);
        }
    }
}
