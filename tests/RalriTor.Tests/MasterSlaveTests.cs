/*
 * Runs a slave MainForm and a master MainForm, or a ProjectClass client, against each other over
 * Modbus TCP on 127.0.0.1. Auto Update is off, so each test moves data by calling ReadCycleOnce or
 * WriteCycleOnce by reflection, and a master's cycle reads first and writes back at its end. The
 * grid columns are used as 0 address, 2 format, 3 raw value, 4 formatted value, 5 mode and 6 the
 * typed Write Value. Each test or data row uses its own port, so no two listeners share one.
 * Alarms collects the BSAlm files so that a test can check that a cycle ran without an error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace RalriTor.Tests
{
    /// <summary>
    /// Master and slave jobs over Modbus TCP on 127.0.0.1 (ports 15100-15199 and 15290-15319):
    /// one MainForm as slave, a second MainForm (or ProjectClass) as master, Auto Update off so
    /// that each cycle runs when called.
    /// </summary>
    public class MasterSlaveTests
    {
        /// <summary>
        /// Unlike LoggingTests.Connect, this one also sets the protocol, the loopback address, the
        /// start address, the function and the slave id before pressing Start, and asserts that the
        /// button turned into "Disconnect".
        /// </summary>
        static FormHarness Connect(string type, string function, int port, int address, int quantity, string slaveId = "1")
        {
            var h = new FormHarness();
            h.Control<ComboBox>("ConnectionType_ddl").Text = type;
            h.Control<ComboBox>("Connection_ddl").Text = "ModBus TCP/IP";
            h.Control<TextBox>("IP_Address_txt").Text = "127.0.0.1";
            h.Control<TextBox>("Server_Port_txt").Text = port.ToString();
            h.Control<TextBox>("Address_RW_txt").Text = address.ToString();
            h.Control<TextBox>("Quantity_txt").Text = quantity.ToString();
            h.Control<ComboBox>("Functions_R_W_Definition").Text = function;
            h.Control<TextBox>("SlaveID_txt").Text = slaveId;
            h.Control<CheckBox>("CB_Auto_Update_Mon").Checked = false;
            h.Click("btn_Start_Stop");
            Assert.Equal("Disconnect", h.Control<Button>("btn_Start_Stop").Text);
            return h;
        }

        /// <summary>
        /// Sets the Write Value cell directly; no CellEndEdit is raised, so a test that needs that
        /// handler calls it itself.
        /// </summary>
        static void Type(FormHarness h, int row, string value) => h.Grid.Rows[row].Cells[6].Value = value;

        internal static string Alarms(FormHarness h)
        {
            string folder = Path.Combine(h.Directory_, "BSAlm");
            // All alarm files are concatenated; with no BSAlm folder the result is "", so a
            // DoesNotContain check passes when nothing was logged.
            return Directory.Exists(folder) ? string.Concat(Directory.GetFiles(folder).Select(File.ReadAllText)) : "";
        }

        /// <summary>
        /// Changes the function, address and quantity on a connected form and presses Apply; the
        /// connection itself is kept.
        /// </summary>
        static void Apply(FormHarness h, string function, int address, int quantity)
        {
            h.Control<ComboBox>("Functions_R_W_Definition").Text = function;
            h.Control<TextBox>("Address_RW_txt").Text = address.ToString();
            h.Control<TextBox>("Quantity_txt").Text = quantity.ToString();
            h.Click("btn_Apply_RW_Cycle");
        }

        [Fact]
        public void Quantity_LettersTypedWith05_WarnAndResetToOne()
        {
            using (var h = new FormHarness())
            {
                h.Control<TextBox>("Quantity_txt").Text = "1";
                h.Control<ComboBox>("Functions_R_W_Definition").Text = "05 Write Single Coil";
                LoggingTests.Answering("OK", () => h.Control<TextBox>("Quantity_txt").Text = "ab");
                Assert.Equal("1", h.Control<TextBox>("Quantity_txt").Text);
            }
        }

        [Fact]
        public void Function06_PickedWithLettersInQuantity_WarnsAndResetsToOne()
        {
            using (var h = new FormHarness())
            {
                // The opposite order: the letters are in place first, and picking function 06
                // triggers the same warning and reset.
                h.Control<TextBox>("Quantity_txt").Text = "ab";
                LoggingTests.Answering("OK", () => h.Control<ComboBox>("Functions_R_W_Definition").Text = "06 Write Single Register");
                Assert.Equal("1", h.Control<TextBox>("Quantity_txt").Text);
            }
        }

        [Fact]
        public void GeneralFormat_AfterAFailedApply_SetsEveryRowTheGridHolds()
        {
            using (var slave = Connect("Slave", "03 Holding Registers (4x)", 15160, 0, 5))
            {
                // A port of "x" makes the Apply fail, so the grid keeps its 5 rows instead of
                // growing to 8.
                slave.Control<TextBox>("Server_Port_txt").Text = "x";
                Apply(slave, "03 Holding Registers (4x)", 0, 8);
                Assert.Equal(5, slave.Grid.Rows.Count);
                slave.Control<ComboBox>("GeneralFormat_ddl").Text = "Unsigned";
                // The general format still reaches column 2 of all 5 remaining rows.
                Assert.All(slave.Grid.Rows.Cast<DataGridViewRow>(), row => Assert.Equal("Unsigned", row.Cells[2].Value));
            }
        }

        [Fact]
        public void Master03_ShowsEveryFormatFromThisReadAndWritesBack()
        {
            using (var slave = Connect("Slave", "03 Holding Registers (4x)", 15100, 0, 10))
            using (var master = Connect("Master", "03 Read Holding Registers (4x)", 15100, 0, 10))
            {
                // The slave's values change after the master's first read.
                Type(slave, 1, "16256");     // Float CD AB over rows 0-1: words 0, 0x3F80 = 1
                Type(slave, 2, "40000");     // Unsigned
                Type(slave, 9, "16368");     // Double in the last row: 0x3FF0 padded with 0 = 1
                // The slave's cycle stores its typed values into its registers before the master
                // reads them.
                slave.Call("ReadCycleOnce");

                master.Grid.Rows[0].Cells[2].Value = "Float CD AB";
                master.Grid.Rows[2].Cells[2].Value = "Unsigned";
                master.Grid.Rows[9].Cells[2].Value = "Double AB CD EF GH";
                // Typed on the master before its cycle, so the write-back at the end of that cycle
                // sends 77 to address 4.
                Type(master, 4, "77");
                master.Call("ReadCycleOnce");

                Assert.Equal("1", master.Cell(0, 4));
                // Row 1 holds the second word of the float in row 0, so it shows "--" instead of a
                // value of its own.
                Assert.Equal("--", master.Cell(1, 4));
                // Raw 40000 read as a signed 16-bit word: 40000 - 65536 = -25536; the Unsigned
                // format shows 40000.
                Assert.Equal("-25536", master.Cell(2, 3));
                Assert.Equal("40000", master.Cell(2, 4));
                Assert.Equal("1", master.Cell(9, 4));
                // The write-back at the end of the same cycle reached the slave.
                slave.Call("ReadCycleOnce");
                Assert.Equal("77", slave.Cell(4, 3));
            }
        }

        [Fact]
        public void Master01_WriteBackSendsOnlyTypedCoils_ComparedWithThisRead()
        {
            // The slave serves coils 100-107; only coil 105 (row 5) is set.
            using (var slave = Connect("Slave", "01 Coil Status (0x)", 15102, 100, 8))
            {
                Type(slave, 5, "1");
                slave.Call("ReadCycleOnce");
                using (var master = Connect("Master", "01 Raed Coils (0x)", 15102, 100, 8))
                {
                    // Connect read the coils and wrote nothing back.
                    Assert.Equal("1", master.Cell(5, 3));
                    slave.Call("ReadCycleOnce");
                    // The slave still holds only coil 105, so Connect's cycle wrote no zeros over
                    // the other coils.
                    for (int r = 0; r < 8; r++) Assert.Equal(r == 5 ? "1" : "0", slave.Cell(r, 3));

                    // 0 over a coil that reads 1 is sent; the row keeps its mode.
                    Type(master, 5, "0");
                    Type(master, 2, "1");
                    // The first cycle reads and then writes the typed coils back; the second reads
                    // the new states.
                    master.Call("ReadCycleOnce");
                    master.Call("ReadCycleOnce");
                    Assert.Equal("0", master.Cell(5, 3));
                    Assert.Equal("1", master.Cell(2, 3));
                    // After the send the row keeps its Write mode, and its Write Value is cleared.
                    Assert.Equal("Write", master.Cell(2, 5));
                    Assert.Equal("", master.Cell(2, 6));
                    slave.Call("ReadCycleOnce");
                    Assert.Equal("0", slave.Cell(5, 3));
                    Assert.Equal("1", slave.Cell(2, 3));
                }
            }
        }

        [Fact]
        public void MasterWrites_06_05_16_15_ThroughConnectAndApply_ReachTheSlaveAtTheRowAddress()
        {
            using (var slave = Connect("Slave", "03 Holding Registers (4x)", 15104, 0, 1))
            using (var master = Connect("Master", "06 Write Single Register", 15104, 7, 1))
            {
                // Connect ran one cycle on the empty Write Value: nothing written, readback done.
                Assert.Equal("7", master.Cell(0, 0));
                Assert.Equal("0", master.Cell(0, 3));
                Type(master, 0, "40000");
                master.Call("WriteCycleOnce");
                // 40000 is written to register 7 and read back as signed: 40000 - 65536 = -25536.
                Assert.Equal("-25536", master.Cell(0, 3));   // register 7, all 16 bits
                Assert.Equal("Write", master.Cell(0, 5));
                Assert.Equal("", master.Cell(0, 6));         // a Write edit is sent once

                Apply(master, "05 Write Single Coil", 3, 1);
                // Apply moved the row to coil address 3.
                Assert.Equal("3", master.Cell(0, 0));
                Type(master, 0, "1");
                master.Call("WriteCycleOnce");
                Assert.Equal("1", master.Cell(0, 3));
                Type(master, 0, "0");
                master.Call("WriteCycleOnce");
                Assert.Equal("0", master.Cell(0, 3));
                // An emptied Write Value stays empty and writes nothing.
                Type(master, 0, "");
                // Calls the end-edit handler for column 6, row 0, as if the user had finished an
                // edit that left the cell empty.
                master.Call("MonitoringGridView_CellEndEdit", master.Grid, new DataGridViewCellEventArgs(6, 0));
                Assert.Equal("", master.Cell(0, 6));
                master.Call("WriteCycleOnce");
                Assert.Equal("0", master.Cell(0, 3));

                Apply(master, "16 Write Multiple Registers", 20, 3);
                // Write Force on all three rows; row 1 has no typed value and reads back register
                // 21 as 0.
                for (int r = 0; r < 3; r++) master.Grid.Rows[r].Cells[5].Value = "Write Force";
                Type(master, 0, "11");
                Type(master, 2, "33");
                master.Call("WriteCycleOnce");
                Assert.Equal(new[] { "11", "0", "33" }, new[] { master.Cell(0, 3), master.Cell(1, 3), master.Cell(2, 3) });

                Apply(master, "15 Write Multiple Coils", 0, 4);
                // Only coil 2 is typed; coils 0, 1 and 3 read back 0.
                Type(master, 2, "1");
                master.Call("WriteCycleOnce");
                Assert.Equal(new[] { "0", "0", "1", "0" }, new[] { master.Cell(0, 3), master.Cell(1, 3), master.Cell(2, 3), master.Cell(3, 3) });

                // Connect and three Applies leave one status handler: one tick counts once.
                var timer = master.Get<System.Windows.Forms.Timer>("RWCycle");
                int tx = master.Get<int>("Tx");
                typeof(System.Windows.Forms.Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(timer, new object[] { EventArgs.Empty });
                // One handler gives exactly tx + 1; an extra handler left by Connect or an Apply
                // would count the same tick more than once.
                Assert.Equal(tx + 1, master.Get<int>("Tx"));
            }
        }

        [Theory]
        [InlineData("01 Coil Status (0x)", "01 Raed Coils (0x)", "Write", "1", 15110)]
        [InlineData("01 Coil Status (0x)", "01 Raed Coils (0x)", "Write Force", "1", 15111)]
        [InlineData("02 Input Status (1x)", "02 Read Discrete Inputs (1x)", "Write", "1", 15112)]
        [InlineData("02 Input Status (1x)", "02 Read Discrete Inputs (1x)", "Write Force", "1", 15113)]
        [InlineData("03 Holding Registers (4x)", "03 Read Holding Registers (4x)", "Write", "1234", 15114)]
        [InlineData("03 Holding Registers (4x)", "03 Read Holding Registers (4x)", "Write Force", "1234", 15115)]
        [InlineData("04 Input Registers (3x)", "04 Read Input Registers (3x)", "Write", "1234", 15116)]
        [InlineData("04 Input Registers (3x)", "04 Read Input Registers (3x)", "Write Force", "1234", 15117)]
        public void Slave_ServesTheTypedValueAtItsAddressToARemoteMaster(string slaveFunction, string masterFunction, string mode, string value, int port)
        {
            // Slave id 3 on both sides; the slave serves four values from address 100, so row 2 is
            // address 102.
            using (var slave = Connect("Slave", slaveFunction, port, 100, 4, "3"))
            {
                for (int r = 0; r < 4; r++) slave.Grid.Rows[r].Cells[5].Value = mode;
                Type(slave, 2, value);
                slave.Call("ReadCycleOnce");
                Assert.Equal(value, slave.Cell(2, 3));
                // The value is stored and shown in column 3, and the row keeps the chosen mode.
                Assert.Equal(mode, slave.Cell(2, 5));
                using (var master = Connect("Master", masterFunction, port, 100, 4, "3"))
                {
                    // The master's Connect cycle reads addresses 100-103; only 102 carries the
                    // typed value.
                    Assert.Equal(new[] { "0", "0", value, "0" }, new[] { master.Cell(0, 3), master.Cell(1, 3), master.Cell(2, 3), master.Cell(3, 3) });
                }
            }
        }

        [Theory]
        [InlineData("03 Holding Registers (4x)", "06", "ReadCycleOnce", "5", "9", 15130)]
        [InlineData("03 Holding Registers (4x)", "06", "WriteCycleOnce", "5", "9", 15294)]
        [InlineData("01 Coil Status (0x)", "05", "WriteCycleOnce", "1", "0", 15295)]
        public void Slave_StoresATypedValueAgainAfterAMasterChangedIt(string function, string masterFunction, string cycle, string typed, string written, int port)
        {
            using (var slave = Connect("Slave", function, port, 0, 2))
            {
                Type(slave, 0, typed);
                slave.Call(cycle);
                // A ProjectClass client stands as the master: it writes one register (06) or one
                // coil (05) at address 0; SingleCoil is true only when the written value is "1".
                var master = new ProjectClass { ConType = "ModBus TCP/IP", IPAddress = "127.0.0.1", Port = port, Function = masterFunction, WriteAddress = 0, SingleRegister = int.Parse(written), SingleCoil = written == "1" };
                Assert.Equal("Connected", master.ConnectToClientTCP());
                master.WriteOnModbusSlave();
                slave.Call(cycle);
                // The slave's next cycle shows the value the master wrote, not the earlier typed
                // one.
                Assert.Equal(written, slave.Cell(0, 3));
                Type(slave, 0, typed);
                slave.Call(cycle);
                // Typing the same value again makes the slave store it once more over the master's
                // value.
                Assert.Equal(typed, slave.Cell(0, 3));
            }
        }

        [Theory]
        [InlineData("02 Input Status (1x)", "1", 15292)]
        [InlineData("04 Input Registers (3x)", "1234", 15293)]
        public void SlaveWriteCycle_StoresAWriteEditOnce_KeepsItOnBlankCycles_AndTakesTheNextEdit(string function, string value, int port)
        {
            // Input status and input registers have no remote writers, so only the write cycle
            // changes them.
            using (var slave = Connect("Slave", function, port, 0, 4))
            {
                Type(slave, 2, value);
                slave.Call("WriteCycleOnce");
                Assert.Equal(value, slave.Cell(2, 3));
                // The edit is stored once and column 6 is cleared.
                Assert.Equal("", slave.Cell(2, 6));
                slave.Call("WriteCycleOnce");
                // A cycle with a blank Write Value keeps the stored value.
                Assert.Equal(value, slave.Cell(2, 3));
                Type(slave, 2, "0");
                slave.Call("WriteCycleOnce");
                Assert.Equal("0", slave.Cell(2, 3));
            }
        }

        [Theory]
        [InlineData("03 Holding Registers (4x)", 15290)]
        [InlineData("04 Input Registers (3x)", 15291)]
        public void SlaveWriteCycle_ShowsEveryFormatFromThisRead_DoubleInTheLastRow(string function, int port)
        {
            using (var slave = Connect("Slave", function, port, 0, 4))
            {
                slave.Grid.Rows[0].Cells[2].Value = "Float CD AB";
                slave.Grid.Rows[3].Cells[2].Value = "Double AB CD EF GH";
                Type(slave, 1, "16256");     // Float CD AB over rows 0-1: words 0, 0x3F80 = 1
                Type(slave, 3, "16368");     // Double in the last row: 0x3FF0 padded with 0 = 1
                slave.Call("WriteCycleOnce");
                Assert.Equal("1", slave.Cell(0, 4));
                Assert.Equal("--", slave.Cell(1, 4));
                Assert.Equal("1", slave.Cell(3, 4));
                // No alarm names WriteCycleOnce, so the Double in the last row did not throw.
                Assert.DoesNotContain("WriteCycleOnce", Alarms(slave));     // the cycle ran to its end
            }
        }

        [Fact]
        public void ApplyTakesNewAddressAndCappedQuantity_DisconnectLetsAutoUpdatePollAfterwards()
        {
            using (var slave = Connect("Slave", "03 Holding Registers (4x)", 15140, 0, 10))
            using (var master = Connect("Master", "03 Read Holding Registers (4x)", 15140, 0, 10))
            {
                Type(slave, 5, "55");
                slave.Call("ReadCycleOnce");

                // Address 5 with a quantity of 200; the grid is capped to 125 rows starting at
                // address 5.
                Apply(master, "03 Read Holding Registers (4x)", 5, 200);
                Assert.Equal(125, master.Grid.Rows.Count);
                Assert.Equal("5", master.Cell(0, 0));
                // Row 0 is address 5, which the slave holds as 55.
                Assert.Equal("55", master.Cell(0, 3));
                Type(master, 2, "77");      // the write-back runs over the capped rows
                master.Call("ReadCycleOnce");
                slave.Call("ReadCycleOnce");
                // Row 2 of the master is address 5 + 2 = 7, the slave's row 7.
                Assert.Equal("77", slave.Cell(7, 3));

                master.Click("btn_Start_Stop");
                Assert.Equal("Connect", master.Control<Button>("btn_Start_Stop").Text);

                // With a 100 ms scan rate and Auto Update on, the new connection polls by itself.
                master.Control<TextBox>("ScanRate_txt").Text = "100";
                master.Control<CheckBox>("CB_Auto_Update_Mon").Checked = true;
                master.Click("btn_Start_Stop");
                Assert.Equal(125, master.Grid.Rows.Count);
                Type(slave, 6, "66");       // address 6: the master's row 1
                slave.Call("ReadCycleOnce");
                var clock = Stopwatch.StartNew();
                // Messages are pumped so that the worker's results reach the grid; the loop gives
                // up after 5000 ms, and the assertion then fails.
                while (master.Cell(1, 3) != "66" && clock.ElapsedMilliseconds < 5000)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                master.Click("btn_Start_Stop");
                Thread.Sleep(300);          // the worker ends after its current cycle
                Assert.Equal("66", master.Cell(1, 3));
            }
        }

        [Fact]
        public void PlcAddressSetting_IsLoadedBackAtTheNextStart()
        {
            string directory;
            using (var h = new FormHarness())
            {
                directory = h.Directory_;
                h.Control<CheckBox>("CB_PLC_Address").Checked = true;
                // The setting is saved into the harness directory; the second harness opens a new
                // MainForm in the same directory, which loads it back.
                h.Click("btn_Save_Com_Setup");
            }
            using (var h = new FormHarness(directory))
            {
                Assert.True(h.Control<CheckBox>("CB_PLC_Address").Checked);
            }
        }
    }
}
