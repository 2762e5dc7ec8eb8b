/*
 * Holds one polygon as a plain data record: its name, a colour and an ordered list of vertices
 * that callers fill and read directly.
 */
using System.Collections.Generic;

namespace Analist
{
   /// <summary>
   /// Poligono del libretto: nome, colore RGB (0xRRGGBB) e vertici in ordine.
   /// </summary>
   class AnPoligono
   {
      private string m_csName;
      private int m_iColore;
      private List<AnVertex> m_cListVertex; //lista dei vertici del poligono

      public string Name
      {
         get { return m_csName; }
         set { m_csName = value; }
      }

      public int Colore
      {
         get { return m_iColore; }
         set { m_iColore = value; }
      }

      public List<AnVertex> Vertex
      {
         get { return m_cListVertex; }
         set { m_cListVertex = value; }
      }

      public AnPoligono()
      {
         // The list is created here, so Vertex is non-null unless a caller assigns null through
         // the setter.
         m_cListVertex = new List<AnVertex>();
      }
   }
}
