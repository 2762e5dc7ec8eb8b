/*
 * A Panel that paints its own background as a vertical gradient and draws a border inset along its
 * edge. Each property setter calls Invalidate, so a change is repainted at once.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Analist
{
   /// <summary>
   /// Pannello con sfondo a gradiente lineare da ColorA a ColorB e bordo di colore BorderColor.
   /// </summary>
   public class GradientPanel : Panel
   {
      private Color m_cColorA = Color.White;
      private Color m_cColorB = Color.White;
      private Color m_cBorderColor = Color.DarkGray;
      private int m_iBorderWidth = 1;

      public Color ColorA
      {
         get { return m_cColorA; }
         set { m_cColorA = value; Invalidate(); }
      }

      public Color ColorB
      {
         get { return m_cColorB; }
         set { m_cColorB = value; Invalidate(); }
      }

      public Color BorderColor
      {
         get { return m_cBorderColor; }
         set { m_cBorderColor = value; Invalidate(); }
      }

      public int BorderWidth
      {
         get { return m_iBorderWidth; }
         set { m_iBorderWidth = value; Invalidate(); }
      }

      public GradientPanel()
      {
         // UserPaint with AllPaintingInWmPaint sends background and foreground painting through
         // one paint pass, and double buffering avoids flicker. ResizeRedraw repaints the whole
         // panel on resize, which the size-dependent gradient needs.
         SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
      }

      protected override void OnPaintBackground(PaintEventArgs e)
      {
         // LinearGradientBrush rejects an empty rectangle, which happens while the panel is
         // minimised or collapsed to zero size.
         if (ClientRectangle.Width == 0 || ClientRectangle.Height == 0)
            return;
         // In Vertical mode, ColorA is at the top edge and ColorB is at the bottom edge.
         using (LinearGradientBrush cBrush = new LinearGradientBrush(ClientRectangle, m_cColorA, m_cColorB, LinearGradientMode.Vertical))
            e.Graphics.FillRectangle(cBrush, ClientRectangle);
      }

      protected override void OnPaint(PaintEventArgs e)
      {
         base.OnPaint(e);
         // A zero or negative width turns the border off.
         if (m_iBorderWidth <= 0)
            return;
         using (Pen cPen = new Pen(m_cBorderColor, m_iBorderWidth))
         {
            // Inset alignment keeps wide pens inside the panel. The minus one is needed because
            // DrawRectangle covers one pixel more than the given width and height.
            cPen.Alignment = PenAlignment.Inset;
            e.Graphics.DrawRectangle(cPen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
         }
      }
   }
}
