using System;
using System.Windows.Forms;

namespace VELSATO.Controls
{
    /// <summary>
    /// A group titled ValueName with a number box from MinValue to MaxValue and Read/Save buttons.
    /// </summary>
    public class EingabeNumberGroupBox : UserControl
    {
        private readonly GroupBox grpValue = new GroupBox();
        private readonly NumericUpDown numValue = new NumericUpDown();
        private readonly Button btnRead = new Button();
        private readonly Button btnSave = new Button();

        public event EventHandler Read_Click;
        public event EventHandler Save_Click;

        public EingabeNumberGroupBox()
        {
            grpValue.Dock = DockStyle.Fill;
            numValue.SetBounds(6, 19, 80, 20);
            btnRead.SetBounds(130, 17, 54, 23);
            btnRead.Text = "Read";
            btnRead.Click += (sender, e) => Read_Click?.Invoke(this, e);
            btnSave.SetBounds(190, 17, 54, 23);
            btnSave.Text = "Save";
            btnSave.Click += (sender, e) => Save_Click?.Invoke(this, e);
            grpValue.Controls.AddRange(new Control[] { numValue, btnRead, btnSave });
            Controls.Add(grpValue);
        }

        public string ValueName
        {
            get { return grpValue.Text; }
            set { grpValue.Text = value; }
        }

        public short MinValue
        {
            get { return (short)numValue.Minimum; }
            set { numValue.Minimum = value; }
        }

        public short MaxValue
        {
            get { return (short)numValue.Maximum; }
            set { numValue.Maximum = value; }
        }

        public short Value
        {
            get { return (short)numValue.Value; }
            set { numValue.Value = value; }
        }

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
