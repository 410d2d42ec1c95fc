// Stand-in for the game server (an arcade emulator with a network interface), which this machine
// does not have: a plain game of rocks, a saucer and shots, so that the autopilot can be started and
// watched here. It speaks the server's UDP protocol on 127.0.0.1 port 1979, 60 frames a second.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using renleza.Asteroid;

namespace Spielserver
{
    public class Objekt
    {
        public double x;
        public double y;
        public double vx;
        public double vy;
        public int scale;
        public int form;
        public int leben;
    }

    public class Spiel
    {
        public const int HYPERSPACE = 1;
        public const int FIRE = 2;
        public const int RIGHT = 8;
        public const int LEFT = 16;

        private Daten daten = new Daten();
        private Random zufall = new Random();
        public int punkte;
        public int leben;
        public bool schiff;
        public double schiff_x;
        public double schiff_y;
        public int richtung;
        public int pause;
        public int welle;
        private int wellePause;
        public int gameover;
        public List<Objekt> asteroiden = new List<Objekt>();
        // Slots 0 to 3 are the ship's shots, 4 and 5 the saucer's.
        public Objekt[] schuesse = new Objekt[6];
        public Objekt ufo;
        private int ufoPause;
        private bool feuerAlt;
        private bool hyperAlt;

        public Spiel()
        {
            daten.Init();
            Neu();
        }

        // A new game shows score 0 and three lives for a second before the ship appears.
        public void Neu()
        {
            punkte = 0;
            leben = 3;
            schiff = false;
            pause = 60;
            welle = 0;
            gameover = 0;
            asteroiden.Clear();
            schuesse = new Objekt[6];
            ufo = null;
            ufoPause = 600 + zufall.Next(600);
            Welle();
        }

        private void Welle()
        {
            welle++;
            for (int i = 0; i < 3 + Math.Min(welle, 5); i++)
            {
                bool seite = zufall.Next(2) == 0;
                asteroiden.Add(Neuer(seite ? 0 : zufall.Next(1024), seite ? 128 + zufall.Next(768) : 128, 0, 0.5 + zufall.NextDouble()));
            }
        }

        private Objekt Neuer(double x, double y, int scale, double tempo)
        {
            double winkel = zufall.NextDouble() * 2 * Math.PI;
            return new Objekt { x = x, y = y, vx = tempo * Math.Cos(winkel), vy = tempo * Math.Sin(winkel), scale = scale, form = 1 + zufall.Next(4) };
        }

