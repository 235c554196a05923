using System;
using System.Linq;
using System.Windows.Forms;

namespace VELSATO.Controls
{
    /// <summary>
    /// A group titled ValueName with a drop-down list of ComboItems and Read/Save buttons.
    /// </summary>
    public class EingabeComboGroupBox : UserControl
    {
        private readonly GroupBox grpValue = new GroupBox();
        private readonly ComboBox cmbValue = new ComboBox();
        private readonly Button btnRead = new Button();
        private readonly Button btnSave = new Button();

        public event EventHandler Read_Click;
        public event EventHandler Save_Click;

        public EingabeComboGroupBox()
        {
            grpValue.Dock = DockStyle.Fill;
            cmbValue.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbValue.SetBounds(6, 19, 120, 21);
            btnRead.Text = "Read";
            btnRead.Click += (sender, e) => Read_Click?.Invoke(this, e);
            btnSave.Text = "Save";
            btnSave.Click += (sender, e) => Save_Click?.Invoke(this, e);
            ButtonWidth = 54;
            grpValue.Controls.AddRange(new Control[] { cmbValue, btnRead, btnSave });
            Controls.Add(grpValue);
        }

        public string ValueName
        {
            get { return grpValue.Text; }
            set { grpValue.Text = value; }
        }

        public string[] ComboItems
        {
            get { return cmbValue.Items.Cast<string>().ToArray(); }
            set
            {
                cmbValue.Items.Clear();
                cmbValue.Items.AddRange(value);
            }
        }

        public int SelectedIdx
        {
            get { return cmbValue.SelectedIndex; }
            set { cmbValue.SelectedIndex = value; }
        }

        public string SelectedName
        {
            get { return cmbValue.SelectedItem as string; }
            set { cmbValue.SelectedIndex = cmbValue.Items.IndexOf(value); }
        }

        /// <summary>
        /// The width of each button; the buttons stand side by side after the list.
        /// </summary>
        public int ButtonWidth
        {
            get { return btnRead.Width; }
            set
            {
                btnRead.SetBounds(132, 18, value, 23);
                btnSave.SetBounds(136 + value, 18, value, 23);
            }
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
