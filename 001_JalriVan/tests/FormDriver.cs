/*
 * Provides the harness for Form1. TestPrinter creates a fresh printer folder holding a printer.txt
 * of key=value lines and points the process-wide WINSPOOL_DIR variable at it. FormDriver starts
 * Form1 on that printer, answers every message box, and reaches the form's private fields and
 * handlers by reflection. Because the environment variable is shared by the whole process, tests
 * run one at a time, and a TestPrinter must be created before a FormDriver and disposed after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalriVan.Tests
{
    /// <summary>
    /// A printer of the winspool stand-in: a folder under a new WINSPOOL_DIR with its printer.txt.
    /// </summary>
    sealed class TestPrinter : IDisposable
    {
        public const string Name = "Test Printer";
        /// <summary>
        /// A new GUID for each instance keeps each test's folder apart from the others.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), "winspool-" + Guid.NewGuid().ToString("N"));

        public TestPrinter(string firmware = "EP0002251A", string more = "")
        {
            Folder = Path.Combine(root, Name);
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Folder, "printer.txt"), "firmware=" + firmware +
                "\nserial=0012345678\nip=192.0.2.10\nmask=255.255.255.0\nmac=00A0B1C2D3E4\n" + more);
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", root);
        }

        public string Folder { get; private set; }

        /// <summary>
        /// The first line starting with key= wins; the result is null when the key is absent.
        /// </summary>
        public string State(string key)
        {
            foreach (string line in File.ReadAllLines(Path.Combine(Folder, "printer.txt")))
            {
                if (line.StartsWith(key + "=")) return line.Substring(key.Length + 1);
            }
            return null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WINSPOOL_DIR", null);
            // Deletes recursively, including files that tests place next to the printer folder.
            Directory.Delete(root, true);
        }
    }

    /// <summary>
    /// Form1 started as Program starts it, shown, with its first printer query done. Message
    /// boxes are answered with OK and their texts kept in Dialogs.
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        /// <summary>
        /// A WinForms timer ticks on the UI thread only while messages are being pumped, either by
        /// Pump or by a message box's own modal loop.
        /// </summary>
        readonly System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 20 };
        public readonly List<string> Dialogs = new List<string>();
        public readonly Form1 Form = new Form1();

        public FormDriver(string printerName = TestPrinter.Name)
        {
            answerer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Handles one dialog per tick and skips the driven form itself.
                    if (form.Modal && form != Form)
                    {
                        // Reads the private msgbox_text field when the dialog type has one, and
                        // otherwise falls back to the window title.
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Dialogs.Add(text == null ? form.Text : (string)text.GetValue(form));
                        form.DialogResult = DialogResult.OK;
                        return;
                    }
                }
            };
            answerer.Start();
            bool shown = false;
            Form.Shown += (sender, e) => shown = true;
            Form._CmdArgs = new[] { "USB001", printerName };
            Form.Show();
            // Waits until the form has been shown and timUpdate has stopped, which is taken to
            // mean the first printer query is done.
            Pump(() => shown && !Get<System.Windows.Forms.Timer>("timUpdate").Enabled);
        }

        public T Get<T>(string field)
        {
            // An unknown field name makes GetField return null, so this throws
            // NullReferenceException.
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        public decimal Number(string field)
        {
            return Get<NumericUpDown>(field).Value;
        }

        public void Call(string handler)
        {
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { Form, EventArgs.Empty });
        }

        public static void Pump(Func<bool> until)
        {
            // Pumps messages every 10 ms until the condition holds or 20 seconds pass; the final
            // DoEvents and the assert then decide the outcome.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Application.DoEvents();
            Assert.True(until(), "condition not reached");
        }

        public void Dispose()
        {
            answerer.Dispose();
            if (!Form.IsDisposed) Form.Close();
            Form.Dispose();
        }
    }
}
