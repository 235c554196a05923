/*
 * Talks to a card printer by building ESC-prefixed ASCII command strings and passing them to the
 * inherited DataToSend; replies are read back from bRetData. Query methods call FlushBuffer on
 * _comPort, send one command, and decode fixed-width ASCII digit fields from the reply. Printing
 * happens in stages. AddText, together with the bitmap and area lists kept by the base class,
 * collects content. PrintCard then joins four pieces into one transmission: print-window and erase
 * setup, raster rows of the composed bitmaps, text commands, and a form feed. Every method that
 * sends a command returns -1 when _comPort is null or not open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using VELSATO;
using VELSATO.Interface;
using VELSATO.Imaging;

namespace VELSATO.Printer
{
    class EasyPrinterComm : BasicPrinter
    {
        #region DLL Declaration
        /// <summary>
        /// Raw GDI entry points that CopyToBpp uses to copy a GDI+ bitmap into a palette-based
        /// device-independent bitmap; that method releases every handle it obtains through them
        /// before returning.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);
        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(IntPtr hdc);
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
        [DllImport("gdi32.dll")]
        public static extern int BitBlt(IntPtr hdcDst, int xDst, int yDst, int w, int h, IntPtr hdcSrc, int xSrc, int ySrc, int rop);
        #endregion ------------------------------------------------
        #region Const Declaration
        const int PH_DOTS = 768;
        const int PH_VISIBLE_DOTS = 672;
        const int PH_PRE_DUMMY_DOTS = 0;
        const int PH_POST_DUMMY_DOTS = 0;

        /// <summary>
        /// Canvas size in dots for print composition. Horizontal positions elsewhere are counted in
        /// bytes of eight dots, so the full width is CARD_WIDTH / 8 = 96 byte columns, the right
        /// edge that SetPrintArea and SendEraseArea use. CARD_HEIGHT bounds the vertical placement
        /// in CreatePrintDC and the clamp in SendPrintArea.
        /// </summary>
        const int CARD_WIDTH = 768;
        const int CARD_HEIGHT = 1150;

        const int PRINTSTART = 0;
        /// <summary>
        /// Last dot line accepted by SetPrintArea; any requested Y bound above it is clamped to
        /// 1400.
        /// </summary>
        const int PRINTEND = 1400;
        #endregion
        #region DLL Constants
        /// <summary>
        /// Raster operation that copies source pixels unchanged, passed to BitBlt in CopyToBpp.
        /// BI_RGB marks the DIB as uncompressed, and DIB_RGB_COLORS says the colour table holds
        /// literal RGB values.
        /// </summary>
        private static int SRCCOPY = 0xCC0020;
        private static UInt32 BI_RGB = 0;
        private static UInt32 DIB_RGB_COLORS = 0;
        /// <summary>
        /// Managed mirror of a bitmap info header followed by its colour table. The eleven header
        /// fields add up to 40 bytes, which is why CopyToBpp sets biSize to 40. Pack = 1 keeps the
        /// fields unpadded, and the palette is marshalled inline as 256 entries directly after
        /// them, enough for the 8-bit case.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BITMAPINFO
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public short biBitCount;
            public uint biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public uint[] cols;
        }       
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDIBSection(IntPtr hdc, ref BITMAPINFO bmi, uint Usage, out IntPtr bits, IntPtr hSection, uint dwOffset);
        #endregion ---------------------------------------
        #region Application defined Types
        /// <summary>
        /// Erase kinds for the SendEraseArea overload that takes this enum; each one becomes the
        /// digit after L in the command: 0, 1, 2 or 4.
        /// </summary>
        public enum EasyAreaEraseType { NONE = 0, NON_PERMANENT = 1, PERMANENT = 2, CARD_EDGE = 3 };
        /// <summary>
        /// Internal option byte values; GetInternalOptionName and GetInternalOptionValue translate
        /// between these bytes and the enum names, with underscores turned into spaces.
        /// </summary>
        public enum InternalOptions {SL032_StrongLink = 0x01 , TWN3_TAGnology = 0x00, FL20_GIGATEK = 0xFF }
        #endregion
        #region Class Members
        /// <summary>
        /// Text items collected by AddText and emitted by PrintText in insertion order;
        /// InitPrintData empties the list between jobs.
        /// </summary>
        protected List<EasyPrinterText> _ListPrinterText;
        #endregion
        //--------------------------------------------

        public EasyPrinterComm():base()
        {
            // The canvas is allocated once and reused. CreatePrintDC paints it white and redraws
            // every queued bitmap on each print, so its 768 x 1150 size limits where bitmaps can
            // land.
            _ListPrinterText = new List<EasyPrinterText>();
            // Creating a Compatible DC (for 24 Bit per Pixel!)
            _PrintDC = new Bitmap(CARD_WIDTH, CARD_HEIGHT, PixelFormat.Format24bppRgb);
        }
        ~EasyPrinterComm()
        {
            _ListPrinterText.Clear(); _ListPrinterText = null;
            _PrintDC.Dispose();
        }
        /// <summary>
        /// Open and Close do no work here and always return 0; all communication goes through the
        /// inherited _comPort.
        /// </summary>
        public override int Open()
        {
            return 0;
        }
        public override int Close()
        {
            return 0;
        }
        //--------------------------------------------
        //--- Basic Commands-----------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int ReadBuildString()
        {
            // Pattern shared by the command methods below: a missing or closed port returns -1
            // without sending anything. Query commands call FlushBuffer first and then read their
            // answer from bRetData.
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = "";
                strCommand += (char)0x1B + "*";
                // ESC * requests the build string. The third DataToSend argument is 30 here; every
                // other query passes the same count as the number of reply bytes it then reads
                // from bRetData.
                return DataToSend(strCommand, strCommand.Length,30, 0, -1);
            }
            return -1;
        }
        //--------------------------------------------
        //--- Print Commands-------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int InitPrintData()
        {
            // Entries are set to null before Clear; the base call afterwards lets the base class
            // reset its own print data.
            for (int i = 0; i < _ListPrinterText.Count; i++)
            {// Free the old Objects
                _ListPrinterText[i] = null;
            }
            // Clear the list 
            _ListPrinterText.Clear();
            base.InitPrintData();
            return 0;
        }
        //--------------------------------------------
        public override int AddText(string strText, uint iPosX, uint iPosY, bool bLandscape, bool bRotate180Degrees)
        {
            // The short form uses the small font and left alignment.
            return AddText(strText, iPosX, iPosY, bLandscape, bRotate180Degrees, PrinterFonts.Small, false);
        }
        public override int AddText(string strText, uint iPosX, uint iPosY, bool bLandscape, bool bRotate180Degrees, PrinterFonts FontSize, bool RightAligned)
        {
            // This only stores the request; nothing is sent until PrintCard runs PrintText. PosX
            // is later written with D2 and PosY with D4, so the fixed field widths hold only for
            // PosX 0..99 and PosY 0..9999.
            EasyPrinterText NewText = new EasyPrinterText();
            NewText.Text = strText;
            NewText.PosX = iPosX;
            NewText.PosY = iPosY;
            NewText.Landscape = bLandscape;
            NewText.Rotate180Degrees = bRotate180Degrees;
            NewText.FontSize = FontSize;
            NewText.RightAligned = RightAligned;
            _ListPrinterText.Add(NewText);
            return 0;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int SendPrintArea(int From, int To)
        {
            // Both bounds are clamped to 100..CARD_HEIGHT before formatting. For example, From 50
            // and To 2000 become 100 and 1150.
            From = From > CARD_HEIGHT ? CARD_HEIGHT : From < 100 ? 100 : From;
            To = To > CARD_HEIGHT ? CARD_HEIGHT : To < 100 ? 100 : To;

            if (_comPort != null && _comPort.IsOpen)
            {
                // Layout is ESC d followed by From and To, four digits each: From 100 and To 500
                // give d01000500.
                strCommand = (char)0x1B + "d" + From.ToString("D4") + To.ToString("D4");
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        //Old Standard
        public override int SendEraseArea(int From, int To)
        {
            // The legacy two-argument form erases the full card width, byte columns 0 to 96, with
            // a non-permanent L1 erase.
            return SendEraseArea(From, To, 0, 96);
        }
        public int SendEraseArea(int FromY, int ToY, int FromX, int ToX)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                // Layout after L1 is FromX in two digits, FromY in four, ToX in two and ToY in
                // four. FromY 200, ToY 500, FromX 0 and ToX 96 give L1, 00, 0200, 96, 0500 joined
                // without spaces.
                strCommand = (char)0x1B + "L1" +FromX.ToString("D2") + FromY.ToString("D4") + ToX.ToString("D2") + ToY.ToString("D4");
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        public int SendEraseArea(int FromY, int ToY, int FromX, int ToX, bool bfPermanent = false)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                // bfPermanent selects L2 instead of L1; the coordinate fields are identical in
                // both forms.
                if (bfPermanent)
                {
                   strCommand = (char)0x1B + "L2" + FromX.ToString("D2") + FromY.ToString("D4") + ToX.ToString("D2") + ToY.ToString("D4");
                }
                else
                {
                   strCommand = (char)0x1B + "L1" + FromX.ToString("D2") + FromY.ToString("D4") + ToX.ToString("D2") + ToY.ToString("D4");
                }
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        public int SendEraseArea(int FromY, int ToY, int FromX, int ToX, EasyAreaEraseType EType)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                // An unrecognised value falls to the NONE branch. That branch sends L0 followed by
                // twelve zeros, so the command keeps the length of the coordinate forms while the
                // passed coordinates are ignored.
                switch (EType)
                {
                    default:
                    case EasyAreaEraseType.NONE:
                        strCommand = (char)0x1B + "L0000000000000";
                        break;
                    case EasyAreaEraseType.NON_PERMANENT:
                        strCommand = (char)0x1B + "L1" + FromX.ToString("D2") + FromY.ToString("D4") + ToX.ToString("D2") + ToY.ToString("D4");
                        break;
                    case EasyAreaEraseType.PERMANENT:
                        strCommand = (char)0x1B + "L2" + FromX.ToString("D2") + FromY.ToString("D4") + ToX.ToString("D2") + ToY.ToString("D4");
                        break;
                    case EasyAreaEraseType.CARD_EDGE:
                        strCommand = (char)0x1B + "L4" + FromX.ToString("D2") + FromY.ToString("D4") + ToX.ToString("D2") + ToY.ToString("D4");
                        break;
                }
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        public int GetEraseType(ref bool bPermanentErase, ref int FromY, ref int ToY, ref int FromX, ref int ToX)
        {
            // Returns -1 for a closed port and -2 for any failed exchange. The ref values are
            // changed only on success.
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                // L3 with a zero-filled coordinate field queries the current erase setting. The
                // 13-byte reply is one kind digit followed by the same 2-4-2-4 digit fields the
                // set commands use.
                strCommand = (char)0x1B + "L3000000000000";
                iRet = DataToSend(strCommand, strCommand.Length, 13, 0, -1);
                if (iRet == 0)
                {
                    // The flag is the erase kind that was set: only '2' counts as permanent.
                    bPermanentErase = bRetData[0] == (char)0x32;
                    // Each field is rebuilt from ASCII digits by subtracting 48 and weighting each
                    // digit by its position. The reply 2000200960500 gives permanent, FromX 0,
                    // FromY 200, ToX 96 and ToY 500.
                    FromX = (bRetData[2] - 48) + 10 * (bRetData[1] - 48);
                    FromY = (bRetData[6] - 48) + 10 * (bRetData[5] - 48) + 100 * (bRetData[4] - 48) + 1000 * (bRetData[3] - 48);
                    ToX = (bRetData[8] - 48) + 10 * (bRetData[7] - 48);
                    ToY = (bRetData[12] - 48) + 10 * (bRetData[11] - 48) + 100 * (bRetData[10] - 48) + 1000 * (bRetData[9] - 48);
                    return 0;
                }
                return -2;
            }
            return -1;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int SetMaterialType(TrwMaterialType MType)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                // Each material maps to a digit after %M. Any unlisted value, including
                // UNKNOWN_TYPE, falls to the default branch and is sent as %M1.
                switch (MType)
                {
                    default:
                    case TrwMaterialType.BLUE_TYPE_1:
                        strCommand = (char)0x1B + "%M1";
                        break;
                    case TrwMaterialType.BLACK_TYPE_1:
                        strCommand = (char)0x1B + "%M2";
                        break;
                    case TrwMaterialType.BLACK_TYPE_2:
                        strCommand = (char)0x1B + "%M3";
                        break;
                    case TrwMaterialType.HIGH_QUALITY:
                        strCommand = (char)0x1B + "%M4";
                        break;
                    case TrwMaterialType.HIGH_QUALITY_BT1:
                        strCommand = (char)0x1B + "%M5";
                        break;
                }
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        public override int GetMaterialType(ref TrwMaterialType MType)
        {
            // The one-byte reply is decoded as the inverse of SetMaterialType, with '1' to '5'
            // mapping back to the same five materials. Any other byte yields UNKNOWN_TYPE and -2.
            // A failed exchange returns DataToSend's code and leaves MType unchanged.
            int iRet = 0;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%m";
                iRet = DataToSend(strCommand, strCommand.Length, 1, 0, -1);
                if (iRet == 0)
                {
                    if (bRetData[0] == 0x31)
                    {
                        MType = TrwMaterialType.BLUE_TYPE_1;
                    }
                    else if (bRetData[0] == 0x32)
                    {
                        MType = TrwMaterialType.BLACK_TYPE_1;
                    }
                    else if (bRetData[0] == 0x33)
                    {
                        MType = TrwMaterialType.BLACK_TYPE_2;
                    }
                    else if (bRetData[0] == 0x34)
                    {
                        MType = TrwMaterialType.HIGH_QUALITY;
                    }
                    else if (bRetData[0] == 0x35)
                    {
                        MType = TrwMaterialType.HIGH_QUALITY_BT1;
                    }
                    else
                    {
                        MType = TrwMaterialType.UNKNOWN_TYPE;
                        iRet = -2;
                    }
                }
            }
            else
            {
                iRet = -1;
            }
            return iRet;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int PrintCard()
        {
            int iRet = 0;
            if (_comPort != null && _comPort.IsOpen)
            {
                // The whole job is built in one local string, which hides the shared strCommand
                // member, and sent in a single DataToSend call. The printer receives the pieces in
                // this order: print window plus erase or no-erase setup, the %y start line and
                // bitmap rows, text commands, and finally the form feed.
                String strCommand = "";
                // 1st Set the Print Area
                strCommand = SetPrintArea(strCommand);
                // 2nd Create DC für the Print-Area
                strCommand = CreatePrintDC(strCommand);
                // 3rd Print the Text
                strCommand = PrintText(strCommand);
                // 4th End with formfeed
                strCommand += (char)0x0C;
                // Initiate data exchange
                iRet = DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            else
            {
                iRet = -1;
            }
            return iRet;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int SetDisplayContent(bool bAuto, string szDisplayData)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                String strText = szDisplayData;
                // The display text is forced to exactly 80 characters, either cut or padded with
                // spaces. szDisplayData must not be null even in auto mode, because its Length is
                // read first.
                if (strText.Length > 80)
                {
                    strText = strText.Substring(0, 80);
                }
                else
                {
                    while (strText.Length < 80)
                    {
                        strText = strText + " ";
                    }
                }
                strCommand = "";
                // Auto mode sends $D0 alone and discards the prepared text; manual mode sends $D1
                // followed by the 80 characters.
                if (bAuto)
                {
                    strCommand = strCommand + (char)0x1B + "$D0";
                }
                else
                {
                    strCommand = strCommand + (char)0x1B + "$D1" + strText;
                }
                
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }

        public override int ReadRfidCardNumber(ref string Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "§";
                iRet = DataToSend(strCommand, strCommand.Length, 10, 0, -1);
                // The 10 reply bytes are converted even when DataToSend failed, so in that case
                // Data holds whatever bRetData contains.
                Data = StringUtils.ConvertDataToString(bRetData,10,false);
                return iRet;
            }
            return iRet;
        }
        public override int GetPrintEnergyPrintheadCorrectionOffset(ref int Value)
        {
            int iRet = -1;
            String strValue = "";
            Value = 0;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "$oH";
                // The four reply bytes are ASCII digits; Convert.ToInt16 turns 0012 into 12, for
                // example. A reply that does not parse sets Value to 0 and returns -1, the same
                // code as a closed port.
                iRet = DataToSend(strCommand, strCommand.Length, 4, 0, -1);
                if (iRet == 0)
                {
                    strValue = StringUtils.ConvertDataToString(bRetData, 4, false);
                    try
                    {
                        Value = Convert.ToInt16(strValue);
                    }
                    catch
                    {
                        Value = 0;
                        iRet = -1;
                    }
                }
                return iRet;
            }
            return iRet;
        }
        private int StartPrintHeadMeassurement(ref String Response)
        {
            int iRet = -1;
            Response = "";
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                // A0 starts the printhead measurement and A1, below, reads its progress. Both
                // return a 10-character status that GetPrintheadState inspects for '*' and '-'.
                strCommand = (char)0x1B + "A0";
                iRet = DataToSend(strCommand, strCommand.Length, 10, 0, -1);
                if (iRet == 0)
                {
                    Response = StringUtils.ConvertDataToString(bRetData,10,false);
                }
                return iRet;
            }
            return iRet;
        }
        private int GetPrintHeadMeassurement(ref String Response)
        {
            int iRet = -1;
            Response = "";
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "A1";
                iRet = DataToSend(strCommand, strCommand.Length, 10, 0, -1);
                if (iRet == 0)
                {
                    Response = StringUtils.ConvertDataToString(bRetData, 10, false);
                }
                return iRet;
            }
            return iRet;
        }
        public int SetEraseTemperatur(int Value)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                // Value is clamped to 0..100 and sent as three digits, so 150 goes out as ö1100
                // and 75 as ö1075.
                if (Value > 100)
                {
                    Value = 100;
                }
                if (Value < 0)
                {
                    Value = 0;
                }
                strCommand = (char)0x1B + "ö1" + Value.ToString("D3");
                iRet = DataToSend(strCommand, strCommand.Length, 0, 0, -1);
                return iRet;
            }
            return iRet;
        }
        //--------------------------------------------
        public override int GetPrintheadState(ref string State)
        {
            int iRet = -1;
            State = "";
            // Return codes: -1 start failed; -2 start reply holds '-'; -3 start reply holds
            // neither '*' nor '-'; -4 a poll failed; -5 the finished reply holds '-'; -6 still
            // running after every poll. On any failure State becomes nine dashes, and on success
            // it holds the last reply.
            iRet = StartPrintHeadMeassurement(ref State);
            if (iRet == 0)
            {
                // '-' is tested before '*', so a reply containing both counts as a failure.
                if (State.Contains("-"))
                {
                    State = "---------";
                    iRet = -2;
                }
                else if (State.Contains("*"))
                {
                    // A '*' means the measurement is still running. The code polls with A1 up to
                    // 50 times with 250 ms sleeps, at most 12.5 s of waiting, and the first reply
                    // without '*' ends the loop. After -4 or -5, State is nine dashes, so the
                    // check after the loop cannot override those codes.
                    for (int i = 0; i < 50; i++)
                    {
                        iRet = GetPrintHeadMeassurement(ref State);
                        if (iRet == 0)
                        {
                            if (!State.Contains("*"))
                            {
                                if (State.Contains("-"))
                                {
                                    State = "---------";
                                    iRet = -5;
                                }
                                else
                                {
                                    iRet = 0;
                                }
                                break;
                            }
                        }
                        else
                        {
                            State = "---------";
                            iRet = -4;
                            break;
                        }
                        Thread.Sleep(250);
                    }
                    // Still measuring after the last poll: the measurement did not finish.
                    if (State.Contains("*"))
                    {
                        State = "---------";
                        iRet = -6;
                    }
                }
                else
                {
                    State = "---------";
                    iRet = -3;
                }
            }
            else
            {
                State = "---------";
                iRet = -1;
            }
            return iRet;
        }
        public override int ReadRfidCardData(ref string Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                // Six ESC $§ sub-commands, T, N, B, X, H and K, go out in one string, and a single
                // 50-byte reply is expected for all of them. The reply is converted even when the
                // exchange failed.
                strCommand = (char)0x1B + "$§T";
                strCommand = strCommand + (char)0x1B + "$§N";
                strCommand = strCommand + (char)0x1B + "$§B";
                strCommand = strCommand + (char)0x1B + "$§X";
                strCommand = strCommand + (char)0x1B + "$§H";
                strCommand = strCommand + (char)0x1B + "$§K";

                iRet = DataToSend(strCommand, strCommand.Length, 50, 0, -1);
                Data = StringUtils.ConvertDataToString(bRetData, 50, true);
                return iRet;
            }
            return iRet;
        }

        //--------------------------------------------
        public int SetCardCollecterMode(CollecterMode Mode)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                strCommand = "";
                // Unlisted modes fall through to RETURN_CARD, which is sent as %K0; STACK_CARD is
                // sent as %K1.
                switch (Mode)
                {
                    default:
                    case CollecterMode.RETURN_CARD:
                        strCommand = (char)0x1B + "%K0";
                        break;
                    case CollecterMode.STACK_CARD:
                        strCommand = (char)0x1B + "%K1";
                         break;
                }
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        //--------------------------------------------
        public int ToggleCardPeripherialPosition()
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                strCommand = (char)0x1B + "B";
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);               
            }
            return -1;
        }
        public override int ReadCleaningCounter(ref string Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%CG";
                // Counter queries request 11 reply bytes, but only the first 10 are converted to
                // text. Data is set whether or not the exchange succeeded; the printer and
                // printhead counters below follow the same pattern.
                iRet = DataToSend(strCommand, strCommand.Length, 11, 0, -1);
                Data = StringUtils.ConvertDataToString(bRetData,10,false);
                return iRet;
            }
            return iRet;
        }
        public override int ReadPrinterCounter(ref string Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%Cp";
                iRet = DataToSend(strCommand, strCommand.Length, 11, 0, -1);
                Data = StringUtils.ConvertDataToString(bRetData,10,false);
                return iRet;
            }
            return iRet;
        }
        public override int ReadPrintheadCounter(ref string Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%Ch";
                iRet = DataToSend(strCommand, strCommand.Length, 11, 0, -1);
                Data = StringUtils.ConvertDataToString(bRetData,10,false);
                return iRet;
            }
            return iRet;
        }
        public override int ResetAllCounters()
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%CA";
                // Reset commands expect no reply, so the reply length is 0 and the method returns
                // DataToSend's code.
                iRet = DataToSend(strCommand, strCommand.Length, 0, 0, -1);
                return iRet;
            }
            return iRet;
        }
        public override int ResetPrintheadCounter()
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%CH";
                iRet = DataToSend(strCommand, strCommand.Length, 0, 0, -1);                
                return iRet;
            }
            return iRet;
        }
        public int ReadSensorBuffer(ref Int16[] Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%SB";
                // The sensor buffer reply is 2000 bytes: 400 readings of five ASCII digits each.
                iRet = DataToSend(strCommand, strCommand.Length, 2000, 0, -1);
                if (iRet == 0)
                {
                    int iIndex = 0;
                    string strData;
                    for (int j = 0; j < 400; j++)
                    {
                        // Only as many readings as Data holds are parsed, and iIndex advances only
                        // for those, so a shorter array receives the first readings; Data must not
                        // be null. Five bytes 00123 become 123. Anything Convert.ToInt16 rejects
                        // becomes 0 without changing the return code.
                        if (j < Data.Length)
                        {
                            strData = "";
                            for (int i = 0; i < 5; i++)
                            {
                                strData = strData + (char)bRetData[iIndex++];
                            }
                            try
                            {
                                Data[j] = Convert.ToInt16(strData);
                            }
                            catch
                            {
                                Data[j] = 0;
                            }
                        }
                    }
                }
            }
            return iRet;
        }
        /// <summary>
        /// Sends the same %SB query but parses nothing; the 2000-byte reply is left in bRetData for
        /// the caller to read.
        /// </summary>
        public int ReadSensorBuffer()
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%SB";
                iRet = DataToSend(strCommand, strCommand.Length, 2000, 0, -1);
            }
            return iRet;
        }
        public int ReadSensorValue(ref Int16 Data)
        {
            int iRet = -1;            
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%SA";
                iRet = DataToSend(strCommand, strCommand.Length, 5, 0, -1);
                if (iRet == 0)
                {
                   string strData = "";
                   // %SA returns one five-digit reading, parsed like a single sensor buffer entry.
                   // A parse failure gives 0 and leaves the exchange code unchanged.
                   for (int i = 0; i < 5; i++)
                   {
                          strData = strData + (char)bRetData[i];
                   }
                   try
                   {
                       Data = Convert.ToInt16(strData);
                   }
                   catch
                   {
                       Data = 0;
                   }
              }
           }
           return iRet;
        }
        /// <summary>
        /// Same %SA query without parsing; the five reply bytes are left in bRetData.
        /// </summary>
        public int ReadSensorValue()
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%SA";
                iRet = DataToSend(strCommand, strCommand.Length, 5, 0, -1);
            }
            return iRet;
        }
        public int ReadSensorAreas(ref Int16[] Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%SD";
                // %SD expects 41 bytes, of which the first 40 are read as eight five-digit values.
                // They are filled up to Data.Length, as in ReadSensorBuffer.
                iRet = DataToSend(strCommand, strCommand.Length, 41, 0, -1);
                if (iRet == 0)
                {
                    int iIndex = 0;
                    string strData;
                    for (int j = 0; j < 8; j++)
                    {
                        if (j < Data.Length)
                        {
                            strData = "";
                            for (int i = 0; i < 5; i++)
                            {
                                strData = strData + (char)bRetData[iIndex++];
                            }
                            try
                            {
                                Data[j] = Convert.ToInt16(strData);
                            }
                            catch
                            {
                                Data[j] = 0;
                            }
                        }
                    }
                }
            }
            return iRet;
        }
        public int ReadSensorBorders(ref Int16[] Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "%SC";
                // %SC expects 11 bytes; the first 10 are read as two five-digit values, filled up
                // to Data.Length.
                iRet = DataToSend(strCommand, strCommand.Length, 11, 0, -1);
                if (iRet == 0)
                {
                    int iIndex = 0;
                    string strData;
                    for (int j = 0; j < 2; j++)
                    {
                        if (j < Data.Length)
                        {
                            strData = "";
                            for (int i = 0; i < 5; i++)
                            {
                                strData = strData + (char)bRetData[iIndex++];
                            }
                            try
                            {
                                Data[j] = Convert.ToInt16(strData);
                            }
                            catch
                            {
                                Data[j] = 0;
                            }
                        }
                    }
                }
            }
            return iRet;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override string GetInternalOptionName(byte bOption)
        {
            string strRet = "";
            // Bytes 0x01 and 0x00 name their own options, and every other byte, not only 0xFF,
            // reports the FL20 option. Underscores become spaces, so 0x01 gives SL032 StrongLink.
            switch (bOption)
            {
                case 0x01:
                    strRet = InternalOptions.SL032_StrongLink.ToString().Replace("_", " ");
                    break;
                case 0x00:
                    strRet = InternalOptions.TWN3_TAGnology.ToString().Replace("_", " ");
                    break;
                default:
                case 0xFF:
                    strRet = InternalOptions.FL20_GIGATEK.ToString().Replace("_", " ");
                    break;
            }
            return strRet;
        }
        //--------------------------------------------
        public override byte GetInternalOptionValue(string Option)
        {
            byte bRet = 0xFF;
            // Inverse of GetInternalOptionName for the two named options. Any other string,
            // including FL20 GIGATEK itself, yields 0xFF, which GetInternalOptionName maps back to
            // FL20.
            switch (Option)
            {
                case "SL032 StrongLink":
                    bRet = 0x01;
                    break;
                case "TWN3 TAGnology":
                    bRet = 0x00;
                    break;
                default:
                    bRet= 0xFF;
                    break;
            }
            return bRet;
        }
        //--------------------------------------------
        public override string[] GetInternalOptions()
        {
            // Enum.GetNames orders names by value, so the array is TWN3 TAGnology, SL032
            // StrongLink, FL20 GIGATEK. Each entry can be passed to GetInternalOptionValue
            // unchanged.
            string[] Options  =  Enum.GetNames(typeof(InternalOptions));
            for (int i = 0; i < Options.Length; i++)
            {
                Options[i] = Options[i].Replace("_", " ");
            }
            return Options;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        public override int ReadDirectionDetection(ref string Data)
        {
            int iRet = -1;
            if (_comPort != null && _comPort.IsOpen)
            {
                _comPort.FlushBuffer();
                strCommand = (char)0x1B + "#";
                // ESC # expects a 9-byte reply, which is converted to Data regardless of the
                // result code.
                iRet = DataToSend(strCommand, strCommand.Length, 9, 0, -1);
                Data = StringUtils.ConvertDataToString(bRetData, 9, false);
                return iRet;
            }
            return iRet;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        /// <summary>
        /// Switches the printer to Transparent Mode
        /// </summary>
        /// <param name="bOn">true = On, false = OFF</param>
        public override int TransparentMode(bool bOn)
        {
            if (_comPort != null && _comPort.IsOpen)
            {
                strCommand = "";
                if (bOn)
                {
                    // On and off use different commands: %T switches the mode on, while the off
                    // command is a longer named sequence after ESC %.
                    strCommand = (char)0x1B + "%T";
                }
                else
                {
                    strCommand = (char)0x1B + "%EPS3_AUX_MODE_OFF";
                }
                return DataToSend(strCommand, strCommand.Length, 0, 0, -1);
            }
            return -1;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        private UInt32 MAKERGB(int r, int g, int b)
        {
            // Packs three 8-bit channels into one palette entry: b in the low byte, r in bits 8 to
            // 15 and g in bits 16 to 23. The palettes here always pass equal channels, so
            // MAKERGB(255, 255, 255) is 0x00FFFFFF and MAKERGB(i, i, i) is a grey.
            return (UInt32)((b & 255) | ((r & 255) << 8) | ((g & 255) << 16));
        }
        private Bitmap CopyToBpp(Bitmap b, int bpp)
        {
            // Converts a bitmap to a 1- or 8-bit palette DIB by blitting it through GDI. Any other
            // depth returns a blank 1 x 1 bitmap instead of throwing.
            if (bpp != 1 && bpp != 8) return new Bitmap(1, 1);
            int w = b.Width, h = b.Height;
            IntPtr hbm = b.GetHbitmap();
            BITMAPINFO bmi = new BITMAPINFO();
            bmi.biSize = 40;
            bmi.biWidth = w;
            bmi.biHeight = h;
            bmi.biPlanes = 1;
            bmi.biBitCount = (short)bpp;
            bmi.biCompression = BI_RGB;
            // The image size assumes one bit per pixel, with the width rounded up to a multiple of
            // 8: for w 700 and h 400 that is 704 * 400 / 8 = 35200 bytes.
            bmi.biSizeImage = (uint)(((w + 7) & 0xFFFFFFF8) * h / 8);
            bmi.biXPelsPerMeter = 1000000;
            bmi.biYPelsPerMeter = 1000000;
            // 1 << bpp gives 2 palette entries for 1 bpp and 256 for 8 bpp. The 1-bpp palette has
            // black at index 0 and white at index 1; the 8-bpp palette is a grey ramp.
            UInt32 uclrs = (UInt32)(1 << bpp);
            bmi.biClrUsed = uclrs;
            bmi.biClrImportant = uclrs;
            bmi.cols = new UInt32[256];
            if (bpp == 1)
            {
                bmi.cols[0] = MAKERGB(0, 0, 0);
                bmi.cols[1] = MAKERGB(255, 255, 255);
            }
            else
            {
                for (int i = 0; i < uclrs; i++)
                {
                    bmi.cols[i] = MAKERGB(i, i, i);
                }
            }
            IntPtr bits;
            // The DIB section is created empty, and hbm holds a GDI bitmap of the source. Each is
            // selected into its own memory DC compatible with the screen, and BitBlt copies the
            // pixels, with GDI converting them to the destination's palette format.
            IntPtr result = CreateDIBSection(IntPtr.Zero, ref bmi, DIB_RGB_COLORS, out bits, IntPtr.Zero, 0);
            IntPtr dc = GetDC(IntPtr.Zero);
            IntPtr dc1 = CreateCompatibleDC(dc);
            SelectObject(dc1, hbm);
            IntPtr dc2 = CreateCompatibleDC(dc);
            SelectObject(dc2, result);
            BitBlt(dc2, 0, 0, w, h, dc1, 0, 0, SRCCOPY);
            // Image.FromHbitmap builds the returned Bitmap from the DIB handle. After that, both
            // memory DCs, the screen DC and both GDI bitmaps are released; the caller must dispose
            // the returned bitmap.
            Bitmap bmResult = Image.FromHbitmap(result);
            DeleteDC(dc1);
            DeleteDC(dc2);
            ReleaseDC(IntPtr.Zero, dc);
            DeleteObject(hbm);
            DeleteObject(result);
            return bmResult;
        }
        public override string CreatePrintDC(String strCommand)
        {
            // With no bitmaps queued, nothing is added to the command, not even the %y start line.
            if (_ListBitmap.Count == 0)
            {
                return strCommand;
            }
            Bitmap bmCopy;
            UInt32 iByteOffset;
            UInt32 minY, maxY, maxX;
            // PosX and Width are counted in bytes of 8 dots, while PosY and Height are counted in
            // dot lines. minY, maxY and maxX collect the extent of all bitmaps: the lowest PosY,
            // the highest PosY + Height, and the widest right edge in dots.
            minY = 999;
            maxY = 100;
            maxX = 0;
            // SourceCopy and the white fill reset the shared canvas, so nothing from the previous
            // job remains on it.
            Graphics DCGraphic = Graphics.FromImage(_PrintDC);
            DCGraphic.CompositingMode = CompositingMode.SourceCopy;			
            DCGraphic.FillRectangle(Brushes.White, 0, 0, _PrintDC.Width, _PrintDC.Height);
            for (int i = 0; i < _ListBitmap.Count; i++)
            {
                BasicPrinterBitmap BMap = _ListBitmap[i];
                if (BMap.PosY < minY)
                {
                    minY = BMap.PosY;
                }
                if ((BMap.PosY + BMap.Height) > maxY)
                {
                    maxY = BMap.PosY + BMap.Height;
                }
                if ((BMap.PosX * 8 + BMap.Width * 8) > maxX)
                {
                    maxX = BMap.PosX * 8 + BMap.Width * 8;
                }
                // Each bitmap is resized by ImageSizer from Height and Width * 8 and then mirrored
                // top to bottom, since Rotate180FlipX equals a vertical flip. It is dithered if
                // requested, otherwise cloned, and drawn at x = PosX * 8, y = CARD_HEIGHT - Height
                // - PosY. For PosX 2, Width 40, PosY 200 and Height 300, that places it at (16,
                // 650).
                Bitmap bmSized = ImageSizer.ResizeImageBySize(BMap.Bitmap, (int)BMap.Height, (int)BMap.Width * 8);
                bmSized.RotateFlip(RotateFlipType.Rotate180FlipX);
                Dither DitherTool = new Dither();
                if (BMap.Dither != Ditheringalgorithm.None)
                {
                    bmCopy = DitherTool.Dithering(bmSized,BMap.Dither);
                }
                else
                {
                    bmCopy = bmSized.Clone(new Rectangle(0, 0, bmSized.Width, bmSized.Height), bmSized.PixelFormat);
                }
                DitherTool = null;
                bmSized.Dispose();
                DCGraphic.DrawImage(bmCopy, (BMap.PosX * 8), CARD_HEIGHT - BMap.Height - BMap.PosY);
                bmCopy.Dispose();
            }
            DCGraphic.Dispose();
            // %y sets the starting dot line to minY in four digits. maxX is then clamped to the
            // canvas width and maxY to CARD_HEIGHT.
            strCommand += (char)0x1B + "%y" + minY.ToString("D4");
            // Set PrintArea
            if ((long)maxX > (_PrintDC.Width - 1))
            {
                maxX = (uint)_PrintDC.Width;
            }
            // maxY starts at 100 and minY at 999, so an image set that ends above line 100 still
            // yields a band reaching to 100; with a single bitmap at PosY 200 and height 300 the
            // band is 200..500.
            // A bitmap reaching past the card's last line ends the band there, so the crop below
            // starts at the canvas' top row.
            if (maxY > CARD_HEIGHT)
            {
                maxY = CARD_HEIGHT;
            }
            // iHeight is capped so the crop stays inside the canvas; with minY 200, it is at most
            // 1150 - 200 - 1 = 949 lines.
            uint iHeight = maxY - minY;
            if ((long)iHeight > (_PrintDC.Height - (long)minY - 1))
            {
                iHeight = (uint)_PrintDC.Height - minY - 1;
            }
            // The canvas was drawn bottom-up (y = CARD_HEIGHT - Height - PosY), so the band from
            // minY to maxY on the card begins at CARD_HEIGHT - maxY in the bitmap.
            Bitmap bmPrint = _PrintDC.Clone(new Rectangle(0, CARD_HEIGHT-(int)maxY, (int)maxX, (int)iHeight), _PrintDC.PixelFormat);
            // The cropped band is reduced to 1 bit per pixel before the raster rows are built, and
            // the 24-bit intermediate is disposed right away.
            Bitmap b = CopyToBpp(bmPrint, 1);
            bmPrint.Dispose();
            byte[] Bmap = null;
                            
            int Width = 0, Height = 0, Stride = 0;
            // BitmapReader fills Bmap with the packed pixel rows and reports Width and Height; the
            // loop below expects every row to start on a 4-byte boundary.
            BitmapReader.ReadBmp2ByteArray(b, ref Bmap, ref Width, ref Height, ref Stride);
            iByteOffset = 0;
            String strData = "";
            for (int y = 0; y < Height; y++)
            {
                // Each dot line is sent as ESC Q, then one character holding the byte count Width
                // / 8, then that many data bytes. The bits are inverted because palette index 0 is
                // black, so after ~ black pixels become 1 bits.
                strData = (char)0x1B + "Q" + (char)(Width / 8);
                for (int x = 0; x < (Width / 8); x++)
                {
                    strData += (char)(~Bmap[iByteOffset++]);
                }
                strCommand += strData;
                // Skips row padding up to the next multiple of 4. For Width 336, each row sends 42
                // bytes, and the offset then moves from 42 to 44.
                for ( ; iByteOffset % 4 != 0; iByteOffset++);// finde nächsten Wert 4 teilbar
            }
            b.Dispose();
            return strCommand;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        protected override void HandleReceivedData(DataReceivedEventArgs e)
        {
            // Every reply goes to DoSyncAnswer first. When _MessageToStateHandler is set, a
            // message event follows; it carries the bytes as text and as hex, with a Timeout
            // status if the receive timed out and OK otherwise.
            int TheStatus = (int)PrinterMessageEventArgs.MessageStatus.OK;
            if (e.TimeoutOccured == true)
            {
                TheStatus = (int)PrinterMessageEventArgs.MessageStatus.Timeout;
            }
            if (_MessageToStateHandler == true)
            {
                DoSyncAnswer(e);
                DoMessageEvent(this, new PrinterMessageEventArgs(PrinterMessageEventArgs.PrinterMessageType.msgCXone,
                                                        "(" + StringUtils.ConvertDataToString(e.Data, e.BytesReceived, false) + ") :: " + StringUtils.ConvertDataToHexString(e.Data, e.BytesReceived),
                                                        e.Data, e.BytesReceived, TheStatus));
            }
            else
            {
                DoSyncAnswer(e);
            }
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------      
        /// <summary>
        /// Specify rectangular area in dots to be used for printing. The Printing-Area have
        /// a width between 0..96 (0.75mm .. 72mm) and height of 0..1400 (11mm .. 105mm) for valid dot line positions<br />
        /// Default/Power-Up is (0|96|0|1400)
        /// </summary>
        private String SetPrintArea(String strCommand)
        {
            uint minX, minY;
            uint maxX, maxY;
            //Find min/max
            minX = (uint)(CARD_WIDTH / 8);
            minY = PRINTEND;
            maxX = 0;
            maxY = 0;
            // minX starts at 96 and minY at 1400, while maxX and maxY start at 0, so the first
            // area sets all four bounds. The loop then keeps the smallest starts and largest ends
            // over every area: areas (10,100)-(50,400) and (5,300)-(60,900) give X 5..60 and Y
            // 100..900.
            for (int i = 0; i < _ListPrintArea.Count; i++)
            {
                PrintArea p = _ListPrintArea[i];
                if (p.StartX < minX)
                {
                    minX = p.StartX;
                }
                if (p.StartY < minY)
                {
                    minY = p.StartY;
                }
                if (p.EndX > maxX)
                {
                    maxX = p.EndX;
                }
                if (p.EndY > maxY)
                {
                    maxY = p.EndY;
                }
            }
            // Only the Y bounds are clamped, to at most PRINTEND; the X values are sent as they
            // are, in two digits.
            minY = minY > PRINTEND ? PRINTEND : minY < 0 ? 0 : minY;
            maxY = maxY > PRINTEND ? PRINTEND : maxY < 0 ? 0 : maxY;

            // With no areas at all, the loop's starting values are replaced by the full card: Y
            // 0..1400 and X 0..96.
            if (_ListPrintArea.Count == 0)
            {
                minY = 0;
                maxY = PRINTEND;
                minX = 0;
                maxX = 96;

            }
            // %d carries the Y window, unlike the ESC d form that SendPrintArea sends. For the
            // example above this gives %d01000900, followed either by ESC P when
            // _PrintWithoutErase is set or by L1, 05, 0100, 60, 0900 joined without spaces, a
            // non-permanent erase of the same rectangle.
            strCommand = strCommand + (char)0x1B + "%d" + minY.ToString("D4") + maxY.ToString("D4");
            // Set the EraseArea as well!
            if (_PrintWithoutErase == true)
            {
                strCommand = strCommand + (char)0x1B + "P";
            }
            else
            {
                strCommand = strCommand + (char)0x1B + "L1" + minX.ToString("D2") + minY.ToString("D4") + maxX.ToString("D2") + maxY.ToString("D4");
            }                                                   
            return strCommand;
        }
        private string PrintText(string strCommand)
        {
            for (int i = 0; i < _ListPrinterText.Count; i++)
            {
                EasyPrinterText PText = _ListPrinterText[i];
                // The orientation flags are sent before every item, since each item may differ: T
                // or U for 180-degree rotation, N or O for landscape.
                if (PText.Rotate180Degrees== true)
                {
                    strCommand = strCommand + (char)0x1B + "T";
                }
                else
                {
                    strCommand = strCommand + (char)0x1B + "U";
                }
                    
                if (PText.Landscape == true)
                {
                    strCommand = strCommand + (char)0x1B + "N";
                    
                }
                else
                {
                    strCommand = strCommand + (char)0x1B + "O";  
                }

                // The font letter C, D or E picks small, medium or large; b1 goes with double
                // width and w1 with double height. A value not listed here adds no font commands,
                // so the previous item's font stays in effect.
                switch (PText.FontSize)
                {
                    case PrinterFonts.Small:
                        strCommand = strCommand + (char)0x1B + "C" + (char)0x1B + "b0" + (char)0x1B + "w0";
                        break;
                    case PrinterFonts.SmallDoubleHeight:
                        strCommand = strCommand + (char)0x1B + "C" + (char)0x1B + "b0" + (char)0x1B + "w1";
                        break;
                    case PrinterFonts.SmallDoubleWidth:
                        strCommand = strCommand + (char)0x1B + "C" + (char)0x1B + "b1" + (char)0x1B + "w0";
                        break;
                    case PrinterFonts.SmallDoubleAll:
                        strCommand = strCommand + (char)0x1B + "C" + (char)0x1B + "b1" + (char)0x1B + "w1";
                        break;
                    case PrinterFonts.Medium:
                        strCommand = strCommand + (char)0x1B + "D" + (char)0x1B + "b0" + (char)0x1B + "w0";
                        break;
                    case PrinterFonts.MediumDoubleHeight:
                        strCommand = strCommand + (char)0x1B + "D" + (char)0x1B + "b0" + (char)0x1B + "w1";
                        break;
                    case PrinterFonts.MediumDoubleWidth:
                        strCommand = strCommand + (char)0x1B + "D" + (char)0x1B + "b1" + (char)0x1B + "w0";
                        break;
                    case PrinterFonts.MediumDoubleAll:
                        strCommand = strCommand + (char)0x1B + "D" + (char)0x1B + "b1" + (char)0x1B + "w1";
                        break;
                    case PrinterFonts.Large:
                        strCommand = strCommand + (char)0x1B + "E" + (char)0x1B + "b0" + (char)0x1B + "w0";
                        break;
                    case PrinterFonts.LargeDoubleHeight:
                        strCommand = strCommand + (char)0x1B + "E" + (char)0x1B + "b0" + (char)0x1B + "w1";
                        break;
                    case PrinterFonts.LargeDoubleWidth:
                        strCommand = strCommand + (char)0x1B + "E" + (char)0x1B + "b1" + (char)0x1B + "w0";
                        break;
                    case PrinterFonts.LargeDoubleAll:
                        strCommand = strCommand + (char)0x1B + "E" + (char)0x1B + "b1" + (char)0x1B + "w1";
                        break;
                }
                // Position and text come last: PosX 5 and PosY 300 give %x05 and %y0300, followed
                // by the text itself.
                strCommand = strCommand + (char)0x1B + "%x" + PText.PosX.ToString("D2");    // x-Position
                strCommand = strCommand + (char)0x1B + "%y" + PText.PosY.ToString("D4");    // y-Position

                strCommand += PText.Text;
            }
            return strCommand;
        }
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------
        //--------------------------------------------



    }
}
