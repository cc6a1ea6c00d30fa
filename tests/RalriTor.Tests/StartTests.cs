/*
 * Starts the main form through FormHarness in a temporary folder and checks its settings file. The
 * first start writes ModBusTester_Settings.xml and the controls show its defaults; values saved
 * with the save button are read back when a new harness opens the same folder.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RalriTor.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_CreatesDefaultSettingsAndLoadsThemIntoTheControls()
        {
            using (var h = new FormHarness())
            {
                // The settings file exists right after start, though nothing was saved yet.
                Assert.True(File.Exists(Path.Combine(h.Directory_, "ModBusTester_Settings.xml")));
                Assert.Equal("ModBus TCP/IP", h.Control<ComboBox>("Connection_ddl").Text);
                Assert.Equal("Master", h.Control<ComboBox>("ConnectionType_ddl").Text);
                Assert.Equal("127.0.0.1", h.Control<TextBox>("IP_Address_txt").Text);
                Assert.Equal("502", h.Control<TextBox>("Server_Port_txt").Text);
                // Only the leading function code is checked, not the rest of the item text.
                Assert.StartsWith("03", h.Control<ComboBox>("Functions_R_W_Definition").Text);
                Assert.Equal("0", h.Control<TextBox>("Address_RW_txt").Text);
                Assert.Equal("10", h.Control<TextBox>("Quantity_txt").Text);
                Assert.Equal("1000", h.Control<TextBox>("ScanRate_txt").Text);
                // The title names the connection type, Master by default and Slave after the saved
                // change below.
                Assert.Contains("Modbus Master", h.Form.Text);
                Assert.Equal(h.Directory_, h.Control<TextBox>("BrowserLogFolder_txt").Text);
            }
        }

        [Fact]
        public void Save_IsLoadedBackAtTheNextStart()
        {
            string directory;
            using (var h = new FormHarness())
            {
                directory = h.Directory_;
                h.Control<ComboBox>("ConnectionType_ddl").Text = "Slave";
                h.Control<TextBox>("Server_Port_txt").Text = "1502";
                h.Control<TextBox>("Quantity_txt").Text = "20";
                // The save click writes the changed controls before the harness is disposed.
                h.Click("btn_Save_Com_Setup");
            }
            // Passing the folder from the first harness makes this start load the file saved there
            // instead of creating defaults.
            using (var h = new FormHarness(directory))
            {
                Assert.Equal("Slave", h.Control<ComboBox>("ConnectionType_ddl").Text);
                Assert.Equal("1502", h.Control<TextBox>("Server_Port_txt").Text);
                Assert.Equal("20", h.Control<TextBox>("Quantity_txt").Text);
                Assert.Contains("Slave", h.Form.Text);
            }
        }
    }
}
