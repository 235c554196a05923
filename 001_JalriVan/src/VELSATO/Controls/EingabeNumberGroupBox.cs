using System;
using System.Windows.Forms;

namespace VELSATO.Controls
{
    /// <summary>
    /// A group titled ValueName with a number box from MinValue to MaxValue and Read/Save buttons.
    /// A Value outside that range is shown as the nearest bound.
    /// </summary>
    public class EingabeNumberGroupBox : EingabeGroupBox
    {
        private readonly NumericUpDown numValue;

        public EingabeNumberGroupBox() : this(new NumericUpDown())
        {
        }

        private EingabeNumberGroupBox(NumericUpDown Input) : base(Input)
        {
            numValue = Input;
            numValue.SetBounds(6, 19, 80, 20);
            btnRead.SetBounds(130, 17, 54, 23);
            btnSave.SetBounds(190, 17, 54, 23);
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
            set { numValue.Value = Math.Min(Math.Max(value, numValue.Minimum), numValue.Maximum); }
        }
    }
}
