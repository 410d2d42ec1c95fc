/*
 * Holds a fixed 256-row lookup table, filled by Init, where each row pairs a ship vector with a
 * shot vector, and searches it for the row index that matches observed values. SyncA keeps a
 * five-sample history of ship vectors between calls and matches it against runs of consecutive
 * rows, in either direction through the table, wrapping from row 255 to row 0. resync and
 * resync_all look for a match near a known index, while SyncB, SyncSchuss and SyncC scan the whole
 * table from row 0, and the getters read one row back by index. Init must run before any lookup,
 * since until then every row is zero.
 */
using System;

namespace renleza.Asteroid {
    class Daten {
        /// <summary>
        /// The four row arrays share one index, 0..255, and Set writes all four entries of a row
        /// together.
        /// </summary>
        public int[] Ship_dx = new int[256];
        public int[] Ship_dy = new int[256];
        public int[] Schuss_dx = new int[256];
        public int[] Schuss_dy = new int[256];
        /// <summary>
        /// Ship vector history for SyncA, newest in slot 0 and oldest in slot 4; it persists
        /// between calls, so each SyncA call adds exactly one sample and drops the oldest.
        /// </summary>
        public int[] dx = new int[5];
        public int[] dy = new int[5];

        /// <summary>
        /// Writes one row of all four arrays; an Nr outside 0..255 throws IndexOutOfRangeException
        /// before anything is stored.
        /// </summary>
        public void Set(int Nr, int Ship__dx, int Ship__dy, int Schuss__dx, int Schuss__dy) {
            Ship_dx[Nr] = Ship__dx;
            Ship_dy[Nr] = Ship__dy;
            Schuss_dx[Nr] = Schuss__dx;
            Schuss_dy[Nr] = Schuss__dy;
        }

        public int get_ship_dx(int sync) {
            return (Schuss_dx[sync] * 24);
        }

        public int get_ship_dy(int sync) {
            return (Schuss_dy[sync] * 24);
        }

        public int get_Schuss_dx(int sync) {
            return (Schuss_dx[sync]);
        }

        public int get_Schuss_dy(int sync) {
            return (Schuss_dy[sync]);
        }

        /// <summary>
        /// Length of the row's shot vector; for example row 0 holds 63, 4, giving sqrt(63 * 63 + 4
        /// * 4) = sqrt(3985), about 63.1.
        /// </summary>
        public double get_Schuss_v(int sync) {
            return (Math.Sqrt((Schuss_dy[sync] * Schuss_dy[sync]) + (Schuss_dx[sync] * Schuss_dx[sync])));
        }

        /// <summary>
        /// Returns true when sync is a valid row and the given ship vector equals that row's, and
        /// also when the given vector is 0, 0, which counts as a match for any valid row; an
        /// out-of-range sync returns false without touching the arrays.
        /// </summary>
        public bool in_Sync(int sync, int ship_dx, int ship_dy) {
            if (sync >= 0 && sync <= 255) {
                if (ship_dx == 0 && ship_dy == 0)
                    return (true);
                else {
                    if (Ship_dx[sync] == ship_dx && Ship_dy[sync] == ship_dy)
                        return (true);
                    else
                        return (false);
                }
            } else
                return (false);
        }

        /// <summary>
        /// Searches outward from sync, checking sync - i and then sync + i for i from 0 to 127, and
        /// returns the first row whose ship vector matches, so of two rows at the same distance the
        /// lower one wins. There is no wraparound here, unlike resync. sync itself must be in
        /// 0..255 because it is read before the loop.
        /// </summary>
        public int resync_all(int sync, int ship_dx, int ship_dy) {
            int i;
            if (Ship_dx[sync] == ship_dx && Ship_dy[sync] == ship_dy) return (sync);
            for (i = 0; i < 128; i++) {
                if (sync - i > 0) {
                    if (Ship_dx[sync - i] == ship_dx && Ship_dy[sync - i] == ship_dy) return (sync - i);
                }
                if (sync + i < 256) {
                    if (Ship_dx[sync + i] == ship_dx && Ship_dy[sync + i] == ship_dy) return (sync + i);
                }

            }
            return (1);
        }

