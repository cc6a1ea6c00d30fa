using EasyModbus;
using System.Windows.Forms;

namespace RalriTor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Takes no arguments, so the target cannot receive data through this call.
        /// </summary>
        delegate void UpdateReceiveDataCallback();
    }
}
