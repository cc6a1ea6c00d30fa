/*
 * Drives the real MainForm through FormHarness: each test sets text boxes, presses buttons through
 * their Click handlers and then checks the files the form wrote. Log ticks are raised by
 * reflection on the LogToFile timer, and LogTime is set to 60000 ms, so the count of snapshots
 * depends only on the Tick calls the test makes. Dialogs are answered by Answering, which polls
 * newly opened windows from a WinForms timer while the action blocks. Files written into the
 * user's Downloads folder are deleted afterwards, and the folder is removed again when the test
 * found none and left it empty.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace RalriTor.Tests
{
    /// <summary>
    /// Logging to a CSV file, Export/Import of the grid and the console saves, driven through the
    /// real MainForm connected as a slave on 127.0.0.1 (ports 15200-15219).
    /// </summary>
    public class LoggingTests
    {
        /// <summary>
        /// Export and both console saves write here, outside the harness directory, so the tests
        /// that use it must delete their own files in finally blocks.
        /// </summary>
        static readonly string Downloads = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Downloads";

        /// <summary>
        /// Auto Update is turned off so that no cycle runs unless a test calls one. The assertion
        /// on "Disconnect" checks that Start succeeded before the caller goes on. The caller owns
        /// the returned harness and must dispose it, because that restores the old working
        /// directory.
        /// </summary>
        internal static FormHarness Connect(int port, string quantity, string type = "Slave")
        {
            var h = new FormHarness();
            h.Control<ComboBox>("ConnectionType_ddl").Text = type;
            h.Control<TextBox>("Server_Port_txt").Text = port.ToString();
            h.Control<TextBox>("Quantity_txt").Text = quantity;
            h.Control<CheckBox>("CB_Auto_Update_Mon").Checked = false;
            h.Click("btn_Start_Stop");
            Assert.Equal("Disconnect", h.Control<Button>("btn_Start_Stop").Text);
            return h;
        }

        /// <summary>One tick of the form's LogToFile timer, as the timer raises it.</summary>
        static void Tick(FormHarness h)
        {
            // OnTick is protected, so it is invoked by reflection; it raises Tick once and
            // synchronously, whatever Enabled or Interval are.
            typeof(Timer).GetMethod("OnTick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(h.Get<Timer>("LogToFile"), new object[] { EventArgs.Empty });
        }

        /// <summary>Runs the action and presses the named button of every window it opens.</summary>
        internal static void Answering(string button, Action action)
        {
            // Windows that were open before the action are excluded, so only windows the action
            // opens get their button pressed.
            var before = Application.OpenForms.Cast<Form>().ToList();
            // A WinForms timer fires only while a message loop pumps; a window the action opens
            // modally pumps its own loop, so the tick can press its button while the action is
            // still blocked.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The open forms are copied with ToList before any click, since a click can close
                // a form and change Application.OpenForms. The '&' is removed so that a mnemonic
                // caption such as "&Open" matches "Open".
                foreach (var f in Application.OpenForms.Cast<Form>().Except(before).ToList())
                    Buttons(f).FirstOrDefault(b => b.Text.Replace("&", "") == button)?.PerformClick();
            };
            timer.Start();
            // The finally disposes the timer even if the action throws, so it cannot go on
            // clicking in later tests.
            try { action(); }
            finally { timer.Dispose(); }
        }

        /// <summary>
        /// Depth-first search of nested containers; the children of a Button are not searched.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Button> Buttons(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => x is Button b ? new[] { b } : Buttons(x));

        /// <summary>Snapshots in a log file: each ends with a blank line.</summary>
        static string[][] Snapshots(string file) =>
            File.ReadAllText(file).Split(new[] { Environment.NewLine + Environment.NewLine }, StringSplitOptions.None)
                .Select(s => s.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                .Where(s => s.Length > 0).ToArray();

        [Fact]
        public void CsvLog_WritesOneSnapshotPerTickIntoTheTypedFolder_UntilStopOrDisconnect()
        {
            using (var h = Connect(15200, "3"))
            {
                // The log is expected inside an ALBETRA2001Log subfolder of the typed folder, not
                // the working directory.
                string typed = Path.Combine(h.Directory_, "typed");
                h.Control<TextBox>("BrowserLogFolder_txt").Text = typed;
                h.Control<TextBox>("LogTime_txt").Text = "60000";
                h.Click("btn_StartStop_Log");
                // Single asserts that Start created exactly one CSV file before any tick.
                string file = Directory.GetFiles(Path.Combine(typed, "ALBETRA2001Log"), "*.csv").Single();
                Tick(h);
                // Header and one snapshot of the three rows.
                Assert.Equal(new[] { 4 }, Snapshots(file).Select(s => s.Length));
                Assert.StartsWith("0;;Signed;", Snapshots(file)[0][1]);

                // Stop and Start again: one tick still writes one snapshot.
                h.Click("btn_StartStop_Log");
                // Stop, then Start again, on the same day and with the same folder.
                h.Click("btn_StartStop_Log");
                Tick(h);
                // The restart appended to the same file and wrote no second header: the blocks
                // have 4 and 3 lines.
                Assert.Equal(new[] { 4, 3 }, Snapshots(file).Select(s => s.Length));

                h.Click("btn_Start_Stop");
                // Disconnect also ends logging: the timer is off and the log button reads "Start"
                // again.
                Assert.False(h.Get<Timer>("LogToFile").Enabled);
                Assert.Equal("Start", h.Control<Button>("btn_StartStop_Log").Text);
            }
        }

        [Fact]
        public void CsvLog_StartOnAFullFile_LogsIntoANumberedFile_AndOnePressStops()
        {
            using (var h = Connect(15203, "3"))
            {
                string folder = Path.Combine(h.Directory_, "ALBETRA2001Log");
                Directory.CreateDirectory(folder);
                // The file name is today's date in the form's pattern, with spaces around the
                // dashes and before ".csv"; 500 KiB of filler makes Start move on to a file with
                // the suffix "-2".
                File.WriteAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy - MM - dd ") + ".csv"), new string('x', 500 * 1024));
                h.Control<TextBox>("LogTime_txt").Text = "60000";
                h.Click("btn_StartStop_Log");
                Assert.Equal("Stop", h.Control<Button>("btn_StartStop_Log").Text);
                Assert.True(File.Exists(Path.Combine(folder, DateTime.Now.ToString("yyyy - MM - dd ") + "-2.csv")));
                // A single press after that Start stops logging; no second press is needed.
                h.Click("btn_StartStop_Log");
                Assert.Equal("Start", h.Control<Button>("btn_StartStop_Log").Text);
                Assert.False(h.Get<Timer>("LogToFile").Enabled);
            }
        }

        [Fact]
        public void HandlerError_IsLoggedUnderBSAlmInsideTheWorkingDirectory()
        {
            using (var h = new FormHarness())
            {
                h.Control<TextBox>("ScanRate_txt").Text = "x";
                // A scan rate of "x" makes the Apply handler fail; the error goes into one file
                // under BSAlm, naming ButtonApplyRW.
                h.Click("btn_Apply_RW_Cycle");
                Assert.Contains("ButtonApplyRW", File.ReadAllText(Directory.GetFiles(Path.Combine(h.Directory_, "BSAlm")).Single()));
            }
        }

        [Fact]
        public void CsvLog_WithQuantityAboveTheCap_LogsTheGridRowsAndKeepsTheCappedQuantity()
        {
            // The outer slave stays open for the whole test so the master on the same port can
            // connect.
            using (Connect(15201, "3"))
            using (var h = Connect(15201, "200", "Master"))
            {
                // A requested quantity of 200 gives 125 grid rows; the CSV snapshot (header plus
                // 125 lines) and the Quantity field both use the capped count.
                Assert.Equal(125, h.Grid.Rows.Count);
                h.Control<TextBox>("LogTime_txt").Text = "60000";
                h.Click("btn_StartStop_Log");
                Tick(h);
                string file = Directory.GetFiles(Path.Combine(h.Directory_, "ALBETRA2001Log"), "*.csv").Single();
                Assert.Equal(1 + 125, Snapshots(file)[0].Length);
                Assert.Equal(125, h.Get<int>("Quantity"));
            }
        }

        [Fact]
        public void Export_WritesTheGridToDownloads_AndImportLoadsItBack()
        {
            string file = null;
            bool hadDownloads = Directory.Exists(Downloads);
            try
            {
                string[] exported;
                using (var h = Connect(15202, "3"))
                {
                    // The files already in Downloads are listed first, so Except finds the single
                    // file this export added.
                    var before = hadDownloads ? Directory.GetFiles(Downloads) : new string[0];
                    h.Click("btn_ExportDataToCSV");
                    file = Directory.GetFiles(Downloads, "ReadWrite_*.csv").Except(before).Single();
                    // The first three rows, eight columns each, joined with ';', as the expected
                    // result of the import.
                    exported = Enumerable.Range(0, 3).Select(r => string.Join(";", Enumerable.Range(0, 8).Select(c => h.Cell(r, c)))).ToArray();
                }
                // A fresh harness in its own directory, so the import cannot reuse state from the
                // exporting form.
                using (var h = new FormHarness())
                {
                    h.Get<OpenFileDialog>("CSVFileDialog").FileName = file;
                    // Presses Open in any window the import opens; FileName is set beforehand so
                    // the file dialog points at the exported file.
                    Answering("Open", () => h.Click("btn_Import_fromCSV"));
                    Assert.Equal(exported, Enumerable.Range(0, h.Grid.Rows.Count).Select(r => string.Join(";", Enumerable.Range(0, 8).Select(c => h.Cell(r, c)))));
                }
            }
            finally
            {
                if (file != null) File.Delete(file);
                // Downloads is removed only when it did not exist before and is empty now.
                if (!hadDownloads && Directory.Exists(Downloads) && !Directory.EnumerateFileSystemEntries(Downloads).Any()) Directory.Delete(Downloads);
            }
        }

        [Fact]
        public void SaveLog_AndTrafficSave_WriteTheirConsoleIntoDownloads_CreatingTheFolder()
        {
            bool hadDownloads = Directory.Exists(Downloads);
            var created = new System.Collections.Generic.List<string>();
            try
            {
                using (var h = new FormHarness())
                {
                    // A unique mark lets each saved text file be matched to this test.
                    string mark = Guid.NewGuid().ToString("N");
                    h.Call("WriteToConsole", mark);
                    h.Control<TextBox>("Com_Traffic_Console").Text = mark;
                    // The traffic console's Save is enabled once its Stop is pressed.
                    h.Click("btn_Con_Stop_HEX");
                    foreach (var save in new[] { "btn_Save_MainCon", "btn_Save_HEX" })
                    {
                        // An empty Downloads that the test itself created is removed before each
                        // save, so each save also has to create the folder.
                        if (!hadDownloads && Directory.Exists(Downloads) && !Directory.EnumerateFileSystemEntries(Downloads).Any()) Directory.Delete(Downloads);
                        var before = Directory.Exists(Downloads) ? Directory.GetFiles(Downloads) : new string[0];
                        h.Click(save);
                        // The one new text file that this save added.
                        string file = Directory.GetFiles(Downloads, "*.txt").Except(before).Single();
                        created.Add(file);
                        Assert.Contains(mark, File.ReadAllText(file));
                    }
                }
            }
            finally
            {
                created.ForEach(File.Delete);
                if (!hadDownloads && Directory.Exists(Downloads) && !Directory.EnumerateFileSystemEntries(Downloads).Any()) Directory.Delete(Downloads);
            }
        }
    }
}
