/*
 * An unfriendly screen object typed as an asteroid, with a kind and a scale that Set assigns
 * together with its position.
 */
using System;

namespace Asteroid
{
    class Asteroid : ScreenObject
    {
        public Asteroid()
        {
            m_bFrendly = false;
            m_ObjectType = ObjectType.Asteroid;
        }
        
        int m_iType;
        public int Type
        {
            get { return m_iType; }
            set { m_iType = value; }
        }
        
        public int ScaleFaktor
        {
            get { return m_iScaleFaktor; }
            set { m_iScaleFaktor = value; }
        }

        /// <summary>
        /// Writes position, type and scale in one call, with no range checks on any of them.
        /// </summary>
        public void Set(int iX, int iY, int iType, int iScalefaktor)
        {
            CurrentPos.X = iX;
            CurrentPos.Y = iY;
            m_iType = iType;
            m_iScaleFaktor = iScalefaktor;
        }
    }
}
