/*
 * Spooler transport for BasicInterface: the printer named by Port is opened with winspool's
 * OpenPrinter, and its handle serves WritePrinter and ReadPrinter until ClosePrinter releases it.
 * The winspool calls report success as a nonzero result, which is turned into the true, false and
 * -1 that BasicInterface expects.
 */
using System;
using System.Runtime.InteropServices;

namespace VELSATO.Interface
{
    /// <summary>
    /// Reaches the printer through the Windows spooler; Port is the printer's name.
    /// </summary>
    public class WindriverInterface : BasicInterface
    {
        private IntPtr _hPrinter = IntPtr.Zero;

        [DllImport("winspool.drv", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern Int32 OpenPrinter(
            String pPrinterName,
            out IntPtr phPrinter,
            IntPtr pDefault);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern Int32 ClosePrinter(
            IntPtr hPrinter);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern Int32 WritePrinter(
            IntPtr hPrinter,
            byte[] pBuf,
            Int32 cbBuf,
            out Int32 pcWritten);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern Int32 ReadPrinter(
            IntPtr hPrinter,
            [Out] byte[] pBuf,
            Int32 cbBuf,
            out Int32 pNoBytesRead);

        protected override bool OpenTransport()
        {
            // A nonzero result that still leaves a zero handle also counts as failure.
            return OpenPrinter(Port, out _hPrinter, IntPtr.Zero) != 0 && _hPrinter != IntPtr.Zero;
        }

        protected override void CloseTransport()
        {
            ClosePrinter(_hPrinter);
            _hPrinter = IntPtr.Zero;
        }

        protected override bool WriteTransport(byte[] Data, int Length)
        {
            Int32 written;
            // A write that took fewer bytes than asked counts as failed, so Send returns
            // ERROR_UNKNOWN.
            return WritePrinter(_hPrinter, Data, Length, out written) != 0 && written == Length;
        }

        protected override int ReadTransport(byte[] Buffer, int Offset, int Count)
        {
            // The marshalled array can only be filled from its start, so the read goes into a
            // scratch array and is then copied to Offset; a read of 0 bytes returns 0 and lets
            // Receive keep polling.
            byte[] part = new byte[Count];
            Int32 read;
            if (ReadPrinter(_hPrinter, part, Count, out read) == 0)
            {
                return -1;
            }
            System.Buffer.BlockCopy(part, 0, Buffer, Offset, read);
            return read;
        }
    }
}
