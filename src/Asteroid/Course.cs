/*
 * Holds three positions and an integer velocity pair. The constructor fills every slot, so callers
 * can write to Pos[i].X without checking for null.
 */
namespace Asteroid
{
    class Course
    {
        public Course()
        {            
            for (int iIndex = 0; iIndex < Pos.Length; iIndex++)
            {
                Pos[iIndex] = new Position();
            }
        }

        Position[] m_arrPos = new Position[3];
        public Position[] Pos
        {
            get { return m_arrPos; }
            // Assigning a new array skips that filling, so its slots may be null or it may not
            // hold three entries.
            set { m_arrPos = value; }
        }

        int m_iVX;
        public int VX
        {
            get { return m_iVX; }
            set { m_iVX = value; }
        }

        int m_iVY;
        public int VY
        {
            get { return m_iVY; }
            set { m_iVY = value; }
        }
    }

    class Position
    {
        int m_iX;
        public int X
        {
            get { return m_iX; }
            set { m_iX = value; }
        }

        int m_iY;
        public int Y
        {
            get { return m_iY; }
            set { m_iY = value; }
        }
    }
}
