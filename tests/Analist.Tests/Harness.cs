/*
 * Each test writes a book as XML to the temporary path the window reads, opens the real window on
 * an STA thread and drives it through reflection on its private fields. A 50 ms Windows Forms
 * timer, which fires only while a message loop runs (DoEvents or a modal dialog's loop), answers
 * each modal box exactly once. Kml turns the saved text back into placemark coordinates for checks
 * within a tolerance. TafServerSetting swaps the web server address in the loaded configuration
 * and puts the old one back on Dispose, so it belongs in a using block.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Analist;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Analist.Tests
{
   /// <summary>
   /// Opens the real window on a book, on an STA thread, and closes every modal box it shows:
   /// message boxes are answered with Answer and their texts kept in Messages (StartMessages for
   /// those shown while the window opened); other modal dialogs go to Dialog.
   /// </summary>
   class Window
   {
      /// <summary>
      /// Reflection flags that reach private and public instance members alike, since the tests
      /// read the window's private fields.
      /// </summary>
      const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
      public readonly AnpGoogleEarthDlg Form = new AnpGoogleEarthDlg();
      public readonly List<string> Messages = new List<string>();
      public string[] StartMessages;
      public DialogResult Answer = DialogResult.OK;
      /// <summary>
      /// The default leaves a non-message dialog open, so its ShowDialog call does not return until
      /// a handler set by the test closes it.
      /// </summary>
      public Action<Form> Dialog = form => { };
      /// <summary>
      /// The timer sees a modal form on every tick until its loop acts on DialogResult, so this set
      /// keeps the form from being handled twice.
      /// </summary>
      readonly HashSet<Form> m_handled = new HashSet<Form>();

      /// <summary>
      /// Two stations with their points, one alignment and one three-vertex polygon, with no GPS
      /// station. Colore 16711680 is 0xFF0000, which WritePlacemark writes as the KML colour
      /// ff0000ff.
      /// </summary>
      public const string Book = @"<Libretto>
  <Stazione><Name>S1</Name><Commento>vertice</Commento><X>1000</X><Y>2000</Y><Z>10</Z>
    <Punti><Punto><Name>P1</Name><X>1100</X><Y>2000</Y></Punto><Punto><Name>P2</Name><X>1000</X><Y>2100</Y></Punto></Punti></Stazione>
  <Stazione><Name>S2</Name><X>1100</X><Y>2100</Y><Punti><Punto><Name>P3</Name><X>1200</X><Y>2100</Y></Punto></Punti></Stazione>
  <Allineamento><Name>A1</Name><Punti><Punto><Name>A1a</Name><X>1000</X><Y>2000</Y></Punto><Punto><Name>A1b</Name><X>1100</X><Y>2100</Y></Punto></Punti></Allineamento>
  <Poligono><Name>Pol1</Name><Colore>16711680</Colore><Punti><Vertice><Name>V1</Name><X>1000</X><Y>2000</Y></Vertice><Vertice><Name>V2</Name><X>1100</X><Y>2000</Y></Vertice><Vertice><Name>V3</Name><X>1100</X><Y>2100</Y></Vertice></Punti></Poligono>
</Libretto>";

      /// <summary>
      /// G1a is placed at the GPS station's coordinates plus its own: 4433012.5, 743997, 4520001.
      /// </summary>
      public const string GpsBook = @"<Libretto>
  <Stazione><Name>S1</Name><X>1000</X><Y>2000</Y><Punti><Punto><Name>P1</Name><X>1100</X><Y>2000</Y></Punto></Punti></Stazione>
  <StazioneGps><Name>G1</Name><GpsX>4433000</GpsX><GpsY>744000</GpsY><GpsZ>4520000</GpsZ>
    <PuntiGps><PuntoGps><Name>G1a</Name><GpsX>12.5</GpsX><GpsY>-3</GpsY><GpsZ>1</GpsZ></PuntoGps></PuntiGps></StazioneGps>
</Libretto>";

      /// <summary>
      /// Runs the test body on an STA thread with the window open on the book (no file when null);
      /// before runs ahead of Show.
      /// </summary>
      public static void Run(string csBook, Action<Window> body, Action<Window> before = null)
      {
         Exception error = null;
         // Windows Forms windows and common dialogs need a single-threaded apartment, so the test
         // thread's own state does not matter.
         Thread thread = new Thread(() =>
         {
            try
            {
               if (csBook == null)
                  File.Delete(AnCommon.FileXmlTmpPath);
               else
                  File.WriteAllText(AnCommon.FileXmlTmpPath, csBook);
               Window window = new Window();
               before?.Invoke(window);
               // The timer belongs to this thread and ticks inside Show, DoEvents and every modal
               // loop the body starts.
               using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 })
               {
                  timer.Tick += window.Tick;
                  timer.Start();
                  try
                  {
                     window.Form.Show();
                  }
                  catch (ObjectDisposedException) when (window.Form.IsDisposed)
                  {
                     // Mono's Show touches the handle of a form closed during Load.
                  }
                  // Pumps the Load work and any boxes it raised, so StartMessages holds only what
                  // appeared while the window opened.
                  Application.DoEvents();
                  window.StartMessages = window.Messages.ToArray();
                  window.Messages.Clear();
                  body(window);
               }
               window.Form.Dispose();
            }
            catch (Exception e)
            {
               // A failure is kept and rethrown on the test thread, where xUnit sees it.
               error = e;
            }
         });
         thread.SetApartmentState(ApartmentState.STA);
         thread.Start();
         thread.Join();
         // Capture rethrows with the original stack trace instead of a new one.
         if (error != null)
            ExceptionDispatchInfo.Capture(error).Throw();
      }

      void Tick(object sender, EventArgs e)
      {
         // Copied first because answering a box closes it and changes OpenForms during the loop.
         foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
         {
            if (!form.Modal || !form.Visible || !m_handled.Add(form))
               continue;
            // A message box is known by its type name, and its text is read from a private field
            // of that type.
            if (form.GetType().Name == "MessageBoxForm")
            {
               Messages.Add((string)Get(form, "msgbox_text"));
               form.DialogResult = Answer;
            }
            else
               Dialog(form);
         }
      }

      public static object Get(object target, string name)
      {
         Type type = target.GetType();
         // Climbs the base types until one declares the field; a name declared on no type ends in
         // a NullReferenceException.
         while (type.GetField(name, All) == null)
            type = type.BaseType;
         return type.GetField(name, All).GetValue(target);
      }

      public T Field<T>(string name)
      {
         return (T)Get(Form, name);
      }

      public Libretto Libretto
      {
         get { return Field<Libretto>("m_cLibretto"); }
      }

      /// <summary>
      /// Raises an event as the control itself would (OnMouseEnter, OnDoubleClick, OnKeyUp...).
      /// </summary>
      public static void Raise(Control control, string onEvent, EventArgs args)
      {
         // The protected On method runs the handlers as a real mouse or key event would.
         typeof(Control).GetMethod(onEvent, All).Invoke(control, new object[] { args });
      }

      public void Click(string text)
      {
         Find(Form, text).PerformClick();
         Application.DoEvents();
      }

      static Button Find(Control parent, string text)
      {
         foreach (Control control in parent.Controls)
         {
            // Depth first through nested containers; a Button is not searched inside, and null
            // comes back when no button has the text.
            Button button = control as Button ?? Find(control, text);
            if (button != null && button.Text == text)
               return button;
         }
         return null;
      }

      public void Select(string name)
      {
         TreeView tree = Field<TreeView>("m_tvLibretto");
         // Searches tree keys at every level and takes the first match, so a missing name throws.
         tree.SelectedNode = tree.Nodes.Find(name, true)[0];
      }

      /// <summary>
      /// Selects the point in the tree, types the coordinates and presses Registra Punto.
      /// </summary>
      public void Register(string name, string latitude, string longitude)
      {
         Select(name);
         Field<TextBox>("m_txtLatitude").Text = latitude;
         Field<TextBox>("m_txtLongitude").Text = longitude;
         Click("Registra Punto");
      }

      public string[] Rows
      {
         // Each row as its first column followed by its second column, separated by a space.
         get { return Field<ListView>("m_lvPoints").Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text).ToArray(); }
      }

      /// <summary>
      /// File > Salva Kml into the file, through the save dialog.
      /// </summary>
      public void SaveKml(string path)
      {
         File.Delete(path);
         SaveFileDialog dialog = Field<SaveFileDialog>("saveFileDialog1");
         // BeginInvoke postpones filling the file name until the dialog's modal loop is running
         // and its controls exist.
         Dialog = form => form.BeginInvoke((Action)(() =>
         {
            ((ComboBox)Get(dialog, "fileNameComboBox")).Text = path;
            ((Button)Get(dialog, "openSaveButton")).PerformClick();
         }));
         // The menu item opens the save dialog, which the timer passes to the handler set above.
         Field<ToolStripMenuItem>("salvaKmlToolStripMenuItem").PerformClick();
      }

      public void SelectRow(int index)
      {
         ListView list = Field<ListView>("m_lvPoints");
         // Cleared first so that exactly one row ends up selected.
         list.SelectedItems.Clear();
         list.Items[index].Selected = true;
      }
   }

   static class Kml
   {
      /// <summary>
      /// Each placemark's name with its coordinates as (latitude, longitude) pairs.
      /// </summary>
      public static Dictionary<string, double[][]> Placemarks(string kml)
      {
         XmlDocument doc = new XmlDocument();
         doc.LoadXml(kml);
         XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
         ns.AddNamespace("k", "http://www.opengis.net/kml/2.2");
         // KML stores longitude,latitude, so each pair is swapped to latitude first; a repeated
         // placemark name makes ToDictionary throw.
         return doc.SelectNodes("//k:Placemark", ns).Cast<XmlNode>().ToDictionary(
            p => p.SelectSingleNode("k:name", ns).InnerText,
            p => p.SelectSingleNode(".//k:coordinates", ns).InnerText.Split(' ').Select(c => c.Split(',')).Select(c => new[] { double.Parse(c[1], CultureInfo.InvariantCulture), double.Parse(c[0], CultureInfo.InvariantCulture) }).ToArray());
      }

      /// <summary>
      /// Both values must lie within the tolerance, by default 1e-9 degrees.
      /// </summary>
      public static void At(double latitude, double longitude, double[] coordinate, double tolerance = 1e-9)
      {
         Assert.InRange(coordinate[0], latitude - tolerance, latitude + tolerance);
         Assert.InRange(coordinate[1], longitude - tolerance, longitude + tolerance);
      }
   }

   /// <summary>
   /// Points the TAF web server setting at another address for the test's length.
   /// </summary>
   class TafServerSetting : IDisposable
   {
      readonly string m_original;

      public TafServerSetting(string address)
      {
         m_original = Set(address);
      }

      static string Set(string address)
      {
         // Mono builds AppSettings anew at each read from the configuration it loaded once:
         // the change goes into that configuration.
         string original = ConfigurationManager.AppSettings["WebServerTaf"];
         // The change is made on the private configuration object behind ConfigurationManager,
         // reached through its static configSystem field.
         object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
         ((Configuration)Window.Get(system, "cfg")).AppSettings.Settings["WebServerTaf"].Value = address;
         return original;
      }

      public void Dispose()
      {
         Set(m_original);
      }
   }
}
