/*
 * A friendly screen object that keeps two integer direction components, both zero until set. Its
 * constructor sets only the friendly flag.
 */
namespace Asteroid
{
    class StarShip : ScreenObject
    {
        public StarShip()
        {
            m_bFrendly = true;            
        }


        int m_iShipDirectionX;
        public int ShipDirectionX
        {
            get { return m_iShipDirectionX; }
            set { m_iShipDirectionX = value; }
        }

        int m_iShipDirectionY;
        public int ShipDirectionY
        {
            get { return m_iShipDirectionY; }
            set { m_iShipDirectionY = value; }
        }

    }
}
