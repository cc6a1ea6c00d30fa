/*
 * Runs one poll cycle of a Modbus monitoring grid, either as a master of a remote device or as a
 * slave whose own tables it edits and reads back. As master it reads the configured block through
 * MainClasses, decodes each grid row for display, then merges the requested values in column 6
 * with the values read and sends them back, one address at a time or as one block. As slave it
 * writes the requested values into its table first, then reads the table back and decodes it the
 * same way. Mirror arrays in MainClasses carry values between cycles. An exception is logged and
 * ends the cycle.
 */
using System;
using System.Data.SQLite;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using FluentModbus;
using MySql.Data.MySqlClient;

namespace RalriTor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Needs at least Quantity rows in MonitoringGridView and a FunctionReadWrite of two or
        /// more characters. RowsWriteMode is allocated elsewhere and must have exactly Quantity
        /// entries: the merge loops index it up to Quantity - 1, and the write loops index the
        /// Quantity-long Rows arrays up to its Length - 1. A ConnectionType other than "Master" or
        /// "Slave" skips both branches, so only row 0 is touched.
        /// </summary>
        private void ReadCycleOnce()
        {
            // Picks the master write-back. It is "15" after a coil or discrete-input read and "16"
            // after a register read. It stays empty when the read code matches none of the cases,
            // and then no write-back runs.
            string funcResponse = "";
            // One catch covers every step below. A failure anywhere, such as int.Parse on
            // non-numeric cell text or an index past a short array, ends the cycle, and writes
            // sent before it are not undone.
            try
            {
                // Grid columns used here: 0 address, 2 data type name, 3 raw word, 4 decoded text,
                // 5 write mode, 6 requested value. Reading row 0 up front throws on an empty grid,
                // which the catch logs. Both cell variables are reassigned per row in the loops
                // below.
                DataGridViewCell cellWriteValue = MonitoringGridView.Rows[0].Cells[6];
                DataGridViewCell cellWriteMode = MonitoringGridView.Rows[0].Cells[5];
                // The match is exact and case-sensitive. The two branches run in opposite order:
                // the master reads and then writes, while the slave writes and then reads, so only
                // the slave display already includes this cycle's writes.
                if (ConnectionType == "Master")
                {
                    // The first two characters pick the Modbus function, so a value starting with
                    // "03" gives readCode "03". A shorter string makes Substring throw, and the
                    // cycle ends in the catch.
                    string readCode = FunctionReadWrite.Substring(0, 2);
                    // The row arrays are allocated fresh each cycle at the current Quantity, so no
                    // entry survives from the previous cycle. RowsWriteMode is the one row array
                    // this method does not reallocate.
                    RowsCoils = new bool[Quantity];
                    RowsRegisters = new int[Quantity];
                    RowsAddress = new int[Quantity];
                    // The read calls take no arguments, so Function, Address and Quantity are set
                    // on MainClasses before the switch calls them.
                    MainClasses.Function = readCode;
                    MainClasses.Address = Address;
                    MainClasses.Quantity = Quantity;
                    // A code other than 01 to 04 runs no read and leaves funcResponse empty. The
                    // decode loop below still walks whatever DataRowViewMonitoring held from
                    // before.
                    switch (readCode)
                    {
                        // Coils (01) and discrete inputs (02) share one read, and both answer with
                        // 15, the Modbus Write Multiple Coils function. A discrete-input read is
                        // therefore followed by a coil write-back to the same Address and
                        // Quantity.
                        case "01":
                            MainClasses.ReadCoilsAndDSiscrete();
                            funcResponse = "15";
                            break;
                        case "02":
                            MainClasses.ReadCoilsAndDSiscrete();
                            funcResponse = "15";
                            break;
                        // Holding registers (03) and input registers (04) share one read, and both
                        // answer with 16, the Modbus Write Multiple Registers function.
                        case "03":
                            MainClasses.ReadRegisters();
                            funcResponse = "16";
                            break;
                        case "04":
                            MainClasses.ReadRegisters();
                            funcResponse = "16";
                            break;
                    }
                    // Walks the rows produced by the read, whose count may differ from Quantity,
                    // and grid row i must exist for each one. Multi-word types advance i inside
                    // the body so the rows they use are not decoded again.
                    for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                    {
                        // The type name in column 2 chooses the decoder below. A null cell there
                        // makes ToString throw, and the catch ends the cycle.
                        string dataType = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                        string parsedValueOne = string.Empty;
                        // A raw value of exactly "True" becomes "1" and exactly "False" becomes
                        // "0". Any other text, such as a register number or "true" in lower case,
                        // passes through unchanged.
                        if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                        {
                            parsedValueOne = "1";
                        }
                        else if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                        {
                            parsedValueOne = "0";
                        }
                        else
                        {
                            parsedValueOne = MainClasses.DataRowViewMonitoring[i].Rawvalue;
                        }
                        // Column 3 is written only for rows the loop visits. A row used as the
                        // second, third or fourth word of a Long, Float or Double above it is
                        // skipped and keeps its earlier column 3 text.
                        MonitoringGridView.Rows[i].Cells[3].Value = parsedValueOne;
                        // Words two to four start as "0". The tests below replace each one with
                        // the raw text of a following row when that row lies inside Quantity.
                        string parsedValueOneMonitoring = parsedValueOne;
                        string parsedValueTwoMonitoring = "0";
                        string parsedValueThreeMonitoring = "0";
                        string parsedValueFourMonitoring = "0";
                        // The counter ends as the number of words this row has up to Quantity
                        // (1 to 4): each check that passes raises it, and a failing check leaves
                        // the value of the last one that passed.
                        int multiMonitoring = 4;
                        // Both branches give the same first word, because column 3 was just set to
                        // parsedValueOne. The test only sets the counter to 1, so its starting
                        // value of 4 never survives.
                        if (i + 1 < Quantity)
                        {
                            parsedValueOneMonitoring = MonitoringGridView.Rows[i]
                                .Cells[3]
                                .Value.ToString();
                            multiMonitoring = 1;
                        }
                        else
                        {
                            parsedValueOneMonitoring = parsedValueOne;
                            multiMonitoring = 1;
                        }
                        // A word past the last configured row is padded with "0". This lets a
                        // multi-word type at the end of the range still be decoded. For example,
                        // with Quantity 5, a Float at row 4 gets "0" as its second word. The
                        // words of the following rows come from this cycle's read.
                        if (i + 1 < Quantity)
                        {
                            // Following words are passed as raw read text. Only the first word
                            // goes through the True/False mapping above.
                            parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                            multiMonitoring = 2;
                        }
                        else
                        {
                            parsedValueTwoMonitoring = "0";
                        }
                        // Example: Quantity 6 and i 4 give i + 2 = 6, which is not below 6. The
                        // third word therefore stays "0" and the counter stays at 2.
                        if (i + 2 < Quantity)
                        {
                            parsedValueThreeMonitoring = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                            multiMonitoring = 3;
                        }
                        else
                        {
                            parsedValueThreeMonitoring = "0";
                        }
                        // The counter reaches 4 only here, when three more rows follow within
                        // Quantity. For example, i 2 with Quantity 6 gives i + 3 = 5, which is
                        // below 6.
                        if (i + 3 < Quantity)
                        {
                            parsedValueFourMonitoring = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                            multiMonitoring = 4;
                        }
                        else
                        {
                            parsedValueFourMonitoring = "0";
                        }
                        // These are substring tests, checked in this order. A type name containing
                        // any of these four words is decoded as one word even if it also contains
                        // Long, Float or Double. A name holding "Unsigned" already matches
                        // "Signed".
                        if (
                            dataType.Contains("Signed")
                            || dataType.Contains("Unsigned")
                            || dataType.Contains("HEX-ASCII")
                            || dataType.Contains("Binary")
                        )
                        {
                            // One-word types use only this row's word. The counter and the
                            // following words are ignored, and no row is skipped.
                            MonitoringGridView.Rows[i]
                                .Cells[4]
                                .Value = MainClasses.FormatDataMonitoring(
                                parsedValueOne,
                                dataType
                            );
                        }
                        else if (dataType.Contains("Long") || dataType.Contains("Float"))
                        {
                            // Long and Float take two words, this row and the next. Example:
                            // Quantity 4 with a Float at row 1 decodes rows 1 and 2 together, row
                            // 2 shows "--", and the loop moves on to row 3.
                            if (i + 1 < Quantity)
                            {
                                parsedValueOneMonitoring = parsedValueOne;
                                // The second word is the next row's raw read text, taken again
                                // here rather than from the counter logic above.
                                parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                MonitoringGridView.Rows[i]
                                    .Cells[4]
                                    .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                    parsedValueOneMonitoring,
                                    parsedValueTwoMonitoring,
                                    dataType
                                );
                                // The partner row's column 4 shows "--", so each decoded value
                                // appears once, on its first row.
                                MonitoringGridView.Rows[i + 1]
                                    .Cells[4]
                                    .Value = "--";
                            }
                            else
                            {
                                // On the last row within Quantity there is no partner row. The
                                // second word is "0", and only this row's column 4 changes.
                                parsedValueOneMonitoring = parsedValueOne;
                                parsedValueTwoMonitoring = "0";
                                MonitoringGridView.Rows[i]
                                    .Cells[4]
                                    .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                    parsedValueOneMonitoring,
                                    parsedValueTwoMonitoring,
                                    dataType
                                );
                            }
                            // This step and the loop's own increment together step over the
                            // partner row. On the last row within Quantity it also skips the next
                            // read row, if the read returned more rows than Quantity.
                            i++;
                        }
                        else if (dataType.Contains("Double"))
                        {
                            // multiMonitoring is the number of rows left from i, at most 4, so a
                            // Double in the last three rows spans only the rows that exist and the
                            // missing words are "0".
                            if (multiMonitoring == 4)
                            {
                                // These four tests are separate ifs, but none of them changes
                                // multiMonitoring, so exactly one runs. With four words, rows i +
                                // 1 to i + 3 show "--" and i moves by 3. For example, Quantity 8
                                // with a Double at row 2 uses rows 2 to 5, and the loop resumes at
                                // row 6.
                                MonitoringGridView.Rows[i]
                                    .Cells[4]
                                    .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                    parsedValueOneMonitoring,
                                    parsedValueTwoMonitoring,
                                    parsedValueThreeMonitoring,
                                    parsedValueFourMonitoring,
                                    dataType
                                );
                                MonitoringGridView.Rows[i + 1]
                                    .Cells[4]
                                    .Value = "--";
                                MonitoringGridView.Rows[i + 2]
                                    .Cells[4]
                                    .Value = "--";
                                MonitoringGridView.Rows[i + 3]
                                    .Cells[4]
                                    .Value = "--";
                                // Adding 3 here and then the loop's increment lands on the first
                                // row after the four used by this Double.
                                i += 3;
                            }
                            // With three rows left, the fourth word is "0". Example: Quantity 6
                            // with a Double at row 3 uses rows 3 to 5. i ends at 5, so the loop's
                            // next step is past the range.
                            if (multiMonitoring == 3)
                            {
                                MonitoringGridView.Rows[i]
                                    .Cells[4]
                                    .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                    parsedValueOneMonitoring,
                                    parsedValueTwoMonitoring,
                                    parsedValueThreeMonitoring,
                                    parsedValueFourMonitoring,
                                    dataType
                                );
                                MonitoringGridView.Rows[i + 1]
                                    .Cells[4]
                                    .Value = "--";
                                MonitoringGridView.Rows[i + 2]
                                    .Cells[4]
                                    .Value = "--";
                                i += 2;
                            }
                            // With two rows left, words three and four are "0". For example,
                            // Quantity 5 with a Double at row 3 uses rows 3 and 4, and row 4 shows
                            // "--".
                            if (multiMonitoring == 2)
                            {
                                MonitoringGridView.Rows[i]
                                    .Cells[4]
                                    .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                    parsedValueOneMonitoring,
                                    parsedValueTwoMonitoring,
                                    parsedValueThreeMonitoring,
                                    parsedValueFourMonitoring,
                                    dataType
                                );
                                MonitoringGridView.Rows[i + 1]
                                    .Cells[4]
                                    .Value = "--";
                                i++;
                            }
                            // Only this row is left, so words two to four are all "0". No row is
                            // marked or skipped.
                            if (multiMonitoring == 1)
                            {
                                MonitoringGridView.Rows[i]
                                    .Cells[4]
                                    .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                    parsedValueOneMonitoring,
                                    parsedValueTwoMonitoring,
                                    parsedValueThreeMonitoring,
                                    parsedValueFourMonitoring,
                                    dataType
                                );
                            }
                        }
                    }

                    // Write-back runs only when the read code was one of 01 to 04. Any other code
                    // leaves funcResponse empty and goes straight to RunSRData.
                    if (funcResponse == "15")
                    {
                        MainClasses.Function = "15";
                        MainClasses.Address = Address;
                        MainClasses.Quantity = Quantity;
                        // Rows without a request take their state from MultipleCoils, which is set
                        // here from boolRawValues. The merge loop reads it at untouched row
                        // indexes up to Quantity - 1, and the write loop compares against it for
                        // Write rows.
                        MainClasses.MultipleCoils = MainClasses.boolRawValues;

                        // Builds the requested state of each coil. An empty edit cell (6) keeps
                        // the state just read. Otherwise an edit cell (6) of "0" means off and any
                        // other text means on. MultipleCoils holds the Quantity states of this
                        // read.
                        for (int i = 0; i < Quantity; i++)
                        {
                            // The first test reads column 6 directly. The later tests read the
                            // same cell again through cellWriteValue, which now points at this
                            // row.
                            cellWriteValue = MonitoringGridView.Rows[i].Cells[6];
                            if (
                                MonitoringGridView.Rows[i]
                                    .Cells[6]
                                    .Value.ToString()
                                    .Trim() == string.Empty
                            )
                            {
                                // Keeping the state just read means a block write of an untouched
                                // row sends back the value read moments before, not a default
                                // false.
                                RowsCoils[i] = MainClasses.MultipleCoils[i];
                                // EditedFormattedValue includes an edit still in progress in the
                                // cell, so a write mode that is chosen but not yet committed
                                // already counts in this cycle.
                                RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                    .Cells[5]
                                    .EditedFormattedValue.ToString();
                                // Column 0 must hold integer text, or int.Parse throws and nothing
                                // is written this cycle. RowsAddress feeds the block write path
                                // below.
                                RowsAddress[i] = int.Parse(
                                    MonitoringGridView.Rows[i]
                                        .Cells[0]
                                        .EditedFormattedValue.ToString()
                                );
                            }
                            else if (cellWriteValue.Value.ToString() == "0" && cellWriteValue.Value != null)
                            {
                                // Only the exact text "0" means off. "0 " or "00" fall through to
                                // the next branch and mean on.
                                RowsCoils[i] = false;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                    .Cells[5]
                                    .EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(
                                    MonitoringGridView.Rows[i]
                                        .Cells[0]
                                        .EditedFormattedValue.ToString()
                                );
                            }
                            else if (cellWriteValue.Value.ToString() != "0" && cellWriteValue.Value != null)
                            {
                                // Any other text, such as "5" or "on", means on. It is rewritten
                                // as "1", so the grid shows the bit that will be sent.
                                MonitoringGridView.Rows[i].Cells[6].Value = "1";
                                RowsCoils[i] = true;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                    .Cells[5]
                                    .EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(
                                    MonitoringGridView.Rows[i]
                                        .Cells[0]
                                        .EditedFormattedValue.ToString()
                                );
                            }
                        }

                        // Contains here comes from System.Linq over the mode array. If any row is
                        // in Write mode, every row is sent singly with function 05. Otherwise all
                        // rows go out in one function 15 block.
                        if (RowsWriteMode.Contains("Write"))
                        {
                            MainClasses.Function = "05";
                            // The loop runs to RowsWriteMode.Length, which must not exceed
                            // Quantity, the length of RowsCoils.
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                // Write rows act once: a write is sent only when the request
                                // differs from the state read, and then the request cell is
                                // cleared.
                                if (RowsWriteMode[i] == "Write")
                                {
                                    // Example: a coil read as false with "1" in column 6 gives
                                    // RowsCoils true, so a write goes out. An empty column 6 gives
                                    // back the state read, so nothing is sent.
                                    if (RowsCoils[i] != MainClasses.MultipleCoils[i])
                                    {
                                        // The address comes from column 0's committed Value here,
                                        // not from its EditedFormattedValue as in the merge loop.
                                        MainClasses.WriteAddress = int.Parse(
                                            MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                        );
                                        MainClasses.SingleCoil = RowsCoils[i];
                                        MainClasses.WriteOnModbusSlave();
                                    }
                                    // The cell is cleared whether or not a write went out. On the
                                    // next cycle the row falls back to the state read.
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // In this path, rows not in Write mode are sent on every
                                    // cycle. Each carries either its request or the state just
                                    // read, and its column 6 is left in place.
                                    MainClasses.WriteAddress = int.Parse(
                                        MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                    );
                                    MainClasses.SingleCoil = RowsCoils[i];
                                    MainClasses.WriteOnModbusSlave();
                                }
                            }
                            // After the single writes, the read mirror holds the states just
                            // sent until the next cycle's read replaces it.
                            MainClasses.Address = Address;
                            // MultipleCoils now refers to this cycle's RowsCoils array. The next
                            // cycle allocates a new RowsCoils, so the two do not stay linked.
                            MainClasses.MultipleCoils = RowsCoils;
                        }
                        else
                        {
                            // No row is in Write mode, so the whole block goes out at once. Column
                            // 6 is not cleared, so each request is sent again on every cycle until
                            // the cell is emptied.
                            MainClasses.Function = "15";
                            MainClasses.MultipleCoils = RowsCoils;
                            // The per-row addresses gathered from column 0 go out together with
                            // the block.
                            MainClasses.MultipleAddress = RowsAddress;
                            MainClasses.WriteOnModbusSlave();
                        }
                    }
                    else if (funcResponse == "16")
                    {
                        // Register write-back follows the coil path, using functions 06 and 16 in
                        // place of 05 and 15.
                        MainClasses.Function = "16";
                        MainClasses.Address = Address;
                        MainClasses.Quantity = Quantity;
                        // Rows without a usable request take their value from MultipleRegisters,
                        // which is set here from intRawValues. It is indexed up to Quantity - 1
                        // both in the merge and in the Write-mode comparison.
                        MainClasses.MultipleRegisters = MainClasses.intRawValues;

                        for (int i = 0; i < Quantity; i++)
                        {
                            cellWriteMode = MonitoringGridView.Rows[i].Cells[5];
                            // A request counts only when column 5 has a value and column 6 has
                            // non-blank text. When column 5 is null, column 6 is not read at all.
                            // Every row is merged before any write, so a request such as "1.5"
                            // makes int.Parse throw and nothing is sent this cycle.
                            if (
                                cellWriteMode.Value != null
                                && MonitoringGridView.Rows[i]
                                    .Cells[6]
                                    .Value.ToString()
                                    .Trim() != string.Empty
                            )
                            {
                                RowsRegisters[i] = int.Parse(
                                    MonitoringGridView.Rows[i].Cells[6].Value.ToString()
                                );
                                RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                    .Cells[5]
                                    .EditedFormattedValue.ToString();
                            }
                            else
                            {
                                // Keeps the value read in this cycle, so a block write leaves the
                                // register unchanged.
                                RowsRegisters[i] = MainClasses.MultipleRegisters[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                    .Cells[5]
                                    .EditedFormattedValue.ToString();
                            }
                        }

                        // If any row is in Write mode, every row switches to single-register
                        // writes with function 06.
                        if (RowsWriteMode.Contains("Write"))
                        {
                            MainClasses.Function = "06";
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    // Example: a register read as 100 with a request of "250" gets
                                    // 250 written once. The request is then cleared, so on the
                                    // next cycle the row falls back to the value read.
                                    if (RowsRegisters[i] != MainClasses.MultipleRegisters[i])
                                    {
                                        MainClasses.WriteAddress = int.Parse(
                                            MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                        );
                                        MainClasses.SingleRegister = RowsRegisters[i];
                                        MainClasses.WriteOnModbusSlave();
                                    }
                                    // The cell is cleared even when no write was needed because
                                    // the request already matched the value read.
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows not in Write mode are written on every cycle in this
                                    // path, with their request or the value read. Their column 6
                                    // is kept, so a request there keeps going out.
                                    MainClasses.WriteAddress = int.Parse(
                                        MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                    );
                                    MainClasses.SingleRegister = RowsRegisters[i];
                                    MainClasses.WriteOnModbusSlave();
                                }
                            }
                            // The read mirror holds the values just sent until the next cycle's
                            // read replaces it.
                            MainClasses.MultipleRegisters = RowsRegisters;
                        }
                        else
                        {
                            // The whole block goes out in one function 16 write. Unlike the coil
                            // block, this path does not set MultipleAddress.
                            MainClasses.Function = "16";
                            MainClasses.MultipleRegisters = RowsRegisters;
                            MainClasses.WriteOnModbusSlave();
                        }
                    }
                    // This is reached only when the cycle ran without an exception. RunSRData gets
                    // "true" first, and it gets "false" after that when stop-on-error is checked
                    // and SendReciveErr is above zero.
                    RunSRData("true");
                    if (
                        CB_Stop_On_Error.Checked == true
                        && MainClasses.SendReciveErr > 0
                    )
                    {
                        RunSRData("false");
                    }
                }
                else if (ConnectionType == "Slave")
                {
                    // The slave branch allocates the same fresh per-cycle arrays as the master
                    // branch, sized by the current Quantity.
                    RowsCoils = new bool[Quantity];
                    RowsRegisters = new int[Quantity];
                    RowsAddress = new int[Quantity];
                    string code = FunctionReadWrite.Substring(0, 2);
                    // These are set before the switch. Each case sets Address, Quantity and
                    // DataFormat again just before its read.
                    MainClasses.Address = Address;
                    MainClasses.Quantity = Quantity;
                    MainClasses.Function = code;
                    // Each case merges the grid requests with the mirror left by the previous
                    // cycle, writes them into the table, and reads the table back. It then
                    // rebuilds the mirror from that read and decodes it. A code other than 01 to
                    // 04 does none of this.
                    switch (code)
                    {
                        // Coils use the same request rules as the master coil merge. The
                        // difference is that rows without a request keep the mirror from the
                        // previous cycle's read, since no read has happened yet in this cycle.
                        case "01":
                            for (int i = 0; i < Quantity; i++)
                            {
                                cellWriteValue = MonitoringGridView.Rows[i].Cells[6];
                                if (
                                    MonitoringGridView.Rows[i]
                                        .Cells[6]
                                        .Value.ToString()
                                        .Trim() == string.Empty
                                )
                                {
                                    // MultipleCoilsSlave comes from the previous cycle's read, so
                                    // its length is that read's row count. That count must cover
                                    // Quantity for this index.
                                    RowsCoils[i] = MainClasses.MultipleCoilsSlave[i];
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                    // RowsAddress is filled in every branch of this case and
                                    // supplies the addresses for the single writes below.
                                    RowsAddress[i] = int.Parse(
                                        MonitoringGridView.Rows[i]
                                            .Cells[0]
                                            .EditedFormattedValue.ToString()
                                    );
                                }
                                else if (cellWriteValue.Value.ToString() == "0" && cellWriteValue.Value != null)
                                {
                                    // Exactly "0" means off, as in master mode.
                                    RowsCoils[i] = false;
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                    RowsAddress[i] = int.Parse(
                                        MonitoringGridView.Rows[i]
                                            .Cells[0]
                                            .EditedFormattedValue.ToString()
                                    );
                                }
                                else if (cellWriteValue.Value.ToString() != "0" && cellWriteValue.Value != null)
                                {
                                    // Any other non-blank text means on and is shown as "1" in the
                                    // grid.
                                    MonitoringGridView.Rows[i].Cells[6].Value = "1";
                                    RowsCoils[i] = true;
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                    RowsAddress[i] = int.Parse(
                                        MonitoringGridView.Rows[i]
                                            .Cells[0]
                                            .EditedFormattedValue.ToString()
                                    );
                                }
                            }
                            // If a row is in Write mode, each coil is written singly. Otherwise
                            // one bulk write covers them all.
                            if (RowsWriteMode.Contains("Write"))
                            {
                                for (int i = 0; i < RowsWriteMode.Length; i++)
                                {
                                    if (RowsWriteMode[i] == "Write")
                                    {
                                        // The request is compared with the mirror, not with a
                                        // fresh read. Example: a mirror of true with a request of
                                        // "0" writes false.
                                        if (RowsCoils[i] != MainClasses.MultipleCoilsSlave[i])
                                        {
                                            MainClasses.WriteSingleCoils(
                                                RowsAddress[i],
                                                RowsCoils[i]
                                            );
                                            // Keeps this mirror entry in step with the value just
                                            // written.
                                            MainClasses.MultipleCoilsSlave[i] = RowsCoils[i];
                                        }
                                        // The request is cleared, so it is applied once.
                                        MonitoringGridView.Rows[i].Cells[6].Value = "";
                                    }
                                    else
                                    {
                                        // Rows not in Write mode are written on every cycle, with
                                        // their request or the mirror value.
                                        MainClasses.WriteSingleCoils(
                                            RowsAddress[i],
                                            RowsCoils[i]
                                        );
                                    }
                                }
                                // The mirror takes the values just written. The rebuild after the
                                // read replaces it before the next cycle.
                                MainClasses.MultipleCoilsSlave = RowsCoils;
                            }
                            else
                            {
                                // The bulk path passes the form's own MultipleAddress, not the
                                // RowsAddress gathered above.
                                MainClasses.MultipleAddress = MultipleAddress;
                                MainClasses.MultipleCoilsSlave = RowsCoils;
                                // This bulk write sends RowsCoils through the mirror set just
                                // above. Requests in column 6 are not cleared, so they are written
                                // again each cycle.
                                MainClasses.WriteCoils();
                            }
                            // The read parameters are set again, so the read-back covers the
                            // form's configured range and format whichever write path ran.
                            MainClasses.Address = Address;
                            MainClasses.Quantity = Quantity;
                            MainClasses.DataFormat = DataFormat;
                            // Fills DataRowViewMonitoring, which both the mirror rebuild and the
                            // decode loop below use.
                            MainClasses.ReadCoils();
                            // The mirror takes the table as read, so the next cycle compares the
                            // grid's edits with what a master may have written since.
                            MainClasses.MultipleCoilsSlave = MainClasses.DataRowViewMonitoring.Select(r => r.Rawvalue == "True").ToArray();
                            // Decoding works as in the master branch. It runs after this cycle's
                            // writes, so the display already includes them.
                            for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                            {
                                string dataType = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                                string parsedValueOne = string.Empty;
                                // A raw value of exactly "True" shows as "1" and exactly "False"
                                // as "0". Any other text is shown unchanged.
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                                {
                                    parsedValueOne = "1";
                                }
                                else if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                {
                                    parsedValueOne = "0";
                                }
                                else
                                {
                                    parsedValueOne = MainClasses.DataRowViewMonitoring[
                                        i
                                    ].Rawvalue;
                                }
                                MonitoringGridView.Rows[i].Cells[3].Value = parsedValueOne;
                                string parsedValueOneMonitoring = parsedValueOne;
                                string parsedValueTwoMonitoring = "0";
                                string parsedValueThreeMonitoring = "0";
                                string parsedValueFourMonitoring = "0";
                                // Example: Quantity 3 and i 1 leave two rows. The counter ends at
                                // 2, and words three and four are "0".
                                int multiMonitoring = 4;
                                if (i + 1 < Quantity)
                                {
                                    parsedValueOneMonitoring = MonitoringGridView.Rows[i]
                                        .Cells[3]
                                        .Value.ToString();
                                    multiMonitoring = 1;
                                }
                                else
                                {
                                    parsedValueOneMonitoring = parsedValueOne;
                                    multiMonitoring = 1;
                                }
                                if (i + 1 < Quantity)
                                {
                                    // Only the first word is mapped from True/False. This second
                                    // word stays as raw read text.
                                    parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    multiMonitoring = 2;
                                }
                                else
                                {
                                    parsedValueTwoMonitoring = "0";
                                }
                                if (i + 2 < Quantity)
                                {
                                    parsedValueThreeMonitoring = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                    multiMonitoring = 3;
                                }
                                else
                                {
                                    parsedValueThreeMonitoring = "0";
                                }
                                if (i + 3 < Quantity)
                                {
                                    parsedValueFourMonitoring = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                    multiMonitoring = 4;
                                }
                                else
                                {
                                    parsedValueFourMonitoring = "0";
                                }
                                // The substring order decides the type: a name holding one of
                                // these four words is decoded as a single word.
                                if (
                                    dataType.Contains("Signed")
                                    || dataType.Contains("Unsigned")
                                    || dataType.Contains("HEX-ASCII")
                                    || dataType.Contains("Binary")
                                )
                                {
                                    MonitoringGridView.Rows[i]
                                        .Cells[4]
                                        .Value = MainClasses.FormatDataMonitoring(
                                        parsedValueOne,
                                        dataType
                                    );
                                }
                                else if (dataType.Contains("Long") || dataType.Contains("Float"))
                                {
                                    // As in master mode, the partner row shows "--", and its
                                    // column 3 is not refreshed in this cycle.
                                    if (i + 1 < Quantity)
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                    }
                                    else
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = "0";
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                    }
                                    // This step and the loop's own increment together skip the
                                    // partner row.
                                    i++;
                                }
                                else if (dataType.Contains("Double"))
                                {
                                    // Only one of the four Double tests runs, chosen by how many
                                    // rows are left within Quantity.
                                    if (multiMonitoring == 4)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 3]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 3;
                                    }
                                    // Example: Quantity 7 with a Double at row 4 spans rows 4 to
                                    // 6, and its fourth word is "0".
                                    if (multiMonitoring == 3)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 2;
                                    }
                                    // Example: Quantity 7 with a Double at row 5 spans rows 5 and
                                    // 6.
                                    if (multiMonitoring == 2)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        i++;
                                    }
                                    // A Double on the last row is decoded with three "0" words.
                                    if (multiMonitoring == 1)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                    }
                                }
                            }
                            // Ends the coil case. RunSRData still runs after the switch.
                            break;
                        // For discrete inputs, a row whose edit cell (6) is empty keeps the stored
                        // bit. RowsAddress is not filled here, so addresses are parsed from column
                        // 0 where they are needed.
                        case "02":
                            // Discrete inputs use the coil request rules: blank keeps the value,
                            // "0" means off, and other text means on.
                            for (int i = 0; i < Quantity; i++)
                            {
                                cellWriteValue = MonitoringGridView.Rows[i].Cells[6];
                                if (
                                    MonitoringGridView.Rows[i]
                                        .Cells[6]
                                        .Value.ToString()
                                        .Trim() == string.Empty
                                )
                                {
                                    // Rows without a request keep the mirror bit from the previous
                                    // cycle's read.
                                    RowsCoils[i] = MainClasses.MultipleCoilsSlave[i];
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                                else if (cellWriteValue.Value.ToString() == "0" && cellWriteValue.Value != null)
                                {
                                    RowsCoils[i] = false;
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                                else if (cellWriteValue.Value.ToString() != "0" && cellWriteValue.Value != null)
                                {
                                    // Non-"0" text means on and is shown as "1".
                                    MonitoringGridView.Rows[i].Cells[6].Value = "1";
                                    RowsCoils[i] = true;
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                            }
                            // Single writes are used when any row is in Write mode. Otherwise one
                            // bulk write is used.
                            if (RowsWriteMode.Contains("Write"))
                            {
                                for (int i = 0; i < RowsWriteMode.Length; i++)
                                {
                                    if (RowsWriteMode[i] == "Write")
                                    {
                                        // A changed Write row is sent once and its mirror entry
                                        // updated. Unlike the coil case, the mirror is not
                                        // reassigned as a whole after this loop. The read below
                                        // refreshes it.
                                        if (RowsCoils[i] != MainClasses.MultipleCoilsSlave[i])
                                        {
                                            // The address is parsed from column 0 here, at the
                                            // point of use.
                                            int address = int.Parse(
                                                MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                            );
                                            MainClasses.WriteSinglediscreteInputs(
                                                address,
                                                RowsCoils[i]
                                            );
                                            MainClasses.MultipleCoilsSlave[i] = RowsCoils[i];
                                        }
                                        // The request is cleared after handling, whether or not it
                                        // caused a write.
                                        MonitoringGridView.Rows[i].Cells[6].Value = "";
                                    }
                                    else if (RowsWriteMode[i] != "Write")
                                    {
                                        // This test is the negation of the one above, so it acts
                                        // as a plain else: rows not in Write mode are written
                                        // every cycle.
                                        int address = int.Parse(
                                            MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                        );
                                        MainClasses.WriteSinglediscreteInputs(
                                            address,
                                            RowsCoils[i]
                                        );
                                    }
                                }
                            }
                            else
                            {
                                MainClasses.MultipleCoilsSlave = new bool[Quantity];
                                MainClasses.MultipleCoilsSlave = RowsCoils;
                                // Bulk write of the merged bits. The requests stay in column 6 and
                                // repeat each cycle.
                                MainClasses.WritediscreteInputs();
                            }
                            // The read parameters are set again before the table is read back.
                            MainClasses.Address = Address;
                            MainClasses.Quantity = Quantity;
                            MainClasses.DataFormat = DataFormat;
                            MainClasses.ReaddiscreteInputs();
                            // The mirror is rebuilt from the read. An entry is true only when its
                            // raw text is exactly "True".
                            MainClasses.MultipleCoilsSlave = MainClasses.DataRowViewMonitoring.Select(r => r.Rawvalue == "True").ToArray();
                            // Decoded as in the other modes, after this cycle's writes.
                            for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                            {
                                string dataType = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                                string parsedValueOne = string.Empty;
                                // Example: a raw "False" is shown as "0" in column 3.
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                                {
                                    parsedValueOne = "1";
                                }
                                else if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                {
                                    parsedValueOne = "0";
                                }
                                else
                                {
                                    parsedValueOne = MainClasses.DataRowViewMonitoring[
                                        i
                                    ].Rawvalue;
                                }
                                MonitoringGridView.Rows[i].Cells[3].Value = parsedValueOne;
                                string parsedValueOneMonitoring = parsedValueOne;
                                string parsedValueTwoMonitoring = "0";
                                string parsedValueThreeMonitoring = "0";
                                string parsedValueFourMonitoring = "0";
                                int multiMonitoring = 4;
                                if (i + 1 < Quantity)
                                {
                                    parsedValueOneMonitoring = MonitoringGridView.Rows[i]
                                        .Cells[3]
                                        .Value.ToString();
                                    multiMonitoring = 1;
                                }
                                else
                                {
                                    parsedValueOneMonitoring = parsedValueOne;
                                    multiMonitoring = 1;
                                }
                                // Example: Quantity 4 and i 3 leave only this row, so words two to
                                // four stay "0".
                                if (i + 1 < Quantity)
                                {
                                    parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    multiMonitoring = 2;
                                }
                                else
                                {
                                    parsedValueTwoMonitoring = "0";
                                }
                                if (i + 2 < Quantity)
                                {
                                    parsedValueThreeMonitoring = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                    multiMonitoring = 3;
                                }
                                else
                                {
                                    parsedValueThreeMonitoring = "0";
                                }
                                if (i + 3 < Quantity)
                                {
                                    parsedValueFourMonitoring = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                    multiMonitoring = 4;
                                }
                                else
                                {
                                    parsedValueFourMonitoring = "0";
                                }
                                // Single-word types format only this row's own text.
                                if (
                                    dataType.Contains("Signed")
                                    || dataType.Contains("Unsigned")
                                    || dataType.Contains("HEX-ASCII")
                                    || dataType.Contains("Binary")
                                )
                                {
                                    MonitoringGridView.Rows[i]
                                        .Cells[4]
                                        .Value = MainClasses.FormatDataMonitoring(
                                        parsedValueOne,
                                        dataType
                                    );
                                }
                                else if (dataType.Contains("Long") || dataType.Contains("Float"))
                                {
                                    // Example: Quantity 2 with a Long at row 0 pairs rows 0 and 1,
                                    // and row 1 shows "--".
                                    if (i + 1 < Quantity)
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                    }
                                    else
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = "0";
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                    }
                                    // Advances past the partner row.
                                    i++;
                                }
                                else if (dataType.Contains("Double"))
                                {
                                    // Example: Quantity 4 with a Double at row 0 uses all four
                                    // rows. i becomes 3, and the loop ends.
                                    if (multiMonitoring == 4)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 3]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 3;
                                    }
                                    // Three rows left: the fourth word is "0" and the two rows
                                    // after this one show "--".
                                    if (multiMonitoring == 3)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 2;
                                    }
                                    // Two rows left: words three and four are "0".
                                    if (multiMonitoring == 2)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        i++;
                                    }
                                    // Last row: only this row's word is real, and the other three
                                    // words are "0".
                                    if (multiMonitoring == 1)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                    }
                                }
                            }
                            // Ends the discrete-input case.
                            break;
                        // Holding registers need non-blank text in column 6 for a request. A null
                        // or blank cell keeps the mirror value. Unlike master mode, column 5 is
                        // not checked for null here.
                        case "03":
                            for (int i = 0; i < Quantity; i++)
                            {
                                cellWriteValue = MonitoringGridView.Rows[i].Cells[6];
                                if (
                                    cellWriteValue.Value != null
                                    && MonitoringGridView.Rows[i]
                                        .Cells[6]
                                        .Value.ToString()
                                        .Trim() != string.Empty
                                )
                                {
                                    // int.Parse throws on text such as "12.5" or "0x10". Every row
                                    // is merged before any write, so nothing reaches the table in
                                    // that cycle.
                                    RowsRegisters[i] = int.Parse(
                                        MonitoringGridView.Rows[i].Cells[6].Value.ToString()
                                    );
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                                else
                                {
                                    // Takes the mirror value from the previous cycle's read. The
                                    // mirror's length must cover Quantity.
                                    RowsRegisters[i] = MainClasses.MultipleRegistersSlave[i];
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                            }
                            // Single-register writes are used when any row is in Write mode.
                            if (RowsWriteMode.Contains("Write"))
                            {
                                for (int i = 0; i < RowsWriteMode.Length; i++)
                                {
                                    if (RowsWriteMode[i] == "Write")
                                    {
                                        // Example: a mirror of 7 with a request of "9" writes 9
                                        // and updates the mirror. A request of "7" writes nothing
                                        // but still clears the cell.
                                        if (
                                            RowsRegisters[i]
                                            != MainClasses.MultipleRegistersSlave[i]
                                        )
                                        {
                                            int address = int.Parse(
                                                MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                            );
                                            // In this case the mirror entry is updated before the
                                            // write call is made.
                                            MainClasses.MultipleRegistersSlave[i] = RowsRegisters[i];
                                            MainClasses.WriteSingleHoldingRegisters(
                                                address,
                                                RowsRegisters[i]
                                            );
                                        }
                                        // The request is cleared after handling.
                                        MonitoringGridView.Rows[i].Cells[6].Value = "";
                                    }
                                    else
                                    {
                                        // Rows not in Write mode are written on every cycle, with
                                        // their request or the mirror value.
                                        int address = int.Parse(
                                            MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                        );
                                        MainClasses.WriteSingleHoldingRegisters(
                                            address,
                                            RowsRegisters[i]
                                        );
                                    }
                                }
                                // The mirror takes the merged values. The read below replaces it.
                                MainClasses.MultipleRegistersSlave = RowsRegisters;
                            }
                            else
                            {
                                // Bulk path: the merged values go through the mirror to the table
                                // write. Requests stay in column 6 and repeat each cycle.
                                MainClasses.MultipleRegistersSlave = RowsRegisters;
                                MainClasses.WriteHoldingRegisters();
                            }
                            // The read parameters are set again before the table is read back.
                            MainClasses.Address = Address;
                            MainClasses.Quantity = Quantity;
                            MainClasses.DataFormat = DataFormat;
                            MainClasses.ReadHoldingRegisters();
                            // The mirror is rebuilt as integers. Any raw text that is not an
                            // integer makes int.Parse throw, and the cycle ends before decoding.
                            MainClasses.MultipleRegistersSlave = MainClasses.DataRowViewMonitoring.Select(r => int.Parse(r.Rawvalue)).ToArray();
                            for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                            {
                                string dataType = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                                string parsedValueOne = string.Empty;
                                // The rebuild above parsed every raw value as an integer. Here
                                // none is "True" or "False", so parsedValueOne is the number's
                                // text.
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                                {
                                    parsedValueOne = "1";
                                }
                                else if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                {
                                    parsedValueOne = "0";
                                }
                                else
                                {
                                    parsedValueOne = MainClasses.DataRowViewMonitoring[
                                        i
                                    ].Rawvalue;
                                }
                                MonitoringGridView.Rows[i].Cells[3].Value = parsedValueOne;
                                string parsedValueOneMonitoring = parsedValueOne;
                                string parsedValueTwoMonitoring = "0";
                                string parsedValueThreeMonitoring = "0";
                                string parsedValueFourMonitoring = "0";
                                int multiMonitoring = 4;
                                if (i + 1 < Quantity)
                                {
                                    parsedValueOneMonitoring = MonitoringGridView.Rows[i]
                                        .Cells[3]
                                        .Value.ToString();
                                    multiMonitoring = 1;
                                }
                                else
                                {
                                    parsedValueOneMonitoring = parsedValueOne;
                                    multiMonitoring = 1;
                                }
                                // Example: Quantity 5 and i 2 give a second word from row 3, a
                                // third from row 4, and a fourth of "0".
                                if (i + 1 < Quantity)
                                {
                                    parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    multiMonitoring = 2;
                                }
                                else
                                {
                                    parsedValueTwoMonitoring = "0";
                                }
                                if (i + 2 < Quantity)
                                {
                                    parsedValueThreeMonitoring = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                    multiMonitoring = 3;
                                }
                                else
                                {
                                    parsedValueThreeMonitoring = "0";
                                }
                                if (i + 3 < Quantity)
                                {
                                    parsedValueFourMonitoring = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                    multiMonitoring = 4;
                                }
                                else
                                {
                                    parsedValueFourMonitoring = "0";
                                }
                                // A one-word type formats only this register's number.
                                if (
                                    dataType.Contains("Signed")
                                    || dataType.Contains("Unsigned")
                                    || dataType.Contains("HEX-ASCII")
                                    || dataType.Contains("Binary")
                                )
                                {
                                    MonitoringGridView.Rows[i]
                                        .Cells[4]
                                        .Value = MainClasses.FormatDataMonitoring(
                                        parsedValueOne,
                                        dataType
                                    );
                                }
                                else if (dataType.Contains("Long") || dataType.Contains("Float"))
                                {
                                    // Example: registers at rows 0 and 1 form one two-word value
                                    // shown on row 0, and row 1 shows "--".
                                    if (i + 1 < Quantity)
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                    }
                                    else
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = "0";
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                    }
                                    // Skips the partner register.
                                    i++;
                                }
                                else if (dataType.Contains("Double"))
                                {
                                    // Only one of the four Double tests runs, chosen by the
                                    // counter.
                                    if (multiMonitoring == 4)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 3]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 3;
                                    }
                                    // Three registers left: the fourth word is "0".
                                    if (multiMonitoring == 3)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 2;
                                    }
                                    // Two registers left: words three and four are "0".
                                    if (multiMonitoring == 2)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        i++;
                                    }
                                    // Last register: decoded with three "0" words.
                                    if (multiMonitoring == 1)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                    }
                                }
                            }
                            // Ends the holding-register case.
                            break;
                        // Input registers follow the holding-register rules, with their own single
                        // and bulk write calls.
                        case "04":
                            for (int i = 0; i < Quantity; i++)
                            {
                                cellWriteValue = MonitoringGridView.Rows[i].Cells[6];
                                if (
                                    cellWriteValue.Value != null
                                    && MonitoringGridView.Rows[i]
                                        .Cells[6]
                                        .Value.ToString()
                                        .Trim() != string.Empty
                                )
                                {
                                    // Request text that is not an integer throws before any write
                                    // is made.
                                    RowsRegisters[i] = int.Parse(
                                        MonitoringGridView.Rows[i].Cells[6].Value.ToString()
                                    );
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                                else
                                {
                                    // Takes the mirror value from the previous cycle's read.
                                    RowsRegisters[i] = MainClasses.MultipleRegistersSlave[i];
                                    RowsWriteMode[i] = MonitoringGridView.Rows[i]
                                        .Cells[5]
                                        .EditedFormattedValue.ToString();
                                }
                            }
                            // Single writes are used when any row is in Write mode. No wholesale
                            // mirror assignment follows this loop, and the read below refreshes
                            // the mirror.
                            if (RowsWriteMode.Contains("Write"))
                            {
                                for (int i = 0; i < RowsWriteMode.Length; i++)
                                {
                                    if (RowsWriteMode[i] == "Write")
                                    {
                                        // Example: a mirror of 0 with a request of "42" writes 42
                                        // once.
                                        if (
                                            RowsRegisters[i]
                                            != MainClasses.MultipleRegistersSlave[i]
                                        )
                                        {
                                            int address = int.Parse(
                                                MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                            );
                                            MainClasses.WriteSingleinputRegisters(
                                                address,
                                                RowsRegisters[i]
                                            );
                                            // Here the mirror is updated after the write call, so
                                            // if the call throws, the mirror keeps its old value.
                                            MainClasses.MultipleRegistersSlave[i] = RowsRegisters[
                                                i
                                            ];
                                        }
                                        // The request is cleared after handling.
                                        MonitoringGridView.Rows[i].Cells[6].Value = "";
                                    }
                                    else
                                    {
                                        // Rows not in Write mode are written on every cycle.
                                        int address = int.Parse(
                                            MonitoringGridView.Rows[i].Cells[0].Value.ToString()
                                        );
                                        MainClasses.WriteSingleinputRegisters(
                                            address,
                                            RowsRegisters[i]
                                        );
                                    }
                                }
                            }
                            else
                            {
                                MainClasses.MultipleRegistersSlave = new int[Quantity];
                                MainClasses.MultipleRegistersSlave = RowsRegisters;
                                // Bulk write of the merged values through the mirror. Requests
                                // repeat each cycle.
                                MainClasses.WriteinputRegisters();
                            }
                            // The read parameters are set again before the table is read back.
                            MainClasses.Address = Address;
                            MainClasses.Quantity = Quantity;
                            MainClasses.DataFormat = DataFormat;
                            MainClasses.ReadinputRegisters();
                            // The mirror is rebuilt from the read as integers. Non-integer raw
                            // text throws.
                            MainClasses.MultipleRegistersSlave = MainClasses.DataRowViewMonitoring.Select(r => int.Parse(r.Rawvalue)).ToArray();
                            // Decoded as in the other modes.
                            for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                            {
                                string dataType = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                                string parsedValueOne = string.Empty;
                                // After the integer rebuild above, the raw values here are number
                                // text, not "True" or "False".
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                                {
                                    parsedValueOne = "1";
                                }
                                else if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                {
                                    parsedValueOne = "0";
                                }
                                else
                                {
                                    parsedValueOne = MainClasses.DataRowViewMonitoring[
                                        i
                                    ].Rawvalue;
                                }
                                MonitoringGridView.Rows[i].Cells[3].Value = parsedValueOne;
                                string parsedValueOneMonitoring = parsedValueOne;
                                string parsedValueTwoMonitoring = "0";
                                string parsedValueThreeMonitoring = "0";
                                string parsedValueFourMonitoring = "0";
                                int multiMonitoring = 4;
                                if (i + 1 < Quantity)
                                {
                                    parsedValueOneMonitoring = MonitoringGridView.Rows[i]
                                        .Cells[3]
                                        .Value.ToString();
                                    multiMonitoring = 1;
                                }
                                else
                                {
                                    parsedValueOneMonitoring = parsedValueOne;
                                    multiMonitoring = 1;
                                }
                                if (i + 1 < Quantity)
                                {
                                    parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    multiMonitoring = 2;
                                }
                                else
                                {
                                    parsedValueTwoMonitoring = "0";
                                }
                                if (i + 2 < Quantity)
                                {
                                    parsedValueThreeMonitoring = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                    multiMonitoring = 3;
                                }
                                else
                                {
                                    parsedValueThreeMonitoring = "0";
                                }
                                if (i + 3 < Quantity)
                                {
                                    parsedValueFourMonitoring = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                    multiMonitoring = 4;
                                }
                                else
                                {
                                    parsedValueFourMonitoring = "0";
                                }
                                // A one-word type formats only this register.
                                if (
                                    dataType.Contains("Signed")
                                    || dataType.Contains("Unsigned")
                                    || dataType.Contains("HEX-ASCII")
                                    || dataType.Contains("Binary")
                                )
                                {
                                    MonitoringGridView.Rows[i]
                                        .Cells[4]
                                        .Value = MainClasses.FormatDataMonitoring(
                                        parsedValueOne,
                                        dataType
                                    );
                                }
                                else if (dataType.Contains("Long") || dataType.Contains("Float"))
                                {
                                    // Two-word types pair this register with the next one. On the
                                    // last register, the pair is padded with "0".
                                    if (i + 1 < Quantity)
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                    }
                                    else
                                    {
                                        parsedValueOneMonitoring = parsedValueOne;
                                        parsedValueTwoMonitoring = "0";
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringTwoRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            dataType
                                        );
                                    }
                                    // Skips the partner register.
                                    i++;
                                }
                                else if (dataType.Contains("Double"))
                                {
                                    // Only one of the four Double tests runs.
                                    if (multiMonitoring == 4)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 3]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 3;
                                    }
                                    // Three registers left: the fourth word is "0".
                                    if (multiMonitoring == 3)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        MonitoringGridView.Rows[i + 2]
                                            .Cells[4]
                                            .Value = "--";
                                        i += 2;
                                    }
                                    // Two registers left: words three and four are "0".
                                    if (multiMonitoring == 2)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                        MonitoringGridView.Rows[i + 1]
                                            .Cells[4]
                                            .Value = "--";
                                        i++;
                                    }
                                    // Last register: three "0" words.
                                    if (multiMonitoring == 1)
                                    {
                                        MonitoringGridView.Rows[i]
                                            .Cells[4]
                                            .Value = MainClasses.FormatDataMonitoringFourRegisters(
                                            parsedValueOneMonitoring,
                                            parsedValueTwoMonitoring,
                                            parsedValueThreeMonitoring,
                                            parsedValueFourMonitoring,
                                            dataType
                                        );
                                    }
                                }
                            }
                            // Ends the input-register case.
                            break;
                    }
                    // Called at the end of each slave cycle that completes without an exception.
                    // This includes a cycle whose code matched no case.
                    RunSRData("true");
                    // When stop-on-error is checked and SendReciveErr is above zero, a "false"
                    // call follows the "true" call in the same cycle.
                    if (
                        CB_Stop_On_Error.Checked == true
                        && MainClasses.SendReciveErr > 0
                    )
                    {
                        RunSRData("false");
                    }
                }
            }
            catch (System.Exception m)
            {
                // The exception is not rethrown. The local time, the method name and the message
                // go to AlarmsLogTofile, and RunSRData is skipped for this cycle.
                MainClasses.AlarmsLogTofile(
                    System.DateTime.Now.ToString() + " : ReadCycleOnce // " + m.Message
                );
            }
        }
    }
}
