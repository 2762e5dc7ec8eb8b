/*
 * Checks how the main window lays itself out for different books. This covers the tree of stations
 * and points, the extra space given to a GPS book, behaviour before the globe is ready, failure
 * when no book can be read, and the quick-help text that follows the mouse. Each test opens a
 * fresh window through Window.Run with a book, or with null for no book.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Analist.Tests
{
   public class WindowTests
   {
      [Fact]
      public void BookWithTwoStations_TreeShowsLibrettoExpandedWithStationsAndPoints()
      {
         Window.Run(Window.Book, w =>
         {
            TreeNode root = w.Field<TreeView>("m_tvLibretto").Nodes[0];
            Assert.Equal("Libretto", root.Text);
            // The root node must already be expanded when the window opens, with stations as its
            // children and their points below them.
            Assert.True(root.IsExpanded);
            Assert.Equal(new[] { "S1", "S2" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "P1", "P2" }, root.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("P3", root.Nodes[1].Nodes[0].Text);
         });
      }

      [Fact]
      public void GpsBook_GpsStationFirst_InsertPanelHidden_TreeTaller()
      {
         int height = 0;
         // Measures the tree height with a local book first, so the GPS layout can be compared
         // with it.
         Window.Run(Window.Book, w => height = w.Field<TreeView>("m_tvLibretto").Height);
         Window.Run(Window.GpsBook, w =>
         {
            TreeView tree = w.Field<TreeView>("m_tvLibretto");
            TreeNode root = tree.Nodes[0];
            // The GPS station is listed before the local station.
            Assert.Equal(new[] { "G1", "S1" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("G1a", root.Nodes[0].Nodes[0].Text);
            Assert.False(w.Field<Panel>("m_pnlInsertPoint").Visible);
            // Hiding the insert panel must give the tree exactly 226 more pixels of height than
            // with the local book.
            Assert.Equal(height + 226, tree.Height);
            Assert.Empty(w.Messages);
         });
      }

      [Fact]
      public void GpsBook_DoubleClickOnGpsPoint_BeforeGlobeIsReady_WindowStaysOpen()
      {
         Window.Run(Window.GpsBook, w =>
         {
            w.Select("G1a");
            Window.Raise(w.Field<TreeView>("m_tvLibretto"), "OnDoubleClick", EventArgs.Empty);
            // Processes the pending messages, so anything queued by the double-click runs before
            // the window is checked.
            Application.DoEvents();
            Assert.False(w.Form.IsDisposed);
            Assert.Empty(w.Messages);
         });
      }

      [Fact]
      public void NoBookFile_ShowsErrorAndCloses()
      {
         Window.Run(null, w =>
         {
            // Without a book, an error is reported at start and the window disposes itself.
            Assert.Equal(new[] { "Errore nella lettura dei punti impossibile continiare" }, w.StartMessages);
            Assert.True(w.Form.IsDisposed);
         });
      }

      [Fact]
      public void QuickHelp_FollowsTheMouseOverEachPanel()
      {
         Window.Run(Window.Book, w =>
         {
            Label help = w.Field<Label>("m_txtDescription");
            // Hovering each panel replaces the help label's text with that panel's hint.
            Window.Raise(w.Field<Panel>("panel1"), "OnMouseEnter", EventArgs.Empty);
            Assert.StartsWith("Cliccare su 'Registra Punto'", help.Text);
            Window.Raise(w.Field<Panel>("panel2"), "OnMouseEnter", EventArgs.Empty);
            Assert.EndsWith("catturare le relative coordinate WGS84.", help.Text);
         }, w => Window.Raise(w.Field<Panel>("panel1"), "OnMouseEnter", EventArgs.Empty));
         Window.Run(Window.GpsBook, w =>
         {
            Label help = w.Field<Label>("m_txtDescription");
            Window.Raise(w.Field<Panel>("panel1"), "OnMouseEnter", EventArgs.Empty);
            // A GPS book shows different hints, because points are not registered by hand there.
            Assert.Equal("Cliccare su 'Visualizza Libretto' per proiettare i punti in Google Earth.", help.Text);
            Window.Raise(w.Field<Panel>("panel2"), "OnMouseEnter", EventArgs.Empty);
            Assert.Equal("Inserire il nome della località che stai cercando, oppure la relativa latitudine e longitudine.", help.Text);
         });
      }
   }
}
