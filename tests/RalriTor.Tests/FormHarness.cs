using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace RalriTor.Tests
{
    /// <summary>
    /// Starts the real MainForm in a fresh working directory (the directory the program keeps its
    /// settings in) and reaches its private handlers and state as the designer wires them.
    /// </summary>
    public sealed class FormHarness : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        readonly string oldDirectory = Directory.GetCurrentDirectory();
        public readonly string Directory_;
        public readonly MainForm Form;

        public FormHarness(string directory = null)
        {
            Directory_ = directory ?? Path.Combine(Path.GetTempPath(), "ralritor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Directory_);
            Directory.SetCurrentDirectory(Directory_);
            Form = new MainForm();
            Form.Show();
            Application.DoEvents();
        }

        public T Get<T>(string name)
        {
            var field = typeof(MainForm).GetField(name, Any);
            return (T)field.GetValue(Form);
        }

        public T Control<T>(string name) where T : Control => Get<T>(name);

        public object Call(string method, params object[] args)
        {
            var result = typeof(MainForm).GetMethod(method, Any).Invoke(Form, args);
            Application.DoEvents();
            return result;
        }

        /// <summary>Clicks a button the way the designer wires it: through its Click handler.</summary>
        public void Click(string button)
        {
            typeof(Control).GetMethod("OnClick", Any).Invoke(Control<Button>(button), new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        public DataGridView Grid => Control<DataGridView>("MonitoringGridView");

        public string Cell(int row, int column) => Convert.ToString(Grid.Rows[row].Cells[column].Value);

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            Application.DoEvents();
            Directory.SetCurrentDirectory(oldDirectory);
        }
    }
}
