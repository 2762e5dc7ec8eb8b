using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Analist
{
   /// <summary>
   /// Conversioni tra gradi decimali e testo in gradi, primi e secondi (ad es. 40°45'15.81).
   /// </summary>
   static class AnConvertAngle
   {
      /// <summary>
      /// Gradi decimali (ad es. 45.5) oppure gradi°primi'secondi con un " finale facoltativo;
      /// '.' o ',' come separatore decimale.
      /// </summary>
      private static readonly Regex m_cRegexDeg = new Regex("^\\s*(-)?(?:(\\d+(?:[.,]\\d+)?)|(\\d+)°(\\d+)'(\\d+(?:[.,]\\d+)?)\"?)\\s*$");

      /// <summary>
      /// Converte gradi decimali in testo gradi°primi'secondi con due decimali, '-' per sud e ovest.
      /// </summary>
      /// <param name="dDeg">angolo in gradi decimali</param>
      public static string DegToDms(double dDeg)
      {
         // Rounding to hundredths of a second first makes the carry into minutes and degrees
         // exact, so 60.00 seconds or minutes never appear.
         long lHundredths = (long)Math.Round(Math.Abs(dDeg) * 360000);
         long lDeg = lHundredths / 360000;
         long lMin = lHundredths % 360000 / 6000;
         long lSec = lHundredths % 6000;
         return string.Format(CultureInfo.InvariantCulture, "{0}{1}°{2:00}'{3:00}.{4:00}", dDeg < 0 ? "-" : "", lDeg, lMin, lSec / 100, lSec % 100);
      }

      /// <summary>
      /// Converte il testo (gradi°primi'secondi o gradi decimali) in gradi decimali.
      /// </summary>
      /// <param name="csDms">testo dell'angolo</param>
      /// <exception cref="FormatException">il testo non è un angolo (vedi <see cref="IsDeg"/>)</exception>
      public static double DmsToDeg(string csDms)
      {
         Match cMatch = Parse(csDms);
         if (cMatch == null)
            throw new FormatException("Angolo non corretto: " + csDms);
         double dDeg;
         if (cMatch.Groups[2].Success)
            dDeg = AnUtil.ConvertToDouble(cMatch.Groups[2].Value);
         else
            dDeg = AnUtil.ConvertToDouble(cMatch.Groups[3].Value) + AnUtil.ConvertToDouble(cMatch.Groups[4].Value) / 60 + AnUtil.ConvertToDouble(cMatch.Groups[5].Value) / 3600;
         return cMatch.Groups[1].Success ? -dDeg : dDeg;
      }

      /// <summary>
      /// Vero se il testo è un angolo leggibile da <see cref="DmsToDeg"/>.
      /// </summary>
      /// <param name="csDms">testo dell'angolo</param>
      public static bool IsDeg(string csDms)
      {
         return Parse(csDms) != null;
      }

      /// <summary>
      /// Riconosce il testo; primi e secondi devono essere minori di 60.
      /// </summary>
      private static Match Parse(string csDms)
      {
         if (csDms == null)
            return null;
         Match cMatch = m_cRegexDeg.Match(csDms);
         if (!cMatch.Success)
            return null;
         if (cMatch.Groups[3].Success && (AnUtil.ConvertToDouble(cMatch.Groups[4].Value) >= 60 || AnUtil.ConvertToDouble(cMatch.Groups[5].Value) >= 60))
            return null;
         return cMatch;
      }
   }
}
