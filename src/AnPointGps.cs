namespace Analist
{
   /// <summary>
   /// Punto GPS: coordinate cartesiane geocentriche in metri. Per un punto misurato da una stazione
   /// GPS sono scostamenti dalla stazione.
   /// </summary>
   class AnPointGps : AnPoint
   {
      private double m_dGpsX;
      private double m_dGpsY;
      private double m_dGpsZ;

      public double GpsX
      {
         get { return m_dGpsX; }
         set { m_dGpsX = value; }
      }

      public double GpsY
      {
         get { return m_dGpsY; }
         set { m_dGpsY = value; }
      }

      public double GpsZ
      {
         get { return m_dGpsZ; }
         set { m_dGpsZ = value; }
      }
   }
}
