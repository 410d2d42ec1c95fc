/*
 * Checks the program's argument errors and the byte layout of the two packet types.
 * FramePacket.FromByteArray reads a frame into 16-bit words, a frame number and a ping, and copies
 * a short text reply into the same buffer. KeysPacket packs key bits and a ping into one byte
 * each.
 */
using System;
using System.IO;
using System.Text;
using renleza.Asteroid;
using Xunit;

namespace renleza.Asteroid.Tests
{
    public class PacketTests
    {
        [Fact]
        public void Start_ohne_Argument_oder_mit_falscher_Adresse_meldet_den_Fehler()
        {
            TextWriter alt = Console.Out;
            StringWriter ausgabe = new StringWriter();
            // Main writes its errors to the console; the finally block restores the writer even if
            // Main throws.
            Console.SetOut(ausgabe);
            try
            {
                Program.Main(new string[0]);
                Program.Main(new[] { "not-an-ip" });
            }
            finally
            {
                Console.SetOut(alt);
            }
            Assert.Equal("Invalid argument count" + Environment.NewLine + "Invalid IP-address" + Environment.NewLine, ausgabe.ToString());
        }

        [Fact]
        public void FramePacket_liest_Worte_Framenummer_und_Ping()
        {
            byte[] puffer = new byte[1026];
            puffer[0] = 0x01;
            puffer[1] = 0xE2;
            puffer[2] = 0x34;
            puffer[3] = 0xA1;
            puffer[1024] = 200;
            puffer[1025] = 7;
            FramePacket frame = FramePacket.FromByteArray(puffer);
            // Words are little-endian: bytes 0x01 and 0xE2 give 0xE201.
            Assert.Equal(0xE201, frame.vectorram2[0]);
            Assert.Equal(0xA134, frame.vectorram2[1]);
            Assert.Equal(514, frame.vectorram2.Length);
            // The frame number is the byte at 1024 and the ping the byte at 1025, after the 1024
            // bytes of vector data.
            Assert.Equal((char)200, frame.frameno);
            Assert.Equal((char)7, frame.ping);

            FramePacket busy = FramePacket.FromByteArray(Encoding.ASCII.GetBytes("busy"));
            Assert.Equal(Encoding.ASCII.GetBytes("busy"), new ArraySegment<byte>(busy.vectorram, 0, 4));
            // A short reply such as busy fills only the start of vectorram, and the byte after it
            // stays 0.
            Assert.Equal(0, busy.vectorram[4]);
        }

        [Fact]
        public void KeysPacket_setzt_Tastenbits_und_Ping()
        {
            KeysPacket keys = new KeysPacket();
            // Only the low byte of the ping is sent: 300 & 255 is 44, the last byte of the packet.
            keys.ping = 300 & 255;
            keys.fire(true);
            keys.left(true);
            keys.right(true);
            keys.right(false);
            keys.hyperspace(true);
            // Byte 6 holds the keys. RIGHT was set and cleared again, so only the HYPERSPACE, FIRE
            // and LEFT bits, 1, 2 and 16, remain.
            Assert.Equal(new byte[] { 99, 116, 109, 97, 109, 101, 1 | 2 | 16, 44 }, keys.ToByteArray());
            keys.clear();
            Assert.Equal(0, keys.ToByteArray()[6]);
            Assert.Equal("ctname" + keys.name, Encoding.ASCII.GetString(keys.ToByteArrayName()));
        }
    }
}
