/*
 * Tracks one moving object from its position in successive frames and derives its velocity and how
 * closely it passes a given ship position. The caller stores the position with set and then calls
 * calc once per frame; calc wraps each step into the 1024 by 768 coordinate range, accumulates up
 * to eight small steps into a velocity scaled to eight frames, and from the offset to the ship
 * computes angles, distances and frames to the closest point. A y of 0, as left by cls, marks the
 * slot empty and makes the next calc clear all tracking state.
 */
using System;

namespace renleza.Asteroid {
    class Shot {
        public int x = 0;
        public int y = 0;
        /// <summary>
        /// Position seen by the previous calc, used to form the per-frame step; a y1 of 0 means
        /// there is no previous frame yet.
        /// </summary>
        public int x1 = 0;
        public int y1 = 0;
        public int dx = 0;
        public int dy = 0;
        /// <summary>
        /// Last eight accepted steps, newest in dx1 and dy1; after calc, dx and dy hold their sum
        /// scaled as if all eight were present.
        /// </summary>
        public int dx1 = 0;
        public int dx2 = 0;
        public int dx3 = 0;
        public int dx4 = 0;
        public int dx5 = 0;
        public int dx6 = 0;
        public int dx7 = 0;
        public int dx8 = 0;
        public int dy1 = 0;
        public int dy2 = 0;
        public int dy3 = 0;
        public int dy4 = 0;
        public int dy5 = 0;
        public int dy6 = 0;
        public int dy7 = 0;
        public int dy8 = 0;
        /// <summary>
        /// Number of steps in the history, 0 to 8 after calc; -1 marks a reset that the next
        /// increment turns into 0.
        /// </summary>
        public int Werte = -1;
        public int diff_x = 0;
        public int diff_y = 0;
        /// <summary>
        /// Angles in degrees in [0, 360): 0 points along +y, 90 along +x, 180 along -y and 270
        /// along -x.
        /// </summary>
        public double Grad_Position = 0d;
        public double Grad_Bewegung = 0d;
        public double Grad_Differenz = 0d;
        public int dist = 1000000;
        public int Abstand = 1000;
        public int AbstandH = 1000;
        public int AbstandMM = 1000;
        public int MinAbstand = 1000;
        public int Zyklen = 1000;
        public int Zyklus = 0;
        public int MaxZyklus = 0;
        public int eigen = 0;
        public int Ziel = 99;
        public int ZielZ = 99;
        public int ok = 0;
        public int oldpos = -1;

        /// <summary>
        /// Clearing y makes the next calc take its reset branch.
        /// </summary>
        public void cls() {
            x = 0;
            y = 0;
        }

