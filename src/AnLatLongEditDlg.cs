using System;
using System.Drawing;
using System.Windows.Forms;

namespace Analist
{
   /// <summary>
   /// Dialogo di modifica di latitudine e longitudine di un punto, in gradi°primi'secondi.
   /// </summary>
   class AnLatLongEditDlg : Form
   {
      TextBox m_txtLatitude;
      TextBox m_txtLongitude;

      /// <summary>
      /// Latitudine come modificata nel dialogo.
      /// </summary>
      public string Latitudine
      {
         get { return m_txtLatitude.Text; }
      }

      /// <summary>
      /// Longitudine come modificata nel dialogo.
      /// </summary>
      public string Longitudine
      {
         get { return m_txtLongitude.Text; }
      }

      /// <summary>
      /// Costruttore di <see cref="AnLatLongEditDlg"/>
      /// </summary>
      /// <param name="dLatitude">latitudine iniziale in gradi decimali</param>
      /// <param name="dLongitude">longitudine iniziale in gradi decimali</param>
      public AnLatLongEditDlg(double dLatitude, double dLongitude)
      {
         Text = "Modifica coordinate";
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         ClientSize = new Size(270, 100);
         m_txtLatitude = AddField("Latitudine", 10, AnConvertAngle.DegToDms(dLatitude));
         m_txtLongitude = AddField("Longitudine", 38, AnConvertAngle.DegToDms(dLongitude));
         Button cOk = new Button();
         cOk.Text = "OK";
         cOk.Location = new Point(104, 68);
         cOk.Click += new EventHandler(m_btnOk_Click);
         Button cCancel = new Button();
         cCancel.Text = "Annulla";
         cCancel.Location = new Point(185, 68);
         cCancel.DialogResult = DialogResult.Cancel;
         Controls.Add(cOk);
         Controls.Add(cCancel);
         AcceptButton = cOk;
         CancelButton = cCancel;
      }

      private TextBox AddField(string csLabel, int iTop, string csValue)
      {
         Label cLabel = new Label();
         cLabel.Text = csLabel;
         cLabel.Location = new Point(10, iTop + 3);
         cLabel.AutoSize = true;
         TextBox cText = new TextBox();
         cText.Text = csValue;
         cText.Location = new Point(90, iTop);
         cText.Size = new Size(170, 20);
         Controls.Add(cLabel);
         Controls.Add(cText);
         return cText;
      }

      /// <summary>
      /// Accetta solo angoli corretti, con gli stessi avvisi di Registra Punto.
      /// </summary>
      private void m_btnOk_Click(object sender, EventArgs e)
      {
         if (!AnConvertAngle.IsDeg(m_txtLatitude.Text))
         {
            AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
            m_txtLatitude.Focus();
            return;
         }
         if (!AnConvertAngle.IsDeg(m_txtLongitude.Text))
         {
            AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
            m_txtLongitude.Focus();
            return;
         }
         DialogResult = DialogResult.OK;
      }
   }
}
