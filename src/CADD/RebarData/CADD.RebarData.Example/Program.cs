/*
 * Prints each unit read from the workbook path given as the first argument, indented with its
 * subunits and rows, and adds a Vary line only for rows whose vary data has filled text.
 */
using System;
using System.Linq;
using PELTELIN.CADD.RebarData;

namespace PELTELIN.CADD.RebarData.Example
{
    // Prints the units, subunits and rows that Rebars.GetRebarData reads from the workbook named as the argument.
    class Program
    {
        static void Main(string[] args)
        {
            // The workbook path must be passed as the first argument; with none, args[0] throws
            // before anything is read.
            foreach (UnitData unitData in Rebars.GetRebarData(args[0]))
            {
                Console.WriteLine("Unit " + unitData.UnitName);
                foreach (SubunitData subunitData in unitData.subunitData)
                {
                    Console.WriteLine("  Subunit " + subunitData.SubUnitName);
                    foreach (RowData rowData in subunitData.rowData)
                    {
                        Console.WriteLine("    Row  " + Filled(rowData));
                        string vary = Filled(rowData.VaryrowData);
                        // Filled returns an empty string when no text field is filled, so rows
                        // without vary data print no Vary line.
                        if (vary != string.Empty) { Console.WriteLine("    Vary " + vary); }
                    }
                }
            }
        }

        // The filled columns of a row, as Name=text.
        static string Filled(object data)
        {
            return string.Join(" ", data.GetType().GetFields().Where(f => f.FieldType == typeof(string) && (string)f.GetValue(data) != string.Empty)
                .Select(f => f.Name + "=" + f.GetValue(data)));
        }
    }
}
