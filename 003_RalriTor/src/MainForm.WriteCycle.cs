/*
 * Runs one write-then-read cycle over the monitoring grid. It works either as a Modbus master,
 * through MainClasses.WriteOnModbusSlave and the coil and register reads, or in slave mode,
 * through MainClasses' coil, discrete-input, holding-register and input-register write and read
 * methods. In each mode the first two characters of FunctionReadWrite choose a branch. That branch
 * turns the grid's write column into per-row values, sends them, reads the same range back and
 * renders raw and decoded values into columns 3 and 4. The values read back become the baseline
 * that blank rows and "Write" rows compare against in the next cycle, so each write must be
 * followed by its readback, as here. MainClasses fields such as Function, Address, Quantity and
 * WriteAddress are shared state that the argument-less calls depend on, and any exception ends the
 * cycle and is only logged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO.Ports;

namespace RalriTor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Does one cycle and returns. It relies on Quantity, Address, DataFormat, ConnectionType
        /// and FunctionReadWrite being set before the call, and on this grid layout: column 0 the
        /// row address, 2 the data format, 3 the raw value, 4 the decoded value, 5 the write mode
        /// and 6 the value to write.
        /// </summary>
        private void WriteCycleOnce()
        {
            // Fresh arrays each cycle, so an array handed to MainClasses as a baseline in the
            // previous cycle is not overwritten while this cycle's rows are parsed. RowsWriteMode
            // is not reallocated. It must already hold at least Quantity entries, and the
            // Contains("Write") checks and per-row loops below scan its whole length.
            RowsCoils = new bool[Quantity];
            RowsRegisters = new int[Quantity];
            RowsAddress = new int[Quantity];
            // Stays empty unless a master write branch sets it to 01 or 03. With any other master
            // function code no readback runs, and the cycle goes straight to RunSRData.
            string ReadFun = "";
            try
            {
                // A ConnectionType other than "Master" or "Slave" matches neither branch, so the
                // cycle writes, reads and reports nothing.
                if (ConnectionType == "Master")
                {

                    // Substring needs at least two characters in FunctionReadWrite. A shorter
                    // string throws, and the catch below logs it. In master mode only 05, 06, 15
                    // and 16 have write branches.
                    string WFun = FunctionReadWrite.Substring(0, 2);
                    // The single-value functions 05 and 06 take their value (cell 6) and write
                    // mode (cell 5) from row 0 only, and write to the start address.
                    DataGridViewCell writeValueCell = MonitoringGridView.Rows[0].Cells[6];
                    DataGridViewCell writeModeCell = MonitoringGridView.Rows[0].Cells[5];
                    // WriteOnModbusSlave takes no arguments, so these shared fields must hold the
                    // request before it is called. Function is set again here every cycle because
                    // the readback at the end of the previous cycle left it at 01 or 03.
                    MainClasses.Function = WFun;
                    MainClasses.Address = Address;
                    MainClasses.Quantity = Quantity;
                    // Starts at the range start for 05 and 06. The per-row writes in the 15 and 16
                    // branches overwrite it with each row's address, so it has to be reset here
                    // every cycle.
                    MainClasses.WriteAddress = Address;

                    if (WFun == "05")
                    {
                        // A single-coil write is read back with function 01, so column 3 shows the
                        // coil state after the write.
                        ReadFun = "01";
                        writeValueCell = MonitoringGridView.Rows[0].Cells[6];
                        writeModeCell = MonitoringGridView.Rows[0].Cells[5];

                        // With a null or empty cell nothing is written this cycle, but ReadFun is
                        // already set, so the coil readback still runs.
                        if (writeValueCell.Value != null && writeValueCell.Value.ToString().Trim() != string.Empty)
                        {
                            // Any text other than 0 counts as on. The cell is rewritten to 1, so
                            // entering 5 shows 1 and sets SingleCoilVal to true.
                            if (writeValueCell.EditedFormattedValue.ToString() == "0")
                            {
                                SingleCoilVal = false;
                            }
                            else
                            {
                                MonitoringGridView["WriteValue_col", 0].Value = "1";
                                SingleCoilVal = true;
                            }
                            // In "Write" mode an entry is one-shot: the cell is cleared below, so
                            // the next cycle takes the empty path and sends nothing until a new
                            // value is typed. Any other mode text keeps the cell filled, and the
                            // value goes out every cycle.
                            if (writeModeCell.EditedFormattedValue.ToString() == "Write")
                            {
                                // Sends only when the value differs from the coil's state
                                // last read back (or sent).
                                if (SingleCoilVal != MainClasses.SingleCoil)
                                {
                                    MainClasses.SingleCoil = SingleCoilVal;
                                    // 05 fun
                                    MainClasses.WriteOnModbusSlave();
                                }
                                // Cleared even when nothing was sent, so typing the state the coil
                                // already has just removes the entry.
                                MonitoringGridView.Rows[0].Cells[6].Value = "";
                            }
                            else
                            {
                                // Outside "Write" mode the value is sent again on every cycle,
                                // whether or not it differs from SingleCoil.
                                MainClasses.SingleCoil = SingleCoilVal;
                                // 05 fun
                                MainClasses.WriteOnModbusSlave();
                            }
                        }
                    }
                    if (WFun == "06")
                    {
                        // A single-register write is read back with function 03, which also
                        // refreshes SingleRegister for the next comparison.
                        ReadFun = "03";
                        writeValueCell = MonitoringGridView.Rows[0].Cells[6];
                        if (writeValueCell.Value != null && writeValueCell.Value.ToString().Trim() != string.Empty)
                        {
                            // int.Parse accepts only a whole number in int range. Text such as 1.5
                            // or abc throws, the catch logs it, and nothing more is sent or read
                            // this cycle. No check against a 16-bit register range is made here.
                            SingleRegisterVal = int.Parse(MonitoringGridView.Rows[0].Cells[6].EditedFormattedValue.ToString());
                        }
                        else
                        {
                            // A null or empty cell keeps the register value last sent or read, so
                            // "Write" sends nothing.
                            SingleRegisterVal = MainClasses.SingleRegister;
                        }
                        // writeModeCell still refers to row 0, column 5 from its declaration. Only
                        // row 0 is consulted for 06, so the mode cells of other rows have no
                        // effect.
                        if (writeModeCell.EditedFormattedValue.ToString() == "Write")
                        {
                            // Only a register value that differs from the one last read back
                            // (or sent) goes out.
                            if (SingleRegisterVal != MainClasses.SingleRegister)
                            {
                                MainClasses.SingleRegister = SingleRegisterVal;
                                // 06 fun
                                MainClasses.WriteOnModbusSlave();
                            }
                            MonitoringGridView.Rows[0].Cells[6].Value = "";
                        }
                        else
                        {
                            // Any other mode sends SingleRegisterVal every cycle. When the cell is
                            // empty, that is the value last read back, so the device is rewritten
                            // with its own value.
                            MainClasses.SingleRegister = SingleRegisterVal;
                            // 06 fun
                            MainClasses.WriteOnModbusSlave();
                        }
                    }
                    if (WFun == "15")
                    {
                        // Multiple coils are read back with function 01 once all writes of this
                        // branch are done.
                        ReadFun = "01";
                        // Fills RowsCoils, RowsWriteMode and RowsAddress row by row. A blank write
                        // cell takes the coil state read back last cycle, 0 gives off, and any
                        // other text gives on and is rewritten to 1. Column 6 must hold a value,
                        // not null, in every row, because ToString is called on Value before any
                        // null test.
                        for (int i = 0; i < Quantity; i++)
                        {
                            writeValueCell = MonitoringGridView.Rows[i].Cells[6];
                            if (MonitoringGridView.Rows[i].Cells[6].Value.ToString().Trim() == string.Empty)
                            {
                                // MultipleCoils must have at least Quantity entries. After a
                                // readback it is the boolRawValues array from that read.
                                RowsCoils[i] = MainClasses.MultipleCoils[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                // Column 0 must parse as an integer in every row. It becomes the
                                // address list handed over for a 15 write.
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else if (writeValueCell.Value.ToString() == "0" && writeValueCell.Value != null)
                            {
                                RowsCoils[i] = false;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else if (writeValueCell.Value.ToString() != "0" && writeValueCell.Value != null)
                            {
                                MonitoringGridView.Rows[i].Cells[6].Value = "1";
                                RowsCoils[i] = true;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                        }
                        // Contains is the LINQ extension on the string array and matches whole
                        // entries only. A single "Write" row switches the whole range from one 15
                        // request to per-row 05 requests.
                        if ((RowsWriteMode).Contains("Write"))
                        {
                            // 05 fun
                            MainClasses.Function = "05";
                            // Function stays 05 for every row in this loop, including rows whose
                            // mode is not "Write".
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    // Compares with the coils read back in the previous cycle, and
                                    // sends only a change. For example, entering 1 over a coil
                                    // that reads 1 sends nothing and just clears the cell.
                                    if (RowsCoils[i] != MainClasses.MultipleCoils[i])
                                    {
                                        // WriteAddress is taken from the row's own column 0 Value
                                        // rather than the range start, so each 05 request targets
                                        // that row's coil.
                                        MainClasses.WriteAddress = int.Parse(MonitoringGridView.Rows[i].Cells[0].Value.ToString());
                                        MainClasses.SingleCoil = RowsCoils[i];
                                        MainClasses.WriteOnModbusSlave();
                                    }
                                    // The cell is cleared to an empty string, not null. In the
                                    // next cycle the blank branch above copies the last read coil
                                    // into RowsCoils, the comparison finds no change, and nothing
                                    // is resent. That makes "Write" a one-shot per entry, and the
                                    // cell stays non-null for the ToString calls made on it.
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows in any other mode are sent every cycle, changed or not.
                                    // Example: modes Write, other, other on three rows send row 0
                                    // only when it changes, but send rows 1 and 2 as separate 05
                                    // requests on each cycle.
                                    MainClasses.WriteAddress = int.Parse(MonitoringGridView.Rows[i].Cells[0].Value.ToString());
                                    MainClasses.SingleCoil = RowsCoils[i];
                                    MainClasses.WriteOnModbusSlave();
                                }
                            }
                            // This is the baseline until the readback below replaces it.
                            MainClasses.MultipleCoils = RowsCoils;
                        }
                        else
                        {
                            // 15 fun
                            MainClasses.Function = "15";
                            // With no "Write" row the range goes out in one 15 request built from
                            // RowsCoils and RowsAddress. Blank rows repeat the state last read, so
                            // they rewrite the device with its own values.
                            MainClasses.MultipleCoils = RowsCoils;
                            MainClasses.MultipleAddress = RowsAddress;
                            MainClasses.WriteOnModbusSlave();
                        }
                    }
                    if (WFun == "16")
                    {
                        // Multiple registers are read back with function 03 after the writes.
                        ReadFun = "03";
                        // Same row rules as the coil branch, except that a non-empty cell must
                        // parse as an int. A null or blank cell takes the register read back last
                        // cycle. Addresses are not collected into RowsAddress here, because the
                        // per-row writes parse column 0 directly.
                        for (int i = 0; i < Quantity; i++)
                        {
                            writeValueCell = MonitoringGridView.Rows[i].Cells[6];
                            if (writeValueCell.Value != null && MonitoringGridView.Rows[i].Cells[6].Value.ToString().Trim() != string.Empty)
                            {
                                RowsRegisters[i] = int.Parse(MonitoringGridView.Rows[i].Cells[6].Value.ToString());
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                            }
                            else
                            {
                                // MultipleRegisters must have at least Quantity entries. After a
                                // readback it is intRawValues.
                                RowsRegisters[i] = MainClasses.MultipleRegisters[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                            }
                        }
                        // As with coils, one "Write" row turns the whole range into per-row
                        // requests, here with function 06.
                        if ((RowsWriteMode).Contains("Write"))
                        {
                            // 06 fun
                            MainClasses.Function = "06";
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    // Only a register that differs from the value read back in
                                    // the previous cycle is sent.
                                    if (RowsRegisters[i] != MainClasses.MultipleRegisters[i])
                                    {
                                        // 06 fun
                                        MainClasses.WriteAddress = int.Parse(MonitoringGridView.Rows[i].Cells[0].Value.ToString());
                                        // SingleRegister carries the value for each 06 request, so
                                        // it ends the loop holding the last row sent. The readback
                                        // below then resets it to the first register.
                                        MainClasses.SingleRegister = RowsRegisters[i];
                                        MainClasses.WriteOnModbusSlave();
                                    }
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows not in "Write" mode go out each cycle as 06 requests,
                                    // changed or not, including blank rows that just repeat their
                                    // last read value.
                                    MainClasses.WriteAddress = int.Parse(MonitoringGridView.Rows[i].Cells[0].Value.ToString());
                                    MainClasses.SingleRegister = RowsRegisters[i];
                                    MainClasses.WriteOnModbusSlave();
                                }
                            }
                            // Baseline until the readback below replaces it.
                            MainClasses.MultipleRegisters = RowsRegisters;
                        }
                        else
                        {
                            // 16 fun
                            MainClasses.Function = "16";
                            // With no "Write" row, RowsRegisters is handed over whole and sent in
                            // one request with Function 16.
                            MainClasses.MultipleRegisters = RowsRegisters;
                            MainClasses.WriteOnModbusSlave();
                        }
                    }

                    // Readback for the 05 and 15 branches. DataFormat and Function must be set
                    // before the read call, which also takes no arguments.
                    if (ReadFun == "01")
                    {
                        MainClasses.DataFormat = DataFormat;
                        MainClasses.Function = ReadFun;
                        // The lines below read boolRawValues and DataRowViewMonitoring straight
                        // after this call, so both must reflect this read.
                        MainClasses.ReadCoilsAndDSiscrete();
                        // The states read are the baseline of the next cycle's "Write" checks
                        // and of blank rows.
                        MainClasses.MultipleCoils = MainClasses.boolRawValues;
                        // boolRawValues must hold at least one entry. Its first coil is the one at
                        // the start address that 05 writes, so the next 05 cycle compares against
                        // it.
                        MainClasses.SingleCoil = MainClasses.boolRawValues[0];
                        // Loops over the rows read, not over Quantity, while indexing grid rows
                        // with the same i, so the grid needs at least that many rows. Multi-row
                        // formats advance i inside the loop to skip the rows they consume.
                        for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                        {
                            string selecteddataformat = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                            string rawValue = string.Empty;
                            // "True" and "False" become 1 and 0 so coil rows show numbers like
                            // register rows. Any other raw text is kept as it is.
                            if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                            {
                                rawValue = "1";
                            }
                            else
                            {
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                    rawValue = "0";
                                else
                                    rawValue = MainClasses.DataRowViewMonitoring[i].Rawvalue;
                            }
                            // The raw value goes into column 3; the multi-row decoders below take
                            // the neighbouring words from this cycle's read.
                            MonitoringGridView.Rows[i].Cells[3].Value = rawValue;

                            // All four words default to this row and zeros. The checks below fill
                            // in the rows that exist.
                            string firstWord = rawValue;
                            string secondWord = "0";
                            string thirdWord = "0";
                            string fourthWord = "0";
                            int rowsLeft = 4;
                            // secondWord to fourthWord collect the raw values of the next three rows
                            // for the Double case, padded with "0" once past Quantity; rowsLeft ends
                            // as the number of rows left from i, at most 4.
                            if (i + 1 < Quantity)
                            {
                                // Both branches give firstWord the raw value just written to
                                // column 3, and both set rowsLeft to 1 before the following checks
                                // raise it.
                                firstWord = MonitoringGridView.Rows[i].Cells[3].Value.ToString();
                                rowsLeft = 1;
                            }
                            else
                            {
                                firstWord = rawValue;
                                rowsLeft = 1;
                            }
                            if (i + 1 < Quantity)
                            {
                                // Example with Quantity 5 at i 3: i+1 is 4, below 5, so secondWord
                                // is row 4's raw value and rowsLeft becomes 2. The i+2 and i+3
                                // checks fail, so the third and fourth words stay "0".
                                secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                rowsLeft = 2;
                            }
                            else
                            {
                                secondWord = "0";
                            }
                            if (i + 2 < Quantity)
                            {
                                thirdWord = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                rowsLeft = 3;
                            }
                            else
                            {
                                thirdWord = "0";
                            }
                            if (i + 3 < Quantity)
                            {
                                fourthWord = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                rowsLeft = 4;
                            }
                            else
                            {
                                fourthWord = "0";
                            }
                            // The checks run in this order and the first match wins, so a format
                            // name containing "Signed" is decoded from one row even if it also
                            // contains "Long". A name that matches none leaves column 4 with the
                            // text it already had.
                            if (selecteddataformat.Contains("Signed") || selecteddataformat.Contains("Unsigned") || selecteddataformat.Contains("HEX-ASCII") || selecteddataformat.Contains("Binary"))
                            {
                                MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoring(rawValue, selecteddataformat);
                            }
                            else if (selecteddataformat.Contains("Long") || selecteddataformat.Contains("Float"))
                            {
                                // Long and Float take two rows. Example: Float on row 2 of 4
                                // decodes rows 2 and 3, marks row 3 "--", and the i += 1 plus the
                                // loop's i++ continue at row 4. On the last row the second word is
                                // "0".
                                if (i + 1 < Quantity)
                                {
                                    firstWord = rawValue;
                                    secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                }
                                else
                                {
                                    firstWord = rawValue;
                                    secondWord = "0";
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                }
                                // Skips the row consumed above. On the last row this pushes i to
                                // Quantity, and the loop ends.
                                i += 1;
                            }
                            else if (selecteddataformat.Contains("Double"))
                            {
                                // Double takes four rows. Row i shows the value built from firstWord
                                // to fourthWord, rows past Quantity count as "0", and the consumed
                                // rows show "--". Example: Double on row 0 of 8 decodes rows 0 to 3,
                                // and the loop continues at row 4.
                                if (rowsLeft == 4)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 3].Cells[4].Value = "--";
                                    i += 3;
                                }
                                // These are separate ifs, but rowsLeft is not changed inside them,
                                // so exactly one runs even though i has already moved on.
                                if (rowsLeft == 3)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    i += 2;
                                }
                                if (rowsLeft == 2)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    i += 1;
                                }
                                // With one row left, the value is decoded from this row and three
                                // "0" words, and no row is marked "--".
                                if (rowsLeft == 1)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                }

                            }
                        }
                    }
                    // Readback for the 06 and 16 branches. It has the same shape as the coil
                    // readback, but uses ReadRegisters and intRawValues.
                    if (ReadFun == "03")
                    {
                        MainClasses.DataFormat = DataFormat;
                        MainClasses.Function = ReadFun;
                        // Function was set to 03 just above. The next cycle's write branch sets
                        // Function from WFun again before any write.
                        MainClasses.ReadRegisters();
                        MainClasses.MultipleRegisters = MainClasses.intRawValues;
                        // intRawValues must hold at least one entry. SingleRegister takes the
                        // register at the start address, which 06 writes and compares against in
                        // the next cycle.
                        MainClasses.SingleRegister = MainClasses.intRawValues[0];
                        // Same rendering as the coil readback: raw text in column 3, with True and
                        // False shown as 1 and 0, and a decoded value in column 4 taken from one,
                        // two or four rows.
                        for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                        {
                            string selecteddataformat = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                            string rawValue = string.Empty;
                            if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                            {
                                rawValue = "1";
                            }
                            else
                            {
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                    rawValue = "0";
                                else
                                    rawValue = MainClasses.DataRowViewMonitoring[i].Rawvalue;

                            }
                            MonitoringGridView.Rows[i].Cells[3].Value = rawValue;

                            string firstWord = rawValue;
                            string secondWord = "0";
                            string thirdWord = "0";
                            string fourthWord = "0";
                            int rowsLeft = 4;
                            // rowsLeft again ends as the smaller of 4 and Quantity - i. For
                            // example, i 0 of 8 gives 4 and i 6 of 8 gives 2.
                            if (i + 1 < Quantity)
                            {
                                firstWord = MonitoringGridView.Rows[i].Cells[3].Value.ToString();
                                rowsLeft = 1;
                            }
                            else
                            {
                                firstWord = rawValue;
                                rowsLeft = 1;
                            }
                            if (i + 1 < Quantity)
                            {
                                secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                rowsLeft = 2;
                            }
                            else
                            {
                                secondWord = "0";
                            }
                            if (i + 2 < Quantity)
                            {
                                thirdWord = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                rowsLeft = 3;
                            }
                            else
                            {
                                thirdWord = "0";
                            }
                            if (i + 3 < Quantity)
                            {
                                fourthWord = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                rowsLeft = 4;
                            }
                            else
                            {
                                fourthWord = "0";
                            }
                            // The first matching format wins. One-row formats use only rawValue
                            // and ignore the other words.
                            if (selecteddataformat.Contains("Signed") || selecteddataformat.Contains("Unsigned") || selecteddataformat.Contains("HEX-ASCII") || selecteddataformat.Contains("Binary"))
                            {
                                MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoring(rawValue, selecteddataformat);
                            }
                            else if (selecteddataformat.Contains("Long") || selecteddataformat.Contains("Float"))
                            {
                                // Example: Long on row 0 of 1 has no next row, so the second word
                                // is "0", and i += 1 ends the loop.
                                if (i + 1 < Quantity)
                                {
                                    firstWord = rawValue;
                                    secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                }
                                else
                                {
                                    firstWord = rawValue;
                                    secondWord = "0";
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                }
                                i += 1;
                            }
                            else if (selecteddataformat.Contains("Double"))
                            {
                                // Example: Double on row 5 of 7 has rowsLeft 2. It decodes rows 5
                                // and 6 with two "0" words, marks row 6 "--" and moves i to 6, so
                                // the loop resumes at 7 and stops.
                                if (rowsLeft == 4)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 3].Cells[4].Value = "--";
                                    i += 3;
                                }
                                if (rowsLeft == 3)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    i += 2;
                                }
                                if (rowsLeft == 2)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    i += 1;
                                }
                                if (rowsLeft == 1)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                }

                            }
                        }
                    }
                    // RunSRData is called with "true" after every master cycle that reaches this
                    // point. An exception earlier in the cycle skips both of these calls.
                    RunSRData("true");
                    if (CB_Stop_On_Error.Checked)
                    {
                        // The "false" call comes after "true", so when CB_Stop_On_Error is checked
                        // and MainClasses.SendReciveErr is above zero, it is the last call of the
                        // cycle.
                        if (MainClasses.SendReciveErr > 0)
                        {
                            RunSRData("false");
                        }
                    }
                }
                else if (ConnectionType == "Slave")
                {
                    // Slave mode keeps its own baselines, MultipleCoilsSlave and
                    // MultipleRegistersSlave, apart from the master ones. Its per-row write
                    // methods take the row address and value as arguments instead of using
                    // WriteAddress.
                    DataGridViewCell writeValueCell = MonitoringGridView.Rows[0].Cells[6];
                    DataGridViewCell writeModeCell = MonitoringGridView.Rows[0].Cells[5];
                    RowsCoils = new bool[Quantity];
                    RowsRegisters = new int[Quantity];
                    // Here the two-character code selects which set of methods is called: coils
                    // for 01, discrete inputs for 02, holding registers for 03 and input registers
                    // for 04.
                    string WFun = FunctionReadWrite.Substring(0, 2);
                    MainClasses.Address = Address;
                    MainClasses.Quantity = Quantity;
                    // Function is set once before the branches and is not set again anywhere in
                    // the slave path shown here.
                    MainClasses.Function = WFun;
                    if (WFun == "01")
                    {
                        // Row parsing matches the master 15 branch, with MultipleCoilsSlave as the
                        // baseline for blank rows. Column 6 must again hold a value, not null, in
                        // every row.
                        for (int i = 0; i < Quantity; i++)
                        {
                            writeValueCell = MonitoringGridView.Rows[i].Cells[6];
                            if (MonitoringGridView.Rows[i].Cells[6].Value.ToString().Trim() == string.Empty)
                            {
                                // MultipleCoilsSlave must have at least Quantity entries. After a
                                // coil readback it holds the states read.
                                RowsCoils[i] = MainClasses.MultipleCoilsSlave[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else if (writeValueCell.Value.ToString() == "0" && writeValueCell.Value != null)
                            {
                                RowsCoils[i] = false;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else if (writeValueCell.Value.ToString() != "0" && writeValueCell.Value != null)
                            {
                                MonitoringGridView.Rows[i].Cells[6].Value = "1";
                                RowsCoils[i] = true;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                        }
                        // One "Write" row switches the range to per-row WriteSingleCoils calls.
                        // Otherwise WriteCoils is used for the whole range.
                        if ((RowsWriteMode).Contains("Write"))
                        {
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    if (RowsCoils[i] != MainClasses.MultipleCoilsSlave[i])
                                    {
                                        MainClasses.WriteSingleCoils(RowsAddress[i], RowsCoils[i]);
                                        // The baseline entry is updated at once for the row sent.
                                        // The array is then replaced by RowsCoils, and finally by
                                        // the states read back.
                                        MainClasses.MultipleCoilsSlave[i] = RowsCoils[i];
                                    }
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows in any other mode are written every cycle, whether or
                                    // not they changed.
                                    MainClasses.WriteSingleCoils(RowsAddress[i], RowsCoils[i]);
                                }
                            }
                            // This is the baseline until the readback below replaces it.
                            MainClasses.MultipleCoilsSlave = RowsCoils;
                        }
                        else
                        {
                            // WriteCoils takes no arguments, so MultipleAddress and
                            // MultipleCoilsSlave must be assigned this cycle's rows before it is
                            // called, as here.
                            MainClasses.MultipleAddress = RowsAddress;
                            MainClasses.MultipleCoilsSlave = RowsCoils;
                            MainClasses.WriteCoils();
                        }

                        // Address, Quantity and DataFormat are set again right before the read, so
                        // the read covers the same range that was written.
                        MainClasses.Address = Address;
                        MainClasses.Quantity = Quantity;
                        MainClasses.DataFormat = DataFormat;
                        MainClasses.ReadCoils();
                        // The baseline takes the table as read, so the next cycle compares the
                        // grid's edits with what a master may have written since.
                        MainClasses.MultipleCoilsSlave = MainClasses.DataRowViewMonitoring.Select(r => r.Rawvalue == "True").ToArray();
                        // Rendering follows the master readback: raw text in column 3 and the
                        // decoded value in column 4, with Long, Float and Double consuming the
                        // rows that follow.
                        for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                        {
                            string selecteddataformat = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                            string rawValue = string.Empty;
                            if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                            {
                                rawValue = "1";
                            }
                            else
                            {
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                    rawValue = "0";
                                else
                                    rawValue = MainClasses.DataRowViewMonitoring[i].Rawvalue;
                            }
                            MonitoringGridView.Rows[i].Cells[3].Value = rawValue;

                            string firstWord = rawValue;
                            string secondWord = "0";
                            string thirdWord = "0";
                            string fourthWord = "0";
                            int rowsLeft = 4;
                            // rowsLeft ends as the smaller of 4 and Quantity - i. For example, i 9
                            // of 10 gives 1, so a Double there is decoded from one row and three
                            // zeros.
                            if (i + 1 < Quantity)
                            {
                                firstWord = MonitoringGridView.Rows[i].Cells[3].Value.ToString();
                                rowsLeft = 1;
                            }
                            else
                            {
                                firstWord = rawValue;
                                rowsLeft = 1;
                            }
                            if (i + 1 < Quantity)
                            {
                                secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                rowsLeft = 2;
                            }
                            else
                            {
                                secondWord = "0";
                            }
                            if (i + 2 < Quantity)
                            {
                                thirdWord = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                rowsLeft = 3;
                            }
                            else
                            {
                                thirdWord = "0";
                            }
                            if (i + 3 < Quantity)
                            {
                                fourthWord = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                rowsLeft = 4;
                            }
                            else
                            {
                                fourthWord = "0";
                            }
                            // The first matching format wins. A name that matches none keeps its
                            // old column 4 text.
                            if (selecteddataformat.Contains("Signed") || selecteddataformat.Contains("Unsigned") || selecteddataformat.Contains("HEX-ASCII") || selecteddataformat.Contains("Binary"))
                            {
                                MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoring(rawValue, selecteddataformat);
                            }
                            else if (selecteddataformat.Contains("Long") || selecteddataformat.Contains("Float"))
                            {
                                // Two-row decode. Example: Long on row 4 of 6 uses rows 4 and 5,
                                // marks row 5 "--", and the loop ends after the skip.
                                if (i + 1 < Quantity)
                                {
                                    firstWord = rawValue;
                                    secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                }
                                else
                                {
                                    firstWord = rawValue;
                                    secondWord = "0";
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                }
                                i += 1;
                            }
                            else if (selecteddataformat.Contains("Double"))
                            {
                                // Exactly one of these four branches runs, because rowsLeft is
                                // fixed for this row and the branches test distinct values.
                                if (rowsLeft == 4)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 3].Cells[4].Value = "--";
                                    i += 3;
                                }
                                if (rowsLeft == 3)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    i += 2;
                                }
                                if (rowsLeft == 2)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    i += 1;
                                }
                                // Last row of the range: decoded from this row and three zeros,
                                // with nothing to mark "--".
                                if (rowsLeft == 1)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                }

                            }
                        }
                    }
                    // Discrete-input branch. It has the same row parsing and the same
                    // MultipleCoilsSlave baseline as the coil branch, but writes with the
                    // discrete-input methods.
                    if (WFun == "02")
                    {
                        for (int i = 0; i < Quantity; i++)
                        {
                            writeValueCell = MonitoringGridView.Rows[i].Cells[6];
                            if (MonitoringGridView.Rows[i].Cells[6].Value.ToString().Trim() == string.Empty)
                            {
                                // The baseline here is MultipleCoilsSlave as the previous cycle
                                // left it. That may be the coils table read in the 01 branch or
                                // the values this branch last wrote.
                                RowsCoils[i] = MainClasses.MultipleCoilsSlave[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else if (writeValueCell.Value.ToString() == "0" && writeValueCell.Value != null)
                            {
                                RowsCoils[i] = false;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else if (writeValueCell.Value.ToString() != "0" && writeValueCell.Value != null)
                            {
                                MonitoringGridView.Rows[i].Cells[6].Value = "1";
                                RowsCoils[i] = true;
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                        }
                        // Unlike the coil branch, this "Write" path does not assign RowsCoils to
                        // MultipleCoilsSlave after the loop, and the readback below does not
                        // rebuild it. The baseline is whatever the per-row writes or the last
                        // WritediscreteInputs call left.
                        if ((RowsWriteMode).Contains("Write"))
                        {
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    if (RowsCoils[i] != MainClasses.MultipleCoilsSlave[i])
                                    {
                                        MainClasses.WriteSinglediscreteInputs(RowsAddress[i], RowsCoils[i]);
                                        // Only the entry for the row just sent changes in the
                                        // baseline, so later rows in the same loop still compare
                                        // against last cycle's values.
                                        MainClasses.MultipleCoilsSlave[i] = RowsCoils[i];
                                    }
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows not in "Write" mode are written every cycle with their
                                    // parsed or baseline value.
                                    MainClasses.WriteSinglediscreteInputs(RowsAddress[i], RowsCoils[i]);
                                }
                            }
                        }
                        else
                        {
                            MainClasses.MultipleCoilsSlave = new bool[Quantity];
                            MainClasses.MultipleAddress = RowsAddress;
                            MainClasses.MultipleCoilsSlave = RowsCoils;
                            // Called with no arguments after MultipleAddress and
                            // MultipleCoilsSlave have been set to this cycle's rows, so the whole
                            // range is written in one call.
                            MainClasses.WritediscreteInputs();
                        }
                        MainClasses.Address = Address;
                        MainClasses.Quantity = Quantity;
                        MainClasses.DataFormat = DataFormat;
                        // Reads the discrete inputs back into DataRowViewMonitoring for display
                        // only. MultipleCoilsSlave is not refreshed from this read.
                        MainClasses.ReaddiscreteInputs();
                        // Renders the discrete inputs the same way as the coils, with True and
                        // False shown as 1 and 0.
                        for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                        {
                            string selecteddataformat = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                            string rawValue = string.Empty;
                            if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                            {
                                rawValue = "1";
                            }
                            else
                            {
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                    rawValue = "0";
                                else
                                    rawValue = MainClasses.DataRowViewMonitoring[i].Rawvalue;
                            }
                            MonitoringGridView.Rows[i].Cells[3].Value = rawValue;

                            string firstWord = rawValue;
                            string secondWord = "0";
                            string thirdWord = "0";
                            string fourthWord = "0";
                            int rowsLeft = 4;
                            // rowsLeft ends as the smaller of 4 and Quantity - i, and decides how
                            // many rows a Double consumes.
                            if (i + 1 < Quantity)
                            {
                                firstWord = MonitoringGridView.Rows[i].Cells[3].Value.ToString();
                                rowsLeft = 1;
                            }
                            else
                            {
                                firstWord = rawValue;
                                rowsLeft = 1;
                            }
                            if (i + 1 < Quantity)
                            {
                                secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                rowsLeft = 2;
                            }
                            else
                            {
                                secondWord = "0";
                            }
                            if (i + 2 < Quantity)
                            {
                                thirdWord = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                rowsLeft = 3;
                            }
                            else
                            {
                                thirdWord = "0";
                            }
                            if (i + 3 < Quantity)
                            {
                                fourthWord = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                rowsLeft = 4;
                            }
                            else
                            {
                                fourthWord = "0";
                            }
                            if (selecteddataformat.Contains("Signed") || selecteddataformat.Contains("Unsigned") || selecteddataformat.Contains("HEX-ASCII") || selecteddataformat.Contains("Binary"))
                            {
                                MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoring(rawValue, selecteddataformat);
                            }
                            else if (selecteddataformat.Contains("Long") || selecteddataformat.Contains("Float"))
                            {
                                // Example: Float on row 0 of 3 decodes rows 0 and 1, marks row 1
                                // "--", and continues at row 2.
                                if (i + 1 < Quantity)
                                {
                                    firstWord = rawValue;
                                    secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                }
                                else
                                {
                                    firstWord = rawValue;
                                    secondWord = "0";
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                }
                                i += 1;
                            }
                            else if (selecteddataformat.Contains("Double"))
                            {
                                // Example: Double on row 0 of 4 uses all four rows, marks rows 1
                                // to 3 "--" and ends the loop.
                                if (rowsLeft == 4)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 3].Cells[4].Value = "--";
                                    i += 3;
                                }
                                if (rowsLeft == 3)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    i += 2;
                                }
                                if (rowsLeft == 2)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    i += 1;
                                }
                                if (rowsLeft == 1)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                }

                            }
                        }
                    }
                    // Holding-register branch. A non-empty write cell must parse as an int, a null
                    // or blank one takes the value from MultipleRegistersSlave, and column 0 gives
                    // each row's address.
                    if (WFun == "03")
                    {
                        for (int i = 0; i < Quantity; i++)
                        {
                            writeValueCell = MonitoringGridView.Rows[i].Cells[6];
                            // Value is tested for null before ToString here, so a null cell is
                            // treated as blank instead of throwing.
                            if (writeValueCell.Value != null && MonitoringGridView.Rows[i].Cells[6].Value.ToString().Trim() != string.Empty)
                            {
                                RowsRegisters[i] = int.Parse(MonitoringGridView.Rows[i].Cells[6].Value.ToString());
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else
                            {
                                // MultipleRegistersSlave must have at least Quantity entries.
                                // After a holding-register readback it holds the parsed values
                                // read.
                                RowsRegisters[i] = MainClasses.MultipleRegistersSlave[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                        }
                        if ((RowsWriteMode).Contains("Write"))
                        {
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    // Compared with the value read back last cycle. A "Write" row
                                    // equal to it is not sent, but its cell is still cleared.
                                    if (RowsRegisters[i] != MainClasses.MultipleRegistersSlave[i])
                                    {
                                        // The address comes from column 0 as parsed above, so each
                                        // row is written to its own register, not relative to the
                                        // start address.
                                        MainClasses.WriteSingleHoldingRegisters(RowsAddress[i], RowsRegisters[i]);
                                        MainClasses.MultipleRegistersSlave[i] = RowsRegisters[i];
                                    }
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows in any other mode are written every cycle, including
                                    // blank rows that repeat the last value read.
                                    MainClasses.WriteSingleHoldingRegisters(RowsAddress[i], RowsRegisters[i]);
                                }
                            }
                            // This is the baseline until the readback below replaces it.
                            MainClasses.MultipleRegistersSlave = RowsRegisters;
                        }
                        else
                        {
                            MainClasses.MultipleAddress = RowsAddress;
                            MainClasses.MultipleRegistersSlave = RowsRegisters;
                            // With no "Write" row, every row goes out in one WriteHoldingRegisters
                            // call after MultipleAddress and MultipleRegistersSlave are set.
                            MainClasses.WriteHoldingRegisters();
                        }
                        MainClasses.Address = Address;
                        MainClasses.Quantity = Quantity;
                        MainClasses.DataFormat = DataFormat;
                        // The range is set again right before the read, so it matches the range
                        // written.
                        MainClasses.ReadHoldingRegisters();
                        // Every raw value read must parse as an int to become the next baseline. A
                        // non-numeric entry throws and ends the cycle through the catch, before
                        // anything is rendered.
                        MainClasses.MultipleRegistersSlave = MainClasses.DataRowViewMonitoring.Select(r => int.Parse(r.Rawvalue)).ToArray();
                        // Renders the holding registers with the same one-, two- and four-row
                        // decoding as the other readbacks.
                        for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                        {
                            string selecteddataformat = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                            string rawValue = string.Empty;
                            if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                            {
                                rawValue = "1";
                            }
                            else
                            {
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                    rawValue = "0";
                                else
                                    rawValue = MainClasses.DataRowViewMonitoring[i].Rawvalue;
                            }
                            MonitoringGridView.Rows[i].Cells[3].Value = rawValue;

                            string firstWord = rawValue;
                            string secondWord = "0";
                            string thirdWord = "0";
                            string fourthWord = "0";
                            int rowsLeft = 4;
                            // firstWord is the raw value written to column 3 just above. rowsLeft
                            // is raised by each of the following checks whose row exists.
                            if (i + 1 < Quantity)
                            {
                                firstWord = MonitoringGridView.Rows[i].Cells[3].Value.ToString();
                                rowsLeft = 1;
                            }
                            else
                            {
                                firstWord = rawValue;
                                rowsLeft = 1;
                            }
                            if (i + 1 < Quantity)
                            {
                                secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                rowsLeft = 2;
                            }
                            else
                            {
                                secondWord = "0";
                            }
                            if (i + 2 < Quantity)
                            {
                                thirdWord = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                rowsLeft = 3;
                            }
                            else
                            {
                                thirdWord = "0";
                            }
                            if (i + 3 < Quantity)
                            {
                                fourthWord = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                rowsLeft = 4;
                            }
                            else
                            {
                                fourthWord = "0";
                            }
                            if (selecteddataformat.Contains("Signed") || selecteddataformat.Contains("Unsigned") || selecteddataformat.Contains("HEX-ASCII") || selecteddataformat.Contains("Binary"))
                            {
                                MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoring(rawValue, selecteddataformat);
                            }
                            else if (selecteddataformat.Contains("Long") || selecteddataformat.Contains("Float"))
                            {
                                // Two-row decode from this row and the next. Past the end the
                                // second word is "0" and the loop stops after the skip.
                                if (i + 1 < Quantity)
                                {
                                    firstWord = rawValue;
                                    secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                }
                                else
                                {
                                    firstWord = rawValue;
                                    secondWord = "0";
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                }
                                i += 1;
                            }
                            else if (selecteddataformat.Contains("Double"))
                            {
                                // Example: Double on row 2 of 6 has rowsLeft 4. It decodes rows 2
                                // to 5, marks rows 3 to 5 "--", and i reaches 6, which ends the
                                // loop.
                                if (rowsLeft == 4)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 3].Cells[4].Value = "--";
                                    i += 3;
                                }
                                if (rowsLeft == 3)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    i += 2;
                                }
                                if (rowsLeft == 2)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    i += 1;
                                }
                                // With one row left, the value is decoded from this row and three
                                // "0" words.
                                if (rowsLeft == 1)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                }
                            }
                        }
                    }
                    // Input-register branch. It is like the holding-register one, but uses the
                    // input-register methods and, as in the discrete-input branch, leaves the
                    // baseline without a rebuild after the "Write" loop or the readback.
                    if (WFun == "04")
                    {
                        for (int i = 0; i < Quantity; i++)
                        {
                            writeValueCell = MonitoringGridView.Rows[i].Cells[6];
                            if (writeValueCell.Value != null && MonitoringGridView.Rows[i].Cells[6].Value.ToString().Trim() != string.Empty)
                            {
                                RowsRegisters[i] = int.Parse(MonitoringGridView.Rows[i].Cells[6].Value.ToString());
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                            else
                            {
                                // The baseline for a blank row is MultipleRegistersSlave as the
                                // previous cycle left it. That may be the holding registers read
                                // in the 03 branch or the values this branch last wrote.
                                RowsRegisters[i] = MainClasses.MultipleRegistersSlave[i];
                                RowsWriteMode[i] = MonitoringGridView.Rows[i].Cells[5].EditedFormattedValue.ToString();
                                RowsAddress[i] = int.Parse(MonitoringGridView.Rows[i].Cells[0].EditedFormattedValue.ToString());
                            }
                        }
                        if ((RowsWriteMode).Contains("Write"))
                        {
                            for (int i = 0; i < RowsWriteMode.Length; i++)
                            {
                                if (RowsWriteMode[i] == "Write")
                                {
                                    // Only a value that differs from the baseline is written. The
                                    // cell is cleared either way, so each entry is one-shot.
                                    if (RowsRegisters[i] != MainClasses.MultipleRegistersSlave[i])
                                    {
                                        MainClasses.WriteSingleinputRegisters(RowsAddress[i], RowsRegisters[i]);
                                        // The baseline changes only for the row just written, so
                                        // it stays what the writes left.
                                        MainClasses.MultipleRegistersSlave[i] = RowsRegisters[i];
                                    }
                                    MonitoringGridView.Rows[i].Cells[6].Value = "";
                                }
                                else
                                {
                                    // Rows in any other mode are written every cycle with their
                                    // parsed or baseline value.
                                    MainClasses.WriteSingleinputRegisters(RowsAddress[i], RowsRegisters[i]);
                                }
                            }
                        }
                        else
                        {
                            MainClasses.MultipleRegistersSlave = new int[Quantity];
                            MainClasses.MultipleAddress = RowsAddress;
                            MainClasses.MultipleRegistersSlave = RowsRegisters;
                            // Called with no arguments after MultipleAddress and
                            // MultipleRegistersSlave have been set to this cycle's rows, so the
                            // whole range is written in one call.
                            MainClasses.WriteinputRegisters();
                        }
                        MainClasses.Address = Address;
                        MainClasses.Quantity = Quantity;
                        MainClasses.DataFormat = DataFormat;
                        // Reads the input registers back for display. MultipleRegistersSlave is
                        // not refreshed from this read.
                        MainClasses.ReadinputRegisters();
                        // Renders the input registers with the same column 3 and column 4 rules as
                        // every other readback in this method.
                        for (int i = 0; i < MainClasses.DataRowViewMonitoring.Count; i++)
                        {
                            string selecteddataformat = MonitoringGridView.Rows[i].Cells[2].Value.ToString();
                            string rawValue = string.Empty;
                            if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "True")
                            {
                                rawValue = "1";
                            }
                            else
                            {
                                if (MainClasses.DataRowViewMonitoring[i].Rawvalue == "False")
                                    rawValue = "0";
                                else
                                    rawValue = MainClasses.DataRowViewMonitoring[i].Rawvalue;
                            }
                            MonitoringGridView.Rows[i].Cells[3].Value = rawValue;

                            string firstWord = rawValue;
                            string secondWord = "0";
                            string thirdWord = "0";
                            string fourthWord = "0";
                            int rowsLeft = 4;
                            // rowsLeft ends as the smaller of 4 and Quantity - i. For example, i 2
                            // of 4 gives 2.
                            if (i + 1 < Quantity)
                            {
                                firstWord = MonitoringGridView.Rows[i].Cells[3].Value.ToString();
                                rowsLeft = 1;
                            }
                            else
                            {
                                firstWord = rawValue;
                                rowsLeft = 1;
                            }
                            if (i + 1 < Quantity)
                            {
                                secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                rowsLeft = 2;
                            }
                            else
                            {
                                secondWord = "0";
                            }
                            if (i + 2 < Quantity)
                            {
                                thirdWord = MainClasses.DataRowViewMonitoring[i + 2].Rawvalue;
                                rowsLeft = 3;
                            }
                            else
                            {
                                thirdWord = "0";
                            }
                            if (i + 3 < Quantity)
                            {
                                fourthWord = MainClasses.DataRowViewMonitoring[i + 3].Rawvalue;
                                rowsLeft = 4;
                            }
                            else
                            {
                                fourthWord = "0";
                            }
                            if (selecteddataformat.Contains("Signed") || selecteddataformat.Contains("Unsigned") || selecteddataformat.Contains("HEX-ASCII") || selecteddataformat.Contains("Binary"))
                            {
                                MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoring(rawValue, selecteddataformat);
                            }
                            else if (selecteddataformat.Contains("Long") || selecteddataformat.Contains("Float"))
                            {
                                // Example: Long on row 3 of 4 is the last row, so the second word
                                // is "0" and the loop ends after the skip.
                                if (i + 1 < Quantity)
                                {
                                    firstWord = rawValue;
                                    secondWord = MainClasses.DataRowViewMonitoring[i + 1].Rawvalue;
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                }
                                else
                                {
                                    firstWord = rawValue;
                                    secondWord = "0";
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringTwoRegisters(firstWord, secondWord, selecteddataformat);
                                }
                                i += 1;
                            }
                            else if (selecteddataformat.Contains("Double"))
                            {
                                // Only one of these branches runs for a given row, since rowsLeft
                                // does not change inside them.
                                if (rowsLeft == 4)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 3].Cells[4].Value = "--";
                                    i += 3;
                                }
                                if (rowsLeft == 3)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    MonitoringGridView.Rows[i + 2].Cells[4].Value = "--";
                                    i += 2;
                                }
                                if (rowsLeft == 2)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                    MonitoringGridView.Rows[i + 1].Cells[4].Value = "--";
                                    i += 1;
                                }
                                // Last row of the range: decoded from this row and three zeros.
                                if (rowsLeft == 1)
                                {
                                    MonitoringGridView.Rows[i].Cells[4].Value = MainClasses.FormatDataMonitoringFourRegisters(firstWord, secondWord, thirdWord, fourthWord, selecteddataformat);
                                }
                            }
                        }
                    }
                    // Same end-of-cycle calls as the master path: "true" after each completed
                    // slave cycle.
                    RunSRData("true");
                    if (CB_Stop_On_Error.Checked)
                    {
                        // The "false" call follows "true" when CB_Stop_On_Error is checked and
                        // SendReciveErr is above zero.
                        if (MainClasses.SendReciveErr > 0)
                        {
                            RunSRData("false");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception in either mode lands here. The time and message are logged,
                // RunSRData is not called, and any writes sent before the failure stay sent with
                // no readback in this cycle.
                MainClasses.AlarmsLogTofile(System.DateTime.Now.ToString() + " : WriteCycleOnce // " + ex.Message);
            }
        }
    }
}
