/*
 * Tests the sync lookup in Daten, which ties an index from 0 to 255 to a ship vector in the tables
 * Ship_dx and Ship_dy. resync searches next to a given index and resync_all searches the whole
 * table. SyncA takes successive ship vectors and returns an index only after a run of turn steps.
 * in_Sync checks one index against one vector.
 */
using renleza.Asteroid;
using Xunit;

namespace renleza.Asteroid.Tests
{
    public class DatenTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own Daten, and the
        /// constructor runs Init before any table is read.
        /// </summary>
        private readonly Daten daten = new Daten();

        public DatenTests()
        {
            daten.Init();
        }

        [Fact]
        public void resync_prueft_sync_dann_minus_eins_plus_eins_und_wrappt()
        {
            // 5 and 6 share a ship vector: from 4 the step forward finds 5 first.
            Assert.Equal(5, daten.resync(4, 1472, -440));
            // From 6 the match at 6 itself wins over 5.
            Assert.Equal(6, daten.resync(6, 1472, -440));
            // 0 minus one is 255.
            Assert.Equal(255, daten.resync(0, daten.Ship_dx[255], daten.Ship_dy[255]));
            // Nothing within two steps: sync stays.
            Assert.Equal(40, daten.resync(40, 1536, 0));
            // resync_all searches further and answers 1 when nothing matches.
            Assert.Equal(65, daten.resync_all(40, 0, 1536));
            Assert.Equal(1, daten.resync_all(40, 7, 7));
        }

        [Fact]
        public void SyncA_erkennt_fuenf_Drehschritte_in_beide_Richtungen()
        {
            // The vectors for 10 to 13 each give -1; the fifth vector in a row, 14, completes the
            // run and is returned.
            for (int i = 10; i < 14; i++) Assert.Equal(-1, daten.SyncA(daten.Ship_dx[i], daten.Ship_dy[i]));
            Assert.Equal(14, daten.SyncA(daten.Ship_dx[14], daten.Ship_dy[14]));
            // This descending run begins on the state left by the ascending one, and its first
            // four results are not checked.
            for (int i = 39; i > 35; i--) daten.SyncA(daten.Ship_dx[i], daten.Ship_dy[i]);
            Assert.Equal(35, daten.SyncA(daten.Ship_dx[35], daten.Ship_dy[35]));
            // The same vector five times is no turn step, so no run forms.
            for (int i = 0; i < 5; i++) Assert.Equal(-1, daten.SyncA(1088, -1088));
        }

        [Fact]
        public void SyncC_faellt_auf_den_Schiffsvektor_zurueck()
        {
            // The same vector (1536, 0) gives 86 with 63 as the third argument and 0 with 1, so
            // the result depends on more than the vector.
            Assert.Equal(86, daten.SyncC(1536, 0, 63, 1));
            Assert.Equal(0, daten.SyncC(1536, 0, 1, 1));
            Assert.Equal(-1, daten.SyncC(1, 1, 63, 1));
        }

        [Fact]
        public void in_Sync_nur_im_Bereich_und_bei_gleichem_Vektor()
        {
            // An index passes only if its table entry matches the vector: 65 passes for (0, 1536)
            // and its neighbour 66 does not. 256 and -1 lie outside 0 to 255 and are rejected.
            Assert.True(daten.in_Sync(65, 0, 1536));
            Assert.False(daten.in_Sync(66, 0, 1536));
            Assert.True(daten.in_Sync(255, 0, 0));
            Assert.False(daten.in_Sync(256, 0, 0));
            Assert.False(daten.in_Sync(-1, 0, 0));
        }
    }
}
