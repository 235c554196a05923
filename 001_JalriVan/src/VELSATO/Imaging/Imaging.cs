using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace VELSATO.Imaging
{
    public enum Ditheringalgorithm
    {
        None
    }

    /// <summary>
    /// Turns an image into black and white dots.
    /// </summary>
    public class Dither
    {
        /// <summary>
        /// A black and white copy of the image: each pixel darker than half is black.
        /// </summary>
        public Bitmap Dithering(Bitmap Source, Ditheringalgorithm Algorithm)
        {
            Bitmap result = new Bitmap(Source.Width, Source.Height, PixelFormat.Format24bppRgb);
            for (int y = 0; y < Source.Height; y++)
            {
                for (int x = 0; x < Source.Width; x++)
                {
                    result.SetPixel(x, y, Source.GetPixel(x, y).GetBrightness() < 0.5f ? Color.Black : Color.White);
                }
            }
            return result;
        }
    }

    public static class ImageSizer
    {
        /// <summary>
        /// The image scaled to Width x Height.
        /// </summary>
        public static Bitmap ResizeImageBySize(Bitmap Source, int Height, int Width)
        {
            Bitmap result = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(Source, 0, 0, Width, Height);
            }
            return result;
        }
    }

    public static class BitmapReader
    {
        /// <summary>
        /// The bitmap's rows as they are kept, each Stride bytes long.
        /// </summary>
        public static void ReadBmp2ByteArray(Bitmap Source, ref byte[] Data, ref int Width, ref int Height, ref int Stride)
        {
            Width = Source.Width;
            Height = Source.Height;
            BitmapData bits = Source.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, Source.PixelFormat);
            Stride = bits.Stride;
            Data = new byte[Stride * Height];
            Marshal.Copy(bits.Scan0, Data, 0, Data.Length);
            Source.UnlockBits(bits);
        }
    }
}
