/*
 * Drives GameStatus through scripted frames and checks what it derives from them. The helper Bild
 * fills one parsed frame and calls calc, and Schiff sets the ship vector from a sync index. The
 * tests then check sync tracking, intercept deviation, turn order, shot targets, hit detection and
 * the difference between reset and clear. Tracker history outlives reset, so several Bild calls in
 * a row act as successive frames, and a test's results depend on how many frames it sends.
 */
using System;
using renleza.Asteroid;
using Xunit;

namespace renleza.Asteroid.Tests
{
    public class GameStatusTests
    {
        private readonly GameStatus game = new GameStatus();

        // One parsed frame as InterpretScreen leaves it: the ship at (512, 512) heading up, then
        // the trackers.
        private void Bild(int[] rock = null, int[][] shots = null, bool saucer = false)
        {
            // reset empties only the frame and keeps tracker history, so the shots and rocks set
            // here are matched against those of the previous Bild call.
            game.reset();
            game.ship_present = true;
            game.ship_x = 512;
            game.ship_y = 512;
            game.ship_dx = 0;
            game.ship_dy = 1536;
            if (rock != null) game.asteroids[game.nasteroids++].set(rock[0], rock[1], 1, 0);
            for (int i = 0; shots != null && i < shots.Length; i++) game.shots[game.nshots++].set(shots[i][0], shots[i][1]);
            if (saucer)
            {
                game.saucer_present = true;
                game.saucer_x = 530;
                game.saucer_y = 530;
                game.saucer_size = 15;
            }
            game.calc();
        }

        private void Schiff(int sync)
        {
            game.ship_present = true;
            // Taking the vector straight from the tables gives calc_sync the exact vector that the
            // chosen sync index stands for.
            game.ship_dx = game.SYNC.Ship_dx[sync];
            game.ship_dy = game.SYNC.Ship_dy[sync];
        }

        [Fact]
        public void calc_sync_sieht_gesendete_Drehung_voraus_und_korrigiert_Abweichungen()
        {
            game.Synchron = true;
            game.ESync = 10;
            Schiff(10);
            game.calc_sync(5, 5, 1);
            // A right turn goes out with ping 6; the frame still shows ping 5.
            game.AddSync = 1;
            game.calc_sync(5, 6, 2);
            // The frame still shows ping 5, so ESync stays at the shown 10, and SSync already
            // counts the turn sent with ping 6 as 11.
            Assert.Equal(10, game.ESync);
            Assert.Equal(11, game.SSync);
            Assert.Equal(0.5, game.DLatenz);
            // The server applied ping 6 for two frames, but the ship shows only one step.
            Schiff(11);
            game.calc_sync(6, 7, 4);
            // ESyncVorher keeps the prediction of 12, that is 10 plus one right step for each of
            // the two frames from 2 to 4. ESync is then corrected to the 11 the ship shows, and
            // the mismatch adds one to AnzSyncErr without dropping Synchron.
            Assert.Equal(12, game.ESyncVorher);
            Assert.Equal(11, game.ESync);
            Assert.Equal(1, game.AnzSyncErr);
            Assert.True(game.Synchron);
        }

        [Fact]
        public void calc_sync_findet_den_Sync_aus_fuenf_Drehbildern()
        {
            for (int i = 20; i < 24; i++)
            {
                Schiff(i);
                game.calc_sync(0, 0, i);
                // As with SyncA, four successive indices are not enough to count as synchronous.
                Assert.False(game.Synchron);
            }
            Schiff(24);
            game.calc_sync(0, 0, 24);
            Assert.True(game.Synchron);
            Assert.Equal(24, game.ESync);
        }

        [Fact]
        public void Abfangkurs_Ziel_rechts_gibt_negatives_W_und_Z_ist_die_Flugzeit()
        {
            // Straight above, drifting right one pixel a frame; sync 65 fires straight up at 63/8.
            Bild(rock: new[] { 512, 712 });
            // dx is an eight-frame sum, so 8 is one unit a frame.
            game.asteroids[0].dx = 8;
            game.calc_Schussabweichungen(65, 0);
            Assert.Equal(26, game.asteroids[0].AbweichungZ);
            Assert.True(game.asteroids[0].AbweichungW < 0);
            // Abweichung_W recomputes, for a given sync, the value that calc_Schussabweichungen
            // stored for sync 65.
            Assert.Equal(game.asteroids[0].AbweichungW, game.Abweichung_W(0, 65, 0));
            // Turning on to sync 70 moves the aim past the target and flips the sign to positive.
            Assert.True(game.Abweichung_W(0, 70, 0) > 0);
        }

