/*
 * Checks how the window completes a book from the web service named in the configuration. Names
 * shaped like PF02/0010/F205 are looked up at start and on "Ricarica PF dalla TAF". Other names
 * are never looked up. When the connection fails, one warning is shown and the grid is left as it
 * was.
 */
using System.Linq;
using Xunit;

namespace Analist.Tests
{
   /// <summary>
   /// Needs stubs/taf_server.py running on the address in App.config.
   /// </summary>
   public class FiducialTests
   {
      /// <summary>
      /// The book has one station. The point P9 sits between two looked-up names, so it checks that
      /// only those names are filled in and that positions are not mixed up.
      /// </summary>
      const string PfBook = @"<Libretto>
  <Stazione><Name>PF01/0010/F205</Name><X>1000</X><Y>2000</Y>
    <Punti><Punto><Name>PF02/0010/F205</Name><X>1100</X><Y>2000</Y></Punto><Punto><Name>P9</Name><X>1000</X><Y>2100</Y></Punto><Punto><Name>PF03/0010/F205</Name><X>1000</X><Y>2100</Y></Punto></Punti></Stazione>
</Libretto>";

      [Fact]
      public void Start_LooksTheBookNamesUpInTheTaf()
      {
         Window.Run(PfBook, w =>
         {
            Assert.Empty(w.StartMessages);
            // Only the two looked-up points appear as rows. P9 gets no row because it was not
            // looked up.
            Assert.Equal(new[] { "PF02/0010/F205 45°27'56.99, 9°11'31.74", "PF03/0010/F205 45°27'44.17, 9°11'14.68" }, w.Rows);
            AnStazione station = w.Libretto.Stazioni[0];
            // The station's own name is also looked up, so its latitude and longitude are set even
            // though it has no row.
            Assert.Equal(new[] { 45.46412, 9.18998 }, new[] { station.Latitude, station.Longitude });
            // The second point (P9) keeps zero coordinates.
            Assert.Equal(new double[] { 0, 0 }, new[] { station.Points[1].Latitude, station.Points[1].Longitude });
            // The grid's list and the book's GPS point list must be the same object, so rows added
            // in the grid are what the book fit uses.
            Assert.Same(w.Field<object>("m_cSelectedPoints"), w.Libretto.ListPointCeliGPS);
         });
      }

      [Fact]
      public void Ricarica_BringsADeletedPointBack()
      {
         Window.Run(PfBook, w =>
         {
            string[] rows = w.Rows;
            w.SelectRow(0);
            w.Field<System.Windows.Forms.ToolStripMenuItem>("eliminaToolStripMenuItem").PerformClick();
            Assert.Single(w.Rows);
            w.Click("Ricarica PF dalla TAF");
            // Rows are compared ignoring order, since the reload may add the restored point at the
            // end.
            Assert.Equal(rows.OrderBy(r => r), w.Rows.OrderBy(r => r));
            Assert.Empty(w.Messages);
         });
      }

      [Fact]
      public void ServerNotRunning_WarnsAndLeavesTheGrid()
      {
         // Points the service setting, for the duration of the using block, at an address where
         // the test expects the connection to fail.
         using (new TafServerSetting("http://127.0.0.1:9/"))
            Window.Run(PfBook, w =>
            {
               const string Message = "Attenzione connessione con il WebServer non riuscita. Nessuna connessione ad internet.";
               Assert.Equal(new[] { Message }, w.StartMessages);
               // A point entered by hand must survive the failed reload.
               w.Register("P9", "45°27'50.00", "9°11'24.00");
               w.Click("Ricarica PF dalla TAF");
               Assert.Equal(new[] { Message }, w.Messages);
               Assert.Equal(new[] { "P9 45°27'50.00, 9°11'24.00" }, w.Rows);
            });
      }
   }
}
