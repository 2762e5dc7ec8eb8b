/*
 * Checks KML export of a book. For a local book, two or more registered points fix how the local
 * coordinates map onto latitude and longitude, and every station and point is placed from that
 * fit. GPS stations and points are converted from geocentric coordinates. The Ecef helper turns
 * known places into geocentric coordinates, so the results can be compared with the positions that
 * produced them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Analist.Tests
{
   public class KmlTests
   {
      /// <summary>
      /// The file is written in the temp folder and overwritten by each test that exports.
      /// </summary>
      static readonly string KmlFile = Path.Combine(Path.GetTempPath(), "AnLibrettoTest.kml");

      [Fact]
      public void SalvaKml_AfterTwoPointsAndVisualizza_WritesTheBookPlacedByTheFit()
      {
         Window.Run(Window.Book, w =>
         {
            // P1 (1100, 2000) and P2 (1000, 2100): P2 about 100 m north and 100 m west of P1.
            w.Register("P1", "45°27'36.00", "9°11'24.00");
            w.Register("P2", "45°27'39.24", "9°11'19.40");
            w.Click("Visualizza Libretto >>");
            w.SaveKml(KmlFile);
            Assert.Empty(w.Messages);
            string kml = File.ReadAllText(KmlFile);
            Assert.Contains("<LookAt>", kml);
            Dictionary<string, double[][]> placemarks = Kml.Placemarks(kml);
            // These values come from the registered text: 45°27'36.00 is 45.46 and 9°11'24.00 is
            // 9.19. P2 is 3.24 seconds further north and 4.6 seconds further west.
            double lat1 = 45.46, lon1 = 9.19, lat2 = 45.46 + 3.24 / 3600, lon2 = 9.19 - 4.6 / 3600;
            Kml.At(lat1, lon1, placemarks["P1"][0]);
            Kml.At(lat2, lon2, placemarks["P2"][0]);
            // S1 is expected at P1's latitude and P2's longitude, and S2 at P2's latitude and P1's
            // longitude. These are the positions the fit gives them from their book coordinates.
            Kml.At(lat1, lon2, placemarks["S1"][0], 2e-6);
            Kml.At(lat2, lon1, placemarks["S2"][0], 2e-6);
            // 2 × lon1 − lon2 is P1's longitude plus 4.6 seconds, the same step east of P1 that P2
            // lies to the west.
            Kml.At(lat2, 2 * lon1 - lon2, placemarks["P3"][0], 2e-6);
            // A1 is a line whose two vertices are exactly the S1 and S2 positions.
            Assert.Equal(new[] { placemarks["S1"][0], placemarks["S2"][0] }, placemarks["A1"]);
            // Pol1 is a closed ring, so its first vertex S1 is repeated at the end.
            Assert.Equal(new[] { placemarks["S1"][0], placemarks["P1"][0], placemarks["S2"][0], placemarks["S1"][0] }, placemarks["Pol1"]);
            Assert.Contains("<color>ff0000ff</color>", kml);
            Assert.Contains("<description>vertice</description>", kml);
         });
      }

      [Fact]
      public void SalvaKml_NothingPlaced_WarnsAndWritesNoFile()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'36.00", "9°11'24.00");
            w.SaveKml(KmlFile);
            // With one point, the fit cannot be made, so the export warns and must not create the
            // file.
            Assert.Equal(new[] { "Attenzione errore esportazione libretto!" }, w.Messages);
            Assert.False(File.Exists(KmlFile));
         });
      }

      [Fact]
      public void Visualizza_NeedsTwoPointsOnABookWithoutGps()
      {
         Window.Run(Window.Book, w =>
         {
            w.Register("P1", "45°27'36.00", "9°11'24.00");
            w.Click("Visualizza Libretto >>");
            // A second press after adding P2 must add no further message.
            Assert.Equal(new[] { "Attenzione inserire almeno due punti" }, w.Messages);
            w.Register("P2", "45°27'39.24", "9°11'19.40");
            w.Click("Visualizza Libretto >>");
            Assert.Single(w.Messages);
            Assert.Same(w.Field<object>("m_cSelectedPoints"), w.Libretto.ListPointCeliGPS);
         });
      }

      /// <summary>
      /// Geocentric coordinates of a place on the WGS84 ellipsoid.
      /// </summary>
      static double[] Ecef(double latitude, double longitude, double height)
      {
         // These are the WGS84 semi-major axis in metres and its first eccentricity squared. Both
         // angles are converted to radians.
         double a = 6378137, e2 = 0.00669437999014, lat = latitude * Math.PI / 180, lon = longitude * Math.PI / 180;
         // n is the prime vertical radius of curvature at this latitude. The z term scales it by
         // (1 − e2).
         double n = a / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
         return new[] { (n + height) * Math.Cos(lat) * Math.Cos(lon), (n + height) * Math.Cos(lat) * Math.Sin(lon), (n * (1 - e2) + height) * Math.Sin(lat) };
      }

      [Fact]
      public void SalvaKml_GpsBook_PlacesTheGpsStationAndPoints()
      {
         double[] station = Ecef(45.2, 9.5, 120), point = Ecef(45.201, 9.4985, 118);
         // The station is given in absolute geocentric coordinates, but the point is given as its
         // difference from the station. The export must add the two together to place G1a.
         string book = FormattableString.Invariant($@"<Libretto><StazioneGps><Name>G1</Name><GpsX>{station[0]}</GpsX><GpsY>{station[1]}</GpsY><GpsZ>{station[2]}</GpsZ>
  <PuntiGps><PuntoGps><Name>G1a</Name><GpsX>{point[0] - station[0]}</GpsX><GpsY>{point[1] - station[1]}</GpsY><GpsZ>{point[2] - station[2]}</GpsZ></PuntoGps></PuntiGps></StazioneGps></Libretto>");
         Window.Run(book, w =>
         {
            w.SaveKml(KmlFile);
            Dictionary<string, double[][]> placemarks = Kml.Placemarks(File.ReadAllText(KmlFile));
            Kml.At(45.2, 9.5, placemarks["G1"][0], 1e-6);
            Kml.At(45.201, 9.4985, placemarks["G1a"][0], 1e-6);
            Assert.Empty(w.Messages);
         });
      }

      [Fact]
      public void ConvertCartesianeToWGS84_GivesBackKnownPlaces()
      {
         // The places cover both hemispheres on both axes and heights from 5 to 3000 metres.
         foreach (double[] place in new[] { new[] { 45.4639, 9.1875, 150 }, new[] { -33.8568, 151.2153, 5 }, new[] { 40.7484, -73.9857, 10 }, new[] { -54.8, -68.3, 3000 } })
         {
            double[] ecef = Ecef(place[0], place[1], place[2]);
            double longitude = 0, latitude = 0;
            // The conversion returns longitude and latitude, in that order, through ref parameters
            // in radians.
            AnGpsUtil.ConvertCartesianeToWGS84(ecef[0], ecef[1], ecef[2], ref longitude, ref latitude);
            Kml.At(place[0], place[1], new[] { AnGpsUtil.Rad2Deg(latitude), AnGpsUtil.Rad2Deg(longitude) }, 1e-8);
         }
      }

      static AnPoint Point(string name, double x, double y, double latitude = 0, double longitude = 0)
      {
         return new AnPoint { Name = name, X = x, Y = y, Latitude = latitude, Longitude = longitude };
      }

      [Fact]
      public void Fit_TwoPointsExact_ThreePointsLeastSquares_FewerNothing()
      {
         Libretto libretto = new Libretto();
         AnStazione station = new AnStazione { Name = "S", X = 0, Y = 0 };
         libretto.Stazioni.Add(station);
         string kml = "unchanged";
         libretto.ListPointCeliGPS.Add(Point("A", 10, 10, 45.1, 9.1));
         // With a single GPS point, no fit is possible. The method must return false and leave the
         // output string untouched.
         Assert.False(libretto.ConvertLibrettoToKml(ref kml));
         Assert.Equal("unchanged", kml);

         // Rotated and scaled local frame: the two points land on their own coordinates.
         libretto.ListPointCeliGPS.Add(Point("B", 300, -200, 45.1021, 9.1047));
         station.Points.AddRange(libretto.ListPointCeliGPS);
         Assert.True(libretto.ConvertLibrettoToKml(ref kml));
         Dictionary<string, double[][]> placemarks = Kml.Placemarks(kml);
         Kml.At(45.1, 9.1, placemarks["A"][0]);
         Kml.At(45.1021, 9.1047, placemarks["B"][0]);
         double[] s = placemarks["S"][0];

         // A third point that agrees with the first two changes nothing; one that does not is
         // met by least squares: the placed points keep the mean of their coordinates.
         AnPoint c = Point("C", 2 * 300 - 10, 2 * -200 - 10, 2 * 45.1021 - 45.1, 2 * 9.1047 - 9.1);
         libretto.ListPointCeliGPS.Add(c);
         station.Points.Add(c);
         Assert.True(libretto.ConvertLibrettoToKml(ref kml));
         Kml.At(s[0], s[1], Kml.Placemarks(kml)["S"][0], 1e-7);
         // Moving C by 0.0003 degrees breaks the agreement. The least-squares fit then keeps the
         // mean of the placed points equal to the mean of the GPS coordinates, while C no longer
         // lands on its own position.
         c.Latitude += 0.0003;
         Assert.True(libretto.ConvertLibrettoToKml(ref kml));
         placemarks = Kml.Placemarks(kml);
         double[][] placed = new[] { placemarks["A"][0], placemarks["B"][0], placemarks["C"][0] };
         Kml.At(libretto.ListPointCeliGPS.Average(p => p.Latitude), libretto.ListPointCeliGPS.Average(p => p.Longitude), new[] { placed.Average(p => p[0]), placed.Average(p => p[1]) });
         Assert.True(Math.Abs(placemarks["C"][0][0] - c.Latitude) > 1e-5);
      }
   }
}
