/*
 * Starts the program on an STA thread, as Windows Forms requires, and runs the message loop until
 * the main dialog closes.
 */
using System;
using System.Windows.Forms;

namespace Analist
{
   static class Program
   {
      [STAThread]
      static void Main()
      {
         Application.Run(new AnpGoogleEarthDlg());
      }
   }
}
