/*
 * A point that also owns a list of points, created empty so items can be added at once.
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace Analist
{   
    class AnAllineamento : AnPoint
    {
        private List<AnPoint> m_cListPoint; //lista di punti dell'allineamento

        public List<AnPoint> Points
        {
            get { return m_cListPoint; }
            // Stores the caller's list object itself, not a copy.
            set { m_cListPoint = value; }
        }

        public AnAllineamento()
        {
            m_cListPoint = new List<AnPoint>();
        }
    }
}
