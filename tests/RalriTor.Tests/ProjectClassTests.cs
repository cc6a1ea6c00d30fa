/*
 * Drives ProjectClass and ProjectClass_OLD through real TCP connections on the loopback address
 * and through their file output, each in its own temporary folder. One case locks an alarm log
 * file and checks that both classes drop the entry without throwing. The others start a slave,
 * write its registers or coils, and read them back from the settings rows, from a master's read
 * cycle and from the Tx monitor text. Every connection is closed in a finally block so its port is
 * free for later cases.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace RalriTor.Tests
{
    /// <summary>
    /// ProjectClass and the older ProjectClass_OLD called as the form calls them, slaves on
    /// 127.0.0.1 (ports 15260-15289), each in a fresh folder for its settings and alarm log.
    /// </summary>
    public class ProjectClassTests
    {
        /// <summary>
        /// A GUID in "N" format makes the folder name unique, so settings and logs from separate
        /// cases never share a folder.
        /// </summary>
        static string NewDirectory()
        {
            string directory = Path.Combine(Path.GetTempPath(), "ralritor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory;
        }

        [Fact]
        public void AlarmLog_ThatIsLocked_DropsTheEntryInsteadOfLoggingItsOwnFailure()
        {
            // The trailing backslash is needed because the paths below are built by joining
            // strings.
            string root = NewDirectory() + "\\";
            Directory.CreateDirectory(root + "BSAlm");
            // The name is the date in "yyyy - MM - dd - " form followed by the current hour, the
            // hourly log file this case expects LogAlarms to write to.
            string file = root + "BSAlm\\" + DateTime.Now.Date.ToString("yyyy - MM - dd - ") + DateTime.Now.Hour.ToString() + ".log";
            // FileShare.None holds the file exclusively, so any write by LogAlarms inside this
            // block must fail.
            using (new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
            {
                new ProjectClass { RootDirectoryforData = root }.LogAlarms(DateTime.Now.ToString(), "alarm", "FAULT", "Active", "1");
                new ProjectClass_OLD { RootDirectoryforData = root }.LogAlarms(DateTime.Now.ToString(), "alarm", "FAULT", "Active", "1");
            }
            // The case passes only if both calls returned without throwing and the file stayed
            // empty, so neither entry nor a failure message was written.
            Assert.Equal(0, new FileInfo(file).Length);
        }

        [Fact]
        public void SlaveWrite_ThatCreatesTheSettingsFile_KeepsTheAddressItsRowsStartAt()
        {
            // The rows are expected to start at Address 100, pairing the addresses 100 and 101
            // with the values 5 and 6.
            var slave = new ProjectClass
            {
                ConnectionType = "Slave", ConType = "ModBus TCP/IP", IPAddress = "127.0.0.1", Port = 15260, AppDirectory = NewDirectory(),
                Address = 100, Quantity = 2, MultipleAddress = new[] { 100, 101 }, MultipleRegistersSlave = new[] { 5, 6 }
            };
            Assert.Equal("Connected", slave.ConnectToServerTCP());
            try
            {
                slave.WriteHoldingRegisters();
                // Reading back gives index and raw value per row, so the expected strings show
                // that the settings file created by the write kept the addresses 100 and 101.
                Assert.Equal(new[] { "100 5", "101 6" }, slave.ReadHoldingRegisters().Select(r => r.index + " " + r.Rawvalue));
            }
            finally
            {
                // Disconnecting in finally frees port 15260 even when an assertion fails.
                slave.DisonnectToClientTCP();
            }
        }

        [Fact]
        public void OldClass_SlaveShowsItsServedValuesAtItsAddress_MasterKeepsOneFrameHandler()
        {
            var slave = new ProjectClass_OLD
            {
                ConnectionType = "Slave", Port = 15261, AppDirectory = NewDirectory(), Function = "03", Address = 0, Quantity = 1,
                MultipleRegistersSlave = new[] { 0x1234 }, MultipleCoilsSlave = new[] { true }, IsRun = true
            };
            // The master uses the slave's port and function 03, reading one register from address
            // 0.
            var master = new ProjectClass_OLD { ConnectionType = "Master", IPAddress = "127.0.0.1", Port = 15261, Function = "03", Address = 0, Quantity = 1, IsRun = true };
            Assert.Equal("Connected", slave.ConnectToClientTCP());
            try
            {
                // The first write creates the settings file; neither write moves the rows.
                slave.WriteHoldingRegisters();
                slave.WriteHoldingRegisters();
                // After both writes there is still a single row, at index 0.
                Assert.Equal(0, slave.ReadHoldingRegisters().Single().index);

                Assert.Equal("Connected", master.ConnectToClientTCP());
                // Three cycles are run so that a handler added on each cycle would show up as
                // extra entries in the invocation list below.
                for (int i = 0; i < 3; i++) master.ReadCycle();
                Assert.Equal(0x1234, master.intRawValues.Single());
                // Reflection reaches the private modbusClient field and its private
                // SendDataChanged delegate, whose invocation list counts the subscribed handlers.
                var client = typeof(ProjectClass_OLD).GetField("modbusClient", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(master);
                var handlers = (Delegate)client.GetType().GetField("SendDataChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(client);
                Assert.Single(handlers.GetInvocationList());

                // The Tx line ends with the register bytes the slave sent, as its header fields
                // are shown: low byte first.
                slave.SendReciveDataChanged();
                // 0x1234 in the Tx text as "34 12" shows the register bytes in low-byte-first
                // order.
                Assert.EndsWith("34 12", slave.txData.TrimEnd());
                slave.Function = master.Function = "01";
                slave.WriteCoils();
                master.ReadCycle();
                slave.SendReciveDataChanged();
                // After the coil read with function 01, the single coil set to true shows as a
                // final byte 01.
                Assert.EndsWith(" 01", slave.txData.TrimEnd());

                // -25536 has the same 16 bits as 40000, so Unsigned formatting must return "40000"
                // (65536 - 25536).
                slave.MultipleRegistersSlave = new[] { -25536 };
                slave.WriteHoldingRegisters();
                Assert.Equal("40000", slave.FormatDataMonitoring(slave.ReadHoldingRegisters().Single().Rawvalue, "Unsigned"));
            }
            finally
            {
                // The master is closed before the slave it is connected to.
                master.DisonnectToClientTCP();
                slave.DisonnectToClientTCP();
            }
        }
    }
}
