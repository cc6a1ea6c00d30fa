/*
 * Tests drive the real MainForm through FormHarness: controls are set by name, buttons are
 * clicked, and private state is read back. Form gives every harness the same loopback setup, so a
 * master and a slave built with the same port talk to each other. MasterConnected looks past the
 * button label to the master's socket itself. Each test disposes its harnesses through using
 * blocks, which run slave before master.
 */
using System.Reflection;
using System.Windows.Forms;
using FluentModbus;
using Xunit;

namespace RalriTor.Tests
{
    /// <summary>
    /// Connect and its settings, through the real MainForm over Modbus TCP on 127.0.0.1 (ports
    /// 15320-15359), Auto Update off.
    /// </summary>
    public class ConnectTests
    {
        /// <summary>
        /// Type is the role text (Master or Slave); the port must match between a master and the
        /// slave it should reach.
        /// </summary>
        static FormHarness Form(string type, int port, string address)
        {
            var h = new FormHarness();
            h.Control<ComboBox>("ConnectionType_ddl").Text = type;
            h.Control<ComboBox>("Connection_ddl").Text = "ModBus TCP/IP";
            h.Control<TextBox>("IP_Address_txt").Text = "127.0.0.1";
            h.Control<TextBox>("Server_Port_txt").Text = port.ToString();
            h.Control<TextBox>("Address_RW_txt").Text = address;
            h.Control<TextBox>("Quantity_txt").Text = "3";
            h.Control<CheckBox>("CB_Auto_Update_Mon").Checked = false;
            return h;
        }

        static bool MasterConnected(FormHarness h)
        {
            // TCPclient is a non-public instance field of ProjectClass, taken from the form's
            // MainClasses; if it is renamed, GetField returns null and this line throws.
            var client = (ModbusTcpClient)typeof(ProjectClass).GetField("TCPclient", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(h.Get<ProjectClass>("MainClasses"));
            // IsConnected also polls the socket, so a connection the server has closed reads as
            // false, not only one never opened.
            return client.IsConnected;
        }

        [Fact]
        public void MasterConnect_StartsPollingOnlyOnceConnected_AndOpensNoConnectionForAnEmptyAddress()
        {
            using (var master = Form("Master", 15320, "0"))
            {
                // Nobody listens yet: the connect fails, and no polling starts.
                master.Click("btn_Start_Stop");
                Assert.Equal("Connect", master.Control<Button>("btn_Start_Stop").Text);
                // RWCycle is the timer the polling runs on; disabled means no cycle was scheduled
                // after the failed connect.
                Assert.False(master.Get<Timer>("RWCycle").Enabled);
                Assert.Equal(0, master.Grid.Rows.Count);

                using (var slave = Form("Slave", 15320, "0"))
                {
                    slave.Click("btn_Start_Stop");
                    // The slave must be listening before the master clicks again, or that connect
                    // fails as the first one did.
                    Assert.Equal("Disconnect", slave.Control<Button>("btn_Start_Stop").Text);

                    // An empty address is refused before any connection is opened.
                    master.Control<TextBox>("Address_RW_txt").Text = "";
                    master.Click("btn_Start_Stop");
                    Assert.Equal("Connect", master.Control<Button>("btn_Start_Stop").Text);
                    // Checks the socket, since the button label alone could not show that no
                    // connection was opened.
                    Assert.False(MasterConnected(master));

                    // With an empty Polls Delay the polling start fails after the connect: the
                    // rows the connect made keep their eight cells in the grid's columns.
                    master.Control<TextBox>("Address_RW_txt").Text = "0";
                    master.Control<TextBox>("Delay_Between_Polls_txt").Text = "";
                    master.Click("btn_Start_Stop");
                    Assert.Equal("Disconnect", master.Control<Button>("btn_Start_Stop").Text);
                    Assert.True(MasterConnected(master));
                    // Columns 3, 4 and 6 are not compared; the five checked cells are compared as
                    // one array, so a failure shows all of them at once.
                    Assert.Equal(new[] { "0", "", "Signed", "Write", "False" },
                        new[] { master.Cell(0, 0), master.Cell(0, 1), master.Cell(0, 2), master.Cell(0, 5), master.Cell(0, 7) });
                }
            }
        }

        [Fact]
        public void Media_RtuAsciiOverTcpChosenAfterSerialPort_ShowsTheTcpSettings()
        {
            using (var h = new FormHarness())
            {
                var media = h.Control<ComboBox>("Connection_ddl");
                // Choosing Serial Port first hides the TCP group, so the next choice must make it
                // visible again.
                media.Text = "Serial Port";
                Assert.False(h.Control<GroupBox>("TCP_Settings_Group").Visible);
                media.Text = "ModBus RTU/ASCII Over TCP/IP";
                Assert.True(h.Control<GroupBox>("TCP_Settings_Group").Visible);
                Assert.False(h.Control<GroupBox>("Serial_Settings_Group").Visible);
            }
        }
    }
}
