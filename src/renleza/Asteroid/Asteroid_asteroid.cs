/*
 * Tracks moving objects one frame at a time. Each calc call takes the newest position and works
 * out the step since the previous call, allowing for screen wraparound. It keeps the last eight
 * small steps, so dx and dy hold a smoothed velocity in eighths of a unit per frame. Schiff does
 * only this. UFO and Asteroid also measure the wrapped offset to a given ship position and derive
 * distances from it; Asteroid adds heading angles, closest approach and frames until that
 * approach. A y of 0 means the slot is empty and resets all tracking state, so each instance
 * should follow the same object and be updated once per frame.
 */
using System;

namespace renleza.Asteroid
{
/// <summary>
/// Velocity tracker only; all results live in the public fields, and they depend on the previous
/// call's state.
/// </summary>
internal class Schiff
{
public int x=0;
public int y=0;
/// <summary>
/// Position from the previous call; y1 of 0 marks "no previous sample", which the next call treats
/// as a fresh start.
/// </summary>
public int x1=0;
public int y1=0;
public int dx = 0;
public int dy = 0;
/// <summary>
/// dx1..dx8 and dy1..dy8 form a shift register of per-call steps, newest in dx1.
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
/// Number of valid samples in the history: -1 after a reset, 0 after the first sighting, capped at
/// 8.
/// </summary>
public int Werte=-1;

public void calc(int pos_x, int pos_y)
{
x = pos_x;
y = pos_y;

// An empty slot clears everything so the next real position starts a new track.
if (y == 0) // niemand da? => Sektor wechsel
    {
    x = 0;
    y = 0;
    x1 = 0;
    y1 = 0;
    Werte = -1;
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

    return;
    }

// First sighting after a reset: the previous position is set to the current one, so the step is 0,
// and Werte becomes 0 after the increment below.
if(y1 == 0)
    {
    x1 = x;
    y1 = y;
    Werte = -1;
    }

dx = x - x1;
dy = y - y1;

x1 = x;
y1 = y;

// Undo wraparound, e.g. x1=1020, x=4 gives dx=-1016, and adding 1024 gives 8.
if (dx < -512) dx += 1024;
if (dx > +512) dx -= 1024;
if (dy < -512) dy += 768;
if (dy > +512) dy -= 768;

// Only steps within ±8 on both axes count as continuous motion; any larger jump breaks the track,
// clearing the history and restarting the count.
if ((dx <= 8) && (dx >= -8) && (dy <= 8) && (dy >= -8))
    {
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

    // The sum of eight steps is eight times the average step, so dx is velocity in eighths per
    // frame.
    dx = dx1 + dx2 + dx3 + dx4 + dx5 + dx6 + dx7 + dx8;
    dy = dy1 + dy2 + dy3 + dy4 + dy5 + dy6 + dy7 + dy8;
    }
else
    {
    Werte = -1;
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

if (Werte < 8)
    Werte++;

if (Werte > 8)
    Werte = 8;

// While fewer than 8 samples exist, the sum is scaled by about 8/Werte using integer math that
// truncates, e.g. Werte=3 and a sum of 5 gives 5*267/100 = 13. At Werte 0 or 8, no scaling is
// applied.
if (Werte == 1)
    {
    dx *= 800;
    dy *= 800;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 2)
    {
    dx *= 400;
    dy *= 400;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 3)
    {
    dx *= 267;
    dy *= 267;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 4)
    {
    dx *= 200;
    dy *= 200;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 5)
    {
    dx *= 160;
    dy *= 160;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 6)
    {
    dx *= 133;
    dy *= 133;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 7)
    {
    dx *= 114;
    dy *= 114;
    dx /= 100;
    dy /= 100;
    }
}
}

/// <summary>
/// Same velocity tracking as Schiff, plus the distance from a ship position to this object,
/// measured now and at a predicted position.
/// </summary>
internal class UFO
{
public int x=0;
public int y=0;
public int x1=0;
public int y1=0;
public int dx = 0;
public int dy = 0;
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
public int Werte=-1;
public int dist = 1000000;
public int Abstand = 1000;
public int AbstandH = 1000;
public int AbstandMM = 1000;
public int diff_x = 0;
public int diff_y = 0;
public int r = 0;
public int Radius = 0;
public int RadiusS = 0;

public int ZDrehung = 0;
public int ZSumme = 0;

public bool ForceLinks = false;
public bool ForceRechts = false;
public int danger = 9999;

/// <summary>
/// Countdown decremented once per calc until it reaches -1, and forced to -1 when the slot is
/// empty.
/// </summary>
public int Schuss = -1;
public double AbweichungW = 0;
public int AbweichungZ = 0;

/// <summary>
/// Latenz is used as a number of frames, since dx/8 is one frame's step.
/// </summary>
public void calc(int saucer_x, int saucer_y, int saucer_size,int ship_x,int ship_y,double Latenz)
{
if (Schuss >= 0)
    Schuss--;

x = saucer_x;
y = saucer_y;

if (y == 0) // niemand da? => Sektor wechsel
    {
    x = 0;
    y = 0;
    x1 = 0;
    y1 = 0;
    Werte = -1;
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

    ZDrehung = 0;
    ZSumme = 0;
    danger = 9999;

    Schuss = -1;

    return;
    }

if(y1 == 0)
    {
    x1 = x;
    y1 = y;
    Werte = -1;
    }

dx = x - x1;
dy = y - y1;

x1 = x;
y1 = y;

if (dx < -512) dx += 1024;
if (dx > +512) dx -= 1024;
if (dy < -512) dy += 768;
if (dy > +512) dy -= 768;

if ((dx <= 8) && (dx >= -8) && (dy <= 8) && (dy >= -8))
    {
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

    dx = dx1 + dx2 + dx3 + dx4 + dx5 + dx6 + dx7 + dx8;
    dy = dy1 + dy2 + dy3 + dy4 + dy5 + dy6 + dy7 + dy8;
    }
else
    {
    Werte = -1;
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

if (Werte < 8)
    Werte++;

if (Werte > 8)
    Werte = 8;

if (Werte == 1)
    {
    dx *= 800;
    dy *= 800;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 2)
    {
    dx *= 400;
    dy *= 400;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 3)
    {
    dx *= 267;
    dy *= 267;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 4)
    {
    dx *= 200;
    dy *= 200;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 5)
    {
    dx *= 160;
    dy *= 160;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 6)
    {
    dx *= 133;
    dy *= 133;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 7)
    {
    dx *= 114;
    dy *= 114;
    dx /= 100;
    dy /= 100;
    }

// The offset from this object to the ship is folded into the nearest wrapped copy: x into
// -512..511 and y into -384..383.
diff_x = ship_x-x;
diff_y = ship_y-y;
while (diff_x < -512) diff_x += 1024;
while (diff_x >  511) diff_x -= 1024;
while (diff_y < -384) diff_y += 768;
while (diff_y >  383) diff_y -= 768;

// dist is the squared distance with r subtracted, not a true distance.
dist = diff_x*diff_x + diff_y*diff_y; // dist² reicht fürs erste

AbstandMM = (int) Math.Sqrt(diff_x*diff_x + diff_y*diff_y);
// dx/4 is two frames of motion and dx/8*Latenz is Latenz frames, so AbstandH is the distance from
// the ship to where this object will be after 2+Latenz frames.
AbstandH = (int) Math.Sqrt((diff_x - dx/4.0 - dx/8.0*Latenz) * (diff_x - dx/4.0 - dx/8.0*Latenz) + (diff_y - dy/4.0 - dy/8.0*Latenz) * (diff_y - dy/4.0 - dy/8.0*Latenz));
// Any other size leaves Radius, r and Abstand at their values from an earlier call, and AbstandH
// keeps no margin subtraction.
switch(saucer_size)
    {
    case 15: // big ship
    {
    RadiusS = 15;
    Radius = 15+5;

    r = 240;
    dist -= r;
    Abstand = AbstandMM - Radius - 18;
    AbstandH = AbstandH - Radius - 18;
    break;
    }
    case 14: // small ship
    {
    RadiusS = 10;
    Radius = 10;

    r = 60;
    dist -= r;
    Abstand = AbstandMM - Radius - 18;
    AbstandH = AbstandH - 20 - 18;
    break;
    }
    }

// Distances are floored at 0, so 0 means touching or overlapping.
if (AbstandH<0) AbstandH = 0;
if (Abstand < 0) Abstand = 0;
}
}

/// <summary>
/// Per-slot tracker for a target, holding raw data supplied through set, velocity, distances and
/// collision timing relative to the ship.
/// </summary>
internal class Asteroid
{
public int x=0;
public int y=0;
public int x1=0;
public int y1=0;
public int dx = 0;
public int dy = 0;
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
public int Werte=-1;
public int diff_x = 0;
public int diff_y = 0;
public double Grad_Position=0;
public double Grad_Bewegung=0;
public double Grad_Differenz=0;
public int dist = 1000000;
public int Abstand = 1000;
public int AbstandH = 1000;
public int AbstandMM = 1000;
public int MinAbstand = 1000;
public int Zyklen = 1000;

public int ZDrehung = 0;
public int ZEntfernung = 0;
public int ZSumme = 0;

public bool ForceLinks = false;
public bool ForceRechts = false;
public bool ForceHold = false;
public int danger = 9999;
public int type=0;
public int sf=0;
public int sf1;
public int r = 0;

public int Radius=0;
public int RadiusS=0;// hier wird mit einem busch Radien gerechnet... wir wollen nicht so viel zu Fuß gehen... die können sonst so böse werden ;-)
public int RadiusK=0;

/// <summary>
/// Four independent countdowns, each decremented per calc until -1 and cleared on an empty slot or
/// a track break.
/// </summary>
public int Schuss1 = -1;
public int Schuss2 = -1;
public int Schuss3 = -1;
public int Schuss4 = -1;

/// <summary>
/// Decremented per calc down to 0, and cleared with the countdowns.
/// </summary>
public int Ziel_Lock = 0;

public double AbweichungW = 0;
public int AbweichungZ = 0;

public int ok = 0;
public int oldpos=-1;

/// <summary>
/// Marks the slot empty; y=0 makes the next calc reset all tracking.
/// </summary>
public void cls()
{
x=0;
y=0;
type=0;
sf=0;
}

/// <summary>
/// Stores the latest raw reading; calc must follow to update the derived fields.
/// </summary>
public void set(int x,int y, int type, int sf)
{
this.x=x;
this.y=y;
this.type=type;
this.sf=sf;
}

public void calc(int ship_x,int ship_y,double Latenz)
{
// Timers tick before the empty-slot check, so they advance even when the track is reset.
if (Schuss1 >= 0)
    Schuss1--;

if (Schuss2 >= 0)
    Schuss2--;

if (Schuss3 >= 0)
    Schuss3--;

if (Schuss4 >= 0)
    Schuss4--;

if (Ziel_Lock > 0)
    Ziel_Lock--;


if (y == 0) // niemand da? => Sektor wechsel
    {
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
    Grad_Bewegung=0;
    Grad_Differenz=0;
    Grad_Position=0;
    MinAbstand = 1000;
    Abstand = 1000;
    AbstandH = 1000;
    AbstandMM = 1000;
    Zyklen = 1000;
    danger = 9999;

    Schuss1 = -1;
    Schuss2 = -1;
    Schuss3 = -1;
    Schuss4 = -1;
    Ziel_Lock = 0;

    ZDrehung = 0;
    ZEntfernung = 0;
    ZSumme = 0;

    return;
    }

if(y1 == 0)
    {
    x1 = x;
    y1 = y;
    Werte = -1;
    }

dx = x - x1;
dy = y - y1;

x1 = x;
y1 = y;
// sf1 keeps the size code seen on the last calc.
sf1 = sf;

if (dx < -512) dx += 1024;
if (dx > +512) dx -= 1024;
if (dy < -512) dy += 768;
if (dy > +512) dy -= 768;

if ((dx <= 8) && (dx >= -8) && (dy <= 8) && (dy >= -8))
    {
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

    dx = dx1 + dx2 + dx3 + dx4 + dx5 + dx6 + dx7 + dx8;
    dy = dy1 + dy2 + dy3 + dy4 + dy5 + dy6 + dy7 + dy8;
    }
else
    {
    // A track break here also drops the shot countdowns and the lock.
    Werte = -1;
    Schuss1 = -1;
    Schuss2 = -1;
    Schuss3 = -1;
    Schuss4 = -1;
    Ziel_Lock = 0;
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

if (Werte < 8)
    Werte++;

if (Werte > 8)
    Werte = 8;

if (Werte == 1)
    {
    dx *= 800;
    dy *= 800;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 2)
    {
    dx *= 400;
    dy *= 400;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 3)
    {
    dx *= 267;
    dy *= 267;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 4)
    {
    dx *= 200;
    dy *= 200;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 5)
    {
    dx *= 160;
    dy *= 160;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 6)
    {
    dx *= 133;
    dy *= 133;
    dx /= 100;
    dy /= 100;
    }

if (Werte == 7)
    {
    dx *= 114;
    dy *= 114;
    dx /= 100;
    dy /= 100;
    }

diff_x = ship_x-x;
diff_y = ship_y-y;
while (diff_x < -512) diff_x += 1024;
while (diff_x >  511) diff_x -= 1024;
while (diff_y < -384) diff_y += 768;
while (diff_y >  383) diff_y -= 768;

dist = diff_x*diff_x + diff_y*diff_y; // dist² reicht fürs erste

// Size codes 0, 15 and 14 pick the radii; here r is the squared Radius, so dist stays a squared
// quantity.
switch(sf)
    {
    case 0: // big
    {
    RadiusS = 15+5;
    RadiusK = 30;
    Radius = 40;
    r = Radius*Radius; // Achtung: r hier r²
    dist -= r;
    break;
    }
    case 15: // small
    {
    RadiusS = 15;
    RadiusK = 20;
    Radius = 15+5;
    r = Radius*Radius; // Achtung: r hier r²
    dist -= r;
    break;
    }
    case 14: // kugel
    {
    RadiusS = 11;
    RadiusK = 13;
    Radius = 8;
    r = Radius*Radius; // Achtung: r hier r²
    dist -= r;
    break;
    }
    }
// The angle math needs a nonzero offset and nonzero motion; otherwise the neutral values in the
// else branch apply.
if ((diff_x != 0 || diff_y != 0) &&
    (dx     != 0 || dy     != 0)) // wenn eins der Raumschiffe direkt über dem anderen steht, oder beide still stehen....
 {
 // Both branches give an angle in 0..360: for negative x the opposite vector's atan2 is used with
 // 270 instead of 90, which adds half a turn.
 if (diff_x >= 0)
     Grad_Position = Math.Atan2(-diff_y, +diff_x) * 180.0/Math.PI + 90;

 if (diff_x < 0)
     Grad_Position = Math.Atan2(+diff_y, -diff_x) * 180.0/Math.PI +270;

 // The same angle convention, applied to the direction of motion.
 if (dx >= 0)
     Grad_Bewegung = Math.Atan2(-dy, +dx) * 180.0/Math.PI + 90;

 if (dx < 0)
     Grad_Bewegung = Math.Atan2(+dy, -dx) * 180.0/Math.PI +270;

 // The result is wrapped into -180..180, the angle between the direction toward the ship and the
 // direction of motion.
 Grad_Differenz = Grad_Position-Grad_Bewegung;

 if (Grad_Differenz > +180)
     Grad_Differenz -= 360;

 if (Grad_Differenz < -180)
     Grad_Differenz += 360;

 // Within 90 degrees the object is closing in, and distance times sin of the angle is the
 // perpendicular miss distance, e.g. dead-on motion gives 0.
 if (Math.Abs(Grad_Differenz) < 90)
     {
     MinAbstand = (int) Math.Abs(Math.Sqrt(diff_x*diff_x + diff_y*diff_y) * Math.Sin(Grad_Differenz/180.0*Math.PI));
     }
 else
     MinAbstand = 1000;

 // AbstandH predicts 2+Latenz frames ahead, as in UFO.calc.
 AbstandMM = (int) Math.Sqrt(diff_x*diff_x + diff_y*diff_y);
 AbstandH = (int) Math.Sqrt((diff_x - dx/4.0 - dx/8.0*Latenz) * (diff_x - dx/4.0 - dx/8.0*Latenz) + (diff_y - dy/4.0 - dy/8.0*Latenz) * (diff_y - dy/4.0 - dy/8.0*Latenz));

 // Size-dependent margins of 44, 26 and 19 are subtracted from all three distances; floors and
 // caps follow.
 if (sf == 0) // big
     {
     MinAbstand -= 44;
     Abstand    = AbstandMM - 44;
     AbstandH   -= 44;
     }

 if (sf == 15) // small
     {
     MinAbstand -= 26;
     Abstand    = AbstandMM - 26;
     AbstandH   -= 26;
     }

 if (sf == 14) // kugel
     {
     MinAbstand -= 19;
     Abstand    = AbstandMM - 19;
     AbstandH   -= 19;
     }

 if (AbstandH<0) AbstandH = 0;
 if (Abstand<0) Abstand = 0;
 if (MinAbstand < 0) MinAbstand = 0;
 if (MinAbstand > 9999) MinAbstand = 9999;

 // Frames to reach closest approach: along-track distance times 8 divided by the speed in eighths.
 // For example, an offset of (100,0) and dx=8 gives sqrt(10000-1936)*1*8/8 ≈ 89.
 if (sf == 0) // big
     Zyklen = (int) Math.Abs(Math.Sqrt(diff_x*diff_x+diff_y*diff_y-44*44) * Math.Cos(Grad_Differenz/180.0*Math.PI)*8 / Math.Sqrt(dx*dx + dy*dy));

 if (sf == 15) // small
     Zyklen = (int) Math.Abs(Math.Sqrt(diff_x*diff_x+diff_y*diff_y-26*26) * Math.Cos(Grad_Differenz/180.0*Math.PI)*8 / Math.Sqrt(dx*dx + dy*dy));

 if (sf == 14) // kugel
     Zyklen = (int) Math.Abs(Math.Sqrt(diff_x*diff_x+diff_y*diff_y-19*19) * Math.Cos(Grad_Differenz/180.0*Math.PI)*8 / Math.Sqrt(dx*dx + dy*dy));

 if (Zyklen > 9999)
     Zyklen = 9999;

 if (Zyklen < 0)
     Zyklen = 0;
 }
else
 {
 // Neutral values for a stationary or coincident object: pointing away, far off, and no danger.
 Grad_Differenz = 180;
 MinAbstand = 1000;
 Zyklen = 1000;
 danger = 9999;
 Abstand = 1000;
 AbstandH = 1000;
 AbstandMM = 1000;
 }
}
}
}
