using System;
using System.Configuration;
using System.Globalization;
using System.Net;

namespace Analist
{
   /// <summary>
   /// Ricerca delle coordinate WGS84 dei punti fiduciali (PF) per nome, sul WebServer della TAF
   /// il cui indirizzo è l'impostazione WebServerTaf in App.config.
   /// </summary>
   class AnFiducialiMng
   {
      private string m_csServer;

      public AnFiducialiMng()
      {
         m_csServer = ConfigurationManager.AppSettings["WebServerTaf"].TrimEnd('/');
      }

      /// <summary>
      /// Vero quando il WebServer risponde.
      /// </summary>
      public bool VerifyConnection()
      {
         try
         {
            using (WebClient cClient = new WebClient())
               cClient.DownloadString(m_csServer + "/verify");
            return true;
         }
         catch (WebException)
         {
            return false;
         }
      }

      /// <summary>
      /// Coordinate del punto fiduciale in gradi decimali; falso se il WebServer non lo conosce.
      /// </summary>
      /// <param name="csName">nome del punto fiduciale</param>
      /// <param name="dLatitude">latitudine</param>
      /// <param name="dLongitude">longitudine</param>
      public bool GetLatLongByName(string csName, out double dLatitude, out double dLongitude)
      {
         dLatitude = 0;
         dLongitude = 0;
         string csAnswer;
         try
         {
            using (WebClient cClient = new WebClient())
               csAnswer = cClient.DownloadString(m_csServer + "/pf?name=" + Uri.EscapeDataString(csName ?? ""));
         }
         catch (WebException)
         {
            return false;
         }
         // The answer is "latitude;longitude" in the invariant culture.
         string[] csValues = csAnswer.Trim().Split(';');
         if (csValues.Length != 2)
            return false;
         dLatitude = double.Parse(csValues[0], CultureInfo.InvariantCulture);
         dLongitude = double.Parse(csValues[1], CultureInfo.InvariantCulture);
         return true;
      }
   }
}