        // The shortest distance on the wrapping screen.
        private static double Abstand(double x1, double y1, double x2, double y2)
        {
            double dx = Math.Abs(x1 - x2) % 1024;
            double dy = Math.Abs(y1 - y2) % 768;
            dx = Math.Min(dx, 1024 - dx);
            dy = Math.Min(dy, 768 - dy);
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private static void Bewegen(Objekt o)
        {
            o.x = ((o.x + o.vx) % 1024 + 1024) % 1024;
            o.y = 128 + ((o.y - 128 + o.vy) % 768 + 768) % 768;
        }

        // How near a shot, or the ship, comes to a rock's centre before they collide.
        private static int Radius(Objekt asteroid, bool schiff)
        {
            if (schiff) return asteroid.scale == 0 ? 40 : asteroid.scale == 15 ? 24 : 16;
            return asteroid.scale == 0 ? 30 : asteroid.scale == 15 ? 18 : 10;
        }

        /// <summary>
        /// One frame with the keys of the last packet received.
        /// </summary>
        public void Schritt(int keys)
        {
            if (gameover > 0)
            {
                gameover--;
                if (gameover == 0) Neu();
                return;
            }
            bool feuer = (keys & FIRE) != 0;
            bool hyper = (keys & HYPERSPACE) != 0;
            if (schiff)
            {
                if ((keys & RIGHT) != 0) richtung = (richtung + 1) & 255;
                if ((keys & LEFT) != 0) richtung = (richtung - 1) & 255;
                int frei = Array.FindIndex(schuesse, s => s == null);
                if (feuer && !feuerAlt && frei >= 0 && frei < 4)
                {
                    schuesse[frei] = new Objekt { x = schiff_x, y = schiff_y, vx = daten.Schuss_dx[richtung] / 8.0, vy = daten.Schuss_dy[richtung] / 8.0, leben = 72 };
                }
                if (hyper && !hyperAlt)
                {
                    schiff_x = zufall.Next(1024);
                    schiff_y = 128 + zufall.Next(768);
                }
            }
            else if (--pause <= 0 && asteroiden.TrueForAll(a => Abstand(a.x, a.y, 512, 512) > 120))
            {
                schiff = true;
                schiff_x = 512;
                schiff_y = 512;
            }
            feuerAlt = feuer;
            hyperAlt = hyper;

            foreach (Objekt a in asteroiden) Bewegen(a);
            for (int i = 0; i < 6; i++)
            {
                if (schuesse[i] == null) continue;
                Bewegen(schuesse[i]);
                if (--schuesse[i].leben <= 0) schuesse[i] = null;
            }
            Ufo();
            Treffer();
            // Two seconds without rocks, then the next wave.
            if (asteroiden.Count > 0 || ++wellePause < 120) return;
            wellePause = 0;
            Welle();
        }

        private void Ufo()
        {
            if (ufo == null)
            {
                if (--ufoPause > 0) return;
                bool links = zufall.Next(2) == 0;
                int size = zufall.Next(2) == 0 ? 15 : 14;
                ufo = new Objekt { x = links ? 0 : 1023, y = 200 + zufall.Next(600), vx = (links ? 1 : -1) * (size == 15 ? 2.0 : 2.5), scale = size, leben = 1024 * 2 / 5 };
                ufoPause = 600 + zufall.Next(600);
                return;
            }
            Bewegen(ufo);
            if (--ufo.leben <= 0)
            {
                ufo = null;
                return;
            }
            if (ufo.leben % 60 == 0) ufo.vy = (zufall.Next(3) - 1) * 1.5;
            int frei = Array.FindIndex(schuesse, 4, s => s == null);
            if (schiff && ufo.leben % 45 == 0 && frei >= 0)
            {
                // The small saucer aims at the ship, the large one fires anywhere.
                double winkel = ufo.scale == 14 ? Math.Atan2(schiff_y - ufo.y, schiff_x - ufo.x) : zufall.NextDouble() * 2 * Math.PI;
                schuesse[frei] = new Objekt { x = ufo.x, y = ufo.y, vx = 5 * Math.Cos(winkel), vy = 5 * Math.Sin(winkel), leben = 60 };
            }
        }

        private void Treffer()
        {
            for (int i = 0; i < 4; i++)
            {
                Objekt s = schuesse[i];
                if (s == null) continue;
                Objekt a = asteroiden.Find(o => Abstand(o.x, o.y, s.x, s.y) < Radius(o, false));
                if (a != null)
                {
                    schuesse[i] = null;
                    Teilen(a);
                }
                else if (ufo != null && Abstand(ufo.x, ufo.y, s.x, s.y) < (ufo.scale == 15 ? 16 : 10))
                {
                    schuesse[i] = null;
                    punkte += ufo.scale == 15 ? 200 : 1000;
                    ufo = null;
                }
            }
            if (!schiff) return;
            bool getroffen = asteroiden.Exists(a => Abstand(a.x, a.y, schiff_x, schiff_y) < Radius(a, true))
                || (ufo != null && Abstand(ufo.x, ufo.y, schiff_x, schiff_y) < 24);
            for (int i = 4; i < 6; i++)
            {
                if (schuesse[i] != null && Abstand(schuesse[i].x, schuesse[i].y, schiff_x, schiff_y) < 10)
                {
                    schuesse[i] = null;
                    getroffen = true;
                }
            }
            if (getroffen)
            {
                schiff = false;
                pause = 90;
                leben--;
                // After the last life the server sends "game over" for two seconds.
                if (leben == 0) gameover = 120;
            }
        }

        // Large splits into two medium, medium into two small, small vanish; 20, 50 or 100 points.
        private void Teilen(Objekt a)
        {
            asteroiden.Remove(a);
            punkte += a.scale == 0 ? 20 : a.scale == 15 ? 50 : 100;
            if (a.scale == 14) return;
            for (int i = 0; i < 2 && asteroiden.Count < 26; i++)
            {
                asteroiden.Add(Neuer(a.x, a.y, a.scale == 0 ? 15 : 14, 1 + zufall.NextDouble()));
            }
        }

        public byte[] Paket(int frameno, int ping)
        {
            if (gameover > 0) return Encoding.ASCII.GetBytes("game over");
            Bild bild = new Bild(frameno % 2 == 1);
            bild.Anzeige(punkte, leben);
            foreach (Objekt a in asteroiden) bild.Asteroid((int)a.x, (int)a.y, a.form, a.scale);
            if (ufo != null) bild.Ufo((int)ufo.x, (int)ufo.y, ufo.scale);
            if (schiff) bild.Schiff((int)schiff_x, (int)schiff_y, daten.Ship_dx[richtung], daten.Ship_dy[richtung]);
            foreach (Objekt s in schuesse)
            {
                if (s != null) bild.Schuss((int)s.x, (int)s.y);
            }
            return bild.Paket(frameno, ping);
        }
    }

    public class Server
    {
        /// <summary>
        /// Plays with the client that sent last; while it is heard from within a second, any
        /// other sender gets "busy".
        /// </summary>
        public static void Main(string[] args)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(new IPEndPoint(IPAddress.Loopback, 1979));
            Console.WriteLine("Stand-in game server on 127.0.0.1:1979");
            Spiel spiel = new Spiel();
            EndPoint client = null;
            long gehoert = 0;
            int keys = 0;
            int ping = 0;
            int frameno = 0;
            byte[] puffer = new byte[2048];
            Stopwatch uhr = Stopwatch.StartNew();
            for (long frame = 1; ; frame++)
            {
                HashSet<EndPoint> besetzt = new HashSet<EndPoint>();
                while (socket.Available > 0)
                {
                    EndPoint von = new IPEndPoint(IPAddress.Any, 0);
                    int n;
                    try
                    {
                        n = socket.ReceiveFrom(puffer, ref von);
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    if (client != null && !von.Equals(client) && uhr.ElapsedMilliseconds - gehoert < 1000)
                    {
                        if (besetzt.Add(von)) socket.SendTo(Encoding.ASCII.GetBytes("busy"), von);
                        continue;
                    }
                    if (!von.Equals(client))
                    {
                        client = von;
                        spiel.Neu();
                        Console.WriteLine("Playing with " + von);
                    }
                    gehoert = uhr.ElapsedMilliseconds;
                    if (n >= 8 && Encoding.ASCII.GetString(puffer, 0, 6) == "ctmame")
                    {
                        keys = puffer[6];
                        ping = puffer[7];
                    }
                }
                if (client != null && uhr.ElapsedMilliseconds - gehoert < 1000)
                {
                    spiel.Schritt(keys);
                    frameno = (frameno + 1) & 255;
                    socket.SendTo(spiel.Paket(frameno, ping), client);
                }
                long warten = frame * 1000 / 60 - uhr.ElapsedMilliseconds;
                if (warten > 0) Thread.Sleep((int)warten);
            }
        }
    }
}