        /// <summary>
        /// Must come before calc in each frame, because calc compares x and y against the previous
        /// x1 and y1.
        /// </summary>
        public void set(int x, int y) {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Latenz adds that many frames of lookahead to AbstandH only; the other results use the
        /// current position.
        /// </summary>
        public void calc(int ship_x, int ship_y, double Latenz) {
            if (y == 0) {
                x = 0;
                y = 0;
                x1 = 0;
                y1 = 0;
                Werte = -1;
                ok = 0;
                dx = 0;
                dx1 = 0;
                dx2 = 0;
                dx3 = 0;
                dx4 = 0;
                dx5 = 0;
                dx6 = 0;
                dx7 = 0;
                dx8 = 0;
                dy = 0;
                dy1 = 0;
                dy2 = 0;
                dy3 = 0;
                dy4 = 0;
                dy5 = 0;
                dy6 = 0;
                dy7 = 0;
                dy8 = 0;
                Grad_Bewegung = 0;
                Grad_Differenz = 0;
                Grad_Position = 0;
                MinAbstand = 1000;
                Abstand = 1000;
                AbstandH = 1000;
                AbstandMM = 1000;
                Zyklen = 1000;
                Zyklus = 0;
                eigen = 0;
                Ziel = 99;
                ZielZ = 99;
            } else {
                // Zyklus counts calc calls since the last reset; MaxZyklus records it once it
                // passes 50.
                Zyklus++;
                if (Zyklus > 50) MaxZyklus = Zyklus;
                // On the first frame after a reset the previous position is seeded with the
                // current one, so the first step is 0, 0.
                if (y1 == 0) {
                    x1 = x;
                    y1 = y;
                    Werte = -1;
                }

                // Steps are wrapped into [-512, 511] and [-384, 383], so crossing an edge, for
                // example x going from 1020 to 4, gives 4 - 1020 + 1024 = 8 rather than a jump of
                // -1016.
                dx = x - x1;
                dy = y - y1;
                while (dx < -512) dx += 1024;
                while (dx > 511) dx -= 1024;
                while (dy < -384) dy += 768;
                while (dy > 383) dy -= 768;
                x1 = x;
                y1 = y;
                // Only steps within 10 on both axes enter the history; a larger step is taken as a
                // different object and clears the history, the counters and both targets.
                if (dx <= 10 && dx >= -10 && dy <= 10 && dy >= -10) {
                    dx8 = dx7;
                    dy8 = dy7;
                    dx7 = dx6;
                    dy7 = dy6;
                    dx6 = dx5;
                    dy6 = dy5;
                    dx5 = dx4;
                    dy5 = dy4;
                    dx4 = dx3;
                    dy4 = dy3;
                    dx3 = dx2;
                    dy3 = dy2;
                    dx2 = dx1;
                    dy2 = dy1;
                    dx1 = dx;
                    dy1 = dy;
                    // The sum of the eight slots is about eight times the per-frame speed once the
                    // history is full; slots not yet filled add 0.
                    dx = dx1 + dx2 + dx3 + dx4 + dx5 + dx6 + dx7 + dx8;
                    dy = dy1 + dy2 + dy3 + dy4 + dy5 + dy6 + dy7 + dy8;
                } else {
                    Werte = -1;
                    Zyklus = 1;
                    Ziel = 99;
                    ZielZ = 99;
                    dx = 0;
                    dx1 = 0;
                    dx2 = 0;
                    dx3 = 0;
                    dx4 = 0;
                    dx5 = 0;
                    dx6 = 0;
                    dx7 = 0;
                    dx8 = 0;
                    dy = 0;
                    dy1 = 0;
                    dy2 = 0;
                    dy3 = 0;
                    dy4 = 0;
                    dy5 = 0;
                    dy6 = 0;
                    dy7 = 0;
                    dy8 = 0;

                }
                // Werte rises by one per frame up to 8, and the factors below scale the partial
                // sum by 8 / Werte in integer math, 800 / Werte rounded and then divided by 100
                // with truncation. Example: Werte 3 with steps summing to 9 gives 9 * 267 / 100 =
                // 24, the same as eight steps of 3. Werte 8 needs no scaling.
                if (Werte < 8) Werte++;
                if (Werte > 8) Werte = 8;
                if (Werte == 1) {
                    dx *= 800;
                    dy *= 800;
                    dx /= 100;
                    dy /= 100;
                }
                if (Werte == 2) {
                    dx *= 400;
                    dy *= 400;
                    dx /= 100;
                    dy /= 100;
                }
                if (Werte == 3) {
                    dx *= 267;
                    dy *= 267;
                    dx /= 100;
                    dy /= 100;
                }
                if (Werte == 4) {
                    dx *= 200;
                    dy *= 200;
                    dx /= 100;
                    dy /= 100;
                }
                if (Werte == 5) {
                    dx *= 160;
                    dy *= 160;
                    dx /= 100;
                    dy /= 100;
                }
                if (Werte == 6) {
                    dx *= 133;
                    dy *= 133;
                    dx /= 100;
                    dy /= 100;
                }
                if (Werte == 7) {
                    dx *= 114;
                    dy *= 114;
                    dx /= 100;
                    dy /= 100;
                }

                // Offset from this object to the ship, wrapped the same way as the steps.
                diff_x = (ship_x - x);
                diff_y = (ship_y - y);
                while (diff_x < -512) diff_x += 1024;
                while (diff_x > 511) diff_x -= 1024;
                while (diff_y < -384) diff_y += 768;
                while (diff_y > 383) diff_y -= 768;
                // With no offset or no motion there is no direction, so the difference is set to
                // 180, which the steps below treat as not approaching.
                if (diff_x == 0 && diff_y == 0 || dx == 0 && dy == 0) {
                    Grad_Differenz = 180;
                    Abstand = 1000;
                } else {
                    if (diff_x >= 0) Grad_Position = Math.Atan2(-diff_y, diff_x) * 180 / Math.PI + 90;
                    if (diff_x < 0) Grad_Position = Math.Atan2(diff_y, -diff_x) * 180 / Math.PI + 270;
                    if (dx >= 0) Grad_Bewegung = Math.Atan2(-dy, dx) * 180 / Math.PI + 90;
                    if (dx < 0) Grad_Bewegung = Math.Atan2(dy, -dx) * 180 / Math.PI + 270;
                    // Angle between the direction to the ship and the direction of motion, wrapped
                    // to [-180, 180]; 0 means moving straight at the ship.
                    Grad_Differenz = Grad_Position - Grad_Bewegung;
                    if (Grad_Differenz > 180) Grad_Differenz -= 360;
                    if (Grad_Differenz < -180) Grad_Differenz += 360;
                }
                // Only an approaching object, under 90 degrees, gets a miss distance: the
                // perpendicular distance from the ship to the line of motion, distance times sine.
                // Example: distance 100 at 30 degrees gives 50, stored as 38 after the 12 below;
                // otherwise 9999 ends up capped at 1000.
                if (Math.Abs(Grad_Differenz) < 90) {
                    MinAbstand = (int)Math.Abs(Math.Sqrt(diff_x * diff_x + diff_y * diff_y) * Math.Sin(Grad_Differenz / 180 * Math.PI));
                } else
                    MinAbstand = 9999;
                AbstandMM = (int)Math.Sqrt(diff_x * diff_x + diff_y * diff_y);
                // As dx / 8 is about one frame's step, this measures to the point 2 + Latenz
                // frames ahead. Example: dx 40 and Latenz 1 shift x by 10 + 5 = 15.
                AbstandH = (int)Math.Sqrt((diff_x - dx / 4.0 - dx / 8.0 * Latenz) * (diff_x - dx / 4.0 - dx / 8.0 * Latenz) +
                        (diff_y - dy / 4.0 - dy / 8.0 * Latenz) * (diff_y - dy / 4.0 - dy / 8.0 * Latenz));
                // The three distances each lose 12 and are held at 0 or more; MinAbstand is also
                // capped at 1000.
                MinAbstand -= 12;
                Abstand = AbstandMM - 12;
                AbstandH -= 12;
                if (AbstandH < 0) AbstandH = 0;
                if (Abstand < 0) Abstand = 0;
                if (MinAbstand < 0) MinAbstand = 0;
                if (MinAbstand > 1000) MinAbstand = 1000;
                // Frames until the closest point: the along-track distance divided by the
                // per-frame speed, which is sqrt(dx² + dy²) / 8. Example: distance 100, angle 0,
                // dx 40 gives sqrt(9856) * 8 / 40 = 19. Math.Abs makes the result positive for
                // receding shots too. With no motion the division gives infinity, which is held
                // to 1000 before the cast.
                Zyklen = (int)Math.Min(1000, Math.Abs(Math.Sqrt(diff_x * diff_x + diff_y * diff_y - 144) * Math.Cos(Grad_Differenz / 180 * Math.PI) * 8) / Math.Sqrt(dx * dx + dy * dy));
                if (Zyklen < 0) Zyklen = 0;
                // An eight-frame sum beyond 64 on either axis clears eigen.
                if (dx > 64 || dx < -64 || dy > 64 || dy < -64) eigen = 0;
                // eigen is only set on the first frame of a track, Zyklus 1: it becomes 1 when the
                // object starts within 32 units of the ship, else 0.
                if (Zyklus <= 1) {
                    if (AbstandMM <= 32) {
                        eigen = 1;
                    } else
                        eigen = 0;
                }
            }
        }
    }
}
