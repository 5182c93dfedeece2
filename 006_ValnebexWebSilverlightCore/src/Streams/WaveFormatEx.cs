using System;
using System.Text;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// The WAVEFORMATEX structure of an audio stream; ToHexString gives the little-endian hex text
    /// that a media stream description takes as CodecPrivateData.
    /// </summary>
    public class WaveFormatEx
    {
        public short FormatTag { get; set; }

        public short Channels { get; set; }

        public int SamplesPerSec { get; set; }

        public int AvgBytesPerSec { get; set; }

        public short BlockAlign { get; set; }

        public short BitsPerSample { get; set; }

        public short Size { get; set; }

        /// <summary>
        /// Extra format bytes after the structure; Size counts them.
        /// </summary>
        public byte[] ext { get; set; }

        public string ToHexString()
        {
            StringBuilder sb = new StringBuilder();
            AppendLittleEndian(sb, (ushort)FormatTag, 2);
            AppendLittleEndian(sb, (ushort)Channels, 2);
            AppendLittleEndian(sb, (uint)SamplesPerSec, 4);
            AppendLittleEndian(sb, (uint)AvgBytesPerSec, 4);
            AppendLittleEndian(sb, (ushort)BlockAlign, 2);
            AppendLittleEndian(sb, (ushort)BitsPerSample, 2);
            AppendLittleEndian(sb, (ushort)Size, 2);
            if (ext != null)
            {
                foreach (byte b in ext)
                    sb.Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        private static void AppendLittleEndian(StringBuilder sb, uint value, int nBytes)
        {
            for (int i = 0; i < nBytes; i++)
            {
                sb.Append(((byte)(value & 0xFF)).ToString("X2"));
                value >>= 8;
            }
        }
    }
}
