/*
 * Drives Form1 end to end through FormDriver against a TestPrinter folder. It checks what the form
 * shows at start, what it writes back to the printer's printer.txt state and to the driver
 * settings, and the texts of the dialogs it raises. Tests that check saved settings open two
 * FormDrivers in turn inside one TestPrinter, so the second form starts from what the first one
 * wrote. InterfaceTests works below the form: ScriptedInterface replaces BasicInterface's
 * transport with a queue of canned answers, so the return codes of EasyPrinterComm and
 * BasicPrinter and the exact bytes they send can be checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VELSATO.Controls;
using VELSATO.Interface;
using VELSATO.Printer;
using Xunit;

namespace JalriVan.Tests
{
    /// <summary>
    /// Each test creates its TestPrinter before its FormDriver, so WINSPOOL_DIR is set before the
    /// form first queries the printer.
    /// </summary>
    public class Form1Tests
    {
        [Fact]
        public void StartShowsTitleConnectionMaterialTypesAndDefaultAreasWithoutDialog()
        {
            // The using blocks dispose in reverse order, so the form is closed before TestPrinter
            // deletes the folder under it.
            using (new TestPrinter())
            using (FormDriver driver = new FormDriver())
            {
                Assert.Equal("[DRALEFEN-U] EasyPrinter S3 Driver Tool for Test Printer", driver.Form.Text);
                // USB001 and the printer name are the two command-line arguments that FormDriver
                // hands the form.
                Assert.Equal("Test Printer is connected to \"USB001\"", driver.Get<Label>("lblConnection").Text);
                Assert.StartsWith("Version: ", driver.Get<Label>("lblVersion").Text);
                Assert.Equal(BasicPrinter.GetMaterialTypes(), driver.Get<EingabeComboGroupBox>("grpTrwMaterialType").ComboItems);
                // With no saved settings, the print and erase areas both default to 100 through
                // 999.
                Assert.Equal(new decimal[] { 100, 999, 100, 999 },
                    new[] { "numPrintStart", "numPrintEnd", "numEraseStart", "numEraseEnd" }.Select(driver.Number));
                // Dialogs is empty only if no message box appeared at any point since the form was
                // created, because the answerer records every one.
                Assert.Empty(driver.Dialogs);
            }
        }

        [Fact]
        public void AnUnknownPrinterIsReportedTwice()
        {
            using (new TestPrinter())
            using (FormDriver driver = new FormDriver("No Such Printer"))
            {
                // One unknown printer name gives two dialogs, and Dialogs must match both texts
                // exactly and in this order.
                Assert.Equal(new[] { "Error: Printer not available!", "Error: Printer communication failed!!" }, driver.Dialogs);
            }
        }

        [Fact]
        public void PrinterInfoShowsIdentityEnergyPartialEraseAndMaterial()
        {
            // The text in more is appended after the fixed identity lines of printer.txt, adding
            // the energy, material and erase state the form reads at start.
            using (new TestPrinter(more: "energy=+050\nmaterial=3\nerasetype=2\nerasearea=051050421100\n"))
            using (FormDriver driver = new FormDriver())
            {
                string info = driver.Get<TextBox>("txtInfo").Text;
                foreach (string line in new[] { "Firmware: EP0002251A", "Serialnumber: 0012345678", "IP-Address: 192.0.2.10",
                    "Subnetmask: 255.255.255.0", "MAC: 00A0B1C2D3E4" })
                {
                    Assert.Contains(line, info);
                }
                Assert.Equal(20, driver.Get<EingabeNumberGroupBox>("numPrintEnergy").Value);
                Assert.Equal("BLACK TYPE 2", driver.Get<EingabeComboGroupBox>("grpTrwMaterialType").SelectedName);
                Assert.True(driver.Get<CheckBox>("chkPartialErase").Checked);
                // The test pairs erasearea 051050421100 with 5, 1050, 42, 1100: a two-digit X
                // start, a four-digit Y start, then the same two fields for the end.
                Assert.Equal(new decimal[] { 5, 1050, 42, 1100 },
                    new[] { "numEraseStartX", "numEraseStart", "numEraseEndX", "numEraseEnd" }.Select(driver.Number));
                Assert.Empty(driver.Dialogs);
            }
        }

        [Fact]
        public void AnAnswerThatCannotBeReadClearsTheInfoAndIsReported()
        {
            // material=9 is an answer the form cannot read; that one failure both blanks txtInfo
            // and raises a single dialog, even though the identity lines are still in printer.txt.
            using (new TestPrinter(more: "material=9\n"))
            using (FormDriver driver = new FormDriver())
            {
                Assert.Equal("", driver.Get<TextBox>("txtInfo").Text);
                Assert.Equal(new[] { "Error: Printer communication failed!!" }, driver.Dialogs);
            }
        }

        [Fact]
        public void OkWritesTheAreasToTheDriverSettingsForTheNextStart()
        {
            using (new TestPrinter())
            {
                // Only the four area controls change here; the second form below must see them.
                using (FormDriver driver = new FormDriver())
                {
                    driver.Get<NumericUpDown>("numPrintStart").Value = 150;
                    driver.Get<NumericUpDown>("numPrintEnd").Value = 900;
                    driver.Get<NumericUpDown>("numEraseStart").Value = 200;
                    driver.Get<NumericUpDown>("numEraseEnd").Value = 800;
                    driver.Get<Button>("btnOK").PerformClick();
                    // OK hides the form instead of leaving it shown.
                    Assert.False(driver.Form.Visible);
                }
                // A second form in the same TestPrinter starts from the settings the first one
                // wrote on OK; had OK not saved them, it would show the defaults 100, 999, 100,
                // 999.
                using (FormDriver driver = new FormDriver())
                {
                    Assert.Equal(new decimal[] { 150, 900, 200, 800 },
                        new[] { "numPrintStart", "numPrintEnd", "numEraseStart", "numEraseEnd" }.Select(driver.Number));
                    Assert.Empty(driver.Dialogs);
                }
            }
        }

        [Fact]
        public void PrintEnergyIsSentAndReadBackOnUpdate()
        {
            using (TestPrinter printer = new TestPrinter())
            using (FormDriver driver = new FormDriver())
            {
                EingabeNumberGroupBox energy = driver.Get<EingabeNumberGroupBox>("numPrintEnergy");
                energy.Value = -5;
                // Call invokes the private Save handler directly, as the button's Click would; the
                // value -5 is stored as a sign and three digits, -005.
                driver.Call("numPrintEnergy_Save_Click");
                Assert.Equal("-005", printer.State("energy"));

                // Setting 0 first shows that Update takes the value from the printer and not from
                // the control, because only a read can give back -5.
                energy.Value = 0;
                driver.Get<Button>("btnUpdate").PerformClick();
                Assert.Equal(-5, energy.Value);
                Assert.True(energy.Enabled);
                Assert.Empty(driver.Dialogs);
            }
        }

        [Fact]
        public void EraseAreaIsSentPartialOrNormalAndWrittenToTheDriverSettings()
        {
            using (TestPrinter printer = new TestPrinter())
            {
                using (FormDriver driver = new FormDriver())
                {
                    // Partial erase sends erase type 2 with the X bounds. Traced: X 10, Y 1000, X
                    // 80 and Y 1150 give 10 1000 80 1150 as two-digit and four-digit fields.
                    driver.Get<CheckBox>("chkPartialErase").Checked = true;
                    driver.Get<NumericUpDown>("numEraseStartX").Value = 10;
                    driver.Get<NumericUpDown>("numEraseEndX").Value = 80;
                    driver.Get<NumericUpDown>("numEraseStart").Value = 1000;
                    driver.Get<NumericUpDown>("numEraseEnd").Value = 1150;
                    driver.Call("btnSaveErase_Click");
                    Assert.Equal("2", printer.State("erasetype"));
                    Assert.Equal("101000801150", printer.State("erasearea"));
                }
                // A new form reads the partial mode and all four bounds back from the printer
                // state.
                using (FormDriver driver = new FormDriver())
                {
                    Assert.True(driver.Get<CheckBox>("chkPartialErase").Checked);
                    Assert.Equal(new decimal[] { 10, 1000, 80, 1150 },
                        new[] { "numEraseStartX", "numEraseStart", "numEraseEndX", "numEraseEnd" }.Select(driver.Number));

                    // Normal erase is sent as type 1. The X fields come out as 00 and 96 even
                    // though the X controls still hold 10 and 80, so Y values of 200 and 800 give
                    // 000200960800.
                    driver.Get<CheckBox>("chkPartialErase").Checked = false;
                    driver.Get<NumericUpDown>("numEraseStart").Value = 200;
                    driver.Get<NumericUpDown>("numEraseEnd").Value = 800;
                    driver.Call("btnSaveErase_Click");
                    Assert.Equal("1", printer.State("erasetype"));
                    Assert.Equal("000200960800", printer.State("erasearea"));
                    Assert.Empty(driver.Dialogs);
                }
            }
        }

        [Fact]
        public void FirmwareBelow225SendsNoEraseAreaButWritesTheDriverSettings()
        {
            // This firmware string replaces the default EP0002251A. With it, the partial-erase box
            // and the material type are disabled and no erase area is sent, yet the Y area still
            // reaches the driver settings.
            using (TestPrinter printer = new TestPrinter("EP0002001A"))
            {
                using (FormDriver driver = new FormDriver())
                {
                    Assert.False(driver.Get<CheckBox>("chkPartialErase").Enabled);
                    Assert.False(driver.Get<EingabeComboGroupBox>("grpTrwMaterialType").Enabled);
                    driver.Get<NumericUpDown>("numEraseStart").Value = 300;
                    driver.Call("btnSaveErase_Click");
                    // State returns null because printer.txt has no erasearea line at all.
                    Assert.Null(printer.State("erasearea"));
                }
                using (FormDriver driver = new FormDriver())
                {
                    Assert.Equal(300, driver.Number("numEraseStart"));
                    Assert.Empty(driver.Dialogs);
                }
            }
        }

        [Fact]
        public void PartialEraseCheckBoxEnablesXAndReloadsYWhenUnchecked()
        {
            using (new TestPrinter())
            using (FormDriver driver = new FormDriver())
            {
                // Checking partial erase enables the X bounds and raises the Y maximum from 999 to
                // 1160.
                CheckBox partial = driver.Get<CheckBox>("chkPartialErase");
                NumericUpDown start = driver.Get<NumericUpDown>("numEraseStart");
                partial.Checked = true;
                Assert.True(driver.Get<NumericUpDown>("numEraseStartX").Enabled);
                Assert.Equal(1160, start.Maximum);
                start.Value = 1100;

                // Unchecking lowers the maximum back to 999 and reloads Y, so 1100 is replaced by
                // the saved 100 rather than clipped to 999.
                partial.Checked = false;
                Assert.False(driver.Get<NumericUpDown>("numEraseEndX").Enabled);
                Assert.Equal(999, start.Maximum);
                Assert.Equal(100, start.Value);
            }
        }

        [Fact]
        public void MaterialTypeIsSavedToAndReadFromThePrinter()
        {
            using (TestPrinter printer = new TestPrinter())
            using (FormDriver driver = new FormDriver())
            {
                EingabeComboGroupBox material = driver.Get<EingabeComboGroupBox>("grpTrwMaterialType");
                // HIGH QUALITY is saved to the printer as material 4.
                material.SelectedName = "HIGH QUALITY";
                driver.Call("grpTrwMaterialType_Save_Click");
                Assert.Equal("4", printer.State("material"));

                // UNKNOWN TYPE is set only so the Read handler can visibly overwrite it with what
                // the printer holds.
                material.SelectedName = "UNKNOWN TYPE";
                driver.Call("grpTrwMaterialType_Read_Click");
                Assert.Equal("HIGH QUALITY", material.SelectedName);
                Assert.Empty(driver.Dialogs);
            }
        }

        /// <summary>
        /// The data as Intel HEX, 16 bytes a record from address 0.
        /// </summary>
        static string IntelHex(byte[] data)
        {
            StringBuilder hex = new StringBuilder();
            // Each record holds a byte count, two address bytes (high byte first), record type 0,
            // up to 16 data bytes and a checksum. For 300 bytes the last record starts at offset
            // 288 = 0x0120, so it has count 12 and address bytes 01 20.
            for (int offset = 0; offset < data.Length; offset += 16)
            {
                // The two address bytes can hold offset only while it is below 65536.
                byte[] record = new byte[] { (byte)Math.Min(16, data.Length - offset), (byte)(offset >> 8), (byte)offset, 0 }
                    .Concat(data.Skip(offset).Take(16)).ToArray();
                byte sum = 0;
                foreach (byte b in record) sum += b;
                // The checksum is the two's complement of the byte sum: sum wraps modulo 256 in a
                // byte, and (byte)-sum makes the whole record add up to 0.
                hex.Append(':').Append(BitConverter.ToString(record).Replace("-", "")).AppendFormat("{0:X2}\n", (byte)-sum);
            }
            // :00000001FF is the Intel HEX end-of-file record.
            return hex.Append(":00000001FF\n").ToString();
        }

        [Fact]
        public void FirmwareLoadProgramsTheFileIntoThePrinter()
        {
            using (TestPrinter printer = new TestPrinter())
            using (FormDriver driver = new FormDriver())
            {
                byte[] data = new byte[300];
                // Seed 1 gives the same 300 bytes on every run.
                new Random(1).NextBytes(data);
                // The file goes in the root folder above the printer folder, which TestPrinter
                // deletes on Dispose.
                string file = Path.Combine(printer.Folder, "..", "firmware.hex");
                File.WriteAllText(file, IntelHex(data));
                FirmwareLoaderView loader = driver.Get<FirmwareLoaderView>("frmLoader");
                loader.FirmwareFilename = file;
                driver.Call("frmLoader_Firmware_Load_Click");
                // The load is not finished when the handler returns, so Pump keeps messages
                // flowing until the loader is enabled again; it fails after 20 seconds.
                FormDriver.Pump(() => loader.Enabled);

                Assert.Equal(100, loader.Progress);
                byte[] flash = File.ReadAllBytes(Path.Combine(printer.Folder, "flash.bin"));
                // flash.bin holds the data first, and every byte after it is expected to be 0xFF.
                Assert.Equal(data, flash.Take(data.Length));
                Assert.All(flash.Skip(data.Length), b => Assert.Equal(0xFF, b));
                Assert.Empty(driver.Dialogs);
            }
        }

        [Fact]
        public void FirmwareLoadReportsAMissingOrBrokenFile()
        {
            using (TestPrinter printer = new TestPrinter())
            using (FormDriver driver = new FormDriver())
            {
                FirmwareLoaderView loader = driver.Get<FirmwareLoaderView>("frmLoader");
                loader.FirmwareFilename = Path.Combine(printer.Folder, "missing.hex");
                driver.Call("frmLoader_Firmware_Load_Click");
                // A failed load re-enables the loader before the handler returns, so no Pump is
                // needed.
                Assert.True(loader.Enabled);

                // printer.txt exists but is not Intel HEX, which gives the load error.
                loader.FirmwareFilename = Path.Combine(printer.Folder, "printer.txt");
                driver.Call("frmLoader_Firmware_Load_Click");
                Assert.True(loader.Enabled);

                // The ROM bootloader's reboot command fails: the printer is switched off.
                loader.FirmwareFilename = Path.Combine(printer.Folder, "..", "firmware.hex");
                File.WriteAllText(loader.FirmwareFilename, IntelHex(new byte[16]));
                // Deleting printer.txt leaves the printer unreachable when the reboot command is
                // sent.
                File.Delete(Path.Combine(printer.Folder, "printer.txt"));
                loader.UseRomBootloader = true;
                driver.Call("frmLoader_Firmware_Load_Click");
                Assert.True(loader.Enabled);
                // After the failed reboot the form holds no printer interface.
                Assert.Null(driver.Get<object>("_PInterface"));
                Assert.Equal(new[] { "Firmwarefile does not exist!", "Firmwarefile could not be loaded!", "Firmwarefile could not be loaded!" }, driver.Dialogs);
                // Nothing was programmed, so no flash.bin exists.
                Assert.False(File.Exists(Path.Combine(printer.Folder, "flash.bin")));
            }
        }
    }

    public class InterfaceTests
    {
        /// <summary>
        /// A printer that answers each command with the next of Answers (null or none: no answer)
        /// and keeps what was written; with Broken set, every write fails.
        /// </summary>
        class ScriptedInterface : BasicInterface
        {
            /// <summary>
            /// Code page 28591 maps each byte to one char and back again, so written bytes and
            /// queued answers survive the trip as strings.
            /// </summary>
            static readonly Encoding Latin1 = Encoding.GetEncoding(28591);
            public readonly Queue<string> Answers = new Queue<string>();
            public readonly List<string> Written = new List<string>();
            public bool Broken;
            /// <summary>
            /// The bytes of the current answer that have not been read yet.
            /// </summary>
            byte[] pending = new byte[0];

            protected override bool OpenTransport() { return true; }
            protected override void CloseTransport() { }
            /// <summary>
            /// Every write dequeues one answer and replaces anything still unread, even when Broken
            /// makes the write report failure; a null or missing answer leaves nothing to read.
            /// </summary>
            protected override bool WriteTransport(byte[] Data, int Length)
            {
                Written.Add(Latin1.GetString(Data, 0, Length));
                string answer = Answers.Count > 0 ? Answers.Dequeue() : null;
                pending = answer == null ? new byte[0] : Latin1.GetBytes(answer);
                return !Broken;
            }
            /// <summary>
            /// Returns at most Count bytes and keeps the rest for the next read; a return of 0
            /// means no data, which is how a silent printer looks here.
            /// </summary>
            protected override int ReadTransport(byte[] Buffer, int Offset, int Count)
            {
                int n = Math.Min(Count, pending.Length);
                Array.Copy(pending, 0, Buffer, Offset, n);
                pending = pending.Skip(n).ToArray();
                return n;
            }
        }

        static EasyPrinterComm Connect(ScriptedInterface port)
        {
            // Timeout is set before OpenPort opens the port; the port is then handed to the
            // EasyPrinterComm.
            port.Timeout = 100;
            port.OpenPort();
            return new EasyPrinterComm { ComPort = port, WaitForAnswer = true };
        }

        [Fact]
        public void ASilentPrinterEndsInAnErrorNotAHang()
        {
            // No answers are queued, so every read returns 0, and each call must fail with a
            // non-zero code instead of waiting forever.
            EasyPrinterComm printer = Connect(new ScriptedInterface());
            string firmware = "";
            int energy = 0;
            byte[] answer = new byte[1];
            int received = 0;

            Assert.NotEqual(0, printer.GetFirmware(ref firmware));
            Assert.NotEqual(0, printer.GetPrintEnergy(ref energy));
            Assert.NotEqual(0, printer.ReadPrinterData(ref answer, 1, ref received));
        }

        [Fact]
        public void PrintheadStateReportsAFailedOrUnfinishedMeasurement()
        {
            string state = "";
            ScriptedInterface failed = new ScriptedInterface();
            // Answers go to successive commands: the second answer, 12345-7890, is expected to
            // give -5 and a state of nine dashes.
            foreach (string answer in new[] { "**********", "12345-7890", "1234567890" }) failed.Answers.Enqueue(answer);
            Assert.Equal(-5, Connect(failed).GetPrintheadState(ref state));
            Assert.Equal("---------", state);

            ScriptedInterface unanswered = new ScriptedInterface();
            // No reply to the second command gives -4.
            foreach (string answer in new[] { "**********", null, "1234567890" }) unanswered.Answers.Enqueue(answer);
            Assert.Equal(-4, Connect(unanswered).GetPrintheadState(ref state));

            ScriptedInterface busy = new ScriptedInterface();
            // With 51 identical answers, the call must give up with a non-zero code rather than
            // keep asking, and the state is still reset to dashes.
            for (int i = 0; i <= 50; i++) busy.Answers.Enqueue("**********");
            Assert.NotEqual(0, Connect(busy).GetPrintheadState(ref state));
            Assert.Equal("---------", state);
        }

        [Fact]
        public void RawDataThatCannotBeSentIsAnError()
        {
            ScriptedInterface port = new ScriptedInterface { Broken = true };
            EasyPrinterComm printer = Connect(port);
            byte[] data = new byte[] { 0x1B, (byte)'a' };
            // Both SendPrinterData overloads must report the failed write.
            Assert.NotEqual(0, printer.SendPrinterData(ref data, 2, 10));
            Assert.NotEqual(0, printer.SendPrinterData(ref data, 2));
        }

        [Fact]
        public void PrintCardSendsOnlyTheFormFeed()
        {
            ScriptedInterface port = new ScriptedInterface();
            // No Connect is used here: BasicPrinter is given the opened port directly.
            port.OpenPort();
            BasicPrinter printer = new BasicPrinter { ComPort = port };
            Assert.Equal(0, printer.FeedCardFromHopper());
            Assert.Equal(0, printer.PrintCard());
            // Written holds each write as one string: ESC c from the hopper feed, then only a form
            // feed from PrintCard.
            Assert.Equal(new[] { "\u001bc", "\f" }, port.Written);
        }
    }
}
