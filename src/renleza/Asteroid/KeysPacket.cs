/*
 * Builds the datagrams the client sends: the setters switch single bits of one keys byte, which
 * ToByteArray sends with the ping as the 8-byte "ctmame" packet, while ToByteArrayName sends the
 * name instead.
 */
using System;
using System.Text;

namespace renleza.Asteroid
{
    /// <summary>
    /// The keys packet is "ctmame", the keys byte and the ping byte; the name packet is "ctname"
    /// followed by the player's name.
    /// </summary>
    internal class KeysPacket
    {
        public const byte HYPERSPACE = 1;
        public const byte FIRE = 2;
        public const byte RIGHT = 8;
        public const byte LEFT = 16;
        public string name = "renleza";
        public byte keys = 0;
        public int ping = 0;

        public void clear()
        {
            keys = 0;
        }

        public void hyperspace(bool b)
        {
            set(HYPERSPACE, b);
        }

        public void fire(bool b)
        {
            set(FIRE, b);
        }

        public void right(bool b)
        {
            set(RIGHT, b);
        }

        public void left(bool b)
        {
            set(LEFT, b);
        }

        private void set(byte key, bool b)
        {
            // Only the given bit changes: with keys 8 (right) held, fire(true) gives 10, and
            // right(false) then gives 2.
            if (b) keys = (byte)(keys | key);
            else keys = (byte)(keys & ~key);
        }

        public byte[] ToByteArray()
        {
            byte[] buffer = new byte[8];
            Encoding.ASCII.GetBytes("ctmame", 0, 6, buffer, 0);
            buffer[6] = keys;
            // The cast keeps the low 8 bits, so ping 257 goes out as 1.
            buffer[7] = (byte)ping;
            return buffer;
        }

        public byte[] ToByteArrayName()
        {
            return Encoding.ASCII.GetBytes("ctname" + name);
        }
    }
}
