using System;

namespace renleza.Asteroid
{
    /// <summary>
    /// Everything the player knows about the running game: the objects of the current frame and
    /// their trackers, the heading sync, the aiming figures and the statistics on the dashboard.
    /// Angles are bearings in degrees, 0 along +y and 90 along +x, so a right turn raises them.
    /// </summary>
    internal class GameStatus
    {
        public Daten SYNC = new Daten();
        public Schiff ship;
        public UFO saucer;
        public Shot[] shots = new Shot[6];
        // Player reads asteroids[ZielDrehung] while ZielDrehung is 99 (no target), so slot 99
        // exists and stays empty.
        public Asteroid[] asteroids = new Asteroid[100];
        public int nasteroids = 0;
        public int nshots = 0;
        public int nshots_eigen = 0;

        public bool ship_present = false;
        public int ship_x = 0;
        public int ship_y = 0;
        public int ship_dx = 0;
        public int ship_dy = 0;
        public bool saucer_present = false;
        public int saucer_x = 0;
        public int saucer_y = 0;
        public int saucer_size = 0;

        public int Punkte = 0;
        public long HTPunkte = 0;
        public int Schiffe = 0;
        public int AltSchiffe = 0;
        public int MaxSchiffe = 0;
        public int MinSchiffe = 0;
        public int MaxAsteroiden = 0;

        public int Latenz = 0;
        public int MaxLatenz = 0;
        public double DLatenz = 0;
        public int Frames = 0;
        public int MaxFrames = 0;
        public int LostFrames = 0;
        public int AnzFrames = 0;
        public int AnzFramesOld = 0;
        public int FrameLimit = 18000;
        public long Ticks = 0;
        public long TicksStart = 0;

        public int ESync = 0;
        public int ESyncVorher = 0;
        public int SSync = 0;
        public int AddSync = 0;
        public int AnzSyncErr = 0;
        public bool Synchron = false;

        public int JumpsA = 0;
        public int JumpsS = 0;
        public int JumpsU = 0;
        public int HPause = 0;
        public int Schüsse = 0;
        public int Auslastung = 0;
        public int AuslastungZ = 0;
        public int Runde = 1;
        public int Test = 0;
        public int ZielSchuss = 99;
        public int ZielDrehung = 99;
        public bool pause = false;
        public bool busy = false;
        public bool game_over = false;
        public bool run = false;

        // The turn (+1 right, -1 left, 0 none) sent with each ping value.
        private int[] Drehung = new int[256];
        private int frameno_alt = 0;
        private long SummeLatenz = 0;
        private int AnzLatenz = 0;

        public GameStatus()
        {
            SYNC.Init();
            clear();
        }

        /// <summary>
        /// A new game: statistics to their start and empty trackers. The turn table and the
        /// heading stay, but the heading has to be confirmed again.
        /// </summary>
        public void clear()
        {
            ship = new Schiff();
            saucer = new UFO();
            for (int i = 0; i < shots.Length; i++) shots[i] = new Shot();
            for (int i = 0; i < asteroids.Length; i++) asteroids[i] = new Asteroid();
            reset();
            HTPunkte = 0;
            AltSchiffe = 0;
            MaxSchiffe = 0;
            MinSchiffe = 0;
            MaxAsteroiden = 0;
            MaxLatenz = 0;
            DLatenz = 0;
            SummeLatenz = 0;
            AnzLatenz = 0;
            MaxFrames = 0;
            LostFrames = 0;
            AnzFrames = 0;
            AnzFramesOld = 0;
            AnzSyncErr = 0;
            Synchron = false;
            JumpsA = 0;
            JumpsS = 0;
            JumpsU = 0;
            HPause = 0;
            Schüsse = 0;
            Auslastung = 0;
            AuslastungZ = 0;
            Runde = 1;
            pause = false;
            TicksStart = DateTime.UtcNow.Ticks;
            Ticks = 0;
        }

        /// <summary>
        /// Empties what the next frame's parse fills: objects, score digits and life icons.
        /// </summary>
        public void reset()
        {
            ship_present = false;
            ship_x = 0;
            ship_y = 0;
            ship_dx = 0;
            ship_dy = 0;
            saucer_present = false;
            saucer_x = 0;
            saucer_y = 0;
            saucer_size = 0;
            nasteroids = 0;
            nshots = 0;
            for (int i = 0; i < asteroids.Length; i++) asteroids[i].cls();
            for (int i = 0; i < shots.Length; i++) shots[i].cls();
            Punkte = 0;
            Schiffe = 0;
            ZielSchuss = 99;
            ZielDrehung = 99;
        }

