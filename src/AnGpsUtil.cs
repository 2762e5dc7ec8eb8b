using System;

namespace Analist
{
   /// <summary>
   /// Conversioni di coordinate GPS sull'ellissoide WGS84.
   /// </summary>
   static class AnGpsUtil
   {
      /// <summary>
      /// Semiasse maggiore WGS84 in metri.
      /// </summary>
      private const double cdA = 6378137.0;
      /// <summary>
      /// Schiacciamento WGS84.
      /// </summary>
      private const double cdF = 1 / 298.257223563;

      /// <summary>
      /// Converte coordinate cartesiane geocentriche (metri) in longitudine e latitudine WGS84 in
      /// radianti, con la formula di Bowring.
      /// </summary>
      public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, ref double dLongitude, ref double dLatitude)
      {
         double dB = cdA * (1 - cdF);
         double dE2 = cdF * (2 - cdF);
         double dEp2 = (cdA * cdA - dB * dB) / (dB * dB);
         double dP = Math.Sqrt(dX * dX + dY * dY);
         double dTheta = Math.Atan2(dZ * cdA, dP * dB);
         double dSin = Math.Sin(dTheta);
         double dCos = Math.Cos(dTheta);
         dLongitude = Math.Atan2(dY, dX);
         dLatitude = Math.Atan2(dZ + dEp2 * dB * dSin * dSin * dSin, dP - dE2 * cdA * dCos * dCos * dCos);
      }

      /// <summary>
      /// Radianti in gradi.
      /// </summary>
      public static double Rad2Deg(double dRad)
      {
         return dRad * 180 / Math.PI;
      }
   }
}
