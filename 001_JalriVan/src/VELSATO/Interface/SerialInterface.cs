/*
 * Serial transport for BasicInterface: the port is built and opened from Port and the Com*
 * settings, writes go straight out, and reads return only what is already buffered, so
 * BasicInterface.Receive does its own waiting. Failures become false or -1 instead of exceptions.
 */
using System;
using System.IO.Ports;

namespace VELSATO.Interface
{
    /// <summary>
    /// Reaches the printer over a serial port; Port is its name, e.g. "COM3".
    /// </summary>
    public class SerialInterface : BasicInterface
    {
        private SerialPort _Port;

        public int ComBaudRate { get; set; }
        public int ComDataBits { get; set; }
        public Parity ComParity { get; set; }
        public StopBits ComStopBits { get; set; }

        /// <summary>
        /// Bytes that must have arrived before the port reports them.
        /// </summary>
        public int MinDataToRead { get; set; }

        protected override bool OpenTransport()
        {
            try
            {
                _Port = new SerialPort(Port, ComBaudRate, ComParity, ComDataBits, ComStopBits);
                // SerialPort refuses a threshold below 1, which makes the open fail; the threshold
                // only governs when the port's own DataReceived event fires, not the reads here.
                _Port.ReceivedBytesThreshold = MinDataToRead;
                _Port.Open();
                return true;
            }
            catch (Exception)
            {
                _Port = null;
                return false;
            }
        }

        protected override void CloseTransport()
        {
            _Port.Close();
            _Port = null;
        }

        protected override bool WriteTransport(byte[] Data, int Length)
        {
            try
            {
                _Port.Write(Data, 0, Length);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        protected override int ReadTransport(byte[] Buffer, int Offset, int Count)
        {
            try
            {
                // Asking for no more than BytesToRead keeps Read from blocking; with nothing
                // waiting the result is 0, which Receive takes as a cue to sleep and poll again.
                int available = Math.Min(_Port.BytesToRead, Count);
                return available > 0 ? _Port.Read(Buffer, Offset, available) : 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
