using System;
using System.Threading;

namespace VELSATO.Interface
{
    public delegate void DataReceivedEventHandler(object sender, DataReceivedEventArgs e);

    /// <summary>
    /// What one receive brought: Data holds BytesReceived bytes; TimeoutOccured is set when less
    /// came in time than was asked for.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        public DataReceivedEventArgs(byte[] Data, int BytesReceived, bool TimeoutOccured)
        {
            this.Data = Data;
            this.BytesReceived = BytesReceived;
            this.TimeoutOccured = TimeoutOccured;
        }

        public byte[] Data { get; private set; }
        public int BytesReceived { get; private set; }
        public bool TimeoutOccured { get; private set; }
    }

    /// <summary>
    /// A link to the printer. Sending and receiving are done here once, over the raw write and
    /// read of each transport. Every receive raises DataReceived, also when it failed or timed
    /// out, so a caller waiting for it never hangs.
    /// </summary>
    public abstract class BasicInterface
    {
        public const int NO_ERROR = 0;
        public const int ERROR_UNKNOWN = -1;
        public const int ERROR_PORT_NOT_OPEN = -2;
        public const int ERROR_PORT_NOT_AVAILABLE = -3;
        public const int ERROR_PORT_ALREADY_OPEN = -4;
        public const int ERROR_TIMEOUT = -7;

        /// <summary>
        /// Largest answer taken when any length is accepted.
        /// </summary>
        private const int MAX_ANSWER = 8 * 1024;

        /// <summary>
        /// With any length accepted, the answer is complete after this long without new bytes.
        /// </summary>
        private const int ANSWER_GAP = 50;

        public event DataReceivedEventHandler DataReceived;

        public string Port { get; set; }
        public bool Asyncron { get; set; }

        /// <summary>
        /// Time in ms a receive waits for its bytes.
        /// </summary>
        public int Timeout { get; set; } = 1000;

        public bool IsOpen { get; private set; }

        protected abstract bool OpenTransport();
        protected abstract void CloseTransport();
        /// <summary>Writes the bytes; false when they could not be written.</summary>
        protected abstract bool WriteTransport(byte[] Data, int Length);
        /// <summary>Reads what has arrived, up to Count bytes, without waiting; -1 on failure.</summary>
        protected abstract int ReadTransport(byte[] Buffer, int Offset, int Count);

        public int OpenPort()
        {
            if (IsOpen)
            {
                return ERROR_PORT_ALREADY_OPEN;
            }
            IsOpen = OpenTransport();
            return IsOpen ? NO_ERROR : ERROR_PORT_NOT_AVAILABLE;
        }

        public int ClosePort()
        {
            if (!IsOpen)
            {
                return ERROR_PORT_NOT_OPEN;
            }
            CloseTransport();
            IsOpen = false;
            return NO_ERROR;
        }

        public int Send(byte[] Data, int Length)
        {
            if (!IsOpen)
            {
                return ERROR_PORT_NOT_OPEN;
            }
            return WriteTransport(Data, Length) ? NO_ERROR : ERROR_UNKNOWN;
        }

        /// <summary>
        /// Sends, then receives ReceiveLength bytes (-1: whatever the printer answers).
        /// </summary>
        public int SendWithReceive(byte[] Data, int Length, int ReceiveLength, int ReceiveTimeout = 0)
        {
            int ier = Send(Data, Length);
            if (ier != NO_ERROR)
            {
                OnDataReceived(new DataReceivedEventArgs(new byte[0], 0, true));
                return ier;
            }
            return Receive(ReceiveLength, ReceiveTimeout);
        }

        /// <summary>
        /// Receives Count bytes (-1: whatever comes), waiting ReceiveTimeout ms (0 or less: Timeout).
        /// </summary>
        public int Receive(int Count, int ReceiveTimeout)
        {
            byte[] buffer = new byte[Count > 0 ? Count : MAX_ANSWER];
            int received = 0;
            int ier = IsOpen ? NO_ERROR : ERROR_PORT_NOT_OPEN;
            DateTime end = DateTime.Now.AddMilliseconds(ReceiveTimeout > 0 ? ReceiveTimeout : Timeout);
            DateTime lastData = DateTime.Now;
            while (ier == NO_ERROR && received < buffer.Length)
            {
                int n = ReadTransport(buffer, received, buffer.Length - received);
                if (n < 0)
                {
                    ier = ERROR_UNKNOWN;
                }
                else if (n > 0)
                {
                    received += n;
                    lastData = DateTime.Now;
                }
                else if (DateTime.Now >= end || (Count < 0 && received > 0 && (DateTime.Now - lastData).TotalMilliseconds >= ANSWER_GAP))
                {
                    break;
                }
                else
                {
                    Thread.Sleep(5);
                }
            }
            bool timeout = Count > 0 ? received < Count : received == 0;
            if (ier == NO_ERROR && timeout)
            {
                ier = ERROR_TIMEOUT;
            }
            OnDataReceived(new DataReceivedEventArgs(buffer, received, timeout));
            return ier;
        }

        /// <summary>
        /// Drops whatever has arrived and was not read.
        /// </summary>
        public void FlushBuffer()
        {
            byte[] scratch = new byte[MAX_ANSWER];
            while (IsOpen && ReadTransport(scratch, 0, scratch.Length) > 0)
            {
            }
        }

        protected void OnDataReceived(DataReceivedEventArgs e)
        {
            DataReceivedEventHandler handler = DataReceived;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    /// <summary>
    /// Named by the port type test in BasicPrinter.GetComString; no transport is written for it.
    /// </summary>
    public abstract class UsbInterface : BasicInterface
    {
    }
}
