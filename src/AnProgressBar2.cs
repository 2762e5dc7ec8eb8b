using System.Drawing;
using System.Windows.Forms;

namespace Analist
{
   /// <summary>
   /// Piccola finestra di attesa con titolo, messaggio e barra di avanzamento continua.
   /// </summary>
   class AnProgressBar2 : Form
   {
      /// <summary>
      /// Costruttore di <see cref="AnProgressBar2"/>
      /// </summary>
      /// <param name="csTitle">titolo della finestra</param>
      /// <param name="csMessage">messaggio mostrato sopra la barra</param>
      public AnProgressBar2(string csTitle, string csMessage)
      {
         Text = csTitle;
         FormBorderStyle = FormBorderStyle.FixedDialog;
         ControlBox = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         ClientSize = new Size(320, 70);
         Label cLabel = new Label();
         cLabel.Text = csMessage;
         cLabel.Location = new Point(10, 10);
         cLabel.Size = new Size(300, 20);
         ProgressBar cBar = new ProgressBar();
         cBar.Style = ProgressBarStyle.Marquee;
         cBar.Location = new Point(10, 38);
         cBar.Size = new Size(300, 20);
         Controls.Add(cLabel);
         Controls.Add(cBar);
      }
   }
}
