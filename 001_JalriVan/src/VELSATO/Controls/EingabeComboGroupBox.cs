using System;
using System.Linq;
using System.Windows.Forms;

namespace VELSATO.Controls
{
    /// <summary>
    /// A group titled ValueName with a drop-down list of ComboItems and Read/Save buttons.
    /// </summary>
    public class EingabeComboGroupBox : EingabeGroupBox
    {
        private readonly ComboBox cmbValue;

        public EingabeComboGroupBox() : this(new ComboBox())
        {
        }

        private EingabeComboGroupBox(ComboBox Input) : base(Input)
        {
            cmbValue = Input;
            cmbValue.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbValue.SetBounds(6, 19, 120, 21);
            ButtonWidth = 54;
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
    }
}
