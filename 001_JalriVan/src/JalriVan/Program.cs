using System;
using System.Windows.Forms;

namespace JalriVan
{
    static class Program
    {
        /// <summary>
        /// Started by the printer driver as JalriVan.exe &lt;connection&gt; &lt;printer name&gt;.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Form1 form = new Form1();
            form._CmdArgs = args;
            Application.Run(form);
        }
    }
}
