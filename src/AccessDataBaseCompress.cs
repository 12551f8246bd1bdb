/*
 * Compacts a database file in place: the engine writes a compacted copy to the path plus ".BAK",
 * which then replaces the original.
 */
using System.IO;

using JRO;

namespace SellaVia.DataBase
{
    public class AccessDataBaseCompress
    {
        public static void CompactAndRepairDatabase(string name)
        {
            JetEngine jet = new JetEngineClass();

            if (File.Exists(name + ".BAK"))
                File.Delete(name + ".BAK");

            jet.CompactDatabase("Data Source=" + name,
            "Data Source=" + name + ".BAK");

            // The original is deleted only when the compacted copy exists.
            if (File.Exists(name + ".BAK"))
                File.Delete(name);

            File.Move(name + ".BAK", name);
        }
    }
}
