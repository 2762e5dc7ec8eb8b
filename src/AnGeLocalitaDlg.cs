/*
 * A fixed-size modal dialog with one text box and OK/Annulla buttons, used to ask for a place name
 * to search on the globe. The caller shows it, checks the returned DialogResult, and then reads
 * Localita.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Analist
{
   /// <summary>
   /// Dialogo per inserire la località da cercare sul globo.
   /// </summary>
   class AnGeLocalitaDlg : Form
   {
      /// <summary>
      /// Created in the constructor, so Localita can be read at any time after construction.
      /// </summary>
      TextBox m_txtLocalita;

      /// <summary>
      /// Località inserita.
      /// </summary>
      public string Localita
      {
         // Returns the box text whichever button closed the dialog, so the caller must check for
         // DialogResult.OK before using it.
         get { return m_txtLocalita.Text; }
      }

      /// <summary>
      /// Costruttore di <see cref="AnGeLocalitaDlg"/>
      /// </summary>
      public AnGeLocalitaDlg()
      {
         Text = "Località";
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         ClientSize = new Size(270, 70);
         m_txtLocalita = new TextBox();
         m_txtLocalita.Location = new Point(10, 10);
         m_txtLocalita.Size = new Size(250, 20);
         Button cOk = new Button();
         cOk.Text = "OK";
         cOk.Location = new Point(104, 38);
         // Setting DialogResult on the button closes a modal dialog with that result, without
         // needing a Click handler.
         cOk.DialogResult = DialogResult.OK;
         Button cCancel = new Button();
         cCancel.Text = "Annulla";
         cCancel.Location = new Point(185, 38);
         cCancel.DialogResult = DialogResult.Cancel;
         Controls.Add(m_txtLocalita);
         Controls.Add(cOk);
         Controls.Add(cCancel);
         // Enter then acts as OK and Escape as Annulla.
         AcceptButton = cOk;
         CancelButton = cCancel;
      }
   }
}