        /// <summary>
        /// Checks only the five rows nearest to sync, in the order sync, sync - 1, sync + 1, sync -
        /// 2, sync + 2, wrapping at both ends of the table, and returns the first whose ship vector
        /// matches; if none does, sync comes back unchanged. Example: sync 0 checks rows 0, 255, 1,
        /// 254 and 2, and sync 255 checks 255, 254, 0, 253 and 1.
        /// </summary>
        public int resync(int sync, int ship_dx, int ship_dy) {
            int i = sync - 1;
            int j;
            int k;
            int l;
            if (i < 0) i = 255;
            j = sync + 1;
            if (j > 255) j = 0;
            k = i - 1;
            if (k < 0) k = 255;
            l = j + 1;
            if (l > 255) l = 0;
            if (Ship_dx[sync] == ship_dx && Ship_dy[sync] == ship_dy)
                return (sync);
            else {
                if (Ship_dx[i] == ship_dx && Ship_dy[i] == ship_dy)
                    return (i);
                else {
                    if (Ship_dx[j] == ship_dx && Ship_dy[j] == ship_dy)
                        return (j);
                    else {
                        if (Ship_dx[k] == ship_dx && Ship_dy[k] == ship_dy)
                            return (k);
                        else {
                            if (Ship_dx[l] == ship_dx && Ship_dy[l] == ship_dy)
                                return (l);
                            else
                                return (sync);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the new ship vector into the history, then returns the row that matches the
        /// newest sample, or -1. No table row holds the ship vector 0, 0, so while zero-filled
        /// older slots remain from construction neither scan can match, and at least five calls are
        /// needed before a result other than -1. Because ship vectors repeat across rows, each scan
        /// returns the lowest i whose five rows fit.
        /// </summary>
        public int SyncA(int Ship__dx, int Ship__dy) {
            int i;
            // Shifts slots 0..3 into 1..4 from the top down, so each sample is copied before it is
            // overwritten; the old slot 4 value is dropped.
            for (i = 3; i >= 0; i--) {
                dx[i + 1] = dx[i];
                dy[i + 1] = dy[i];
            }
            dx[0] = Ship__dx;
            dy[0] = Ship__dy;
            // First scan: newest sample at row i and older samples at rows i + 1 to i + 4, that is
            // samples that arrived stepping backward through the table; the % 256 lets a run cross
            // from row 255 to row 0.
            for (i = 0; i < 256; i++) {
                if (Ship_dx[i] == dx[0] && Ship_dy[i] == dy[0] &&
                    Ship_dx[(i + 1) % 256] == dx[1] && Ship_dy[(i + 1) % 256] == dy[1] &&
                     Ship_dx[(i + 2) % 256] == dx[2] && Ship_dy[(i + 2) % 256] == dy[2] &&
                     Ship_dx[(i + 3) % 256] == dx[3] && Ship_dy[(i + 3) % 256] == dy[3] &&
                     Ship_dx[(i + 4) % 256] == dx[4] && Ship_dy[(i + 4) % 256] == dy[4]) {
                    return (i);
                }
            }
            // Second scan for the opposite direction: oldest sample at row i and newest at row i +
            // 4, so the returned row is i + 4 and both scans report the row of the newest sample.
            for (i = 0; i < 256; i++) {
                if (Ship_dx[i] == dx[4] && Ship_dy[i] == dy[4] &&
                    Ship_dx[(i + 1) % 256] == dx[3] && Ship_dy[(i + 1) % 256] == dy[3] &&
                    Ship_dx[(i + 2) % 256] == dx[2] && Ship_dy[(i + 2) % 256] == dy[2] &&
                    Ship_dx[(i + 3) % 256] == dx[1] && Ship_dy[(i + 3) % 256] == dy[1] &&
                    Ship_dx[(i + 4) % 256] == dx[0] && Ship_dy[(i + 4) % 256] == dy[0]) {
                    // Example: a match at i = 254 returns (254 + 4) % 256 = 2.
                    return ((i + 4) % 256);
                }
            }
            return (-1);
        }

        /// <summary>
        /// Returns the lowest row whose shot vector and ship vector both equal the arguments, or -1
        /// when no row holds that exact combination.
        /// </summary>
        public int SyncSchuss(int Ship__dx, int Ship__dy, int Schuss__dx, int Schuss__dy) {
            int i;
            for (i = 0; i < 256; i++) {
                if (Schuss_dx[i] == Schuss__dx && Schuss_dy[i] == Schuss__dy && Ship_dx[i] == Ship__dx && Ship_dy[i] == Ship__dy) {
                    return (i);
                }
            }
            return (-1);
        }

        /// <summary>
        /// Matches on the shot vector alone and returns the lowest such row, or -1.
        /// </summary>
        public int SyncB(int Schuss__dx, int Schuss__dy) {
            int i;
            for (i = 0; i < 256; i++) {
                if (Schuss_dx[i] == Schuss__dx && Schuss_dy[i] == Schuss__dy) {
                    return (i);
                }
            }
            return (-1);
        }

        /// <summary>
        /// Tries an exact match on both vectors first and only then falls back to the ship vector
        /// alone. Ship vectors repeat across rows, so the fallback returns the lowest row holding
        /// it: 1536, 0 returns row 0 although rows 1, 2, 86, 87, 171 and 172 hold it too.
        /// </summary>
        public int SyncC(int Ship__dx, int Ship__dy, int Schuss__dx, int Schuss__dy) {
            int i;
            for (i = 0; i < 256; i++) {
                if (Ship_dx[i] == Ship__dx && Ship_dy[i] == Ship__dy && Schuss_dx[i] == Schuss__dx && Schuss_dy[i] == Schuss__dy) return (i);
            }
            for (i = 0; i < 256; i++) {
                if (Ship_dx[i] == Ship__dx && Ship_dy[i] == Ship__dy) return (i);
            }
            return (-1);
        }

        /// <summary>
        /// Fills every row from 0 to 255 once. The rows form a cycle that SyncA and resync wrap
        /// across, row 255 being followed by row 0. Neighbouring rows often share the same ship
        /// vector while the shot vector changes, which is why a lookup by ship vector alone can hit
        /// several rows and the search order decides the answer.
        /// </summary>
        public void Init() {

            Set(0, 1536, 0, 63, 4);
            Set(1, 1536, 0, 63, 0);
            Set(2, 1536, 0, 63, -5);
            Set(3, 1528, -152, 63, -10);
            Set(4, 1504, -296, 62, -14);
            Set(5, 1472, -440, 61, -19);
            Set(6, 1472, -440, 59, -23);
            Set(7, 1416, -584, 57, -27);
            Set(8, 1360, -720, 55, -32);
            Set(9, 1280, -856, 53, -36);
            Set(10, 1280, -856, 50, -39);
            Set(11, 1192, -976, 47, -43);
            Set(12, 1088, -1088, 44, -46);
            Set(13, 976, -1192, 40, -49);
            Set(14, 976, -1192, 36, -52);
            Set(15, 856, -1280, 32, -55);
            Set(16, 720, -1360, 28, -57);
            Set(17, 584, -1416, 24, -59);
            Set(18, 584, -1416, 20, -61);
            Set(19, 440, -1472, 15, -62);
            Set(20, 296, -1504, 11, -63);
            Set(21, 152, -1528, 6, -63);
            Set(22, 152, -1528, 1, -64);
            Set(23, -152, -1528, -3, -64);
            Set(24, -296, -1504, -8, -63);
            Set(25, -296, -1504, -13, -63);
            Set(26, -440, -1472, -17, -61);
            Set(27, -584, -1416, -22, -60);
            Set(28, -720, -1360, -26, -58);
            Set(29, -720, -1360, -30, -56);
            Set(30, -856, -1280, -34, -54);
            Set(31, -976, -1192, -38, -51);
            Set(32, -1088, -1088, -42, -48);
            Set(33, -1088, -1088, -45, -45);
            Set(34, -1192, -976, -48, -42);
            Set(35, -1280, -856, -51, -38);
            Set(36, -1360, -720, -54, -34);
            Set(37, -1360, -720, -56, -30);
            Set(38, -1416, -584, -58, -26);
            Set(39, -1472, -440, -60, -22);
            Set(40, -1504, -296, -61, -17);
            Set(41, -1504, -296, -63, -13);
            Set(42, -1528, -152, -63, -8);
            Set(43, -1536, 0, -64, -3);
            Set(44, -1536, 0, -64, 1);
            Set(45, -1528, 152, -63, 6);
            Set(46, -1528, 152, -63, 11);
            Set(47, -1504, 296, -62, 15);
            Set(48, -1472, 440, -61, 20);
            Set(49, -1416, 584, -59, 24);
            Set(50, -1416, 584, -57, 28);
            Set(51, -1360, 720, -55, 32);
            Set(52, -1280, 856, -52, 36);
            Set(53, -1192, 976, -49, 40);
            Set(54, -1192, 976, -46, 44);
            Set(55, -1088, 1088, -43, 47);
            Set(56, -976, 1192, -39, 50);
            Set(57, -856, 1280, -36, 53);
            Set(58, -856, 1280, -32, 55);
            Set(59, -720, 1360, -27, 57);
            Set(60, -584, 1416, -23, 59);
            Set(61, -440, 1472, -19, 61);
            Set(62, -440, 1472, -14, 62);
            Set(63, -296, 1504, -10, 63);
            Set(64, -152, 1528, -5, 63);
            Set(65, 0, 1536, 0, 63);
            Set(66, 152, 1528, 4, 63);
            Set(67, 296, 1504, 9, 63);
            Set(68, 440, 1472, 14, 62);
            Set(69, 440, 1472, 18, 61);
            Set(70, 584, 1416, 23, 59);
            Set(71, 720, 1360, 27, 57);
            Set(72, 856, 1280, 31, 55);
            Set(73, 856, 1280, 35, 53);
            Set(74, 976, 1192, 39, 50);
            Set(75, 1088, 1088, 42, 47);
            Set(76, 1192, 976, 46, 44);
            Set(77, 1192, 976, 49, 40);
            Set(78, 1280, 856, 52, 36);
            Set(79, 1360, 720, 54, 32);
            Set(80, 1416, 584, 56, 28);
            Set(81, 1416, 584, 58, 24);
            Set(82, 1472, 440, 60, 20);
            Set(83, 1504, 296, 61, 15);
            Set(84, 1528, 152, 62, 11);
            Set(85, 1528, 152, 63, 6);
            Set(86, 1536, 0, 63, 1);
            Set(87, 1536, 0, 63, -3);
            Set(88, 1528, -152, 63, -8);
            Set(89, 1504, -296, 62, -13);
            Set(90, 1504, -296, 61, -17);
            Set(91, 1472, -440, 60, -22);
            Set(92, 1416, -584, 58, -26);
            Set(93, 1360, -720, 56, -30);
            Set(94, 1360, -720, 53, -34);
            Set(95, 1280, -856, 51, -38);
            Set(96, 1192, -976, 48, -42);
            Set(97, 1088, -1088, 45, -45);
            Set(98, 1088, -1088, 41, -48);
            Set(99, 976, -1192, 38, -51);
            Set(100, 856, -1280, 34, -54);
            Set(101, 720, -1360, 30, -56);
            Set(102, 720, -1360, 25, -58);
            Set(103, 584, -1416, 21, -60);
            Set(104, 440, -1472, 17, -61);
            Set(105, 296, -1504, 12, -63);
            Set(106, 296, -1504, 8, -63);
            Set(107, 152, -1528, 3, -64);
            Set(108, -152, -1528, -2, -64);
            Set(109, -152, -1528, -6, -63);
            Set(110, -296, -1504, -11, -63);
            Set(111, -440, -1472, -16, -62);
            Set(112, -584, -1416, -20, -61);
            Set(113, -584, -1416, -25, -59);
            Set(114, -720, -1360, -29, -57);
            Set(115, -856, -1280, -33, -55);
            Set(116, -976, -1192, -37, -52);
            Set(117, -976, -1192, -41, -49);
            Set(118, -1088, -1088, -44, -46);
            Set(119, -1192, -976, -47, -43);
            Set(120, -1280, -856, -50, -39);
            Set(121, -1280, -856, -53, -36);
            Set(122, -1360, -720, -56, -32);
            Set(123, -1416, -584, -58, -27);
            Set(124, -1472, -440, -59, -23);
            Set(125, -1472, -440, -61, -19);
            Set(126, -1504, -296, -62, -14);
            Set(127, -1528, -152, -63, -10);
            Set(128, -1536, 0, -64, -5);
            Set(129, -1536, 0, -64, 0);
            Set(130, -1536, 0, -64, 4);
            Set(131, -1528, 152, -63, 9);
            Set(132, -1504, 296, -62, 14);
            Set(133, -1472, 440, -61, 18);
            Set(134, -1472, 440, -59, 23);
            Set(135, -1416, 584, -58, 27);
            Set(136, -1360, 720, -56, 31);
            Set(137, -1280, 856, -53, 35);
            Set(138, -1280, 856, -50, 39);
            Set(139, -1192, 976, -47, 42);
            Set(140, -1088, 1088, -44, 46);
            Set(141, -976, 1192, -41, 49);
            Set(142, -976, 1192, -37, 52);
            Set(143, -856, 1280, -33, 54);
            Set(144, -720, 1360, -29, 56);
            Set(145, -584, 1416, -25, 58);
            Set(146, -584, 1416, -20, 60);
            Set(147, -440, 1472, -16, 61);
            Set(148, -296, 1504, -11, 62);
            Set(149, -152, 1528, -6, 63);
            Set(150, -152, 1528, -2, 63);
            Set(151, 152, 1528, 3, 63);
            Set(152, 296, 1504, 8, 63);
            Set(153, 296, 1504, 12, 62);
            Set(154, 440, 1472, 17, 61);
            Set(155, 584, 1416, 21, 60);
            Set(156, 720, 1360, 25, 58);
            Set(157, 720, 1360, 30, 56);
            Set(158, 856, 1280, 34, 53);
            Set(159, 976, 1192, 38, 51);
            Set(160, 1088, 1088, 41, 48);
            Set(161, 1088, 1088, 45, 45);
            Set(162, 1192, 976, 48, 41);
            Set(163, 1280, 856, 51, 38);
            Set(164, 1360, 720, 53, 34);
            Set(165, 1360, 720, 56, 30);
            Set(166, 1416, 584, 58, 25);
            Set(167, 1472, 440, 60, 21);
            Set(168, 1504, 296, 61, 17);
            Set(169, 1504, 296, 62, 12);
            Set(170, 1528, 152, 63, 8);
            Set(171, 1536, 0, 63, 3);
            Set(172, 1536, 0, 63, -2);
            Set(173, 1528, -152, 63, -6);
            Set(174, 1528, -152, 62, -11);
            Set(175, 1504, -296, 61, -16);
            Set(176, 1472, -440, 60, -20);
            Set(177, 1416, -584, 58, -25);
            Set(178, 1416, -584, 56, -29);
            Set(179, 1360, -720, 54, -33);
            Set(180, 1280, -856, 52, -37);
            Set(181, 1192, -976, 49, -41);
            Set(182, 1192, -976, 46, -44);
            Set(183, 1088, -1088, 42, -47);
            Set(184, 976, -1192, 39, -50);
            Set(185, 856, -1280, 35, -53);
            Set(186, 856, -1280, 31, -56);
            Set(187, 720, -1360, 27, -58);
            Set(188, 584, -1416, 23, -59);
            Set(189, 440, -1472, 18, -61);
            Set(190, 440, -1472, 14, -62);
            Set(191, 296, -1504, 9, -63);
            Set(192, 152, -1528, 4, -64);
            Set(193, 0, -1536, 0, -64);
            Set(194, -152, -1528, -5, -64);
            Set(195, -296, -1504, -10, -63);
            Set(196, -440, -1472, -14, -62);
            Set(197, -440, -1472, -19, -61);
            Set(198, -584, -1416, -23, -59);
            Set(199, -720, -1360, -27, -58);
            Set(200, -856, -1280, -32, -56);
            Set(201, -856, -1280, -36, -53);
            Set(202, -976, -1192, -39, -50);
            Set(203, -1088, -1088, -43, -47);
            Set(204, -1192, -976, -46, -44);
            Set(205, -1192, -976, -49, -41);
            Set(206, -1280, -856, -52, -37);
            Set(207, -1360, -720, -55, -33);
            Set(208, -1416, -584, -57, -29);
            Set(209, -1416, -584, -59, -25);
            Set(210, -1472, -440, -61, -20);
            Set(211, -1504, -296, -62, -16);
            Set(212, -1528, -152, -63, -11);
            Set(213, -1528, -152, -63, -6);
            Set(214, -1536, 0, -64, -2);
            Set(215, -1536, 0, -64, 3);
            Set(216, -1528, 152, -63, 8);
            Set(217, -1504, 296, -63, 12);
            Set(218, -1504, 296, -61, 17);
            Set(219, -1472, 440, -60, 21);
            Set(220, -1416, 584, -58, 25);
            Set(221, -1360, 720, -56, 30);
            Set(222, -1360, 720, -54, 34);
            Set(223, -1280, 856, -51, 38);
            Set(224, -1192, 976, -48, 41);
            Set(225, -1088, 1088, -45, 45);
            Set(226, -1088, 1088, -42, 48);
            Set(227, -976, 1192, -38, 51);
            Set(228, -856, 1280, -34, 53);
            Set(229, -720, 1360, -30, 56);
            Set(230, -720, 1360, -26, 58);
            Set(231, -584, 1416, -22, 60);
            Set(232, -440, 1472, -17, 61);
            Set(233, -296, 1504, -13, 62);
            Set(234, -296, 1504, -8, 63);
            Set(235, -152, 1528, -3, 63);
            Set(236, 152, 1528, 1, 63);
            Set(237, 152, 1528, 6, 63);
            Set(238, 296, 1504, 11, 62);
            Set(239, 440, 1472, 15, 61);
            Set(240, 584, 1416, 20, 60);
            Set(241, 584, 1416, 24, 58);
            Set(242, 720, 1360, 28, 56);
            Set(243, 856, 1280, 32, 54);
            Set(244, 976, 1192, 36, 52);
            Set(245, 976, 1192, 40, 49);
            Set(246, 1088, 1088, 44, 46);
            Set(247, 1192, 976, 47, 42);
            Set(248, 1280, 856, 50, 39);
            Set(249, 1280, 856, 53, 35);
            Set(250, 1360, 720, 55, 31);
            Set(251, 1416, 584, 57, 27);
            Set(252, 1472, 440, 59, 23);
            Set(253, 1472, 440, 61, 18);
            Set(254, 1504, 296, 62, 14);
            Set(255, 1528, 152, 63, 9);
        }
    }
}
