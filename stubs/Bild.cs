// Part of the stand-in game server (see README): builds one frame packet the way the server sends
// it, 512 words of vector RAM, the frame number and the echoed ping. The tests use it as well.
using System;

namespace Spielserver
{
    public class Bild
    {
        public static readonly int[] AsteroidAdressen = { 0x8F3, 0x8FF, 0x90D, 0x91A };
        public static readonly int[] ZiffernAdressen = { 0xADD, 0xB2E, 0xB32, 0xB3A, 0xB41, 0xB48, 0xB4F, 0xB56, 0xB5B, 0xB63 };
        public const int UfoAdresse = 0x929;
        public const int LebenAdresse = 0xA6D;

        private ushort[] worte = new ushort[512];
        private int anzahl = 1;

        // The first word is the jump into one of the two buffers, which take turns.
        public Bild(bool zweiterPuffer)
        {
            worte[0] = (ushort)(zweiterPuffer ? 0xE201 : 0xE001);
        }

        private void Wort(int wort)
        {
            if (anzahl < 511) worte[anzahl++] = (ushort)wort;
        }

        // Bit 10 is the sign, the ten bits below it the length.
        private static int Betrag(int d)
        {
            return d < 0 ? 0x400 | -d : d;
        }

        public void Strahl(int x, int y, int scale)
        {
            Wort(0xA000 | y);
            Wort((scale << 12) | x);
        }

        public void Aufruf(int adresse)
        {
            Wort(0xC000 | adresse);
        }

        public void Vektor(int opcode, int dx, int dy, int helligkeit)
        {
            Wort((opcode << 12) | Betrag(dy));
            Wort((helligkeit << 12) | Betrag(dx));
        }

        // form 1 to 4; scale 0 large, 15 medium, 14 small.
        public void Asteroid(int x, int y, int form, int scale)
        {
            Strahl(x, y, scale);
            Aufruf(AsteroidAdressen[form - 1]);
        }

        // size 15 large, 14 small.
        public void Ufo(int x, int y, int size)
        {
            Strahl(x, y, size);
            Aufruf(UfoAdresse);
        }

        public void Schuss(int x, int y)
        {
            Strahl(x, y, 0);
            Vektor(7, 0, 0, 15);
        }

        // Two opcode-6 vectors of brightness 12 whose difference is the heading (richtung_x,
        // richtung_y), all four components non-zero.
        public void Schiff(int x, int y, int richtung_x, int richtung_y)
        {
            int dx = richtung_x / 2 + 1;
            int dy = richtung_y / 2 + 1;
            Strahl(x, y, 0);
            Vektor(6, dx, dy, 12);
            Vektor(6, dx - richtung_x, dy - richtung_y, 12);
        }

        // Score digits at y 876 from x 100 on, at least two of them; a life icon each.
        public void Anzeige(int punkte, int leben)
        {
            string ziffern = (punkte % 100000).ToString("00");
            for (int i = 0; i < ziffern.Length; i++)
            {
                Strahl(100 + 20 * i, 876, 0);
                Aufruf(ZiffernAdressen[ziffern[i] - '0']);
            }
            for (int i = 0; i < leben; i++)
            {
                Strahl(160 + 20 * i, 852, 0);
                Aufruf(LebenAdresse);
            }
        }

        // Ends the list with a halt and appends the frame number and the ping.
        public byte[] Paket(int frameno, int ping)
        {
            worte[anzahl] = 0xB000;
            byte[] paket = new byte[1026];
            for (int i = 0; i < 512; i++)
            {
                paket[2 * i] = (byte)worte[i];
                paket[2 * i + 1] = (byte)(worte[i] >> 8);
            }
            paket[1024] = (byte)frameno;
            paket[1025] = (byte)ping;
            return paket;
        }
    }
}
