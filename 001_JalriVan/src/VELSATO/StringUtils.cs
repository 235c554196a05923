using System;
using System.Text;

namespace VELSATO
{
    /// <summary>
    /// Conversions between the printer's bytes and strings, one char per byte.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// The first Length bytes as a string, one char per byte. The flag is accepted from the
        /// callers and changes nothing here.
        /// </summary>
        public static string ConvertDataToString(byte[] Data, int Length, bool Flag = false)
        {
            StringBuilder sb = new StringBuilder(Length);
            for (int i = 0; i < Length; i++)
            {
                sb.Append((char)Data[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The first Length bytes in hex, separated by spaces, e.g. "4F 4B".
        /// </summary>
        public static string ConvertDataToHexString(byte[] Data, int Length)
        {
            return BitConverter.ToString(Data, 0, Length).Replace('-', ' ');
        }

        /// <summary>
        /// Writes the string into Data, one byte per char.
        /// </summary>
        public static void StringToByteArray(string Text, ref byte[] Data)
        {
            for (int i = 0; i < Text.Length; i++)
            {
                Data[i] = (byte)Text[i];
            }
        }
    }
}
