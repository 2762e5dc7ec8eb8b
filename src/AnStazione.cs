using System.Collections.Generic;

namespace Analist
{
   /// <summary>
   /// Stazione del libretto, essa stessa un punto, con i punti battuti da essa.
   /// </summary>
   class AnStazione : AnPoint
   {
      private List<AnPoint> m_cListPoint; //lista di punti della stazione

      public List<AnPoint> Points
      {
         get { return m_cListPoint; }
         set { m_cListPoint = value; }
      }

      public AnStazione()
      {
         m_cListPoint = new List<AnPoint>();
      }
   }
}