        [Fact]
        public void Reihenfolge_waehlt_die_wenigsten_Schritte_und_die_Drehrichtung()
        {
            Bild();
            int[][] rocks = { new[] { 812, 512 }, new[] { 212, 512 }, new[] { 512, 812 } };
            foreach (int[] r in rocks) game.asteroids[game.nasteroids++].set(r[0], r[1], 1, 0);
            // calc runs again so the rocks added after Bild get their values against the ship set
            // there.
            game.calc();
            game.calc_Reihenfolge_Asteroids(65);
            // Targets right and left lie the same number of steps away, 21, but are reached by
            // opposite turns; the rock straight above needs no turn.
            Assert.Equal(21, game.asteroids[0].ZDrehung);
            Assert.True(game.asteroids[0].ForceRechts);
            Assert.False(game.asteroids[0].ForceLinks);
            Assert.Equal(21, game.asteroids[1].ZDrehung);
            Assert.True(game.asteroids[1].ForceLinks);
            Assert.Equal(0, game.asteroids[2].ZDrehung);
            Assert.False(game.asteroids[2].ForceRechts || game.asteroids[2].ForceLinks);
            Assert.Equal(game.asteroids[0].ZDrehung + game.asteroids[0].ZEntfernung, game.asteroids[0].danger);
            game.calc_Reihenfolge_UFO(65);
            // The frame has no saucer, and the saucer's danger reads 9999.
            Assert.Equal(9999, game.saucer.danger);
        }

        [Fact]
        public void Eigener_Schuss_nennt_den_Asteroiden_den_er_trifft()
        {
            // Four frames with the rock standing still, one shot climbing 8 a frame from 520 to
            // 544 and one moving left 8 a frame from 504 to 480.
            for (int i = 0; i < 4; i++)
            {
                Bild(rock: new[] { 512, 712 }, shots: new[] { new[] { 512, 520 + 8 * i }, new[] { 504 - 8 * i, 512 } });
            }
            game.calc_Schusstrefferwahrscheinlichkeit();
            // From y 544 at 8 a frame the shot is within RadiusK 30 of y 712 in frame 18.
            Assert.Equal(0, game.shots[0].Ziel);
            // (712 - 30 - 544) / 8 is 17.25, so frame 18 is the first whole frame within reach.
            Assert.Equal(18, game.shots[0].ZielZ);
            // 99 marks the leftward shot as having no target.
            Assert.Equal(99, game.shots[1].Ziel);
            Assert.Equal(1, game.calc_Treffer(0));
            Assert.Equal(0, game.asteroids[0].ok);
            Assert.Equal(0, game.ZielAsteroidSF(0));
            Assert.Equal(-1, game.ZielAsteroidSF(1));
        }

        [Fact]
        public void getroffen_durch_Asteroid_fremden_Schuss_und_Ufo_nie_durch_eigenen_Schuss()
        {
            Bild(shots: new[] { new[] { 512, 522 } });
            // A shot that first appears this close to the ship is its own and counts as no hit.
            Assert.False(game.getroffen());
            for (int i = 0; i < 3; i++) Bild(shots: new[] { new[] { 512, 556 - 8 * i } });
            // Three frames of a shot closing on the ship at 8 a frame from 556 count as a hit.
            Assert.True(game.getroffen());
            Bild(saucer: true);
            Assert.True(game.getroffen());
            for (int i = 0; i < 2; i++) Bild(rock: new[] { 512, 562 - 2 * i });
            Assert.True(game.getroffen());
            // Each of the three hits added one to the counter for its own cause: rock, shot or
            // saucer.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { game.JumpsA, game.JumpsS, game.JumpsU });
            game.ship_present = false;
            Assert.False(game.getroffen());
        }

        [Fact]
        public void reset_leert_das_Bild_clear_das_ganze_Spiel()
        {
            for (int i = 0; i < 3; i++) Bild(rock: new[] { 100 + i, 300 }, shots: new[] { new[] { 512, 530 } });
            game.Punkte = 120;
            game.Schiffe = 3;
            game.ZielDrehung = 0;
            game.JumpsA = 2;
            game.Runde = 4;
            game.Synchron = true;
            game.reset();
            // After reset the frame counts, score and lives are all zero.
            Assert.Equal(0, game.nasteroids + game.nshots + game.Punkte + game.Schiffe);
            Assert.Equal(0, game.asteroids[0].y + game.shots[0].y);
            Assert.False(game.ship_present);
            Assert.Equal(99, game.ZielDrehung);
            // reset keeps the history of the rock slot, here 2, and JumpsA, while clear puts Werte
            // back to -1 and restarts the run.
            Assert.Equal(2, game.asteroids[0].Werte);
            Assert.Equal(2, game.JumpsA);
            game.clear();
            Assert.Equal(-1, game.asteroids[0].Werte);
            Assert.Equal(0, game.JumpsA);
            Assert.Equal(1, game.Runde);
            Assert.Equal(18000, game.FrameLimit);
            Assert.False(game.Synchron);
            Assert.Equal(0, game.Ticks);
            // clear sets TicksStart to the current UTC time, so less than a second has passed
            // since then.
            Assert.True(DateTime.UtcNow.Ticks - game.TicksStart < TimeSpan.TicksPerSecond);
        }
    }
}
