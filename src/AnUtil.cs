using System.Globalization;
using System.Windows.Forms;

namespace Analist
{
   /// <summary>
   /// Funzioni di utilità comuni.
   /// </summary>
   static class AnUtil
   {
      /// <summary>
      /// Converte un testo in numero accettando '.' o ',' come separatore decimale, qualunque sia
      /// la cultura. Un testo vuoto o non leggibile vale 0.
      /// </summary>
      /// <param name="csValue">testo da convertire</param>
      public static double ConvertToDouble(string csValue)
      {
         double dValue;
         if (csValue == null || !double.TryParse(csValue.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
            return 0;
         return dValue;
      }

      /// <summary>
      /// Messaggio di errore.
      /// </summary>
      public static void AnpMessageError(string csMessage)
      {
         MessageBox.Show(csMessage, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      /// <summary>
      /// Messaggio di avvertimento.
      /// </summary>
      public static void AnpMessageWarning(string csMessage)
      {
         MessageBox.Show(csMessage, "Attenzione", MessageBoxButtons.OK, MessageBoxIcon.Warning);
      }
   }
}