        /// <summary>
        /// Runs the trackers on the parsed frame and updates the maxima.
        /// </summary>
        public void calc()
        {
            ship.calc(ship_x, ship_y);
            saucer.calc(saucer_x, saucer_y, saucer_size, ship_x, ship_y, DLatenz);
            for (int i = 0; i < asteroids.Length; i++) asteroids[i].calc(ship_x, ship_y, DLatenz);
            nshots_eigen = 0;
            for (int i = 0; i < shots.Length; i++)
            {
                shots[i].calc(ship_x, ship_y, DLatenz);
                if (shots[i].eigen == 1) nshots_eigen++;
            }
            if (nasteroids > MaxAsteroiden) MaxAsteroiden = nasteroids;
            if (Schiffe > MaxSchiffe) MaxSchiffe = Schiffe;
            if (Schiffe > 0 && (MinSchiffe == 0 || Schiffe < MinSchiffe)) MinSchiffe = Schiffe;
            if (Latenz > MaxLatenz) MaxLatenz = Latenz;
            if (Frames > MaxFrames) MaxFrames = Frames;
        }

        /// <summary>
        /// Keeps the heading. ESync is the sync index the frame shows, SSync the one the next keys
        /// will meet once the turns sent but not yet shown are done.
        /// </summary>
        public void calc_sync(int framePing, int keysPing, int frameno)
        {
            Drehung[keysPing & 255] = AddSync;
            AddSync = 0;
            // The server applies the keys of the last packet it received to every frame.
            int vergangen = (frameno - frameno_alt) & 255;
            frameno_alt = frameno;
            ESyncVorher = (ESync + Drehung[framePing & 255] * vergangen) & 255;
            if (ship_present)
            {
                if (Synchron)
                {
                    ESync = SYNC.resync(ESyncVorher, ship_dx, ship_dy);
                    if (ESync != ESyncVorher) AnzSyncErr++;
                    Synchron = SYNC.in_Sync(ESync, ship_dx, ship_dy);
                }
                else
                {
                    int sync = SYNC.SyncA(ship_dx, ship_dy);
                    if (sync >= 0)
                    {
                        ESync = sync;
                        Synchron = true;
                    }
                    else ESync = SYNC.resync_all(ESyncVorher, ship_dx, ship_dy);
                }
            }
            SSync = ESync;
            for (int p = (framePing + 1) & 255; p != ((keysPing + 1) & 255); p = (p + 1) & 255)
            {
                SSync = SSync + Drehung[p];
            }
            SSync = SSync & 255;
            SummeLatenz = SummeLatenz + ((keysPing - framePing) & 255);
            AnzLatenz = AnzLatenz + 1;
            DLatenz = (double)SummeLatenz / AnzLatenz;
        }

        public double Winkel(double x, double y)
        {
            return Math.Atan2(x, y) * 180.0 / Math.PI;
        }

        public double WinkelDifferenz(double a, double b)
        {
            double d = a - b;
            while (d > 180) d = d - 360;
            while (d < -180) d = d + 360;
            return d;
        }

        /// <summary>
        /// Flies a shot fired at heading sync toward target ziel (a rock, or -2 for the saucer)
        /// whose motion runs latenz frames ahead. Z is the first frame in which the shot has flown
        /// as far as the target is away (999 if none within 72). Returns the bearing of the shot
        /// minus the bearing of the target at that frame: below 0 the target lies to the right.
        /// </summary>
        private double Abfangen(int ziel, int sync, double latenz, out int Z)
        {
            int x = (ziel == -2) ? saucer.x : asteroids[ziel].x;
            int y = (ziel == -2) ? saucer.y : asteroids[ziel].y;
            int dx = (ziel == -2) ? saucer.dx : asteroids[ziel].dx;
            int dy = (ziel == -2) ? saucer.dy : asteroids[ziel].dy;
            double v = SYNC.get_Schuss_v(sync) / 8.0;
            double ex = 0;
            double ey = 0;
            Z = 999;
            for (int t = 1; t <= 72; t++)
            {
                ex = Falten(x + dx / 8.0 * (t + latenz) - ship_x, 1024);
                ey = Falten(y + dy / 8.0 * (t + latenz) - ship_y, 768);
                if (v * t >= Math.Sqrt(ex * ex + ey * ey))
                {
                    Z = t;
                    break;
                }
            }
            return WinkelDifferenz(Winkel(SYNC.get_Schuss_dx(sync), SYNC.get_Schuss_dy(sync)), Winkel(ex, ey));
        }

        // The shortest offset on the wrapping screen.
        private static double Falten(double d, int breite)
        {
            while (d < -breite / 2) d = d + breite;
            while (d >= breite / 2) d = d - breite;
            return d;
        }

        public double Abweichung_W(int ziel, int sync, double latenz)
        {
            int Z;
            return Abfangen(ziel, sync, latenz, out Z);
        }

        public void calc_Schussabweichungen(int sync, double latenz)
        {
            for (int i = 0; i < nasteroids; i++)
            {
                asteroids[i].AbweichungW = Abfangen(i, sync, latenz, out asteroids[i].AbweichungZ);
            }
            if (saucer_present) saucer.AbweichungW = Abfangen(-2, sync, latenz, out saucer.AbweichungZ);
        }

