using System;
using System.IO;

namespace Analist
{
   /// <summary>
   /// Percorsi comuni dell'applicazione.
   /// </summary>
   static class AnCommon
   {
      /// <summary>
      /// File temporaneo del libretto letto dal dialogo, nella cartella temporanea di sistema.
      /// </summary>
      public static string FileXmlTmpPath
      {
         get { return Path.Combine(Path.GetTempPath(), "AnLibretto.xml"); }
      }

      /// <summary>
      /// Pagina del globo, distribuita accanto all'eseguibile.
      /// </summary>
      public static string FileGEPath
      {
         get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AnGoogleEarth.html"); }
      }
   }
}
