using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;

namespace VELSATO.Printer
{
    /// <summary>
    /// Loads a firmware file (Intel HEX) into the printer through its AVR bootloader, speaking the
    /// protocol of Atmel's application note AVR109 (set address, block load, exit) on a thread of
    /// its own.
    /// </summary>
    internal class AVRBootLoaderTask
    {
        public enum ThreadErrorCodes : int
        {
            NO_ERROR = 0,
            /// <summary>
            /// The firmware file could not be read or is not Intel HEX.
            /// </summary>
            ERROR_FIRMWARE_FILE = -1
        }

        /// <summary>
        /// Progress 0..100; a negative value when the printer stopped answering or refused a block.
        /// </summary>
        public delegate void ProgressChangedEventHandler(Int32 ProgressPercent);
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Bytes sent in one block load.
        /// </summary>
        private const int BLOCK_SIZE = 128;
        private const byte AVR109_OK = 13;
        /// <summary>
        /// Time the printer takes to start its bootloader after the reboot command.
        /// </summary>
        private const int BOOTLOADER_START_MS = 500;

        private SynchronizationContext _Context;

        public BasicPrinter Printer { get; set; }

        /// <summary>
        /// True: progress is raised on the thread that started the load (through its
        /// synchronization context). False: on the loader's own thread.
        /// </summary>
        public bool UseDispatcher { get; set; }

        /// <summary>
        /// Reads the firmware file and, when it is Intel HEX, starts programming it on a thread of
        /// its own.
        /// </summary>
        public int AvrBootloaderProgram(string Filename)
        {
            SortedDictionary<long, byte> image;
            try
            {
                image = ReadIntelHex(Filename);
            }
            catch (Exception)
            {
                return (int)ThreadErrorCodes.ERROR_FIRMWARE_FILE;
            }
            _Context = UseDispatcher ? SynchronizationContext.Current : null;
            new Thread(() => Program(image)) { IsBackground = true }.Start();
            return (int)ThreadErrorCodes.NO_ERROR;
        }

        /// <summary>
        /// The bytes of an Intel HEX file by address (data, end of file, extended segment and
        /// extended linear address records).
        /// </summary>
        private static SortedDictionary<long, byte> ReadIntelHex(string Filename)
        {
            SortedDictionary<long, byte> image = new SortedDictionary<long, byte>();
            long baseAddress = 0;
            foreach (string rawLine in File.ReadAllLines(Filename))
            {
                string line = rawLine.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                if (line[0] != ':' || line.Length < 11 || line.Length % 2 == 0)
                {
                    throw new FormatException("Not an Intel HEX record: " + line);
                }
                byte[] record = new byte[(line.Length - 1) / 2];
                byte sum = 0;
                for (int i = 0; i < record.Length; i++)
                {
                    record[i] = byte.Parse(line.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    sum += record[i];
                }
                if (sum != 0 || record[0] != record.Length - 5)
                {
                    throw new FormatException("Bad Intel HEX record: " + line);
                }
                int offset = (record[1] << 8) | record[2];
                switch (record[3])
                {
                    case 0:
                        for (int i = 0; i < record[0]; i++)
                        {
                            image[baseAddress + offset + i] = record[4 + i];
                        }
                        break;
                    case 1:
                        return image;
                    case 2:
                        baseAddress = ((record[4] << 8) | record[5]) << 4;
                        break;
                    case 4:
                        baseAddress = (long)((record[4] << 8) | record[5]) << 16;
                        break;
                }
            }
            throw new FormatException("Intel HEX file without end of file record");
        }

        private void Program(SortedDictionary<long, byte> image)
        {
            ReportProgress(0);
            // The printer's application enters the bootloader on its reboot command; what it
            // answers meanwhile is dropped.
            Printer.PrinterReboot();
            Thread.Sleep(BOOTLOADER_START_MS);
            Printer.FlushReceiveBuffer();

            List<long> blocks = new List<long>();
            foreach (long address in image.Keys)
            {
                long block = address - address % BLOCK_SIZE;
                if (blocks.Count == 0 || blocks[blocks.Count - 1] != block)
                {
                    blocks.Add(block);
                }
            }
            for (int b = 0; b < blocks.Count; b++)
            {
                // Set address: the flash is addressed in 16-bit words.
                long word = blocks[b] / 2;
                byte[] cmd = new byte[] { (byte)'A', (byte)(word >> 8), (byte)word };
                if (!Command(cmd))
                {
                    ReportProgress(-1);
                    return;
                }
                // Block load: 'B', size, memory type 'F', data; bytes not in the file stay erased.
                cmd = new byte[4 + BLOCK_SIZE];
                cmd[0] = (byte)'B';
                cmd[1] = (byte)(BLOCK_SIZE >> 8);
                cmd[2] = (byte)BLOCK_SIZE;
                cmd[3] = (byte)'F';
                for (int i = 0; i < BLOCK_SIZE; i++)
                {
                    byte value;
                    cmd[4 + i] = image.TryGetValue(blocks[b] + i, out value) ? value : (byte)0xFF;
                }
                if (!Command(cmd))
                {
                    ReportProgress(-1);
                    return;
                }
                ReportProgress((b + 1) * 99 / blocks.Count);
            }
            // Exit the bootloader: the printer starts the new firmware.
            if (!Command(new byte[] { (byte)'E' }))
            {
                ReportProgress(-1);
                return;
            }
            ReportProgress(100);
        }

        /// <summary>
        /// Sends one bootloader command and waits for its carriage return.
        /// </summary>
        private bool Command(byte[] cmd)
        {
            byte[] answer = new byte[1];
            int received = 0;
            return Printer.SendPrinterData(ref cmd, cmd.Length) == 0
                && Printer.ReadPrinterData(ref answer, 1, ref received) == 0
                && answer[0] == AVR109_OK;
        }

        private void ReportProgress(int Percent)
        {
            ProgressChangedEventHandler handler = ProgressChanged;
            if (handler == null)
            {
                return;
            }
            if (_Context != null)
            {
                _Context.Send(state => handler(Percent), null);
            }
            else
            {
                handler(Percent);
            }
        }
    }
}
