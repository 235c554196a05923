using VELSATO;
using VELSATO.Interface;
using VELSATO.Imaging;
using System;
using System.Drawing;
using System.Threading;
using System.Collections.Generic;

namespace VELSATO.Printer
{
    /// <summary>
    /// Class for basic printer functionality
    /// </summary>
    internal class BasicPrinter
    {

        public const int CXM_PHOTO_SENSOR_PRINT_POS = 1;
        public const int CXM_PHOTO_SENSOR_FORNT_POS = 2;
        public const int CXM_PHOTO_SENSOR_BACK_POS = 4;
        public const int CXM_CARD_IN_PRINT_POS = 8;
        public const int CXM_PRINTING_IN_PROGRESS = 16;
        public const int CXM_CARD_PRINTED = 32;
        public const int CXM_RESERVED = 64;
        public const int CXM_ERROR = 128;

        /// <summary>
        /// error codes for BasicPrinter for BasicPrinter.
        /// </summary>
        public enum PrinterError : int
        {
            /// <summary>
            /// not available
            /// </summary>
            NOT_AVAILABLE = -4,
            /// <summary>
            /// already open
            /// </summary>
            ALREADY_OPEN = -3,
            /// <summary>
            /// not closed
            /// </summary>
            NOT_CLOSED = -2,
            /// <summary>
            /// not opened
            /// </summary>
            NOT_OPENED = -1,
            /// <summary>
            /// The operation was successful.
            /// </summary>
            NO_ERROR = 0, 
            /// <summary>
            /// Error offset 10000
            /// </summary>
            MARS_OFFSET = 10000,
        }

        /// <summary>
        /// Active Com Port (BasicInterface)
        /// </summary>
        protected BasicInterface _comPort;

        /// <summary>
        /// byte array containing commands to be sent to printer.
        /// </summary>
        protected byte[] bCmdData;

        /// <summary>
        /// byte array containing data received from printer.
        /// </summary>
        protected byte[] bRetData;

        /// <summary>
        /// number of bytes received from printer.
        /// </summary>
        protected int iRetLen;

        /// <summary>
        /// Data ring buffer where data from Answer will be stored
        /// </summary>
        protected DataRingBuffer Answer;

        /// <summary>
        /// Gets or sets the Com Port for the instance..
        /// </summary>
        /// <value>Communication port to be used (i.e. Serial, USB, Parallel, Ethernet or File).</value>
        public BasicInterface ComPort
        {
            get
            {
                return _comPort;
            }
            set
            {
                if (value != _comPort)
                {
                    // The handler is detached from the previous port before it is replaced. A
                    // null value throws below, after the field has already changed.
                    if (_comPort != null)
                    {
                        _comPort.DataReceived -= this.aktHandler;
                    }
                    _comPort = value;
                    // A fresh delegate is made for each port; removing it later needs this exact
                    // instance, which is why it is kept in aktHandler.
                    this.aktHandler = new DataReceivedEventHandler(_comPort_DataReceived);
                    _comPort.DataReceived += this.aktHandler;
                }
            }
        }

        /// <summary>
        /// holds internal incoming messages.
        /// </summary>
        protected bool _MessageToStateHandler = true;

        private System.Threading.Semaphore _SemSyncAnswer = null;
        private int _SemTimeout = 0;

        private PrinterMessageEventHandler _MessageEventHandler;

        
        public event PrinterMessageEventHandler MessageEvent
        {
            add
            {
                // Lock-free add: combine onto a snapshot and publish it only if no other thread
                // changed the field meanwhile, otherwise retry with the newer value.
                PrinterMessageEventHandler handler = _MessageEventHandler;
				PrinterMessageEventHandler initialHandler;
				do
				{
					initialHandler = handler;
					PrinterMessageEventHandler newHandler = (PrinterMessageEventHandler)System.Delegate.Combine(initialHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref _MessageEventHandler, newHandler, initialHandler);
				}
				while (handler != initialHandler);
            }
            remove
            {
                PrinterMessageEventHandler handler = _MessageEventHandler;
				PrinterMessageEventHandler initialHandler;
				do
				{
					initialHandler = handler;
					// Same lock-free retry as add; removing a handler that is not subscribed
					// leaves the delegate unchanged and ends the loop at once.
					PrinterMessageEventHandler newHandler = (PrinterMessageEventHandler)System.Delegate.Remove(initialHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref _MessageEventHandler, newHandler, initialHandler);
				}
				while (handler != initialHandler);
            }
        }



        /// <summary>
        /// BasicPrinter Constructor
        /// </summary>
        public BasicPrinter()
        {
            // Command buffer of 120000 bytes; every send copies into it from index 0, so a command
            // or image longer than this throws on copy.
            bCmdData = new byte[120 * 1000];
            // Reply buffer of 8192 bytes; DoSyncAnswer copies a whole received block into it, so a
            // larger block throws.
            bRetData = new byte[8 * 1024];
            Answer = new DataRingBuffer();
			_ListPrintArea = new List<PrintArea>();
			_ListBitmap = new List<BasicPrinterBitmap>();
			CreateWaitAnswerSemaphore();
			// One-pixel 24-bit placeholder so PrintDC is never null before a subclass draws into
			// it.
			_PrintDC = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

            _MessageToStateHandler = true;
            _PrintWithoutErase = false;
        }

        /// <summary>
        /// Each request gets a new semaphore so a reply from an earlier request cannot leave a
        /// count behind for the next one.
        /// </summary>
        private void CreateWaitAnswerSemaphore()
        {
            DisposeWaitAnswerSemaphore();
            // Initial count 0, maximum 1: the waiter blocks until exactly one reply releases it,
            // and a second Release before a wait throws.
            _SemSyncAnswer = new System.Threading.Semaphore(0, 1);
        }
        private void DisposeWaitAnswerSemaphore()
        {
            if (_SemSyncAnswer != null)
            {
                // Close releases the OS handle; the field is nulled so DoSyncAnswer skips Release
                // once the wait is over.
                _SemSyncAnswer.Close();
                _SemSyncAnswer = null;
                GC.Collect();
            }
        }

        ~BasicPrinter()
        {
			// Runs on the finalizer thread, in no fixed order with other objects, so the lists and
			// bitmap may already be finalized.
			_ListPrintArea.Clear();
			_ListPrintArea = null;
			_ListBitmap.Clear();
			_ListBitmap = null;
			DisposeWaitAnswerSemaphore();
            bCmdData = null;
            bRetData = null;
            Answer = null;
            _PrintDC.Dispose();
        }

        private void _comPort_DataReceived(object sender, DataReceivedEventArgs e)
        {
            HandleReceivedData(e);
        }

