namespace Analist
{
   /// <summary>
   /// Punto del libretto: coordinate locali (X est, Y nord, Z quota, in metri) e coordinate WGS84
   /// in gradi decimali.
   /// </summary>
   class AnPoint
   {
      private string m_csName;
      private string m_csCommento;
      private double m_dX;
      private double m_dY;
      private double m_dZ;
      private double m_dLatitude;
      private double m_dLongitude;

      public string Name
      {
         get { return m_csName; }
         set { m_csName = value; }
      }

      public string Commento
      {
         get { return m_csCommento; }
         set { m_csCommento = value; }
      }

      public double X
      {
         get { return m_dX; }
         set { m_dX = value; }
      }

      public double Y
      {
         get { return m_dY; }
         set { m_dY = value; }
      }

      public double Z
      {
         get { return m_dZ; }
         set { m_dZ = value; }
      }

      /// <summary>
      /// Latitudine WGS84 in gradi decimali.
      /// </summary>
      public double Latitude
      {
         get { return m_dLatitude; }
         set { m_dLatitude = value; }
      }

      /// <summary>
      /// Longitudine WGS84 in gradi decimali.
      /// </summary>
      public double Longitude
      {
         get { return m_dLongitude; }
         set { m_dLongitude = value; }
      }
   }
}
