using System;
using System.Drawing;
using VELSATO.Imaging;

namespace VELSATO.Printer
{
    /// <summary>
    /// The (reverse) material types; the names with '_' as ' ' are shown in the list.
    /// </summary>
    public enum TrwMaterialType
    {
        UNKNOWN_TYPE,
        BLUE_TYPE_1,
        BLACK_TYPE_1,
        BLACK_TYPE_2,
        HIGH_QUALITY,
        HIGH_QUALITY_BT1
    }

    public enum PrinterFonts
    {
        Small,
        SmallDoubleHeight,
        SmallDoubleWidth,
        SmallDoubleAll,
        Medium,
        MediumDoubleHeight,
        MediumDoubleWidth,
        MediumDoubleAll,
        Large,
        LargeDoubleHeight,
        LargeDoubleWidth,
        LargeDoubleAll
    }

    public enum MagnetTrack
    {
        JIS_II
    }

    public enum CollecterMode
    {
        RETURN_CARD,
        STACK_CARD
    }

    public delegate void PrinterMessageEventHandler(object sender, PrinterMessageEventArgs e);

    /// <summary>
    /// A message from the printer: a reply, an info, a log or a state text.
    /// </summary>
    public class PrinterMessageEventArgs : EventArgs
    {
        public enum PrinterMessageType
        {
            msgInfo,
            msgNotDefined,
            msgCXone
        }

        public enum MessageStatus
        {
            OK,
            Timeout
        }

        public PrinterMessageEventArgs(PrinterMessageType Type, string Text, byte[] Data, int Length, int Status)
        {
            this.Type = Type;
            this.Text = Text;
            this.Data = Data;
            this.Length = Length;
            this.Status = Status;
        }

        public PrinterMessageType Type { get; private set; }
        public string Text { get; private set; }
        public byte[] Data { get; private set; }
        public int Length { get; private set; }
        public int Status { get; private set; }
    }

    /// <summary>
    /// The buffer the printer's answers are kept in.
    /// </summary>
    public class DataRingBuffer
    {
    }

    /// <summary>
    /// An area of the card to print on, X in bytes, Y in dot lines.
    /// </summary>
    public class PrintArea
    {
        public uint StartX;
        public uint EndX;
        public uint StartY;
        public uint EndY;
        public bool PartialErase;
    }

    /// <summary>
    /// A bitmap to print, at PosX (bytes) and PosY (dot lines), Width bytes wide and Height lines high.
    /// </summary>
    public class BasicPrinterBitmap
    {
        public uint PosX;
        public uint PosY;
        public uint Width;
        public uint Height;
        public Bitmap Bitmap;
        public Ditheringalgorithm Dither;
    }

    /// <summary>
    /// A text to print.
    /// </summary>
    public class EasyPrinterText
    {
        public string Text;
        public uint PosX;
        public uint PosY;
        public bool Landscape;
        public bool Rotate180Degrees;
        public PrinterFonts FontSize;
        public bool RightAligned;
    }
}