        /// <summary>
        /// Handles the _comPort_DataReceived event of the BasicPrinter class
        /// </summary>
        /// <param name="e"><see cref="DataReceivedEventArgs"/> instance containing the event data.</param>
        protected virtual void HandleReceivedData(DataReceivedEventArgs e)
        {
            PrinterMessageEventArgs.PrinterMessageType Type = PrinterMessageEventArgs.PrinterMessageType.msgInfo;
            int iErrorCode = 0;
            if (e.TimeoutOccured)
            {
                // 1 marks a timed-out receive in the message event; 0 means data arrived normally.
                iErrorCode = 1;
            }
            // The synchronous waiter is released before subscribers hear about the reply, so a
            // slow handler does not delay the caller.
            DoSyncAnswer(e);
            // Message text shows the reply both as characters and in hex, e.g. "(OK) :: 4F 4B".
            DoMessageEvent(this, new PrinterMessageEventArgs(Type, "(" + StringUtils.ConvertDataToString(e.Data, e.BytesReceived, false) + ") :: " + StringUtils.ConvertDataToHexString(e.Data, e.BytesReceived), e.Data, e.BytesReceived, iErrorCode));
        }

        /// <summary>
        /// Does the sync answer.
        /// </summary>
        /// <param name="e"><see cref="DataReceivedEventArgs"/> instance containing the event data.</param>
        protected void DoSyncAnswer(DataReceivedEventArgs e)
        {
            // Only replies that a synchronous caller is waiting for are copied; in asynchronous
            // mode the data goes only to the message event.
            if (!_comPort.Asyncron && _WaitForAnswer)
            {
                // Copies from index 0, so each reply overwrites the previous one and iRetLen
                // always describes the latest block.
                System.Buffer.BlockCopy(e.Data, 0, bRetData, 0, e.BytesReceived);
                iRetLen = e.BytesReceived;
                if (_SemSyncAnswer != null)
                {
                    _SemSyncAnswer.Release(1);
                }
            }
        }

		/// <summary>
		/// Waits for sync answer.
		/// </summary>
		/// <returns>result of receiving data</returns>
		protected virtual bool WaitForSyncAnswer()
		{
			// Stays true when no wait applies, so callers in asynchronous mode or without
			// WaitForAnswer see success at once.
			bool Result = true;

			if (!_comPort.Asyncron && _WaitForAnswer)
			{
                // WaitOne has no timeout, so if no reply event ever arrives the calling thread
                // blocks forever; _SemTimeout is set but not used here.
                Result = _SemSyncAnswer.WaitOne();
            }
			// The semaphore is disposed after every wait, so each send that expects a reply must
			// create a new one first.
			DisposeWaitAnswerSemaphore();
			return Result;
		}
        
        /// <summary>
        /// Does the message event.
        /// </summary>
        /// <param name="sender">is the sender of the message.</param>
        /// <param name="e">holds instance of <see cref="PrinterMessageEventArgs"/> containing event data.</param>
		protected void DoMessageEvent(object sender, PrinterMessageEventArgs e)
		{
			// Pass on event.
			PrinterMessageEventHandler handler = _MessageEventHandler;
			if (handler != null && _MessageToStateHandler)
			{
                // Handlers run on whatever thread raised DataReceived, not on the UI thread.
                handler(sender, e);
			}
		}

        /// <summary>
        /// Datatosends the specified string command.
        /// </summary>
        /// <param name="strInData">string containing cmd data.</param>
        /// <param name="iInDataLen">Len of cmd data.</param>
        /// <param name="iRecvLen">Len of receive length.</param>
        /// <param name="iID">Internal ID for cmd.</param>
        /// <param name="iTimeout">timeout for receiving cmd.(default is -1)</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        protected virtual int DataToSend(string strInData, int iInDataLen, int iRecvLen, int iID, int iTimeout = -1)
        {
            int ier = 0;
            // Convert char[] to byte();
            StringUtils.StringToByteArray(strInData, ref bCmdData);
            // send data and receive
            if ((iRecvLen > 0) || (iRecvLen == -1))
            {
                // Created before sending so a reply that arrives quickly still finds a semaphore
                // to release.
                CreateWaitAnswerSemaphore();
                if (iTimeout > 0)
                {
                    // A positive iTimeout overrides the port default for this request only.
                    ier = _comPort.SendWithReceive(bCmdData, iInDataLen, iRecvLen, iTimeout);
                    _SemTimeout = iTimeout;
                }
                else
                {
                    ier = _comPort.SendWithReceive(bCmdData, iInDataLen, iRecvLen);
                    // The stored wait time is twice the port timeout; it is only recorded here.
                    _SemTimeout = _comPort.Timeout * 2;
                }
                // The reply is awaited only when the send succeeded; otherwise the port's error
                // code is returned unchanged.
                if (ier == 0)
                {
                    if (WaitForSyncAnswer())
                    {
                        ier = 0;
                    }
                    else
                    {
                        // -2 reports a failed wait, matching PrinterError.NOT_CLOSED by value.
                        ier = (-2);
                    }
                }
            }
            else
            {
                ier = _comPort.Send(bCmdData, iInDataLen);
            }
            return ier;
        }

        /// <summary>
        /// Datatosends the specified byte[].
        /// </summary>
        /// <param name="bInData">the byte[] containing cmd data.</param>
        /// <param name="iInDataLen">Lenth of cmd data.</param>
        /// <param name="iRecvLen">Len of receive length.</param>
        /// <param name="iID">Internal ID for cmd.</param>
        /// <param name="iTimeout">timeout for receiving cmd.(default is -1)</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        protected virtual int DataToSend(byte[] bInData, int iInDataLen, int iRecvLen, int iID, int iTimeout = -1)
        {
            int ier = 0;
            // Copies the caller's whole array to the start of bCmdData; when it is bCmdData
            // itself, the copy is onto itself and leaves it unchanged.
            bInData.CopyTo(bCmdData, 0);
            // send data and receive
            if ((iRecvLen > 0) || (iRecvLen == -1))
            {
                CreateWaitAnswerSemaphore();
                if (iTimeout > 0)
                {
                    // As in the string overload, the reply is awaited only when the send
                    // succeeded; otherwise the port's error code is returned.
                    ier = _comPort.SendWithReceive(bCmdData, iInDataLen, iRecvLen, iTimeout);
                    _SemTimeout = iTimeout;
                }
                else
                {
                    ier = _comPort.SendWithReceive(bCmdData, iInDataLen, iRecvLen);
                    _SemTimeout = _comPort.Timeout * 2;
                }
                if (ier != 0)
                {
                    return ier;
                }
                if (WaitForSyncAnswer())
                {
                    return 0;
                }
                return (-2);
            }
            else
            {
                ier = _comPort.Send(bCmdData, iInDataLen);
            }
            return ier;
        }
        
        /// <summary>
        /// holds internal incoming messages.
        /// </summary>
        protected bool _WaitForAnswer = false;
        private DataReceivedEventHandler aktHandler;