        /// <summary>
        /// ok tells how far a velocity estimate can be trusted (0 to 5). Each own shot's Ziel is
        /// the rock (or -2 for the saucer) that its straight flight meets first in its remaining
        /// life, and ZielZ the frame; 99 for both when it meets none.
        /// </summary>
        public void calc_Schusstrefferwahrscheinlichkeit()
        {
            for (int i = 0; i < nasteroids; i++) asteroids[i].ok = Vertrauen(asteroids[i].Werte);
            for (int i = 0; i < shots.Length; i++)
            {
                Shot s = shots[i];
                s.ok = Vertrauen(s.Werte);
                if (s.eigen != 1) continue;
                s.Ziel = 99;
                s.ZielZ = 99;
                for (int t = 1; t <= 72 - s.Zyklus && s.Ziel == 99; t++)
                {
                    for (int k = 0; k < nasteroids && s.Ziel == 99; k++)
                    {
                        Asteroid a = asteroids[k];
                        if (Entfernung(s, a.x, a.y, a.dx, a.dy, t) <= a.RadiusK)
                        {
                            s.Ziel = k;
                            s.ZielZ = t;
                        }
                    }
                    if (s.Ziel == 99 && saucer_present && Entfernung(s, saucer.x, saucer.y, saucer.dx, saucer.dy, t) <= saucer.Radius)
                    {
                        s.Ziel = -2;
                        s.ZielZ = t;
                    }
                }
            }
        }

        private static int Vertrauen(int Werte)
        {
            return Math.Max(0, Math.Min(5, Werte - 3));
        }

        // Distance between shot s and a target after both flew t frames.
        private static double Entfernung(Shot s, int x, int y, int dx, int dy, int t)
        {
            double ex = Falten(x + dx / 8.0 * t - s.x - s.dx / 8.0 * t, 1024);
            double ey = Falten(y + dy / 8.0 * t - s.y - s.dy / 8.0 * t, 768);
            return Math.Sqrt(ex * ex + ey * ey);
        }

        public int calc_Treffer(int ziel)
        {
            int n = 0;
            for (int i = 0; i < shots.Length; i++)
            {
                if (shots[i].eigen == 1 && shots[i].Ziel == ziel) n++;
            }
            return n;
        }

        public int ZielAsteroidSF(int ziel)
        {
            if (ziel >= 0 && ziel < nasteroids) return asteroids[ziel].sf;
            return -1;
        }

        /// <summary>
        /// For each rock the fewest turn steps after which a shot hits it: ZSumme is steps plus
        /// flight frames, and danger the same, halved for a rock on collision course.
        /// </summary>
        public void calc_Reihenfolge_Asteroids(int sync)
        {
            for (int i = 0; i < nasteroids; i++)
            {
                Asteroid a = asteroids[i];
                int n;
                int Z;
                int richtung;
                bool gefunden = Drehschritte(i, sync, Winkel(a.RadiusS, a.AbstandMM), out n, out Z, out richtung);
                a.ForceRechts = gefunden && n > 1 && richtung > 0;
                a.ForceLinks = gefunden && n > 1 && richtung < 0;
                a.ZDrehung = gefunden ? n : 0;
                a.ZEntfernung = Z;
                a.ZSumme = gefunden ? n + Z : 999;
                a.danger = !gefunden ? 9999 : (a.MinAbstand == 0) ? a.ZSumme / 2 : a.ZSumme;
            }
        }

        public void calc_Reihenfolge_UFO(int sync)
        {
            if (!saucer_present)
            {
                saucer.danger = 9999;
                return;
            }
            int n;
            int Z;
            int richtung;
            bool gefunden = Drehschritte(-2, sync, Winkel(saucer.RadiusS, saucer.AbstandMM), out n, out Z, out richtung);
            saucer.ZDrehung = gefunden ? n : 0;
            saucer.ZSumme = gefunden ? n + Z : 999;
            saucer.danger = gefunden ? saucer.ZSumme : 9999;
        }

        /// <summary>
        /// Tries n steps right (richtung +1) and left (-1), n rising from 0. 85 steps make a full
        /// turn, so 43 either way reach every heading. The turn itself adds n frames of latency.
        /// </summary>
        private bool Drehschritte(int ziel, int sync, double halbwinkel, out int n, out int Z, out int richtung)
        {
            for (n = 0; n <= 43; n++)
            {
                for (richtung = 1; richtung >= -1; richtung = richtung - 2)
                {
                    double W = Abfangen(ziel, (sync + richtung * n) & 255, DLatenz + n, out Z);
                    if (Z <= 72 && Math.Abs(W) < halbwinkel) return true;
                }
            }
            Z = 999;
            richtung = 0;
            return false;
        }

        /// <summary>
        /// True when a rock, a shot that is not our own or the saucer will touch the ship within 2
        /// plus latency frames; the jump is counted for its cause.
        /// </summary>
        public bool getroffen()
        {
            if (!ship_present) return false;
            for (int i = 0; i < nasteroids; i++)
            {
                if (asteroids[i].AbstandH == 0)
                {
                    JumpsA++;
                    return true;
                }
            }
            for (int i = 0; i < nshots; i++)
            {
                if (shots[i].eigen == 0 && shots[i].AbstandH == 0)
                {
                    JumpsS++;
                    return true;
                }
            }
            if (saucer_present && saucer.AbstandH == 0)
            {
                JumpsU++;
                return true;
            }
            return false;
        }
    }
}
