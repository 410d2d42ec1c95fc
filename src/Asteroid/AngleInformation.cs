/*
 * A value type bundling a double, a byte and two integer X/Y pairs; assigning it copies every
 * field.
 */
namespace Asteroid
{
   struct AngleInformation
    {
        public double InternAngles;
        public byte AngleByte;
        public int InternX;
        public int InternY;
        public int ScreenX;
        public int ScreenY;
    }
}
