using System;

namespace renleza.Asteroid
{
    /// <summary>
    /// One packet from the server: 1024 bytes of vector RAM, the frame number and the ping byte of
    /// the last keys packet the server received. The short "busy" and "game over" packets land in
    /// the first bytes of vectorram.
    /// </summary>
    public class FramePacket
    {
        public byte[] vectorram = new byte[1024];
        // The same RAM as little-endian words. InterpretScreen reads one word past the last, so
        // the two words after the 512 stay zero.
        public ushort[] vectorram2 = new ushort[514];
        public char frameno = '\0';
        public char ping = '\0';

        public static FramePacket FromByteArray(byte[] buffer)
        {
            FramePacket packet = new FramePacket();
            Array.Copy(buffer, packet.vectorram, Math.Min(buffer.Length, 1024));
            for (int i = 0; i < 512; i++)
            {
                packet.vectorram2[i] = (ushort)(packet.vectorram[2 * i] | (packet.vectorram[2 * i + 1] << 8));
            }
            if (buffer.Length >= 1026)
            {
                packet.frameno = (char)buffer[1024];
                packet.ping = (char)buffer[1025];
            }
            return packet;
        }
    }
}
