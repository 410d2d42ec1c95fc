/*
 * Runs the whole player against a scripted server over UDP on the loopback network and checks what
 * it sends back. Gegenspieler binds port 1979 and starts Player.Run on a background thread. It
 * answers each keys packet with a new ping by sending a frame built by Bild, then returns the keys
 * byte of the reply. Mitschrift captures the console so the tests can read the dashboard. Each
 * test uses its own loopback address and Dispose stops the player, so the tests do not share
 * sockets.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using renleza.Asteroid;
using Spielserver;
using Xunit;

// The tests redirect the console and bind port 1979, one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace renleza.Asteroid.Tests
{
    // What the player writes to the console, readable while it writes.
    internal class Mitschrift : TextWriter
    {
        private readonly StringBuilder text = new StringBuilder();

        /// <summary>
        /// TextWriter requires an Encoding; the text is kept in memory as a string, so the value
        /// only reports UTF-8.
        /// </summary>
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }

        public override void Write(char zeichen)
        {
            // The player thread writes while the test thread reads ToString, so every access locks
            // the builder.
            lock (text) text.Append(zeichen);
        }

        public override void Write(string zeile)
        {
            lock (text) text.Append(zeile);
        }

        public override string ToString()
        {
            lock (text) return text.ToString();
        }
    }

    /// <summary>
    /// Plays the game server for Player.Run on a background thread: one frame for each keys packet
    /// with a new ping, echoing that ping.
    /// </summary>
    internal class Gegenspieler : IDisposable
    {
        private readonly Socket server = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        private readonly Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        private readonly Thread spieler;
        private readonly TextWriter alt = Console.Out;
        /// <summary>
        /// Set by every receive, so Senden answers wherever the player last sent from.
        /// </summary>
        private EndPoint absender;
        private int ping = 0;
        private int frameno = 0;
        public Mitschrift Konsole = new Mitschrift();

        public Gegenspieler(string adresse, bool konsole = true)
        {
            Console.SetOut(konsole ? Konsole : TextWriter.Null);
            server.Bind(new IPEndPoint(IPAddress.Parse(adresse), 1979));
            // The three-second timeout makes a test fail with an exception when the player stops
            // sending, instead of hanging.
            server.ReceiveTimeout = 3000;
            // Run ends when Dispose closes the player's socket.
            spieler = new Thread(() =>
            {
                try
                {
                    new Player(client, IPAddress.Parse(adresse)).Run();
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException)
                {
                }
            });
            // A background thread cannot keep the test process alive if Dispose is never reached.
            spieler.IsBackground = true;
            spieler.Start();
        }

        public string Empfangen()
        {
            byte[] puffer = new byte[64];
            absender = new IPEndPoint(IPAddress.Any, 0);
            int n = server.ReceiveFrom(puffer, ref absender);
            // Code page 28591 maps each byte to one character of the same value, so paket[6] and
            // paket[7] read back as raw bytes.
            return Encoding.GetEncoding(28591).GetString(puffer, 0, n);
        }

        // The keys byte of the first keys packet with the next ping. The player counts the ping up
        // once a frame, from 1; until then and between frames it sends the last one again.
        public int Tasten()
        {
            while (true)
            {
                string paket = Empfangen();
                // Name packets and repeats of the last ping are skipped; (ping + 1) & 255 lets the
                // expected ping wrap from 255 to 0.
                if (paket.StartsWith("ctmame") && paket[7] == ((ping + 1) & 255))
                {
                    ping = paket[7];
                    return paket[6];
                }
            }
        }

        public void Senden(byte[] paket)
        {
            server.SendTo(paket, absender);
        }

        // Sends the next frame, luecke frame numbers later, and returns the keys of the answer.
        public int Frame(Bild bild, int luecke = 0)
        {
            // The frame number wraps at 256, and luecke leaves out numbers as if frames had been
            // lost.
            frameno = (frameno + 1 + luecke) & 255;
            // The frame echoes the ping of the last keys packet accepted by Tasten.
            Senden(bild.Paket(frameno, ping));
            return Tasten();
        }

        public void Dispose()
        {
            // Closing the player's socket first makes Run throw, so Join returns. The server
            // socket and the console are released only after that.
            client.Close();
            spieler.Join();
            server.Close();
            Console.SetOut(alt);
        }
    }

    public class PlayerTests
    {
        private const int HYPERSPACE = 1;
        private const int FIRE = 2;
        private const int RIGHT = 8;
        private const int LEFT = 16;

        // Score 120, three lives and the ship at (512, 512) heading up (sync 65), with rocks at the
        // given places.
        private static Bild Szene(int schiff_x, params int[] rocks)
        {
            // The rocks are given as x, y pairs, so an odd count would read past the array.
            Bild bild = new Bild(false);
            bild.Anzeige(120, 3);
            for (int i = 0; i < rocks.Length; i += 2) bild.Asteroid(rocks[i], rocks[i + 1], 1, 0);
            bild.Schiff(schiff_x, 512, 0, 1536);
            return bild;
        }

        private static bool Warten(Func<bool> bedingung)
        {
            Stopwatch uhr = Stopwatch.StartNew();
            while (!bedingung() && uhr.ElapsedMilliseconds < 3000) Thread.Sleep(10);
            // The condition is checked once more after the loop, so success on the last poll still
            // counts.
            return bedingung();
        }

        [Fact]
        public void Name_und_Tasten_kommen_nach_100_ms_Stille_erneut_und_das_Bild_steht_auf_dem_Dashboard()
        {
            using (Gegenspieler server = new Gegenspieler("127.0.0.2"))
            {
                // The player first sends its name, and then keys packets.
                Assert.Equal("ctnamerenleza", server.Empfangen());
                server.Tasten();
                server.Frame(Szene(512, 612, 712));
                Stopwatch uhr = Stopwatch.StartNew();
                Assert.StartsWith("ctname", server.Empfangen());
                // With no new frame the player sends its name again after about 100 ms; the range
                // allows for scheduling delay.
                Assert.InRange(uhr.ElapsedMilliseconds, 90, 1000);
                Assert.StartsWith("ctmame", server.Empfangen());
                string dashboard = server.Konsole.ToString();
                Assert.Contains("00000120", dashboard);
                // The dashboard shows the ship's values, the sync 65 and the synchronous flag from
                // the frame just sent.
                Assert.Contains("0512 0512 +0000 +0000 +0000 +1536 065 True", dashboard);
                Assert.Contains("0612 0712 +0000 +0000", dashboard);
            }
        }

        [Fact]
        public void Asteroid_geradeaus_wird_beschossen()
        {
            using (Gegenspieler server = new Gegenspieler("127.0.0.3"))
            {
                server.Tasten();
                // The rock 200 units straight above the ship stays there for 15 frames.
                int[] tasten = Enumerable.Range(0, 15).Select(i => server.Frame(Szene(512, 512, 712))).ToArray();
                Assert.Contains(tasten, t => (t & FIRE) != 0);
                Assert.DoesNotContain(tasten, t => (t & (LEFT | RIGHT)) != 0);
            }
        }

        [Fact]
        public void Dreht_rechts_zum_Asteroiden_rechts_und_ohne_Asteroiden_zum_Rand()
        {
            using (Gegenspieler server = new Gegenspieler("127.0.0.4"))
            {
                server.Tasten();
                // Masking with LEFT | RIGHT ignores any fire or hyperspace bits in the same reply.
                Assert.Equal(RIGHT, server.Frame(Szene(512, 812, 512)) & (LEFT | RIGHT));
                // Near the left edge with no rocks the ship turns toward 270 degrees.
                Assert.Equal(LEFT, server.Frame(Szene(100)) & (LEFT | RIGHT));
            }
        }

        [Fact]
        public void Hyperspace_wenn_ein_Asteroid_das_Schiff_gleich_trifft()
        {
            using (Gegenspieler server = new Gegenspieler("127.0.0.5"))
            {
                server.Tasten();
                // The rock closes 2 units a frame from 50 above the ship, as in the getroffen test
                // of GameStatus.
                int[] tasten = Enumerable.Range(0, 4).Select(i => server.Frame(Szene(512, 512, 562 - 2 * i))).ToArray();
                Assert.Contains(tasten, t => (t & HYPERSPACE) != 0);
            }
        }

        [Fact]
        public void busy_und_game_over_stehen_in_der_Statuszeile()
        {
            using (Gegenspieler server = new Gegenspieler("127.0.0.6"))
            {
                server.Tasten();
                server.Senden(Encoding.ASCII.GetBytes("busy"));
                // The status line is updated asynchronously, so the test polls instead of reading
                // once.
                Assert.True(Warten(() => server.Konsole.ToString().Contains("busy     ")));
                server.Senden(Encoding.ASCII.GetBytes("game over"));
                Assert.True(Warten(() => server.Konsole.ToString().Contains("game over")));
            }
        }

        [Fact]
        public void Zusammenfassung_bei_FrameLimit_und_Runde_9_in_den_Logdateien()
        {
            // The logs are deleted first, so File.Exists only sees files written in this run.
            File.Delete("Asteroid_Main.txt");
            File.Delete("Asteroid_Frame.txt");
            // The console goes to TextWriter.Null, since the dashboard is not checked here.
            using (Gegenspieler server = new Gegenspieler("127.0.0.7", false))
            {
                server.Tasten();
                Bild mit = Szene(512, 900, 200);
                Bild ohne = Szene(512);
                // A round ends when the rocks are gone; rows are written after 120 frames.
                for (int i = 0; i < 121; i++) server.Frame(mit);
                for (int runde = 1; runde <= 9; runde++)
                {
                    // A frame without rocks ends the round, and the next frame with rocks starts a
                    // new one.
                    server.Frame(ohne);
                    server.Frame(mit);
                }
                Assert.StartsWith("000 09 ", File.ReadAllText("Asteroid_Frame.txt"));
                // One frame number is skipped: a lost frame that counts toward the limit.
                server.Frame(mit, 1);
                // Before this loop 140 frames were sent and one number was skipped, so the count
                // stands at 141. The pass with i = 17999 brings it to 18000 unless the summary
                // appears sooner.
                for (int i = 141; i < 18000 && !File.Exists("Asteroid_Main.txt"); i++) server.Frame(mit);
                string zeile = File.ReadAllText("Asteroid_Main.txt");
                Assert.Contains(" Frames: 18000 Punkte: 00000120 Leben: 03 ", zeile);
                // LF counts the one frame number skipped above.
                Assert.Contains(" LF: 00001 ", zeile);
            }
        }
    }
}
