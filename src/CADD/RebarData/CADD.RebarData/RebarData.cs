/*
 * Reads the worksheet named "RebarData" from an Excel workbook through ClosedXML and turns it into
 * a three-level tree of units, subunits and rows, with every cell kept as text. Column 35 of each
 * sheet row is a marker that decides what the row is: "unit" and "subunit" open a new group named
 * by column 1, "row" adds a data row, and a marker starting with "Vary1" adds a data row paired
 * with the sheet row below it. LoadUnitData holds the unit and subunit being filled and adds each
 * to its parent only when a later header or the last sheet row closes it, so the order of rows in
 * the sheet is the structure. Fraction rewrites simple fraction text found in every third column
 * from 11 to 32.
 */
using System;
using System.Collections.Generic;
using ClosedXML.Excel;
using System.Linq;

namespace PELTELIN.CADD.RebarData
{
    /// <summary>
    /// All methods are static and LoadUnitData keeps its parsing state in locals, so separate calls
    /// share no data.
    /// </summary>
    public class Rebars
    {
        /// <summary>
        /// Opens the workbook at filename, parses its "RebarData" sheet and returns the units in
        /// sheet order. The workbook is disposed when the using block ends, after LoadUnitData has
        /// copied every value it needs into strings.
        /// </summary>
        public static List<UnitData> GetRebarData(string filename)
        {
            using (var workbook = new XLWorkbook(filename))
            {
                var workSheet = workbook.Worksheet("RebarData");
                return LoadUnitData(workSheet);
            }
        }
        /// <summary>
        /// Walks the sheet top to bottom in one pass, keeping the open unit and open subunit in
        /// locals and adding them to their parents when a later header or the final row closes
        /// them. Example: markers unit A, subunit S1, row, subunit S2, row, unit B, subunit S3, row
        /// over eight rows give [A{S1, S2}, B{S3}]: S1 is added at the second subunit line, S2 and
        /// A at the unit B line, and S3 and B at row 8 because it is the last row.
        /// </summary>
        private static List<UnitData> LoadUnitData(IXLWorksheet workSheet)
        {
            List<UnitData> unitDatas = new List<UnitData>();
            UnitData unitData = new UnitData();
            SubunitData subunitData = new SubunitData();
            // True from a "unit" line until that unit's first "subunit" line, so the subunit the
            // unit line has just added to the previous unit is not added to the new unit a second
            // time.
            bool isFirstSub = false;


            // The loop runs i from 1 to the number of used rows and reads sheet rows by that
            // index, so the data has to start at row 1 with no blank rows in between; i is also
            // the cursor the Vary1 branch advances.
            var rows = workSheet.RowsUsed().Count();
            for (int i = 1; i <= rows; i++)
            {
                // Column 35 is the marker column; its value is read once here, so the checks below
                // still test this row's marker even after the Vary1 branch has moved i to the next
                // row.
                var stringcellValue = workSheet.Cell(i, 35).Value.ToString();
                // Both "row" and any marker beginning with "Vary1" build a RowData from columns 1
                // to 34; only the Vary1 form also fills VaryrowData.
                if (stringcellValue == "row" || stringcellValue.StartsWith("Vary1"))
                {
                    RowData rowData = new RowData();
                    string slash = "/";
                    rowData.One = workSheet.Cell(i, 1).Value.ToString();
                    rowData.Two = workSheet.Cell(i, 2).Value.ToString();
                    rowData.Three = workSheet.Cell(i, 3).Value.ToString();
                    rowData.Four = workSheet.Cell(i, 4).Value.ToString();
                    rowData.Five = workSheet.Cell(i, 5).Value.ToString();
                    rowData.Six = workSheet.Cell(i, 6).Value.ToString();
                    rowData.Seven = workSheet.Cell(i, 7).Value.ToString();
                    rowData.Eight = workSheet.Cell(i, 8).Value.ToString();
                    rowData.Nine = workSheet.Cell(i, 9).Value.ToString();
                    rowData.Ten = workSheet.Cell(i, 10).Value.ToString();
                    // Columns 11, 14, 17, 20, 23, 26, 29 and 32 go through Fraction when their
                    // text contains a slash; every other column is copied as text unchanged.
                    // Example: "1/2" is stored as "½", while "5/8" is stored as "Fraction Error".
                    if (workSheet.Cell(i, 11).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 11).Value.ToString());
                        rowData.Eleven = fractionInsert;
                    }
                    else { rowData.Eleven = workSheet.Cell(i, 11).Value.ToString(); }
                    rowData.Twelve = workSheet.Cell(i, 12).Value.ToString();
                    rowData.Thirteen = workSheet.Cell(i, 13).Value.ToString();
                    if (workSheet.Cell(i, 14).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 14).Value.ToString());
                        rowData.Fourteen = fractionInsert;
                    }
                    else { rowData.Fourteen = workSheet.Cell(i, 14).Value.ToString(); }
                    rowData.Fifteen = workSheet.Cell(i, 15).Value.ToString();
                    rowData.Sixteen = workSheet.Cell(i, 16).Value.ToString();
                    if (workSheet.Cell(i, 17).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 17).Value.ToString());
                        rowData.Seventeen = fractionInsert;
                    }
                    else { rowData.Seventeen = workSheet.Cell(i, 17).Value.ToString(); }
                    rowData.Eighteen = workSheet.Cell(i, 18).Value.ToString();
                    rowData.Nineteen = workSheet.Cell(i, 19).Value.ToString();
                    if (workSheet.Cell(i, 20).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 20).Value.ToString());
                        rowData.Twenty = fractionInsert;
                    }
                    else { rowData.Twenty = workSheet.Cell(i, 20).Value.ToString(); }
                    rowData.Twentyone = workSheet.Cell(i, 21).Value.ToString();
                    rowData.Twentytwo = workSheet.Cell(i, 22).Value.ToString();
                    if (workSheet.Cell(i, 23).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 23).Value.ToString());
                        rowData.Twentythree = fractionInsert;
                    }
                    else { rowData.Twentythree = workSheet.Cell(i, 23).Value.ToString(); }
                    rowData.Twentyfour = workSheet.Cell(i, 24).Value.ToString();
                    rowData.Twentyfive = workSheet.Cell(i, 25).Value.ToString();
                    if (workSheet.Cell(i, 26).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 26).Value.ToString());
                        rowData.Twentysix = fractionInsert;
                    }
                    else { rowData.Twentysix = workSheet.Cell(i, 26).Value.ToString(); }
                    rowData.Twentyseven = workSheet.Cell(i, 27).Value.ToString();
                    rowData.Twentyeight = workSheet.Cell(i, 28).Value.ToString();
                    if (workSheet.Cell(i, 29).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 29).Value.ToString());
                        rowData.Twentynine = fractionInsert;
                    }
                    else { rowData.Twentynine = workSheet.Cell(i, 29).Value.ToString(); }
                    rowData.Thirty = workSheet.Cell(i, 30).Value.ToString();
                    rowData.Thirtyone = workSheet.Cell(i, 31).Value.ToString();
                    if (workSheet.Cell(i, 32).Value.ToString().Contains(slash))
                    {
                        string fractionInsert = Fraction(workSheet.Cell(i, 32).Value.ToString());
                        rowData.Thirtytwo = fractionInsert;
                    }
                    else { rowData.Thirtytwo = workSheet.Cell(i, 32).Value.ToString(); }
                    rowData.Thirtythree = workSheet.Cell(i, 33).Value.ToString();
                    rowData.Thirtyfour = workSheet.Cell(i, 34).Value.ToString();
                    //Vary Row Data
                    if (workSheet.Cell(i, 35).Value.ToString().StartsWith("Vary1")) //if other row data starts with keyword
                    {

                        // Keeps the part of the marker between the first and second '|', so
                        // "Vary1|X" gives "X". A marker with no '|' leaves Split with one element,
                        // so index 1 throws IndexOutOfRangeException and the whole load fails.
                        rowData.VaryrowData.BThirtyfive = workSheet.Cell(i, 35).Value.ToString().Split('|')[1];
                        // Advancing i here consumes the next sheet row as the second half of the
                        // pair; the for loop's own increment then steps past it, so that row's
                        // column 35 is never examined as a marker.
                        i++;
                        rowData.VaryrowData.BOne = workSheet.Cell(i, 1).Value.ToString();
                        rowData.VaryrowData.BTwo = workSheet.Cell(i, 2).Value.ToString();
                        rowData.VaryrowData.BThree = workSheet.Cell(i, 3).Value.ToString();
                        rowData.VaryrowData.BFour = workSheet.Cell(i, 4).Value.ToString();
                        rowData.VaryrowData.BFive = workSheet.Cell(i, 5).Value.ToString();
                        rowData.VaryrowData.BSix = workSheet.Cell(i, 6).Value.ToString();
                        rowData.VaryrowData.BSeven = workSheet.Cell(i, 7).Value.ToString();
                        rowData.VaryrowData.BEight = workSheet.Cell(i, 8).Value.ToString();
                        rowData.VaryrowData.BNine = workSheet.Cell(i, 9).Value.ToString();
                        rowData.VaryrowData.BTen = workSheet.Cell(i, 10).Value.ToString();
                        // Same fraction columns and same replacement rule as for the first row of
                        // the pair.
                        if (workSheet.Cell(i, 11).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 11).Value.ToString());
                            rowData.VaryrowData.BEleven = fractionInsert;
                        }
                        else { rowData.VaryrowData.BEleven = workSheet.Cell(i, 11).Value.ToString(); }
                        rowData.VaryrowData.BTwelve = workSheet.Cell(i, 12).Value.ToString();
                        rowData.VaryrowData.BThirteen = workSheet.Cell(i, 13).Value.ToString();
                        if (workSheet.Cell(i, 14).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 14).Value.ToString());
                            rowData.VaryrowData.BFourteen = fractionInsert;
                        }
                        else { rowData.VaryrowData.BFourteen = workSheet.Cell(i, 14).Value.ToString(); }
                        rowData.VaryrowData.BFifteen = workSheet.Cell(i, 15).Value.ToString();
                        rowData.VaryrowData.BSixteen = workSheet.Cell(i, 16).Value.ToString();
                        if (workSheet.Cell(i, 17).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 17).Value.ToString());
                            rowData.VaryrowData.BSeventeen = fractionInsert;
                        }
                        else { rowData.VaryrowData.BSeventeen = workSheet.Cell(i, 17).Value.ToString(); }
                        rowData.VaryrowData.BEighteen = workSheet.Cell(i, 18).Value.ToString();
                        rowData.VaryrowData.BNineteen = workSheet.Cell(i, 19).Value.ToString();
                        if (workSheet.Cell(i, 20).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 20).Value.ToString());
                            rowData.VaryrowData.BTwenty = fractionInsert;
                        }
                        else { rowData.VaryrowData.BTwenty = workSheet.Cell(i, 20).Value.ToString(); }
                        rowData.VaryrowData.BTwentyone = workSheet.Cell(i, 21).Value.ToString();
                        rowData.VaryrowData.BTwentytwo = workSheet.Cell(i, 22).Value.ToString();
                        if (workSheet.Cell(i, 23).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 23).Value.ToString());
                            rowData.VaryrowData.BTwentythree = fractionInsert;
                        }
                        else { rowData.VaryrowData.BTwentythree = workSheet.Cell(i, 23).Value.ToString(); }
                        rowData.VaryrowData.BTwentyfour = workSheet.Cell(i, 24).Value.ToString();
                        rowData.VaryrowData.BTwentyfive = workSheet.Cell(i, 25).Value.ToString();
                        if (workSheet.Cell(i, 26).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 26).Value.ToString());
                            rowData.VaryrowData.BTwentysix = fractionInsert;
                        }
                        else { rowData.VaryrowData.BTwentysix = workSheet.Cell(i, 26).Value.ToString(); }
                        rowData.VaryrowData.BTwentyseven = workSheet.Cell(i, 27).Value.ToString();
                        rowData.VaryrowData.BTwentyeight = workSheet.Cell(i, 28).Value.ToString();
                        if (workSheet.Cell(i, 29).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 29).Value.ToString());
                            rowData.VaryrowData.BTwentynine = fractionInsert;
                        }
                        else { rowData.VaryrowData.BTwentynine = workSheet.Cell(i, 29).Value.ToString(); }
                        rowData.VaryrowData.BThirty = workSheet.Cell(i, 30).Value.ToString();
                        rowData.VaryrowData.BThirtyone = workSheet.Cell(i, 31).Value.ToString();
                        if (workSheet.Cell(i, 32).Value.ToString().Contains(slash))
                        {
                            string fractionInsert = Fraction(workSheet.Cell(i, 32).Value.ToString());
                            rowData.VaryrowData.BThirtytwo = fractionInsert;
                        }
                        else { rowData.VaryrowData.BThirtytwo = workSheet.Cell(i, 32).Value.ToString(); }
                        rowData.VaryrowData.BThirtythree = workSheet.Cell(i, 33).Value.ToString();
                        rowData.VaryrowData.BThirtyfour = workSheet.Cell(i, 34).Value.ToString();
                    }
                    // The row goes into the open subunit whatever its kind; the subunit itself
                    // only joins a unit later.
                    subunitData.rowData.Add(rowData);
                    // The last sheet row closes the open subunit and unit, since no later header
                    // will add them. After a Vary1 pair i is the index of the pair's second row,
                    // so a pair ending exactly on the last used row also triggers this.
                    if (i == rows) { unitData.subunitData.Add(subunitData); unitDatas.Add(unitData); }
                }
                // A subunit line closes the previous subunit and opens a new one named by column
                // 1.
                if (stringcellValue == "subunit")
                {
                    // On row 1 nothing has been filled yet, so nothing is added.
                    if (i > 1)
                    {
                        // Directly after a unit line the open subunit was already added to the
                        // previous unit, so it is dropped here instead of being added again.
                        if (isFirstSub)
                        {
                            isFirstSub = false; subunitData = new SubunitData();

                        }
                        else { unitData.subunitData.Add(subunitData); }//add subunit to unit
                    }

                    // This also replaces the instance made in the isFirstSub branch; each subunit
                    // line ends with a fresh, empty subunit.
                    subunitData = new SubunitData();
                    subunitData.SubUnitName = workSheet.Cell(i, 1).Value.ToString();

                }
                // A unit line adds the open subunit to the open unit and that unit to the result,
                // then opens a new unit named by column 1.
                if (stringcellValue == "unit")
                {
                    if (i > 1) { unitData.subunitData.Add(subunitData); unitDatas.Add(unitData); } //add subunit to unit

                    unitData = new UnitData();
                    // Tells the next subunit line that it is this unit's first.
                    isFirstSub = true;
                    unitData.UnitName = workSheet.Cell(i, 1).Value.ToString();

                }
            }
            // A unit or subunit still open at the end is in the result only if the last sheet row
            // was a "row" or Vary1 line, since only that branch adds them on the final row.
            return unitDatas;
        }



        /// <summary>
        /// Maps exactly "1/4", "1/2" and "3/4" to the single-character glyphs ¼, ½ and ¾, and
        /// returns the text "Fraction Error" for any other input, including mixed numbers such as
        /// "1 1/2" or text with spaces around the slash; the caller stores whatever comes back in
        /// place of the cell value.
        /// </summary>
        public static string Fraction(string column)
        {
            string fracValue = "";
            switch (column)
            {
                case "1/4":
                    fracValue = "¼";
                    break;
                case "1/2":
                    fracValue = "½";
                    break;
                case "3/4":
                    fracValue = "¾";
                    break;
                default:
                    return "Fraction Error";
            }
            return fracValue;
        }


    }

    /// <summary>
    /// One unit from a "unit" line: its column 1 name and its subunits in sheet order.
    /// </summary>
    public class UnitData
    {
        public string UnitName = string.Empty;
        public List<SubunitData> subunitData = new List<SubunitData>();
    }
    /// <summary>
    /// One subunit from a "subunit" line: its column 1 name and the data rows that followed it.
    /// </summary>
    public class SubunitData
    {
        public string SubUnitName = string.Empty;
        public List<RowData> rowData = new List<RowData>();
    }
    /// <summary>
    /// Columns 1 to 34 of a "row" or Vary1 line, one field per column in order, each starting as an
    /// empty string.
    /// </summary>
    public class RowData
    {
        public string One = string.Empty;
        public string Two = string.Empty;
        public string Three = string.Empty;
        public string Four = string.Empty;
        public string Five = string.Empty;
        public string Six = string.Empty;
        public string Seven = string.Empty;
        public string Eight = string.Empty;
        public string Nine = string.Empty;
        public string Ten = string.Empty;
        public string Eleven = string.Empty;
        public string Twelve = string.Empty;
        public string Thirteen = string.Empty;
        public string Fourteen = string.Empty;
        public string Fifteen = string.Empty;
        public string Sixteen = string.Empty;
        public string Seventeen = string.Empty;
        public string Eighteen = string.Empty;
        public string Nineteen = string.Empty;
        public string Twenty = string.Empty;
        public string Twentyone = string.Empty;
        public string Twentytwo = string.Empty;
        public string Twentythree = string.Empty;
        public string Twentyfour = string.Empty;
        public string Twentyfive = string.Empty;
        public string Twentysix = string.Empty;
        public string Twentyseven = string.Empty;
        public string Twentyeight = string.Empty;
        public string Twentynine = string.Empty;
        public string Thirty = string.Empty;
        public string Thirtyone = string.Empty;
        public string Thirtytwo = string.Empty;
        public string Thirtythree = string.Empty;
        public string Thirtyfour = string.Empty;
        /// <summary>
        /// Created with every row, so the Vary1 branch can write into it without a null check; for
        /// a plain "row" line all of its fields stay empty.
        /// </summary>
        public VaryRowData VaryrowData = new VaryRowData();
    }
    /// <summary>
    /// Columns 1 to 34 of the sheet row that follows a Vary1 line, with the same fraction handling,
    /// plus BThirtyfive taken from the marker itself.
    /// </summary>
    public class VaryRowData
    {
        public string BOne = string.Empty;
        public string BTwo = string.Empty;
        public string BThree = string.Empty;
        public string BFour = string.Empty;
        public string BFive = string.Empty;
        public string BSix = string.Empty;
        public string BSeven = string.Empty;
        public string BEight = string.Empty;
        public string BNine = string.Empty;
        public string BTen = string.Empty;
        public string BEleven = string.Empty;
        public string BTwelve = string.Empty;
        public string BThirteen = string.Empty;
        public string BFourteen = string.Empty;
        public string BFifteen = string.Empty;
        public string BSixteen = string.Empty;
        public string BSeventeen = string.Empty;
        public string BEighteen = string.Empty;
        public string BNineteen = string.Empty;
        public string BTwenty = string.Empty;
        public string BTwentyone = string.Empty;
        public string BTwentytwo = string.Empty;
        public string BTwentythree = string.Empty;
        public string BTwentyfour = string.Empty;
        public string BTwentyfive = string.Empty;
        public string BTwentysix = string.Empty;
        public string BTwentyseven = string.Empty;
        public string BTwentyeight = string.Empty;
        public string BTwentynine = string.Empty;
        public string BThirty = string.Empty;
        public string BThirtyone = string.Empty;
        public string BThirtytwo = string.Empty;
        public string BThirtythree = string.Empty;
        public string BThirtyfour = string.Empty;
        /// <summary>
        /// Text from the Vary1 marker after its first '|', not a cell of the second row.
        /// </summary>
        public string BThirtyfive = string.Empty;
    }
}
