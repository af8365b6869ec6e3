/*
 * These xUnit tests build small workbooks on disk with ClosedXML and check what
 * Rebars.GetRebarData and Rebars.Fraction make of them. Workbook writes one sheet row per string
 * array and returns the saved path for GetRebarData to read. The tests cover grouping rows into
 * subunits and units, fraction signs, and how a Vary1 row merges with the row after it.
 */
using System;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using Xunit;

namespace PELTELIN.CADD.RebarData.Tests
{
    public class RebarsTests
    {
        // Writes a sheet "RebarData": each row is its column 35 marker (null for none), then "Column=text" cells.
        private static string Workbook(params string[][] rows)
        {
            // A GUID name keeps workbooks from separate tests apart in the shared temp folder.
            string filename = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            using (var workbook = new XLWorkbook())
            {
                var workSheet = workbook.AddWorksheet("RebarData");
                for (int i = 1; i <= rows.Length; i++)
                {
                    // A null marker leaves column 35 blank, which the continuation row after a
                    // Vary1 row needs.
                    if (rows[i - 1][0] != null) { workSheet.Cell(i, 35).Value = rows[i - 1][0]; }
                    foreach (string cell in rows[i - 1].Skip(1))
                    {
                        // Text before '=' is the column letter and text after it is the value, so
                        // "K=1/4" puts 1/4 in column K.
                        workSheet.Cell(i, cell.Split('=')[0]).Value = cell.Split('=')[1];
                    }
                }
                workbook.SaveAs(filename);
            }
            return filename;
        }

        [Fact]
        public void GetRebarData_ReadsEveryUnitWithAllItsSubunitsAndRows()
        {
            var units = Rebars.GetRebarData(Workbook(
                new[] { "unit", "A=U1" }, new[] { "subunit", "A=S1" }, new[] { "row", "A=r1", "K=1/4" },
                new[] { "subunit", "A=S2" }, new[] { "row", "A=r2" },
                new[] { "unit", "A=U2" }, new[] { "subunit", "A=S3" }, new[] { "row", "A=r3" },
                new[] { "subunit", "A=S4" }, new[] { "row", "A=r4" }));

            // Each unit is flattened to Name:Subunit(rows), so one string checks both order and
            // nesting.
            Assert.Equal("U1:S1(r1),S2(r2) U2:S3(r3),S4(r4)", string.Join(" ", units.Select(u => u.UnitName + ":"
                + string.Join(",", u.subunitData.Select(s => s.SubUnitName + "(" + string.Join(",", s.rowData.Select(r => r.One)) + ")")))));
            // Column K lands in field Eleven, and 1/4 comes back as the ¼ sign.
            Assert.Equal("¼", units[0].subunitData[0].rowData[0].Eleven);
        }

        [Theory]
        [InlineData("1/4", "¼")]
        [InlineData("1/2", "½")]
        [InlineData("3/4", "¾")]
        [InlineData("5/8", "Fraction Error")]
        public void Fraction_GivesTheSignOrFractionError(string text, string expected)
        {
            Assert.Equal(expected, Rebars.Fraction(text));
        }

        [Fact]
        public void GetRebarData_TurnsOnlyTheFractionColumnsIntoSigns()
        {
            // All ten columns get 1/2; the first eight should come back as ½, while L and AH keep
            // the text.
            string[] columns = { "K", "N", "Q", "T", "W", "Z", "AC", "AF", "L", "AH" };
            var row = Rebars.GetRebarData(Workbook(new[] { "unit", "A=U1" }, new[] { "subunit", "A=S1" },
                new[] { "row" }.Concat(columns.Select(c => c + "=1/2")).ToArray()))[0].subunitData[0].rowData[0];

            Assert.Equal(new[] { "½", "½", "½", "½", "½", "½", "½", "½", "1/2", "1/2" }, new[] { row.Eleven, row.Fourteen,
                row.Seventeen, row.Twenty, row.Twentythree, row.Twentysix, row.Twentynine, row.Thirtytwo, row.Twelve, row.Thirtyfour });
        }

        [Fact]
        public void GetRebarData_ReadsAVary1RowAndItsNextRowAsOneRow()
        {
            // The marker Vary1|L1 starts a row whose vary data is filled from the unmarked row
            // after it, and that next row is not counted as a row of its own.
            var subunit = Rebars.GetRebarData(Workbook(new[] { "unit", "A=U1" }, new[] { "subunit", "A=S1" },
                new[] { "row", "A=r1" }, new[] { "Vary1|L1", "A=r2", "K=3/4" }, new[] { null, "A=r2b", "K=1/4", "L=1/4", "AH=9" }))[0].subunitData[0];

            Assert.Equal(new[] { "r1", "r2" }, subunit.rowData.Select(r => r.One));
            var vary = subunit.rowData[1].VaryrowData;
            // L1, from after the bar in the marker, goes to BThirtyfive; in the merged row K
            // becomes ¼ but L stays 1/4.
            Assert.Equal(new[] { "¾", "L1", "r2b", "¼", "1/4", "9" }, new[] { subunit.rowData[1].Eleven, vary.BThirtyfive,
                vary.BOne, vary.BEleven, vary.BTwelve, vary.BThirtyfour });
            // An ordinary row still has vary data, holding empty text rather than null.
            Assert.Equal(string.Empty, subunit.rowData[0].VaryrowData.BOne);
        }
    }
}