        /// <summary>
        /// Gets or sets a value indicating whether a synchronous answer is awaited.
        /// </summary>
        public bool WaitForAnswer
        {
            get { return _WaitForAnswer; }
            set { _WaitForAnswer = value; }
        }

        /// <summary>
        /// Receives the data from device.
        /// </summary>
        /// <param name="Cnt">Number of bytes to be received.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        private int ReceiveData(int Cnt)
        {
            // WaitForAnswer is forced on for this receive and restored afterwards, so the reply is
            // copied even when the caller left it off.
            bool bf = _WaitForAnswer;
            int ier = 0;
            _WaitForAnswer = true;
            CreateWaitAnswerSemaphore();
            // 0 is passed as the second argument to Receive; its meaning is set by the port class.
            ier = _comPort.Receive(Cnt, 0);
            if (WaitForSyncAnswer())
            {
                ier = 0;
            }
            else
            {
                ier = (-2);
            }
            // This length check replaces the wait result: a short reply gives -3, a full one 0,
            // regardless of the wait.
            if (iRetLen >= Cnt)
            {
                ier = 0;
            }
            else
            {
                ier = (-3);
            }
            _WaitForAnswer = bf;
            return ier;
        }

        /// <summary>
        /// Creates the print bitmap.
        /// </summary>
        /// <param name="strCommand">The string command.</param>
        /// <returns></returns>
        public virtual string CreatePrintDC(string strCommand)
        {
            // to be overridden
            return strCommand;
        }

        /// <summary>
        /// Gets the COM string (Port and Baudrate only).
        /// </summary>
        /// <value>string with Port and Baudrate or USB and the Port name.
        /// </value>
		protected virtual string GetComString()
		{
			string Result = "";

			// The type test is false for null, so the inner null checks never change the result; a
			// null port yields an empty string.
			if (_comPort is SerialInterface)
			{
				if (_comPort != null)
				{
					// Example: "COM3:115200" for a serial port.
					Result = _comPort.Port + ":" + (_comPort as SerialInterface).ComBaudRate.ToString();
				}
			}
            else if (_comPort is UsbInterface)
            {
                if (_comPort != null)
                {
                    Result = _comPort.Port;
                }
            }
			return Result;
		}

        /// <summary>
        /// Gets the Copm string.
        /// </summary>
        /// <value>string with Port and Baudrate or USB and the Port name.
        /// </value>
		public string ComString
		{
			get
			{
				return GetComString();
			}
		}

        /// <summary>
        /// String to hold command for printer.
        /// </summary>
        protected string strCommand = "";

        /// <summary>
        /// Opens this BasicPrinter instance.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int Open()
        {
            // Base class has no transport; subclasses must override to open, otherwise -1 is
            // returned.
            return -1;
        }

        /// <summary>
        /// Closes this BasicPrinter instance.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// PrinterError.NOT_CLOSED</returns>
        public virtual int Close()
        {
            // Base class always reports -2 (not closed).
            return (-2);
        }

