/*
 * Lays out a titled group box that holds an input control given by the caller plus Read and Save
 * buttons, and re-raises the button clicks as its own Read_Click and Save_Click events. Subclasses
 * pass their input through the constructor and then set the bounds of the input and the buttons,
 * since nothing here positions them.
 */
using System;
using System.Windows.Forms;

namespace VELSATO.Controls
{
    /// <summary>
    /// A group titled ValueName with Read and Save buttons, shown per ShowReadButton and
    /// ShowSaveButton, that raise Read_Click and Save_Click. The input stands in front of them.
    /// </summary>
    public class EingabeGroupBox : UserControl
    {
        protected readonly GroupBox grpValue = new GroupBox();
        protected readonly Button btnRead = new Button();
        protected readonly Button btnSave = new Button();

        public event EventHandler Read_Click;
        public event EventHandler Save_Click;

        public EingabeGroupBox(Control Input)
        {
            grpValue.Dock = DockStyle.Fill;
            btnRead.Text = "Read";
            btnRead.Click += btnRead_Click;
            btnSave.Text = "Save";
            btnSave.Click += btnSave_Click;
            grpValue.Controls.AddRange(new Control[] { Input, btnRead, btnSave });
            Controls.Add(grpValue);
        }

        private void btnRead_Click(object sender, EventArgs e)
        {
            EventHandler handler = Read_Click;
            if (handler != null)
            {
                // Raised with this control as sender, not the button, so one handler serving
                // several groups can tell them apart by the sender.
                handler(this, e);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            EventHandler handler = Save_Click;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public string ValueName
        {
            get { return grpValue.Text; }
            set { grpValue.Text = value; }
        }

        /// <summary>
        /// Both buttons start visible; hiding one does not move the other.
        /// </summary>
        public bool ShowReadButton
        {
            get { return btnRead.Visible; }
            set { btnRead.Visible = value; }
        }

        public bool ShowSaveButton
        {
            get { return btnSave.Visible; }
            set { btnSave.Visible = value; }
        }
    }
}
