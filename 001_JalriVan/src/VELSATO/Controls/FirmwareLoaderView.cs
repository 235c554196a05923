/*
 * Collects a firmware file name and a ROM-bootloader choice and shows load progress, but does no
 * loading itself. The Load button only raises Firmware_Load_Click with this view as sender, so the
 * handler reads FirmwareFilename and UseRomBootloader from it and reports back through Progress.
 * The browse button fills the text box from a file dialog.
 */
using System;
using System.Windows.Forms;

namespace VELSATO.Controls
{
    /// <summary>
    /// The firmware file to load, with a way to choose it, the "use ROM bootloader" check, the
    /// progress of the load and the button that starts it.
    /// </summary>
    public class FirmwareLoaderView : UserControl
    {
        private readonly GroupBox grpLoader = new GroupBox();
        private readonly TextBox txtFilename = new TextBox();
        private readonly Button btnBrowse = new Button();
        private readonly CheckBox chkUseRomBootloader = new CheckBox();
        private readonly ProgressBar prgLoad = new ProgressBar();
        private readonly Button btnLoad = new Button();

        public event EventHandler Firmware_Load_Click;

        public FirmwareLoaderView()
        {
            grpLoader.Dock = DockStyle.Fill;
            grpLoader.Text = "Firmware";
            txtFilename.SetBounds(6, 19, 202, 20);
            btnBrowse.SetBounds(214, 17, 30, 23);
            btnBrowse.Text = "...";
            btnBrowse.Click += btnBrowse_Click;
            prgLoad.SetBounds(6, 47, 178, 23);
            btnLoad.SetBounds(190, 47, 54, 23);
            btnLoad.Text = "Load";
            btnLoad.Click += btnLoad_Click;
            // The check sits on a third row, below the progress bar and the Load button.
            chkUseRomBootloader.SetBounds(6, 72, 178, 17);
            chkUseRomBootloader.Text = "Use ROM bootloader";
            grpLoader.Controls.AddRange(new Control[] { txtFilename, btnBrowse, prgLoad, btnLoad, chkUseRomBootloader });
            Controls.Add(grpLoader);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                // The first filter shows only .hex files; the second lets any file be chosen.
                dlg.Filter = "Firmware (*.hex)|*.hex|All files (*.*)|*.*";
                // The dialog opens on the current text, so a typed path is its starting point; on
                // cancel the text stays as it was.
                dlg.FileName = FirmwareFilename;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    FirmwareFilename = dlg.FileName;
                }
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            EventHandler handler = Firmware_Load_Click;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string FirmwareFilename
        {
            get { return txtFilename.Text; }
            set { txtFilename.Text = value; }
        }

        public bool UseRomBootloader
        {
            get { return chkUseRomBootloader.Checked; }
            set { chkUseRomBootloader.Checked = value; }
        }

        /// <summary>
        /// Hiding the check leaves UseRomBootloader readable with its last state.
        /// </summary>
        public bool ShowUseRomBootloader
        {
            get { return chkUseRomBootloader.Visible; }
            set { chkUseRomBootloader.Visible = value; }
        }

        /// <summary>
        /// Progress of the load, 0..100.
        /// </summary>
        public short Progress
        {
            // The bar keeps its default range of 0..100, so the setter accepts only those values;
            // the ProgressBar throws ArgumentOutOfRangeException for any other, negative ones
            // included.
            get { return (short)prgLoad.Value; }
            set { prgLoad.Value = value; }
        }
    }
}
