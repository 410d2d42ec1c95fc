/*
 * Tests the Asteroid and Shot trackers, which get one position per frame through set and update
 * themselves in calc against the ship at (512, 512). Asteroid keeps a history from which dx and dy
 * are scaled to an eight-frame sum, and it drops that history when a rock jumps. Shot tells its
 * own shots from others and estimates how many frames a shot needs to reach the ship.
 */
using renleza.Asteroid;
using Xunit;

namespace renleza.Asteroid.Tests
{
    public class TrackerTests
    {
        [Fact]
        public void Achtbildsumme_wird_hochgerechnet_und_an_den_Raendern_gefaltet()
        {
            Asteroid a = new Asteroid();
            a.set(1016, 500, 1, 0);
            a.calc(512, 512, 0);
            // A single position gives no motion yet.
            Assert.Equal(0, a.dx);
            // One real step of 3 counts as eight: 24; across the right edge 1022 to 1 is +3 too.
            a.set(1019, 500, 1, 0);
            a.calc(512, 512, 0);
            Assert.Equal(24, a.dx);
            a.set(1022, 500, 1, 0);
            a.calc(512, 512, 0);
            // On a screen 1024 wide, 1022 to 1 is 1 + 1024 - 1022 = 3, so the wrap counts as a
            // normal step.
            a.set(1, 500, 1, 0);
            a.calc(512, 512, 0);
            Assert.Equal(24, a.dx);
            for (int i = 2; i <= 6; i++)
            {
                a.set(1 + 3 * (i - 1), 500, 1, 0);
                a.calc(512, 512, 0);
            }
            // Eight steps of 3.
            Assert.Equal(8, a.Werte);
            Assert.Equal(24, a.dx);
            Assert.Equal(0, a.dy);
        }

        [Fact]
        public void Sprung_loescht_Verlauf_Schuesse_und_Ziel()
        {
            Asteroid a = new Asteroid();
            for (int i = 0; i < 4; i++)
            {
                a.set(100 + 2 * i, 300, 1, 0);
                a.calc(512, 512, 0);
            }
            a.Schuss1 = 20;
            a.Ziel_Lock = 5;
            // A jump of 194 after steps of 2 resets the history, the shot count and the target
            // lock.
            a.set(300, 300, 1, 0);
            a.calc(512, 512, 0);
            Assert.Equal(0, a.Werte);
            Assert.Equal(0, a.dx);
            Assert.Equal(-1, a.Schuss1);
            Assert.Equal(0, a.Ziel_Lock);
        }

        [Fact]
        public void Schuss_ist_eigen_wenn_er_nah_am_Schiff_erscheint()
        {
            Shot eigen = new Shot();
            Shot fremd = new Shot();
            for (int i = 0; i < 10; i++)
            {
                eigen.set(512, 530 + 8 * i);
                eigen.calc(512, 512, 0);
                fremd.set(512, 600 - 5 * i);
                fremd.calc(512, 512, 0);
            }
            // The own shot starts 18 units from the ship and moves away 8 a frame; the other shot
            // starts 88 away and closes in 5 a frame.
            Assert.Equal(1, eigen.eigen);
            Assert.Equal(0, fremd.eigen);
            // An emptied slot forgets everything.
            eigen.cls();
            eigen.calc(512, 512, 0);
            Assert.Equal(0, eigen.eigen);
            Assert.Equal(0, eigen.Zyklus);
        }

        [Fact]
        public void Schuss_ohne_Bewegung_naht_nicht()
        {
            Shot s = new Shot();
            s.set(512, 812);
            s.calc(512, 512, 0);
            // With only one position there is no speed yet, and Zyklen reads 1000.
            Assert.Equal(1000, s.Zyklen);
            // 5 units a frame toward the ship from 295 away: sqrt(295² - 144) * 8 / 40 = 58 frames.
            s.set(512, 807);
            s.calc(512, 512, 0);
            Assert.Equal(58, s.Zyklen);
        }
    }
}
