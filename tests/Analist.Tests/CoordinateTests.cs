/*
 * Drives the main window through the Window helper to check coordinate entry. This covers
 * registering points into the grid, handling duplicates and malformed fields, editing through the
 * modal dialog, deleting rows, and copying globe-click coordinates into a row. It also tests the
 * angle conversions directly. Each grid row is compared as the text "name latitude, longitude",
 * and every warning box shown is collected in Messages.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Analist.Tests
{
   public class CoordinateTests
   {
      [Fact]
      public void RegisterPoint_AddsOneRowPerPoint()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'50.00", "9°11'24.00");
            Assert.Equal(new[] { "P1 45°27'50.00, 9°11'24.00" }, w.Rows);
            w.Register("P3", "45°28'00.00", "9°11'30.50");
            Assert.Equal(new[] { "P1 45°27'50.00, 9°11'24.00", "P3 45°28'00.00, 9°11'30.50" }, w.Rows);
            Assert.Empty(w.Messages);
         });
      }

      [Fact]
      public void RegisterPoint_AlreadyInGrid_YesReplacesNoKeeps()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'50.00", "9°11'24.00");
            // Answer is the reply given to the confirmation box. No must leave the first
            // coordinates, and Yes must overwrite them.
            w.Answer = DialogResult.No;
            w.Register("P1", "46°00'00.00", "10°00'00.00");
            Assert.Equal(new[] { "P1 45°27'50.00, 9°11'24.00" }, w.Rows);
            w.Answer = DialogResult.Yes;
            w.Register("P1", "46°00'00.00", "10°00'00.00");
            Assert.Equal(new[] { "P1 46°00'00.00, 10°00'00.00" }, w.Rows);
            // Both duplicate attempts ask the question, so the warning appears twice whatever the
            // answer.
            Assert.Equal(2, w.Messages.Count(m => m.StartsWith("Punto già inserito")));
         });
      }

      [Fact]
      public void RegisterPoint_Mistakes_WarnAndLeaveTheGrid()
      {
         Window.Run(Window.Book, w =>
         {
            // Clicking with no book point selected must warn first. The next two registrations
            // then fail only on their bad field.
            w.Click("Registra Punto");
            // Minutes of 75 make the latitude invalid. The test expects the focus to move to the
            // latitude box so it can be corrected.
            w.Register("P1", "45°75'00", "9°11'24.00");
            Assert.Same(w.Field<TextBox>("m_txtLatitude"), w.Form.ActiveControl);
            w.Register("P1", "45°27'50.00", "nove");
            Assert.Same(w.Field<TextBox>("m_txtLongitude"), w.Form.ActiveControl);
            Assert.Equal(new[] { "Attenzione selezionare un punto del libretto!", "Attenzione campo latitudine non corretto", "Attenzione campo longitudine non corretto" }, w.Messages);
            Assert.Empty(w.Rows);
         });
      }

      [Fact]
      public void GlobeClick_FillsBoxesThatRegistraPuntoAccepts()
      {
         Window.Run(Window.Book, w =>
         {
            // The seventh and eighth arguments carry the clicked latitude and longitude in decimal
            // degrees. For 45.4639: 0.4639 × 60 = 27.834, giving 27 minutes, and 0.834 × 60 =
            // 50.04 seconds. For 9.1875: 11 minutes and 15.00 seconds.
            w.Form.geEvent("0", "click", "10", "10", "5", "5", "45.4639", "9.1875", "0");
            Assert.Equal("45°27'50.04", w.Field<TextBox>("m_txtLatitude").Text);
            Assert.Equal("9°11'15.00", w.Field<TextBox>("m_txtLongitude").Text);
            w.Select("P2");
            w.Click("Registra Punto");
            Assert.Equal(new[] { "P2 45°27'50.04, 9°11'15.00" }, w.Rows);
            Assert.Empty(w.Messages);
         });
      }

      /// <summary>
      /// Fills the edit dialog and presses its buttons from the dialog's own message loop.
      /// </summary>
      static Action<Form> EditDialog(string latitude, string longitude, params string[] buttons)
      {
         // ShowDialog blocks until the dialog closes, so the work is posted with BeginInvoke. It
         // then runs inside the dialog's own loop while the dialog is open. A null argument keeps
         // the text that the dialog was prefilled with.
         return form => form.BeginInvoke((Action)(() =>
         {
            // The first text box is taken as latitude and the second as longitude, in the order
            // they were added to the form.
            TextBox[] boxes = form.Controls.OfType<TextBox>().ToArray();
            boxes[0].Text = latitude ?? boxes[0].Text;
            boxes[1].Text = longitude ?? boxes[1].Text;
            foreach (string button in buttons)
               form.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
         }));
      }

      [Fact]
      public void Modifica_AndDoubleClick_EditTheRowThroughTheDialog()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'50.00", "9°11'24.00");
            string shown = null;
            // Records the prefilled latitude and then cancels, so the row must stay unchanged.
            w.Dialog = form => { shown = form.Controls.OfType<TextBox>().First().Text; EditDialog(null, null, "Annulla")(form); };
            w.SelectRow(0);
            w.Field<ToolStripMenuItem>("m_mnuModify").PerformClick();
            Assert.Equal("45°27'50.00", shown);
            Assert.Equal(new[] { "P1 45°27'50.00, 9°11'24.00" }, w.Rows);
            w.Dialog = EditDialog("45°30'00.00", "9°12'00.00", "OK");
            w.SelectRow(0);
            w.Field<ToolStripMenuItem>("m_mnuModify").PerformClick();
            Assert.Equal(new[] { "P1 45°30'00.00, 9°12'00.00" }, w.Rows);
            w.Dialog = EditDialog("45°31'00.00", "9°13'00.00", "OK");
            w.SelectRow(0);
            // A double-click on the list must open the same edit dialog as the Modifica menu item.
            Window.Raise(w.Field<ListView>("m_lvPoints"), "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { "P1 45°31'00.00, 9°13'00.00" }, w.Rows);
            Assert.Empty(w.Messages);
         });
      }

      [Fact]
      public void EditDialog_OkRefusesAWrongField()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'50.00", "9°11'24.00");
            w.SelectRow(0);
            // OK with minutes of 71 must be refused with a warning and leave the dialog open. The
            // following Annulla click is what closes it.
            w.Dialog = EditDialog("45°27'50.00", "9°71'00", "OK", "Annulla");
            w.Field<ToolStripMenuItem>("m_mnuModify").PerformClick();
            Assert.Equal(new[] { "Attenzione campo longitudine non corretto" }, w.Messages);
            Assert.Equal(new[] { "P1 45°27'50.00, 9°11'24.00" }, w.Rows);
         });
      }

      [Fact]
      public void Elimina_AndDeleteKey_RemoveTheSelectedRow()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'50.00", "9°11'24.00");
            w.Register("P2", "45°27'51.00", "9°11'25.00");
            w.Register("P3", "45°27'52.00", "9°11'26.00");
            w.SelectRow(1);
            // Deleting the middle row must keep the other two rows in their original order.
            w.Field<ToolStripMenuItem>("eliminaToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "P1", "P3" }, w.Rows.Select(r => r.Split(' ')[0]));
            w.SelectRow(0);
            // The Delete key acts on key-up, not key-down.
            Window.Raise(w.Field<ListView>("m_lvPoints"), "OnKeyUp", new KeyEventArgs(Keys.Delete));
            Assert.Equal(new[] { "P3" }, w.Rows.Select(r => r.Split(' ')[0]));
         });
      }

      [Fact]
      public void AssegnaCoordinateSelezionate_GivesTheRowTheBoxesCoordinates()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'50.00", "9°11'24.00");
            w.Register("P2", "45°27'51.00", "9°11'25.00");
            w.SelectRow(0);
            // The globe click fills the boxes with 45.5 and 9.25, which become 45°30'00.00 and
            // 9°15'00.00. Only the selected row P1 takes them.
            w.Form.geEvent("0", "click", "10", "10", "5", "5", "45.5", "9.25", "0");
            w.Field<ToolStripMenuItem>("m_mnuAssCoordinate").PerformClick();
            Assert.Equal(new[] { "P1 45°30'00.00, 9°15'00.00", "P2 45°27'51.00, 9°11'25.00" }, w.Rows);
         });
      }

      [Fact]
      public void DegToDms_WritesDmsWithCarryAndSign()
      {
         Assert.Equal("40°45'15.81", AnConvertAngle.DegToDms(40.754392));
         Assert.Equal("-73°59'11.26", AnConvertAngle.DegToDms(-73.98646));
         // This shows the carry: 0.9999999 × 60 = 59.999994 minutes, and 0.999994 × 60 = 59.99964
         // seconds. That rounds to 60.00 seconds, which carries into the minutes and then into the
         // degrees.
         Assert.Equal("10°00'00.00", AnConvertAngle.DegToDms(9.9999999));
         // The sign is kept even when the whole-degree part is zero.
         Assert.Equal("-0°30'00.00", AnConvertAngle.DegToDms(-0.5));
         foreach (double value in new[] { 45.4639, -9.18751234, 0.0001, 179.99999 })
            Assert.InRange(AnConvertAngle.DmsToDeg(AnConvertAngle.DegToDms(value)) - value, -0.005 / 3600, 0.005 / 3600);
      }

      [Fact]
      public void DmsToDeg_ReadsDmsAndDecimalDegrees_IsDegOnlyForThose()
      {
         Assert.Equal(45.5, AnConvertAngle.DmsToDeg("45.5"));
         Assert.Equal(-(9 + 11.0 / 60 + 24.5 / 3600), AnConvertAngle.DmsToDeg("-9°11'24.50\""), 12);
         foreach (string text in new[] { "45.5", "45°27'50.00", "-9°11'24\"", "9°05'00,5" })
            Assert.True(AnConvertAngle.IsDeg(text), text);
         // These strings fail because they are empty or blank, are words, have minutes or seconds
         // of 60 or more, have no seconds part, have a doubled decimal point, or are null.
         foreach (string text in new[] { "", "  ", "nord", "45°75'00", "45°10'60.00", "45°27", "45..5", null })
            Assert.False(AnConvertAngle.IsDeg(text), text);
         // DmsToDeg throws on out-of-range minutes rather than returning a value.
         Assert.Throws<FormatException>(() => AnConvertAngle.DmsToDeg("45°75'00"));
      }

      [Fact]
      public void ConvertToDouble_TakesPointOrCommaAndGivesZeroForNoNumber()
      {
         Assert.Equal(1010.5, AnUtil.ConvertToDouble("1010.5"));
         // A comma is accepted as the decimal separator as well as a point.
         Assert.Equal(1010.5, AnUtil.ConvertToDouble("1010,5"));
         Assert.Equal(-3, AnUtil.ConvertToDouble("-3"));
         // Text that is not a number, including the empty string, gives zero instead of throwing.
         Assert.Equal(0, AnUtil.ConvertToDouble(""));
         Assert.Equal(0, AnUtil.ConvertToDouble("abc"));
      }
   }
}
