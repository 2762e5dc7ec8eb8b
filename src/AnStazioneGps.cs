/*
 * A GPS point that also holds a list of GPS points, empty from construction and reachable only
 * within the assembly.
 */
using System.Collections.Generic;

namespace Analist
{
    class AnStazioneGps : AnPointGps
    {
        private List<AnPointGps> m_cListPoint;

        internal List<AnPointGps> Points
        {
            get { return m_cListPoint; }
            set { m_cListPoint = value; }
        }

        public AnStazioneGps()
        {
            m_cListPoint = new List<AnPointGps>();
        }
    }
}