        /// <summary>
        /// Gets the firmware.
        /// </summary>
        /// <param name="Version">Firmware Version.</param>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetFirmware(ref string Version)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    // Stale bytes are flushed so the fixed-length reply read next starts at the
                    // command's answer.
                    _comPort.FlushBuffer();
                    strCommand = ((char)27).ToString() + "a";
                    // Two command bytes sent, 10 reply bytes expected.
                    ier = DataToSend(strCommand, 2, 10, 0);
                    // Read even when the send failed, so Version may hold bytes from an earlier
                    // reply.
                    Version = StringUtils.ConvertDataToString(bRetData, 10);
                }
            }
            return ier;
        }

        /// <summary>
        /// Reads error number.
        /// </summary>
        /// <param name="ErrorNumber">error number as string.</param>
        /// <returns></returns>
        public virtual int ReadErrorNumber(ref string ErrorNumber)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = ((char)27).ToString() + "$E";
                    // Five reply bytes are requested but only the first four are turned into the
                    // error number.
                    ier = DataToSend(strCommand, 3, 5, 0);
                    ErrorNumber = StringUtils.ConvertDataToString(bRetData, 4);
                }
            }
            return ier;
        }

        /// <summary>
        /// Disables the feed.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int DisableFeed()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = ((char)27).ToString() + "2";
                    // Sent without waiting for a reply, so the return only reflects the send.
                    return DataToSend(strCommand, 2, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Feeds the card from front slot.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int FeedCardFromFrontSlot()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = ((char)27).ToString() + "1";
                    return DataToSend(strCommand, 2, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Feeds the card from hopper.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int FeedCardFromHopper()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = ((char)27).ToString() + "c";
                    return DataToSend(strCommand, 2, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Aborts the feed.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int AbortFeed()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    // Same command bytes as DisableFeed.
                    strCommand = ((char)27).ToString() + "2";
                    return DataToSend(strCommand, 2, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Exits the card.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int ExitCard()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = ((char)27).ToString() + "3";
                    return DataToSend(strCommand, 2, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Prints the card.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int PrintCard()
        {
            // Sends the form feed (12) alone, not after the last command built by another method.
            strCommand = ((char)12).ToString();
            // The length counts characters; it matches bytes only while every character fits in
            // one byte.
            return DataToSend(strCommand, strCommand.Length, 0, 0);
        }

        /// <summary>
        /// Reads the magnetic data.
        /// </summary>
        /// <param name="Type">type of magnetic track (JIS II).</param>
        /// <param name="Data">output of magnetic track.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_CLOSED
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadMagnetData(MagnetTrack Type, ref string Data)
        {
            int ier = -1;
            // reset return values
            Data = "";
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    // get type of magnetic track
                    if (Type == MagnetTrack.JIS_II)
                    {
                        ier = 0;
                        strCommand = ((char)27).ToString() + "$Mr3";
                    }
                    else
                    {
                        ier = -2;
                    }
                    if (ier == 0)
                    {
                        // 7000 overrides the port timeout, so a card read waits longer than
                        // ordinary commands.
                        ier = DataToSend(strCommand, strCommand.Length, 3, 0, 7000);
                        if (ier == 0)
                        {
                            int Anz = 0;
                            try
                            {
                                // The first three reply bytes are a decimal length prefix, e.g.
                                // "025" means 25 data bytes follow.
                                Data = StringUtils.ConvertDataToString(bRetData, 3);
                                Anz = Convert.ToInt16(Data);
                            }
                            catch
                            {
                                // A prefix that does not parse becomes "000" and no further data
                                // is read, while ier stays 0.
                                Data = "000";
                                Anz = 0;
                            }
                            if (Anz > 0)
                            {
                                // The data block is read as a separate receive of exactly Anz
                                // bytes.
                                ier = ReceiveData(Anz);
                                if (ier == 0)
                                {
                                    // Data keeps the three-digit prefix in front of the track
                                    // data, e.g. "003ABC".
                                    Data += StringUtils.ConvertDataToString(bRetData, Anz);
                                }
                            }
                        }
                        else
                        {
                            Data = "000";
                        }
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Resets the direction detection : only for EGKE10.
        /// </summary>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE</returns>
        public virtual int ResetDirectionDetection()
        {
            return -1;
        }

        /// <summary>
        /// Reads direction detection data : only for EGKE10.
        /// </summary>
        /// <param name="Data">Data containing time of each sensor.</param>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadDirectionDetection(ref string Data)
        {
            int ier = -1;
            // no answer import
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = ((char)27).ToString() + "#";
                    ier = DataToSend(strCommand, strCommand.Length, 8, 0);
                    // Read even on a failed send, so stale bytes may be returned.
                    Data = StringUtils.ConvertDataToString(bRetData, 8);
                }
            }
            return ier;
        }

        /// <summary>
        /// Reads RFID card number : only for EGKE10.
        /// </summary>
        /// <param name="Data">The read RFID card number.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadRfidCardNumber(ref string Data)
        {
            Data = "";
            return -1;
        }

        /// <summary>
        /// Reads RFID card data : only for EGKE10.
        /// </summary>
        /// <param name="Data">The read RFID card data.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadRfidCardData(ref string Data)
        {
            // no answer import
            Data = "";
            return -1;
        }

        /// <summary>
        /// Reads the cleaning counter : only for EGKE10.
        /// </summary>
        /// <param name="Data">The cleaning counter in steps.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadCleaningCounter(ref string Data)
        {
            // no answer import
            Data = "";
            return -1;
        }

        /// <summary>
        /// Reads the printer counter : only for EGKE10.
        /// </summary>
        /// <param name="Data">read printer counter.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadPrinterCounter(ref string Data)
        {
            // no answer import
            Data = "";
            return -1;
        }

        /// <summary>
        /// Reads the printhead counter : only for EGKE10.
        /// </summary>
        /// <param name="Data">The read printhead counter.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadPrintheadCounter(ref string Data)
        {
            // no answer import
            Data = "";
            return -1;
        }

        /// <summary>
        /// Resets all counters.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ResetAllCounters()
        {
            // no answer import
            return -1;
        }

        /// <summary>
        /// Resets the printhead counter.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ResetPrintheadCounter()
        {
            // no answer import
            return -1;
        }

        /// <summary>
        /// Reads the printer state.
        /// </summary>
        /// <param name="State">The state of the printer.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int PrinterState(ref byte State)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
					// Control byte 26 alone is the state query; the reply is one status byte,
					// tested with the CXM_ bit masks above.
					strCommand += ((char)26).ToString();
                    ier = DataToSend(strCommand, strCommand.Length, 1, 0);
                    // Taken from the reply buffer even when the send failed, so State may be from
                    // an earlier reply.
                    State = bRetData[0];
                }
            }
            return ier;
        }

        /// <summary>
        /// Printers the reset1.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int PrinterReset1()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "r1";
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Printers the reset2.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int PrinterReset2()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "r2";
                    // 240 is passed as the command ID, which the shown send code does not use.
                    return DataToSend(strCommand, strCommand.Length, 0, 240);
                }
            }
            return -1;
        }

        /// <summary>
        /// Printers the reset3.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int PrinterReset3()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "r3";
                    return DataToSend(strCommand, strCommand.Length, 0, 240);
                }
            }
            return -1;
        }

        /// <summary>
        /// Printers the reboot.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int PrinterReboot()
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "$R";
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets the printer into transparent mode : only for EGKE10.
        /// </summary>
        /// <param name="bOn">'true' sets transparent mode on.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int TransparentMode(bool bOn)
        {
            return -1;
        }

        /// <summary>
		/// Sends the print area definition.
        /// </summary>
        /// <param name="From">startposition in Y direction.</param>
        /// <param name="To">endposition in Y direction.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SendPrintArea(int From, int To)
        {
            // Both ends are clamped to 100..999 so each fits three digits; "D3" pads, e.g. 150 and
            // 1200 give "150999".
            From = (From > 999 ? 999 : (From < 100 ? 100 : From));
            To = (To > 999 ? 999 : (To < 100 ? 100 : To));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = ((char)27).ToString() + "d" + From.ToString("D3") + To.ToString("D3");
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Sends the erase area definition.
        /// </summary>
        /// <param name="From">The start position in Y direction.</param>
        /// <param name="To">The end position in Y direction.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SendEraseArea(int From, int To)
        {
            From = (From > 999 ? 999 : (From < 100 ? 100 : From));
            To = (To > 999 ? 999 : (To < 100 ? 100 : To));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = ((char)27).ToString() + "e" + From.ToString("D3") + To.ToString("D3");
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves Card forward.
        /// </summary>
        /// <param name="iSteps">number of steps to move.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int MoveCardForward(int iSteps)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    // Steps are sent as three raw bytes, high first; bits above 23 are dropped,
                    // e.g. 0x012345 gives 0x01 0x23 0x45.
                    strCommand += ((char)27).ToString() + "j" + ((char)((iSteps & 0x00FF0000) >> 16)) + ((char)((iSteps & 0x0000FF00) >> 8)) + ((char)(iSteps & 0x000000FF));
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves Card backward.
        /// </summary>
        /// <param name="iSteps">number of steps to move.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int MoveCardBackward(int iSteps)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "k" + ((char)((iSteps & 0x00FF0000) >> 16)) + ((char)((iSteps & 0x0000FF00) >> 8)) + ((char)(iSteps & 0x000000FF));
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets the display content : only for EGKE10.
        /// </summary>
        /// <param name="bAuto">if set to <c>true</c> [automatic text output].</param>
        /// <param name="szDisplayData">The display data.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetDisplayContent(bool bAuto, string szDisplayData)
        {
            return -1;
        }

        /// <summary>
        /// Sets the factory card position offset.
        /// </summary>
        /// <param name="iValue">card position offset [steps], -500...500</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetFactoryCardPositionOffset(int iValue)
        {
            // Clamped to ±500 so the value fits a sign and three digits.
            iValue = (iValue > 500 ? 500 : (iValue < -500 ? -500 : iValue));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    if (iValue >= 0)
                    {
                        // An explicit '+' keeps the field at four characters, e.g. 42 gives
                        // "+042".
                        strCommand += ((char)27).ToString() + "%Oc+" + iValue.ToString("D3");
                    }
                    else
                    {
                        // "D3" on a negative value keeps the minus sign, e.g. -42 gives "-042",
                        // matching the positive form's length.
                        strCommand += ((char)27).ToString() + "%Oc" + iValue.ToString("D3");
                    }
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the factory card position offset.
        /// </summary>
        /// <param name="Value">read position offset [steps].</param>
        /// <returns>PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetFactoryCardPositionOffset(ref int Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oc";
                    // -1 accepts a reply of any length; iRetLen then tells how many bytes to
                    // parse.
                    ier = DataToSend(strCommand, strCommand.Length, -1, 0);
                    string strTmp = StringUtils.ConvertDataToString(bRetData, iRetLen);
                    try
                    {
                        // Any reply that is not a plain integer, including an empty one, sets
                        // Value to 0 and returns -2.
                        Value = Convert.ToInt32(strTmp);
                    }
                    catch
                    {
                        Value = 0;
                        ier = (-2);
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the factory head position offset : only for EGKE10.
        /// </summary>
        /// <param name="iValue">Head position offset [Steps], -500...500</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetFactoryHeadPositionOffset(int iValue)
        {
            iValue = (iValue > 500 ? 500 : (iValue < -500 ? -500 : iValue));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    if (iValue >= 0)
                    {
                        strCommand += ((char)27).ToString() + "%OP+" + iValue.ToString("D3");
                    }
                    else
                    {
                        strCommand += ((char)27).ToString() + "%OP" + iValue.ToString("D3");
                    }
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the factory head position offset : only for EGKE10.
        /// </summary>
        /// <param name="Value">The head position offset [Steps].</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetFactoryHeadPositionOffset(ref int Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oP";
                    ier = DataToSend(strCommand, strCommand.Length, -1, 0);
                    string strTmp = StringUtils.ConvertDataToString(bRetData, iRetLen);
                    try
                    {
                        Value = Convert.ToInt32(strTmp);
                    }
                    catch
                    {
                        Value = 0;
                        ier = (-2);
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Gets the print energy printhead correction offset : only for EGKE10.
        /// This function currently is not used for EGK Printers
        /// </summary>
        /// <param name="Value">The print energy printhead correction offset.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrintEnergyPrintheadCorrectionOffset(ref int Value)
        {
            return -1;
        }

        /// <summary>
        /// Gets the printhead device state : only for EGKE10.
        /// This function currently is not used for EGK Printers
        /// </summary>
        /// <param name="State">The printhead state.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrintheadState(ref string State)
        {
            State = "";
            return -1;
        }

        /// <summary>
        /// Sets the print energy.
        /// </summary>
        /// <param name="iValue">The i value.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrintEnergy(int iValue)
        {
            // Print energy is clamped to ±100, still written as sign plus three digits, e.g. -7
            // gives "-007".
            iValue = (iValue > 100 ? 100 : (iValue < -100 ? -100 : iValue));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    if (iValue >= 0)
                    {
                        strCommand += ((char)27).ToString() + "$Op+" + iValue.ToString("D3");
                    }
                    else
                    {
                        strCommand += ((char)27).ToString() + "$Op" + iValue.ToString("D3");
                    }
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the print energy.
        /// </summary>
        /// <param name="Value">The read value.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrintEnergy(ref int Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "$op";
                    ier = DataToSend(strCommand, strCommand.Length, -1, 0);
                    string strTmp = StringUtils.ConvertDataToString(bRetData, iRetLen);
                    try
                    {
                        Value = Convert.ToInt32(strTmp);
                    }
                    catch
                    {
                        Value = 0;
                        ier = (-2);
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the factory print energy.
        /// </summary>
        /// <param name="iValue">The i value.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetFactoryPrintEnergy(int iValue)
        {
            iValue = (iValue > 100 ? 100 : (iValue < -100 ? -100 : iValue));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    if (iValue >= 0)
                    {
                        strCommand += ((char)27).ToString() + "$OP+" + iValue.ToString("D3");
                    }
                    else
                    {
                        strCommand += ((char)27).ToString() + "$OP" + iValue.ToString("D3");
                    }
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets the temporary print energy.
        /// </summary>
        /// <param name="iValue">The i value.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetTemporaryPrintEnergy(int iValue)
        {
            iValue = (iValue > 100 ? 100 : (iValue < -100 ? -100 : iValue));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    if (iValue >= 0)
                    {
                        strCommand += ((char)27).ToString() + "$OT+" + iValue.ToString("D3");
                    }
                    else
                    {
                        strCommand += ((char)27).ToString() + "$OT" + iValue.ToString("D3");
                    }
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the factory print energy.
        /// </summary>
        /// <param name="Value">The read value.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetFactoryPrintEnergy(ref int Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "$oP";
                    ier = DataToSend(strCommand, strCommand.Length, -1, 0);
                    string strTmp = StringUtils.ConvertDataToString(bRetData, iRetLen);
                    try
                    {
                        Value = Convert.ToInt32(strTmp);
                    }
                    catch
                    {
                        Value = 0;
                        ier = (-2);
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the type of the chipreader.
        /// </summary>
        /// <param name="bValue">
        ///0x00...internal
        ///0x01...external
        ///0x02...dual
        /// </param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetChipreaderType(byte bValue)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    // The byte is sent as a raw character, not as digits.
                    strCommand += ((char)27).ToString() + "%OC" + ((char)bValue);
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the type of the chipreader.
        /// </summary>
        /// <param name="Value">
        ///0x00...internal
        ///0x01...external
        ///0x02...dual
        ///other...??</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetChipreaderType(ref byte Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oC";
                    ier = DataToSend(strCommand, strCommand.Length, 1, 0);
                    Value = bRetData[0];
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the printer definition bits.
        /// </summary>
        /// <param name="bValue">printer definition bits 0x00, 0x01, 0x02(printermodes), 0x03...0xFF reserved.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrinterDefinitionBits(byte bValue)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%OL" + ((char)bValue);
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets the printer definition bits : only for EGKE10 MARS
        /// printer definition bits (ext) 
        /// 0x00    not available
        /// 0x10    battery soon empty
        /// 0x20    battery soon full
        /// 0x30    battery empty
        /// 0x40    battery ok
        /// 0xFF    battery undefinded
        /// </summary>
        /// <param name="bValue">printer definition bits value</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
		public virtual int SetPrinterDefinitionBitsExt(byte bValue)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%Ol" + ((char)bValue);
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Gets the printer definition bits.
        /// </summary>
        /// <param name="Value">printer definition bits</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterDefinitionBits(ref byte Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oL";
                    ier = DataToSend(strCommand, strCommand.Length, 1, 0);
                    Value = bRetData[0];
                }
            }
            return ier;
        }

        /// <summary>
        /// Gets the printer definition bits : only for EGKE10 MARS
        /// printer definition bits (ext) 
        /// 0x00    not available
        /// 0x10    battery soon empty
        /// 0x20    battery soon full
        /// 0x30    battery empty
        /// 0x40    battery ok
        /// 0xFF    battery undefinded
        /// </summary>
        /// <param name="Value">printer definition bits (ext) value</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterDefinitionBitsExt(ref byte Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%ol";
                    ier = DataToSend(strCommand, strCommand.Length, 1, 0);
                    Value = bRetData[0];
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the printer position correction.
        /// </summary>
        /// <param name="iValue">position correction [?]-50...50</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrinterPositionCorrection(int iValue)
        {
            // Clamped to ±50 before formatting as sign plus three digits.
            iValue = (iValue > 50 ? 50 : (iValue < -50 ? -50 : iValue));
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    if (iValue >= 0)
                    {
                        strCommand += ((char)27).ToString() + "%OB+" + iValue.ToString("D3");
                    }
                    else
                    {
                        strCommand += ((char)27).ToString() + "%OB" + iValue.ToString("D3");
                    }
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the printer position correction.
        /// </summary>
        /// <param name="Value">position correction [?].</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterPositionCorrection(ref int Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oB";
                    // Five reply bytes are requested but the parse uses iRetLen, the length
                    // actually received.
                    ier = DataToSend(strCommand, strCommand.Length, 5, 0);
                    string strTmp = StringUtils.ConvertDataToString(bRetData, iRetLen);
                    try
                    {
                        Value = Convert.ToInt32(strTmp);
                    }
                    catch
                    {
                        Value = 0;
                        ier = (-2);
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the printer serial number.
        /// </summary>
        /// <param name="SerialNumber10Digit">10 digit serial number.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrinterSerialNumber(string SerialNumber10Digit)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    // Left-padded with zeros to ten digits, e.g. "1234" becomes "0000001234"; a
                    // null string throws here.
                    while (SerialNumber10Digit.Length < 10)
                    {
                        SerialNumber10Digit = "0" + SerialNumber10Digit;
                    }
                    strCommand = "";
                    // Longer input is cut to its first ten characters.
                    strCommand += ((char)27).ToString() + "%OS" + SerialNumber10Digit.Substring(0, 10);
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the printer serial number.
        /// </summary>
        /// <param name="Value">read 10 digit serial number.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterSerialNumber(ref string Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oS";
                    ier = DataToSend(strCommand, strCommand.Length, 10, 0);
                    Value = StringUtils.ConvertDataToString(bRetData, 10);
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the printer MAC number : only for EGKE10.
        /// </summary>
        /// <param name="MacNumber12Digit">12 digit MAC number.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrinterMAC(string MacNumber12Digit)
        {
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    // Left-padded with zeros to twelve characters; longer input is cut to twelve.
                    while (MacNumber12Digit.Length < 12)
                    {
                        MacNumber12Digit = "0" + MacNumber12Digit;
                    }
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%OM" + MacNumber12Digit.Substring(0, 12);
                    return DataToSend(strCommand, strCommand.Length, 0, 0);
                }
            }
            return -1;
        }

        /// <summary>
        /// Gets the printer MAC number : only for EGKE10.
        /// </summary>
        /// <param name="Value">read 12 digit MAC number.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterMAC(ref string Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oM";
                    ier = DataToSend(strCommand, strCommand.Length, 12, 0);
                    Value = StringUtils.ConvertDataToString(bRetData, 12);
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the printer IP address : only for EGKE10.
        /// </summary>
        /// <param name="IPString">The new IP address.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrinterIP(string IPString)
        {
            int ier = 0;
            byte[] bIPValues = new byte[4];
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    // An address that does not parse gives -3 and nothing is sent.
                    ier = IPStringToByteArray(IPString, ref bIPValues);
                    if (ier == 0)
                    {
                        strCommand = "";
                        strCommand += ((char)27).ToString() + "%OI";
                        strCommand += ((char)bIPValues[0]);
                        strCommand += ((char)bIPValues[1]);
                        strCommand += ((char)bIPValues[2]);
                        strCommand += ((char)bIPValues[3]);
                        ier = DataToSend(strCommand, strCommand.Length, 0, 0);
                    }
                }
                else
                {
                    ier = -1;
                }
            }
            else
            {
                ier = -1;
            }
            return ier;
        }

        /// <summary>
        /// Gets the printer IP address : only for EGKE10.
        /// </summary>
        /// <param name="Value">The read IP address.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterIP(ref string Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oI";
                    ier = DataToSend(strCommand, strCommand.Length, 4, 0);
                    Value = "";
                    Value += bRetData[0].ToString() + ".";
                    Value += bRetData[1].ToString() + ".";
                    Value += bRetData[2].ToString() + ".";
                    Value += bRetData[3].ToString();
                }
            }
            return ier;
        }

        /// <summary>
        /// Sets the printer subnet mask : only for EGKE10.
        /// </summary>
        /// <param name="SubnetMask">The new subnet mask.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrinterSubnetMask(string SubnetMask)
        {
            int ier = 0;
            byte[] bIPValues = new byte[4];
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    ier = IPStringToByteArray(SubnetMask, ref bIPValues);
                    if (ier == 0)
                    {
                        strCommand = "";
                        strCommand += ((char)27).ToString() + "%ON";
                        strCommand += ((char)bIPValues[0]);
                        strCommand += ((char)bIPValues[1]);
                        strCommand += ((char)bIPValues[2]);
                        strCommand += ((char)bIPValues[3]);
                        ier = DataToSend(strCommand, strCommand.Length, 0, 0);
                    }
                }
                else
                {
                    ier = -1;
                }
            }
            else
            {
                ier = -1;
            }
            return ier;
        }

        /// <summary>
        /// Gets the printer subnet mask : only for EGKE10.
        /// </summary>
        /// <param name="Value">The read subnet mask.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetPrinterSubnetMask(ref string Value)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%oN";
                    ier = DataToSend(strCommand, strCommand.Length, 4, 0);
                    Value = "";
                    Value += bRetData[0].ToString() + ".";
                    Value += bRetData[1].ToString() + ".";
                    Value += bRetData[2].ToString() + ".";
                    Value += bRetData[3].ToString();
                }
            }
            return ier;
        }


        /// <summary>
        /// Sends the printer data.
        /// </summary>
        /// <param name="bData">The byte[] containing data.</param>
        /// <param name="iLen">number of bytes to be send.</param>
        /// <param name="StartToPrint">
        /// 'true' if sent data should be printed.
        /// 'false' if sent data should not be printed.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SendPrinterData(ref byte[] bData, int iLen, bool StartToPrint = false)
        {
            int ier = 0;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    // Copies the caller's whole array, not just iLen bytes, so it must fit the
                    // 120000-byte command buffer.
                    bData.CopyTo(bCmdData, 0);
                    if (StartToPrint)
                    {
                        // Appends form feed after the data so the printer starts printing; iLen
                        // grows by one.
                        bCmdData[iLen++] = 12;
                    }
                    ier = DataToSend(bCmdData, iLen, 0, 0);
                    return ier;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sends the printer data and get the response.
        /// </summary>
        /// <param name="bData">the byte[] containing data..</param>
        /// <param name="iLen">number of bytes to be send.</param>
        /// <param name="iRecLen">number of expected bytes received.</param>
        /// <param name="StartToPrint">
        /// 'true' if sent data should be printed.
        /// 'false' if sent data should not be printed.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SendPrinterData(ref byte[] bData, int iLen, int iRecLen, bool StartToPrint = false)
        {
            int ier = 0;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    strCommand = "";
                    bData.CopyTo(bCmdData, 0);
                    if (StartToPrint)
                    {
                        bCmdData[iLen++] = 12;
                    }
                    ier = DataToSend(bCmdData, iLen, iRecLen, 0);
                    return ier;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads the printer data.
        /// </summary>
        /// <param name="bData">The byte[] containing data.</param>
        /// <param name="iLen">number of bytes to be read.</param>
        /// <param name="iRecLen">number of bytes received.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int ReadPrinterData(ref byte[] bData, int iLen, ref int iRecLen)
        {
            int ier = 0;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    if (iLen > 0)
                    {
                        // Returns -1 rather than ReceiveData's code when the reply is shorter than
                        // requested.
                        ier = ReceiveData(iLen);
                        if (ier == 0)
                        {
                            iRecLen = iLen;
                            // bData must hold at least iLen bytes or the copy throws.
                            System.Buffer.BlockCopy(bRetData, 0, bData, 0, iRecLen);
                        }
                        else
                        {
                            ier = -1;
                            iRecLen = 0;
                        }
                    }
                    else
                    {
                        iRecLen = 0;
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Flushes receive buffer of printer.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int FlushReceiveBuffer()
        {
            int ier = 0;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                }
            }
            return ier;
        }

        /// <summary>
        /// Gets the ad value.
        /// </summary>
        /// <param name="Value">The read value.</param>
        /// <param name="Channel">0..refvalue, 1...ambientlightvalue, 2...cardpresent</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetAdValue(ref int Value, int Channel)
        {
            int ier = -1;
            if (_comPort != null)
            {
                if (_comPort.IsOpen)
                {
                    _comPort.FlushBuffer();
                    strCommand = "";
                    strCommand += ((char)27).ToString() + "%A" + Channel;
                    ier = DataToSend(strCommand, strCommand.Length, 5, 0);
                    string strTmp = StringUtils.ConvertDataToString(bRetData, iRetLen);
                    try
                    {
                        Value = Convert.ToInt32(strTmp);
                    }
                    catch
                    {
                        Value = 0;
                        ier = (-2);
                    }
                }
            }
            return ier;
        }

        /// <summary>
        /// Gets the build string.
        /// </summary>
        /// <returns></returns>
        public virtual int ReadBuildString()
        {
            return -1;
        }

        /// <summary>
        /// Converts the string to byte array.
        /// </summary>
        /// <param name="IPString">The string to be converted.</param>
        /// <param name="Values">The converted string stored in a byte array.</param>
        /// <returns></returns>
        private static int IPStringToByteArray(string IPString, ref byte[] Values)
        {
            int ier = 0;

            try
            {
                string[] val = IPString.Split('.');
                if (val.Length != 4)
                {
                    ier = -3;
                }
                if (ier == 0)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // The cast keeps only the low eight bits, so "256" becomes 0 instead of
                        // failing; non-numeric parts throw and give -3.
                        Values[i] = (byte)Convert.ToInt32(val[i]);
                    }
                }
            }
            catch
            {
                ier = -3;
            }
            return ier;
        }

        /// <summary>
        /// Does the info.
        /// </summary>
        /// <param name="strInfo"><see cref=" System.string"/> of info text.</param>
        protected virtual void DoInfo(string strInfo)
        {
            PrinterMessageEventArgs.PrinterMessageType Type = PrinterMessageEventArgs.PrinterMessageType.msgNotDefined;
            DoMessageEvent(this, new PrinterMessageEventArgs(Type, strInfo, null, 0, 0));
        }

        /// <summary>
        /// Does the log.
        /// </summary>
        /// <param name="strLog">The string log.</param>
        protected virtual void DoLog(string strLog)
        {
            PrinterMessageEventArgs.PrinterMessageType Type = PrinterMessageEventArgs.PrinterMessageType.msgNotDefined;
            DoMessageEvent(this, new PrinterMessageEventArgs(Type, strLog, null, 0, 0));
        }

        /// <summary>
        /// Does the state.
        /// </summary>
        /// <param name="strState">String of State text.</param>
        protected void DoState(string strState)
        {
            PrinterMessageEventArgs.PrinterMessageType Type = PrinterMessageEventArgs.PrinterMessageType.msgNotDefined;
            DoMessageEvent(this, new PrinterMessageEventArgs(Type, strState, null, 0, 0));
        }

        /// <summary>
        /// Flag to check if this instance of the BasicPrinter instance is print without earse.
        /// </summary>
        protected bool _PrintWithoutErase;
		
		/// <summary>
		/// List of print areas.
		/// </summary>
		protected List<PrintArea> _ListPrintArea;
		
		/// <summary>
		/// List of Bitmaps to be printed.
		/// </summary>
		protected List<BasicPrinterBitmap> _ListBitmap;

        /// <summary>
        /// Inits the print data.
        /// </summary>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int InitPrintData()
        {
            int ier = 0;

            _PrintWithoutErase = false;
            for (int i = 0; i < _ListPrintArea.Count; i++)
            {
                // Slots are nulled before Clear, which removes them anyway.
                _ListPrintArea[i] = null;
            }
            _ListPrintArea.Clear();

            for (int i = 0; i < _ListBitmap.Count; i++)
            {
                _ListBitmap[i] = null;
            }
            _ListBitmap.Clear();
            return ier;
        }

        /// <summary>
        /// Print with/without erase.
        /// </summary>
        /// <param name="bfOn">if set to <c>true</c> printcard erase setting is called.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetPrintWitoutErase(bool bfOn)
        {
            _PrintWithoutErase = bfOn;
            return 0;
        }

        /// <summary>
        /// Sets the (reverse) type of the material.
        /// </summary>
        /// <param name="MType">The values of type ribbon.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int SetMaterialType(TrwMaterialType MType)
        {
            return 0;
        }

        /// <summary>
        /// Gets the (reverse) type of the material.
        /// </summary>
        /// <param name="MType">The read type.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int GetMaterialType(ref TrwMaterialType MType)
        {
            MType = TrwMaterialType.BLUE_TYPE_1;
            return 0;
        }

        /// <summary>
        /// Gets the name of the (reverse) type of the material.
        /// </summary>
        /// <param name="MType">The type.</param>
        /// <returns>the name of material type.</returns>
        public static string GetMaterialTypeName(TrwMaterialType MType)
        {
            // Enum names turn underscores into spaces, e.g. BLUE_TYPE_1 gives "BLUE TYPE 1".
            return MType.ToString().Replace("_", " ");
        }

        /// <summary>
        /// Gets the (reverse) type of the material value.
        /// </summary>
        /// <param name="MaterialName">The MaterialName.</param>
        /// <returns>the value of ribbon or reverse type.</returns>
        public static TrwMaterialType GetMaterialTypeValue(string MaterialName)
        {
            TrwMaterialType MType;
            switch (MaterialName)
            {
                // Names not listed, including any other enum member, map to UNKNOWN_TYPE, so not
                // every name from GetMaterialTypes converts back.
                default: MType = TrwMaterialType.UNKNOWN_TYPE; break;
                case "BLUE TYPE 1": MType = TrwMaterialType.BLUE_TYPE_1; break;
                case "BLACK TYPE 1": MType = TrwMaterialType.BLACK_TYPE_1; break;
                case "BLACK TYPE 2": MType = TrwMaterialType.BLACK_TYPE_2; break;
                case "HIGH QUALITY": MType = TrwMaterialType.HIGH_QUALITY; break;
                case "HIGH QUALITY BT1": MType = TrwMaterialType.HIGH_QUALITY_BT1; break;

            }
            return MType;
        }

        /// <summary>
        /// Gets the (reverse) types of material.
        /// </summary>
        /// <returns>ribbon types.</returns>
        public static string[] GetMaterialTypes()
        {
            string[] result = Enum.GetNames(typeof(TrwMaterialType));
            for(int i=0; i<result.Length;i++)
            {
                result[i] = result[i].Replace("_", " ");
            }
            return result;
        }

        /// <summary>
        /// Adds the text.
        /// </summary>
        /// <param name="strText">The text to be added.</param>
        /// <param name="iPosX">The horizontal position [dot] .</param>
        /// <param name="iPosY">The vertical position [dot] .</param>
        /// <param name="bLandscape">if set to <c>true</c> the text is multiplied widthwise by 2.</param>
        /// <param name="bRotate180Degrees">if set to <c>true</c> text is rotated by 180 degrees.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int AddText(string strText, uint iPosX, uint iPosY, bool bLandscape, bool bRotate180Degrees)
        {
            return (0);
        }

        /// <summary>
        /// Adds the text (right aligned, for CXM Printer).
        /// </summary>
        /// <param name="strText"></param>
        /// <param name="iPosX"></param>
        /// <param name="iPosY"></param>
        /// <param name="bLandscape"></param>
        /// <param name="bRotate180Degrees"></param>
        /// <param name="FontSize"></param>
        /// <param name="RightAligned"></param>
        /// <returns></returns>
        public virtual int AddText(string strText, uint iPosX, uint iPosY, bool bLandscape, bool bRotate180Degrees, PrinterFonts FontSize, bool RightAligned) 
        {
            return -1;
        }

		/// <summary>
		/// Adds the print area.
		/// </summary>
		/// <param name="StartX">The start x.</param>
		/// <param name="EndX">The end x.</param>
		/// <param name="StartY">The start y.</param>
		/// <param name="EndY">The end y.</param>
		/// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int AddPrintArea(uint StartX, uint EndX, uint StartY, uint EndY)
		{
			PrintArea ap = new PrintArea();
			
			ap.StartX = StartX;
			ap.EndX = EndX;
			ap.StartY = StartY;
			ap.EndY = EndY;
			ap.PartialErase = false;
			// Areas are only stored; their coordinates are not checked or clamped here.
			_ListPrintArea.Add(ap);
			return (0);
		}

        /// <summary>
        /// Adds the print area.
        /// </summary>
        /// <param name="StartX">The start x.</param>
        /// <param name="EndX">The end x.</param>
        /// <param name="StartY">The start y.</param>
        /// <param name="EndY">The end y.</param>
        /// <param name="UsePartialErase">if set to <c>true</c> [use partial erase].</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int AddPrintArea(uint StartX, uint EndX, uint StartY, uint EndY, bool UsePartialErase)
		{
			PrintArea ap = new PrintArea();
			
			ap.StartX = StartX;
			ap.EndX = EndX;
			ap.StartY = StartY;
			ap.EndY = EndY;
			ap.PartialErase = UsePartialErase;
			_ListPrintArea.Add(ap);
			return (0);
		}

        /// <summary>
        /// Adds the bitmap.
        /// </summary>
        /// <param name="xPos">The x position.</param>
        /// <param name="yPos">The y position.</param>
        /// <param name="bmp">The BMP.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="dither">The dithering algorithm containing dithering option.</param>
        /// <returns>
        /// PrinterError.NO_ERROR
        /// PrinterError.NOT_OPENED
        /// PrinterError.NOT_AVAILABLE
        /// </returns>
        public virtual int AddBitmap(uint xPos, uint yPos, Bitmap bmp, uint width, uint height, Ditheringalgorithm dither)
		{
			BasicPrinterBitmap PB = new BasicPrinterBitmap();
			
			PB.PosX = xPos;
			PB.PosY = yPos;
			PB.Width = width;
			PB.Height = height;
			// The bitmap is stored by reference, so the caller must keep it alive and unchanged
			// until it is printed.
			PB.Bitmap = bmp;
			PB.Dither = dither;
			_ListBitmap.Add(PB);
			return (0);
		}
		
		/// <summary>
		/// Gets the name of the internal option.
		/// </summary>
		/// <param name="bOption">The select internal option.</param>
		/// <remarks>
		/// Only EGKE machines currently have been implement this functionality.
		/// </remarks>
		/// <returns>
		/// name of internal options.
		/// </returns>
		public virtual string GetInternalOptionName(byte bOption)
		{
			return ("");
		}

		/// <summary>
		/// Gets the internal options.
		/// </summary>
        /// <returns>names of internal options.</returns>
		/// <remarks>
		/// Only EGKE machines currently have been implement this functionality.<BR />Returns string[] with names of internal options.
		/// </remarks>
		public virtual string[] GetInternalOptions()
		{
			return (new string[]{"No internal options available!"});
			
		}

		/// <summary>
		/// Gets the value of internal option.
		/// </summary>
		/// <param name="Option">The name string of the requested internal option.</param>
		/// <returns>
		/// 0..No, 255..Unknown, else available.
		/// </returns>
		/// <remarks>Only EGKE machines currently have been implement this functionality.</remarks>
		public virtual byte GetInternalOptionValue(string Option)
		{
			return (255);
		}

        /// <summary>
        /// holds printer device DC struct value
        /// </summary>
        protected Bitmap _PrintDC;        
        
		/// <summary>
		/// Gets or sets a value indicating whether [message to state handler].
		/// </summary>
		/// <value>
		/// <c>true</c> if printer messages are forwarded to state handler; otherwise, <c>false</c>.
		/// </value>
		public bool MessageToStateHandler
		{
			get { return _MessageToStateHandler; }
			set { _MessageToStateHandler = value; }
		}

        /// <summary>
        /// Gets the stored print DC.
        /// </summary>
        /// <value>DC contaning Drawing.Bitmap.</value>
        public Bitmap PrintDC
        {
            get
            {
                // CreatePrintDC is called with an empty command on every read, so a subclass may
                // redraw the bitmap each time.
                CreatePrintDC("");
                return _PrintDC;
            }
        }

    }
}
