/*
 * Handles three form tasks: loading the monitoring grid from a semicolon-separated file, applying
 * a chosen data format to the grid and shared settings, and releasing designer components. The
 * import clears the grid and adds one row per data line, numbering each row header. The format
 * handler changes only column 2 of the grid.
 */
namespace RalriTor
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private void btn_Import_fromCSV_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (CSVFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string CSVFilePath = CSVFileDialog.FileName;
                    // Matches "csv" anywhere in the full path, not only as the extension.
                    if (CSVFilePath.Contains("csv"))
                    {
                        IsRunRead = false; // try to stop on test run
                        IsRunWrite = false; // try to stop on test run
                        MonitoringGridView.Rows.Clear();
                        string[] readText = System.IO.File.ReadAllLines(CSVFilePath);
                        for (int i = 1; i < readText.Length; ++i)
                        {
                            string[] fields = readText[i].Split(';');
                            // A line with fewer than eight fields throws, which ends the import at
                            // that line, keeping rows already added. Fields past the eighth are
                            // dropped.
                            MonitoringGridView.Rows.Add(fields[0], fields[1], fields[2], fields[3], fields[4], fields[5], fields[6], fields[7]);
                            MonitoringGridView.Rows[i - 1].HeaderCell.Value = string.Format("{0}", (MonitoringGridView.Rows[i - 1].Index + 1));
                        }
                        WriteToConsole("Import csv file successfully");
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("Please select csv file ...");
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Failures are only written to the log with a timestamp; no message is shown.
                MainClasses.AlarmsLogTofile(System.DateTime.Now.ToString() + " : btn_Import_fromCSV // " + ex.Message);
            }
        }

        private void GeneralFormat_ddl_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            DataFormat = GeneralFormat_ddl.Text;
            // The format is kept both on the form and in the shared MainClasses setting.
            MainClasses.DataFormat = DataFormat;
            
            // With Quantity zero or less, existing rows keep their old format.
            if(Quantity > 0)
            {
                // Only the format column (index 2) changes, in every row the grid holds (after a
                // failed Apply it can hold fewer than Quantity).
                for(int i = 0; i < MonitoringGridView.Rows.Count; i++)
                {
                    MonitoringGridView.Rows[i].Cells[2].Value = DataFormat;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
