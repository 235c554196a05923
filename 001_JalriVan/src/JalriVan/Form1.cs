/*
 * Windows Forms tool for one printer that keeps settings in two places: print and erase areas in
 * the printer's spooler data through winspool, and energy, erase type and material type in the
 * printer itself through an EasyPrinterComm bound to a port on the Windows printer driver. The
 * caller fills _CmdArgs before the form loads. Load reads the spooler areas, and a one-shot timer
 * started when the form is shown queries the printer. Most handlers follow one pattern: disable
 * controls, OpenInterface, send or query, ask for printer state, CloseInterface, show a dialog on
 * failure, re-enable. Erase type and material type features are gated on a firmware number of at
 * least 225 parsed from _strFirmware.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VELSATO.Interface;
using VELSATO.Printer;
using System.Threading;
using System.Runtime;
using System.IO.Ports;


namespace JalriVan
{
    public partial class Form1 : Form
    {
        #region Konstanten und Strukturen

        #region WINSPOOL-Konstanten

        /// <summary>
        /// Standard Win32 registry value type codes; REG_DWORD is the type tag sent with each area
        /// value written by RegSetPrinterInfo.
        /// </summary>
        private const UInt32 REG_NONE = 0;
        private const UInt32 REG_SZ = 1;
        private const UInt32 REG_EXPAND_SZ = 2;
        private const UInt32 REG_BINARY = 3;
        private const UInt32 REG_DWORD = 4;
        private const UInt32 REG_DWORD_LITTLE_ENDIAN = 4;
        private const UInt32 REG_DWORD_BIG_ENDIAN = 5;
        private const UInt32 REG_LINK = 6;
        private const UInt32 REG_MULTI_SZ = 7;

        /// <summary>
        /// Access rights for PRINTER_DEFAULTS.DesiredAccess; the write path requests
        /// PRINTER_ALL_ACCESS, while the read path leaves the field at zero.
        /// </summary>
        private const int PRINTER_ACCESS_ADMINISTRATOR = 4;
        private const int PRINTER_ACCESS_USE = 8;
        private const int PRINTER_ALL_ACCESS = 983052;

        #endregion

        #region Enums

        #region DriverErrors

        /// <summary>
        /// Printererors
        /// </summary>
        public enum PrinterError : Int32
        {
            /// <summary>
            /// Call results in this form are compared against NO_ERROR; any other value, negative
            /// or not, is handled as a failure.
            /// </summary>
            NO_ERROR = 0,                    // No error
            #region Basic errors
            /// <summary>
            /// Unknown error
            /// </summary>
            ERROR_UNKNOWN = -1,
            /// <summary>
            /// Communicationport not open 
            /// </summary>
            ERROR_PORT_NOT_OPEN = -2,
            /// <summary>
            /// Communicationport not available
            /// </summary>
            ERROR_PORT_NOT_AVAILABLE = -3,
            /// <summary>
            /// Communicationport already open 
            /// </summary>
            ERROR_PORT_ALREADY_OPEN = -4,
            #endregion
            #region Errors magnetic stripe reader
            /// <summary>
            /// Error:Cardreader could not read card correct
            /// </summary>
            ERROR_MAGNET_DATA = -5,
            #endregion
            #region Errors firmware loader
            /// <summary>
            /// Error:Transmitting bootloader failed
            /// </summary>
            ERROR_BOOTLADER = -6
            #endregion
        }; // enum PrinterError

        #endregion

        #endregion

        #region Structurendefinitionen
        /// <summary>
        /// Mirrors the winspool PRINTER_DEFAULTS layout field for field so it can be passed by ref
        /// to OpenPrinter; both pointers are left at IntPtr.Zero by every caller here.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype;
            public IntPtr pDevMode;
            /// <summary>
            /// Zero when reading spooler data, PRINTER_ALL_ACCESS when writing it.
            /// </summary>
            public int DesiredAccess;
        }
        #endregion

        #endregion

        #region EventHandler

        public delegate void PrinterLoaderEventHandler(object sender, PrinterLoaderEventArgs e);

        /// <summary>
        /// Holds a progress percentage and an error number as Int16 values; both start at zero, are
        /// set by the constructor and stay writable.
        /// </summary>
        public class PrinterLoaderEventArgs
        {
            #region Datamembers

            private Int16 _ErrorNumber = 0;
            private Int16 _ProgressInPercent = 0;

            #endregion

            #region Properties

            /// <summary>
            /// Listnumber of error
            /// </summary>
            public Int16 ErrorNumber
            {
                get { return _ErrorNumber; }
                set { _ErrorNumber = value; }
            }

            /// <summary>
            /// Progress in percent of end
            /// </summary>
            public Int16 ProgressInPercent
            {
                get { return _ProgressInPercent; }
                set { _ProgressInPercent = value; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Standard constructor
            /// </summary>
            /// <param name="ProgressInPercent">Progress in percent</param>
            /// <param name="ErrorNumber">List number of error</param>
            public PrinterLoaderEventArgs(Int16 ProgressInPercent, Int16 ErrorNumber)
            {
                _ProgressInPercent = ProgressInPercent;
                _ErrorNumber = ErrorNumber;
            }

            #endregion
        }
        #endregion

        #region Datamembers

        /// <summary>
        /// Set by the caller before the form loads; Form1_Load reads index 0 as the connection
        /// string and index 1 as the printer name.
        /// </summary>
        public String[] _CmdArgs;
        /// <summary>
        /// Spooler name of the printer, used both for OpenPrinter and as the Port of the driver
        /// interface opened by OpenInterface.
        /// </summary>
        private String _PrinterName = "";
        private String _PrinterConnectionString = "";
        /// <summary>
        /// Nonzero only between OpenPrinter and ClosePrinter inside RegGetPrinterInfo and
        /// RegSetPrinterInfo; both reset it to IntPtr.Zero at the end.
        /// </summary>
        private IntPtr _hPrinter = IntPtr.Zero;

        /// <summary>
        /// Area values as kept in the spooler data, filled from that data or the defaults 100 and
        /// 999 by RegGetPrinterInfo and from the up-downs by RegSetPrinterInfo.
        /// </summary>
        private int _EraseAreaStart;
        private int _EraseAreaEnd;
        private int _PrintAreaStart;
        private int _PrintAreaEnd;
        /// <summary>
        /// Last firmware string read from the printer; the initial value parses to version 0, so
        /// every firmware gate stays closed until GetPrinterInfo has read a real version.
        /// </summary>
        private String _strFirmware = "EP000000";
        /// <summary>
        /// Non-null only between OpenInterface and CloseInterface, and during a firmware load until
        /// Loader_ProgressChanged reports the end.
        /// </summary>
        private EasyPrinterComm _Printer = null;
        private BasicInterface _PInterface = null;
        private AVRBootLoaderTask _Loader = null;
        /// <summary>
        /// Last non-negative loader progress; frmLoader shows this value, so a negative error
        /// report does not replace the bar's position.
        /// </summary>
        private Int16 _LastProgress = 0;

        #endregion

        #region DLL imports

        #region Drucker Treiber-Schnittstelle

        #region Spoolerzugriffsfunktionen (WINSPOOL.DRV)

        /// <summary>
        /// Returns nonzero on success; callers here ignore the return value and test the handle
        /// instead.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int32 OpenPrinter(
            String pPrinterName,
            out IntPtr phPrinter,
            ref PRINTER_DEFAULTS pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern Int32 ClosePrinter(
            IntPtr hPrinter);

        /// <summary>
        /// Returns a Win32 error code, 0 on success; pcbNeeded receives the size the value needs.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern UInt32 GetPrinterData(
          IntPtr hPrinter,
          String pValueName,
          out UInt32 pType,
          byte[] pData,
          UInt32 nSize,
          out UInt32 pcbNeeded);

        /// <summary>
        /// Callers treat any nonzero return as a failed write.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto)]
        private static extern UInt32 SetPrinterData(
        IntPtr hPrinter,
        String pValueName,
        UInt32 Type,
        byte[] pData,
        UInt32 cbData);


        #endregion

        #endregion

        #endregion

        /// <summary>
        /// The bootloader task is created once for the form's lifetime and reused by every firmware
        /// load.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            _Loader = new AVRBootLoaderTask();
            lblVersion.Text = String.Format("Version: {0}", Application.ProductVersion);
            _strFirmware = "EP000000";
        }

        #region Eventhandler

        private void Form1_Load(object sender, EventArgs e)
        {
            // With fewer than two arguments both names stay empty, so OpenPrinter and
            // OpenInterface later run with an empty printer name.
            if (_CmdArgs.Length >= 2)
            {
                _PrinterName = _CmdArgs[1];
                _PrinterConnectionString = _CmdArgs[0];
            }
            else
            {
                _PrinterName = "";
                _PrinterConnectionString = "";
            }

            this.Text = "[DRALEFEN-U] EasyPrinter S3 Driver Tool for " + _PrinterName;
            lblConnection.Text = _PrinterName + " is connected to \"" + _PrinterConnectionString +"\"";
            // Fills the combo with the material type names before GetPrinterInfo selects one of
            // them by name.
            grpTrwMaterialType.ComboItems = BasicPrinter.GetMaterialTypes();

            // Only the spooler areas are read here; the printer itself is first queried by the
            // timer started in Form1_Shown.
            RegGetPrinterInfo();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A failed write shows a dialog inside RegSetPrinterInfo, but the form still closes.
            RegSetPrinterInfo();
            Close();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            GetPrinterInfo();
        }

        private void numPrintEnergy_Save_Click(object sender, EventArgs e)
        {
            int Error = 0;

            // The loader, energy box and the Update and OK buttons stay disabled until
            // EnableInterface at the end, on success and failure alike.
            DisableInterface();

            Error = OpenInterface();

            if (Error == (int)PrinterError.NO_ERROR)
            {
                Int16 Energy = numPrintEnergy.Value;

                Error = _Printer.SetPrintEnergy(Energy);

                // The state query's result is not assigned to Error, so only OpenInterface and
                // SetPrintEnergy decide whether the dialog appears.
                Byte State = 0;
                _Printer.PrinterState(ref State);
                CloseInterface();
            }
            if (Error != (int)PrinterError.NO_ERROR)
            {
                ShowErrorDlg("Error: Printer communication failed!!");
            }

            EnableInterface();
        }

        /// <summary>
        /// Each query writes its result into Error, so Error ends holding the last call made: the
        /// material type read when the firmware is 225 or higher, otherwise the print energy read.
        /// Earlier failures only leave their line out of txtInfo; a nonzero final Error resets the
        /// controls and shows the dialog.
        /// </summary>
        private void GetPrinterInfo()
        {
            int Error = 0;

            Error = OpenInterface();

            if (Error == (int)PrinterError.NO_ERROR)
            {
                String strData = "";
                int iData = 0;

                #region Get Firmware
                if ((Error = _Printer.GetFirmware(ref strData)) == (int)PrinterError.NO_ERROR)
                {
                    // Replaces the previous text, and the lines below append to it; if the
                    // firmware read fails, the old text stays and the new lines are added after
                    // it.
                    txtInfo.Text = "Firmware: " + strData;

                    // Updates the version used by every firmware gate in this form, including the
                    // two later in this method.
                    _strFirmware = strData;
                }
                #endregion

                #region Get Serialnumber
                if ((Error = _Printer.GetPrinterSerialNumber(ref strData)) == (int)PrinterError.NO_ERROR)
                {
                    txtInfo.Text += Environment.NewLine + "Serialnumber: " + strData;
                }
                #endregion

                #region Get IP-Address
                if ((Error = _Printer.GetPrinterIP(ref strData)) == (int)PrinterError.NO_ERROR)
                {
                    txtInfo.Text += Environment.NewLine + Environment.NewLine + "IP-Address: " + strData;
                }
                #endregion

                #region Get Subnet Mask
                if ((Error = _Printer.GetPrinterSubnetMask(ref strData)) == (int)PrinterError.NO_ERROR)
                {
                    txtInfo.Text += Environment.NewLine + "Subnetmask: " + strData;
                }
                #endregion

                #region Get MAC-Address
                if ((Error = _Printer.GetPrinterMAC(ref strData)) == (int)PrinterError.NO_ERROR)
                {
                    txtInfo.Text += Environment.NewLine + "MAC: " + strData;
                }
                #endregion

                #region Get Printenergy
                if ((Error = _Printer.GetPrintEnergy(ref iData)) == (int)PrinterError.NO_ERROR)
                {
                    // The energy box works with Int16, so the int read from the printer is
                    // narrowed here.
                    numPrintEnergy.Value = (Int16)iData;
                }
                #endregion

            #region Erasetype
                // Initial values passed by ref to GetEraseType; per the assignments below, the
                // names ending in 1 feed the X boxes and those ending in 2 the Y boxes.
                int iStart1 = 0;
                int iStart2 = 100;
                int iEnd1 = 96;
                int iEnd2 = 999;

                #region Get Erasetype

                // Firmware below 225, including an unparsable version that gives 0, skips the
                // erase type query; the X boxes and the checkbox are disabled instead.
                if (GetFirmwareVersionNumber(_strFirmware) >= 225)
                {
                    bool bIsPartialErase = false;

                    if ((Error = _Printer.GetEraseType(ref bIsPartialErase, ref iStart2, ref iEnd2, ref iStart1, ref iEnd1)) == (int)PrinterError.NO_ERROR)
                    {
                        // Changing Checked raises chkPartialErase_CheckedChanged, which already
                        // sets the maxima and, when unchecked, reloads the spooler areas; the
                        // steps below repeat this so the result also holds when Checked did not
                        // change.
                        chkPartialErase.Checked = bIsPartialErase;

                        if (bIsPartialErase == false)
                        {
                            // Full erase: the Y range goes back to 999 and the Y boxes are filled
                            // from the spooler data, not from the printer's reply.
                            numEraseStart.Maximum = 999;
                            numEraseEnd.Maximum = 999;
                            RegGetPrinterInfo();
                        }
                        else
                        {
                            // The Y range widens to 1160 before the printer's values are assigned,
                            // so a Y value above 999 is accepted. An out-of-range assignment
                            // throws; starts fall back to Minimum and ends to Maximum, e.g. a Y
                            // start of 50 becomes 100 and an X end of 120 becomes 99.
                            numEraseStart.Maximum = 1160;
                            numEraseEnd.Maximum = 1160;
                            try
                            {
                                numEraseStart.Value = iStart2;
                            }
                            catch
                            {
                                numEraseStart.Value = numEraseStart.Minimum;
                            }
                            try
                            {
                                numEraseStartX.Value = iStart1;
                            }
                            catch
                            {
                                numEraseStartX.Value = numEraseStartX.Minimum;
                            }
                            try
                            {
                                numEraseEnd.Value = iEnd2;
                            }
                            catch
                            {
                                numEraseEnd.Value = numEraseEnd.Maximum;
                            }
                            try
                            {
                                numEraseEndX.Value = iEnd1;
                            }
                            catch
                            {
                                numEraseEndX.Value = numEraseEndX.Maximum;
                            }
                        }
                        numEraseStartX.Enabled = bIsPartialErase;
                        numEraseEndX.Enabled = bIsPartialErase;
                    }
                }
                else
                {
                    // Older firmware: full erase is forced and the checkbox locked; if Checked was
                    // true, this assignment also triggers the spooler reload in
                    // chkPartialErase_CheckedChanged.
                    chkPartialErase.Checked = false;
                    numEraseStartX.Enabled = false;
                    numEraseEndX.Enabled = false;
                    numEraseEndX.Value = numEraseEndX.Minimum;
                    numEraseStartX.Value = numEraseStartX.Minimum;
                    chkPartialErase.Enabled = false;
                }
                #endregion
            #endregion

                #region TRW Material Type
                if (GetFirmwareVersionNumber(_strFirmware) >= 225)
                {
                    grpTrwMaterialType.Enabled = true;
                    TrwMaterialType trwMatType = TrwMaterialType.UNKNOWN_TYPE;
                    // This result stays in Error and is the one tested below on this firmware
                    // branch.
                    Error = _Printer.GetMaterialType(ref trwMatType);
                    grpTrwMaterialType.SelectedName = BasicPrinter.GetMaterialTypeName(trwMatType);
                }
                else
                {
                    grpTrwMaterialType.Enabled = false;
                    grpTrwMaterialType.SelectedName = BasicPrinter.GetMaterialTypeName(TrwMaterialType.UNKNOWN_TYPE);
                }

                #endregion

                // Clears the info text and sets every setting control to its minimum or unknown
                // type, replacing values this pass had already filled in.
                if (Error != (int)PrinterError.NO_ERROR)
                {
                    txtInfo.Text = "";
                    numPrintEnergy.Value = 0;
                    chkPartialErase.Checked = false;
                    numEraseStart.Value = numEraseStart.Minimum;
                    numEraseStartX.Value = numEraseStartX.Minimum;
                    numEraseEnd.Value = numEraseEnd.Minimum;
                    numEraseEndX.Value = numEraseEndX.Minimum;
                    grpTrwMaterialType.SelectedName = BasicPrinter.GetMaterialTypeName(TrwMaterialType.UNKNOWN_TYPE);
                }

                // The port is closed on both success and failure before any dialog is shown.
                CloseInterface();
            }
            // Also reached when OpenInterface failed; then no query ran and the controls keep
            // their earlier values.
            if (Error != (int)PrinterError.NO_ERROR)
            {
                ShowErrorDlg("Error: Printer communication failed!!");
            }
        }

        /// <summary>
        /// Reads the four characters after the first four as a number, e.g. "EP000230" gives 230
        /// and the initial "EP000000" gives 0. A null or shorter string, or characters there that
        /// are not a number, make Substring or Convert throw, and the catch returns 0, which fails
        /// every &gt;= 225 gate.
        /// </summary>
        private int GetFirmwareVersionNumber(String strFirmware)
        {
            int iVersion = 0;
            try
            {
                iVersion = Convert.ToInt32(strFirmware.Substring(4, 4));
            }
            catch
            {
                iVersion = 0;
            }
            return iVersion;
        }

        /// <summary>
        /// With nothing open it does nothing, so a path may call it more than once; after it, both
        /// _PInterface and _Printer are null.
        /// </summary>
        private void CloseInterface()
        {
            if (_PInterface != null)
            {
                _PInterface.ClosePort();
                _PInterface = null;
            }
            if (_Printer != null)
            {
                _Printer = null;
            }
        }


        /// <summary>
        /// Opens a synchronous port on the Windows printer driver under the spooler printer name
        /// and, on success, binds a new EasyPrinterComm to it with WaitForAnswer set. On failure
        /// both fields are null again, so callers must check the returned OpenPort code before
        /// touching _Printer, and must call CloseInterface when done.
        /// </summary>
        private int OpenInterface()
        {
            int iRet = (int)PrinterError.NO_ERROR;

            // Any earlier port is closed first, so only one port is held at a time.
            CloseInterface();

            _PInterface = new WindriverInterface();
            _PInterface.Asyncron = false;
            _PInterface.Port = _PrinterName;

            if ((iRet = _PInterface.OpenPort()) == (int)PrinterError.NO_ERROR)
            {
                _Printer = new EasyPrinterComm();
                _Printer.ComPort = _PInterface;
                _Printer.WaitForAnswer = true;
            }
            else
            {
                CloseInterface();
            }
            return iRet;
        }

        /// <summary>
        /// Same pattern as OpenInterface over a serial port named by the connection string with
        /// colons removed, e.g. "COM3:" becomes "COM3", at 57600 baud, 8 data bits, no parity, one
        /// stop bit, at least one byte per read and a Timeout of 5000.
        /// </summary>
        private int OpenSerialInterface()
        {
            int iRet = (int)PrinterError.NO_ERROR;
            CloseInterface();

            _PInterface = new SerialInterface();
            _PInterface.Asyncron = false;
            _PInterface.Port = _PrinterConnectionString.Replace(":", "");

            ((SerialInterface)_PInterface).ComBaudRate = 57600;
            ((SerialInterface)_PInterface).ComDataBits = 8;
            ((SerialInterface)_PInterface).ComParity = Parity.None;
            ((SerialInterface)_PInterface).ComStopBits = StopBits.One;
            ((SerialInterface)_PInterface).MinDataToRead = 1;
            ((SerialInterface)_PInterface).Timeout = 5000;

            if ((iRet = _PInterface.OpenPort()) == (int)PrinterError.NO_ERROR)
            {
                _Printer = new EasyPrinterComm();
                _Printer.ComPort = _PInterface;
                _Printer.WaitForAnswer = true;
            }
            else
            {
                CloseInterface();
            }
            return iRet;
        }
        private static void ShowErrorDlg(string ErrorString)
        {
            MessageBox.Show(ErrorString, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Loads the four area values from the printer's spooler data into the fields, then into
        /// the up-downs. Err -1 means the printer could not be opened, -2 that a value could not be
        /// read; any failure sets all four fields to the defaults 100 and 999, including values
        /// that were read successfully.
        /// </summary>
        private void RegGetPrinterInfo()
        {
            int Err = 0;
            UInt32 TryWin32Error = 0;
            #region Vars


            PRINTER_DEFAULTS DefaultAttribs;

            UInt32 RegType = 0;
            UInt32 RegNeeded = 0;

            byte[] RegData = new byte[4];

            DefaultAttribs = new PRINTER_DEFAULTS();
            #endregion

            #region Begin

            // DefaultAttribs is all zero, so no access right is requested explicitly; the return
            // value is ignored and the handle tested below.
            OpenPrinter(_PrinterName, out _hPrinter, ref DefaultAttribs);

            if (_hPrinter != IntPtr.Zero)
            {
                Err = 0;

                #region Erasingarea start y
                // Only the first two bytes of the 4-byte buffer are used, low byte first: bytes
                // 231 and 3 give 231 + 3 * 256 = 999. RegType and RegNeeded are not checked, and
                // the buffer is reused for all four reads.
                if ((TryWin32Error = GetPrinterData(_hPrinter, "cfgErasingArea1", out RegType, RegData, (UInt32)RegData.Length, out RegNeeded)) == 0)
                {
                    _EraseAreaStart = RegData[0] + RegData[1] * 256;
                }
                else
                {
                    Err = -2;
                }
                #endregion

                #region Erasingarea end y
                if ((TryWin32Error = GetPrinterData(_hPrinter, "cfgErasingArea2", out RegType, RegData, (UInt32)RegData.Length, out RegNeeded)) == 0)
                {
                    _EraseAreaEnd = RegData[0] + RegData[1] * 256;
                }
                else
                {
                    Err = -2;
                }
                #endregion

                #region Printarea start y
                if ((TryWin32Error = GetPrinterData(_hPrinter, "cfgPrintingArea1", out RegType, RegData, (UInt32)RegData.Length, out RegNeeded)) == 0)
                {
                    _PrintAreaStart = RegData[0] + RegData[1] * 256;
                }
                else
                {
                    Err = -2;
                }
                #endregion

                #region Printarea end y
                if ((TryWin32Error = GetPrinterData(_hPrinter, "cfgPrintingArea2", out RegType, RegData, (UInt32)RegData.Length, out RegNeeded)) == 0)
                {
                    _PrintAreaEnd = RegData[0] + RegData[1] * 256;
                }
                else
                {
                    Err = -2;
                }
                #endregion
            }
            else
            {
                Err = -1;
            }
            #endregion

            #region Error condition
            if (Err != 0)
            {
                if (Err == -1)
                {
                    _EraseAreaStart = 100;
                    _EraseAreaEnd = 999;
                    _PrintAreaStart = 100;
                    _PrintAreaEnd = 999;
                    ShowErrorDlg("Error: Printer not available!");
                }
                else if (Err == -2)
                {
                    _EraseAreaStart = 100;
                    _EraseAreaEnd = 999;
                    _PrintAreaStart = 100;
                    _PrintAreaEnd = 999;
                    // TryWin32Error holds the result of the last of the four reads, which can be 0
                    // even when an earlier read failed; only a value of 2, the Win32
                    // file-not-found code, suppresses the dialog while the defaults are still
                    // applied.
                    if (TryWin32Error != 2)
                    {
                        ShowErrorDlg("Error: Printersettings could not be read!");
                    }
                }
                else
                {
                    _EraseAreaStart = 100;
                    _EraseAreaEnd = 999;
                    _PrintAreaStart = 100;
                    _PrintAreaEnd = 999;
                    ShowErrorDlg("Error: Printersettings could not be read!");
                }
            }
            #endregion

            #region Printer settings in numeric up-downs übernehemen
            // Setting Value outside Minimum..Maximum throws; a start then falls back to Minimum
            // and an end to Maximum, e.g. a stored print start of 50 shows as 100, and an erase
            // end above the current maximum of 999 or 1160 shows as that maximum.
            try
            {
                numPrintStart.Value = _PrintAreaStart;
            }
            catch
            {
                numPrintStart.Value = numPrintStart.Minimum;
            }
            try
            {
                numPrintEnd.Value = _PrintAreaEnd;
            }
            catch
            {
                numPrintEnd.Value = numPrintEnd.Maximum;
            }

            try
            {
                numEraseStart.Value = _EraseAreaStart;
            }
            catch
            {
                numEraseStart.Value = numEraseStart.Minimum;
            }
            try
            {
                numEraseEnd.Value = _EraseAreaEnd;
            }
            catch
            {
                numEraseEnd.Value = numEraseEnd.Maximum;
            }
            #endregion

            #region End

            // Runs even when OpenPrinter failed and the handle is still zero.
            ClosePrinter(_hPrinter);

            _hPrinter = IntPtr.Zero;
            #endregion
        }

        /// <summary>
        /// Copies the four up-down values into the fields and writes them to the spooler data as
        /// REG_DWORD values. Opening requests PRINTER_ALL_ACCESS; if no handle is returned nothing
        /// is written. All four writes are tried, and any failure shows one dialog at the end
        /// without reporting which value failed.
        /// </summary>
        private void RegSetPrinterInfo()
        {
            int Err = 0;
            PRINTER_DEFAULTS DefaultAttribs;
            DefaultAttribs = new PRINTER_DEFAULTS();
            byte[] RegData = new byte[4];


            DefaultAttribs.DesiredAccess = PRINTER_ALL_ACCESS;
            OpenPrinter(_PrinterName, out _hPrinter, ref DefaultAttribs);

            if (_hPrinter != IntPtr.Zero)
            {
                Err = 0;

                _EraseAreaStart = (int)numEraseStart.Value;
                _EraseAreaEnd = (int)numEraseEnd.Value;

                _PrintAreaStart = (int)numPrintStart.Value;
                _PrintAreaEnd = (int)numPrintEnd.Value;
                #region Erasearea start
                // Bytes 0 and 1 carry the value and bytes 2 and 3 of the fresh buffer stay zero,
                // so the stored DWORD equals the value, e.g. 999 is written as 231, 3, 0, 0.
                ConvertIntTo2Bytes((int)numEraseStart.Value, RegData);
                if (SetPrinterData(_hPrinter, "cfgErasingArea1", REG_DWORD, RegData, (UInt32)RegData.Length) != 0)
                {
                    Err = -2;
                }
                #endregion

                #region Erasearea end
                ConvertIntTo2Bytes((int)numEraseEnd.Value, RegData);
                if (SetPrinterData(_hPrinter, "cfgErasingArea2", REG_DWORD, RegData, (UInt32)RegData.Length) != 0)
                {
                    Err = -2;
                }
                #endregion

                #region Printarea start
                ConvertIntTo2Bytes((int)numPrintStart.Value, RegData);
                if (SetPrinterData(_hPrinter, "cfgPrintingArea1", REG_DWORD, RegData, (UInt32)RegData.Length) != 0)
                {
                    Err = -2;
                }
                #endregion

                #region Printarea end
                ConvertIntTo2Bytes((int)numPrintEnd.Value, RegData);
                if (SetPrinterData(_hPrinter, "cfgPrintingArea2", REG_DWORD, RegData, (UInt32)RegData.Length) != 0)
                {
                    Err = -2;
                }
                #endregion

            }
            else
            {
                Err = -1;
            }
            if (Err != 0)
            {
                ShowErrorDlg("Error: Printer Setting could not be written!");
            }

            ClosePrinter(_hPrinter);

            _hPrinter = IntPtr.Zero;
        }

        /// <summary>
        /// Splits a value into low and high byte: 1160 gives 1160 % 256 = 136 and 1160 / 256 = 4.
        /// The up-downs hold values from 100 to 1160, which fit in two bytes; larger values would
        /// lose their upper bits in the byte cast.
        /// </summary>
        private void ConvertIntTo2Bytes(int Value, byte[] bData)
        {
            bData[0] = (byte)(Value % 256);
            bData[1] = (byte)(Value / 256);
        }
        /// <summary>
        /// Loads a firmware file through the bootloader task over the driver port. The file must
        /// exist; with UseRomBootloader the printer is first rebooted and given one second before
        /// programming starts.
        /// </summary>
        private void frmLoader_Firmware_Load_Click(object sender, EventArgs e)
        {
            int Error = 0;
            DisableInterface();
            Error = OpenInterface();
            if (Error == (int)PrinterError.NO_ERROR)
            {
                // The loader sends through the printer object opened above, so the port has to
                // stay open for the whole load.
                _Loader.Printer = _Printer;
                _Loader.UseDispatcher = false;

                if (System.IO.File.Exists(frmLoader.FirmwareFilename))
                {
                    if (frmLoader.UseRomBootloader)
                    {
                        Error = _Printer.PrinterReboot();
                        Thread.Sleep(1000);
                    }

                    // On the success path the port stays open and the controls stay disabled.
                    // Loader_ProgressChanged closes the port and re-enables them when the load
                    // finishes or fails. A failed reboot or a failed start does it here.
                    if (Error == (int)AVRBootLoaderTask.ThreadErrorCodes.NO_ERROR)
                    {
                        // Subscribed before programming starts; every end path unsubscribes with a
                        // new delegate, which removes this one because delegates for the same
                        // method and target compare equal.
                        _Loader.ProgressChanged += new AVRBootLoaderTask.ProgressChangedEventHandler(Loader_ProgressChanged);

                        Error = _Loader.AvrBootloaderProgram(frmLoader.FirmwareFilename);
                    }

                    if (Error != 0)
                    {
                        _Loader.ProgressChanged -= new AVRBootLoaderTask.ProgressChangedEventHandler(Loader_ProgressChanged);
                        CloseInterface();
                        System.Windows.Forms.MessageBox.Show("Firmwarefile could not be loaded!", "Error Firmwareloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Error = (int)PrinterError.ERROR_BOOTLADER;
                        EnableInterface();
                    }
                }
                else
                {
                    CloseInterface();
                    System.Windows.Forms.MessageBox.Show("Firmwarefile does not exist!", "Error Firmwarefile", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    EnableInterface();
                }
            }
            else
            {
                ShowErrorDlg("Error: Printer communication failed!!");
                EnableInterface();
            }
        }

        /// <summary>
        /// Runs on whatever thread the loader raises it from and hands the work to the UI thread. A
        /// negative percent means failure and 100 means completion; both unsubscribe, close the
        /// port and re-enable the controls, and failure also shows a dialog.
        /// </summary>
        private void Loader_ProgressChanged(Int32 ProgressPercent)
        {
            MethodInvoker Invoke = new MethodInvoker(
                delegate
                {
                    if (ProgressPercent >= 0)
                    {
                        _LastProgress = (Int16)ProgressPercent;

                        if (ProgressPercent == 100)
                        {
                            _Loader.ProgressChanged -= new AVRBootLoaderTask.ProgressChangedEventHandler(Loader_ProgressChanged);
                            CloseInterface();
                            EnableInterface();
                        }
                    }
                    else
                    {
                        _Loader.ProgressChanged -= new AVRBootLoaderTask.ProgressChangedEventHandler(Loader_ProgressChanged);
                        CloseInterface();
                        System.Windows.Forms.MessageBox.Show("Firmwarefile could not be loaded!", "Error Firmwareloader", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        EnableInterface();

                    }
                    frmLoader.Progress = _LastProgress;
                }
                );
            // Control.Invoke waits until the UI thread has run the delegate, so the loader's
            // thread is held during the update, including while a failure dialog is open.
            this.Invoke(Invoke);
        }

        #endregion

        /// <summary>
        /// Defers the first printer query until the form is visible; the timer fires only once
        /// because its tick handler stops it before doing anything else.
        /// </summary>
        private void Form1_Shown(object sender, EventArgs e)
        {
            timUpdate.Interval = 25;
            timUpdate.Start();
        }

        private void timUpdate_Tick(object sender, EventArgs e)
        {
            // Stopping the timer before the query makes it one-shot, so a slow GetPrinterInfo is
            // not entered again by a second tick.
            timUpdate.Enabled = false;
            GetPrinterInfo();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            _Loader = null;
        }
        /// <summary>
        /// Covers only the firmware loader, the energy box and the Update and OK buttons; the
        /// erase, material type and checkbox controls keep their state.
        /// </summary>
        private void DisableInterface()
        {
            frmLoader.Enabled = false;
            numPrintEnergy.Enabled = false;
            btnUpdate.Enabled = false;
            btnOK.Enabled = false;
        }
        private void EnableInterface()
        {
            frmLoader.Enabled = true;
            numPrintEnergy.Enabled = true;
            btnUpdate.Enabled = true;
            btnOK.Enabled = true;
        }

        /// <summary>
        /// Sends the erase area to the printer, then stores all four areas in the spooler data and
        /// asks for printer state. With firmware below 225 no erase command is sent, but if the
        /// port opened the spooler data is still written.
        /// </summary>
        private void btnSaveErase_Click(object sender, EventArgs e)
        {
            int Error = 0;
            DisableInterface();
            Error = OpenInterface();

            if ((GetFirmwareVersionNumber(_strFirmware) >= 225) && (Error == (int)PrinterError.NO_ERROR))
            {
                // Partial erase sends both ranges as Y start, Y end, X start, X end plus a flag;
                // full erase sends only the Y range.
                if (chkPartialErase.Checked == true)
                {
                    int X1 = (int)numEraseStartX.Value;
                    int Y1 = (int)numEraseStart.Value;
                    int X2 = (int)numEraseEndX.Value;
                    int Y2 = (int)numEraseEnd.Value;
                    Error = _Printer.SendEraseArea(Y1, Y2, X1, X2, true);
                }
                else
                {
                    int Y1 = (int)numEraseStart.Value;
                    int Y2 = (int)numEraseEnd.Value;
                    Error = _Printer.SendEraseArea(Y1, Y2);
                }
            }

            if (Error == (int)PrinterError.NO_ERROR)
            {
                // Runs only after the printer accepted the area or no command was needed;
                // RegSetPrinterInfo shows its own dialog on failure and leaves Error unchanged.
                RegSetPrinterInfo();
            }

            if (Error == (int)PrinterError.NO_ERROR)
            {
                Byte State = 0;
                Error = _Printer.PrinterState(ref State);
            }

            CloseInterface();

            if (Error != (int)PrinterError.NO_ERROR)
            {
                ShowErrorDlg("Error: Printer communication failed!!");
            }

            EnableInterface();

        }

        /// <summary>
        /// Also raised when GetPrinterInfo changes Checked. Unchecking reloads the Y values from
        /// spooler data while the maximum may still be 1160, then lowers it to 999; NumericUpDown
        /// clamps a larger value to the new maximum. Checking only widens the Y range and keeps the
        /// current values.
        /// </summary>
        private void chkPartialErase_CheckedChanged(object sender, EventArgs e)
        {
            numEraseStartX.Enabled = chkPartialErase.Checked;
            numEraseEndX.Enabled = chkPartialErase.Checked;
            if (chkPartialErase.Checked == false)
            {
                RegGetPrinterInfo();
                numEraseStart.Maximum = 999;
                numEraseEnd.Maximum = 999;
            }
            else
            {
                numEraseStart.Maximum = 1160;
                numEraseEnd.Maximum = 1160;
            }
        }

        /// <summary>
        /// Reads the material type into the combo when the firmware is 225 or higher; with older
        /// firmware the port is only opened, asked for state and closed.
        /// </summary>
        private void grpTrwMaterialType_Read_Click(object sender, EventArgs e)
        {
            int Error = 0;
            DisableInterface();
            Error = OpenInterface();

            if ((GetFirmwareVersionNumber(_strFirmware) >= 225) && (Error == (int)PrinterError.NO_ERROR))
            {
                TrwMaterialType MType = TrwMaterialType.UNKNOWN_TYPE;
                Error = _Printer.GetMaterialType(ref MType);
                grpTrwMaterialType.SelectedName = BasicPrinter.GetMaterialTypeName(MType);
            }

            if (Error == (int)PrinterError.NO_ERROR)
            {
                Byte State = 0;
                Error = _Printer.PrinterState(ref State);
            }

            CloseInterface();

            if (Error != (int)PrinterError.NO_ERROR)
            {
                ShowErrorDlg("Error: Printer communication failed!!");
            }

            EnableInterface();
        }

        /// <summary>
        /// Writes the selected combo name back to the printer, mapped to a material type by
        /// BasicPrinter.GetMaterialTypeValue; the state query afterwards decides the final Error
        /// when the write succeeded.
        /// </summary>
        private void grpTrwMaterialType_Save_Click(object sender, EventArgs e)
        {
            int Error = 0;
            DisableInterface();
            Error = OpenInterface();

            if ((GetFirmwareVersionNumber(_strFirmware) >= 225) && (Error == (int)PrinterError.NO_ERROR))
            {
                TrwMaterialType MType = BasicPrinter.GetMaterialTypeValue(grpTrwMaterialType.SelectedName);
                Error = _Printer.SetMaterialType(MType);
            }

            if (Error == (int)PrinterError.NO_ERROR)
            {
                Byte State = 0;
                Error = _Printer.PrinterState(ref State);
            }

            CloseInterface();

            if (Error != (int)PrinterError.NO_ERROR)
            {
                ShowErrorDlg("Error: Printer communication failed!!");
            }

            EnableInterface();

        }
    }
}
