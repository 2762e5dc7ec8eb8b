using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Analist
{
   /// <summary>
   /// Libretto di campagna: stazioni con i loro punti, stazione GPS, allineamenti e poligoni.
   /// </summary>
   class Libretto
   {
      #region Campi Privati

      /// <summary>
      /// Semiasse maggiore WGS84 in metri.
      /// </summary>
      private const double cdA = 6378137.0;
      /// <summary>
      /// Eccentricità al quadrato WGS84.
      /// </summary>
      private const double cdE2 = 0.00669437999014;
      /// <summary>
      /// Distanza della vista iniziale in metri.
      /// </summary>
      private const double cdRange = 1500;
      private const string csKmlNs = "http://www.opengis.net/kml/2.2";

      private List<AnStazione> m_cListStazioni = new List<AnStazione>();
      private AnStazioneGps m_cStazioneGps;
      private List<AnAllineamento> m_cListAllineamento = new List<AnAllineamento>();
      private List<AnPoligono> m_cListPoligono = new List<AnPoligono>();
      private List<AnPoint> m_cListPointCeliGPS = new List<AnPoint>();

      // Similarity from the local plane to the east/north plane around the mean of the control
      // points, and the scale from that plane to degrees.
      private double m_dXm, m_dYm, m_dLat0, m_dLon0, m_dMetersLat, m_dMetersLon, m_dScaleCos, m_dScaleSin;

      #endregion

      #region Proprietà

      public List<AnStazione> Stazioni
      {
         get { return m_cListStazioni; }
         set { m_cListStazioni = value; }
      }

      /// <summary>
      /// Stazione GPS; null finché il libretto non ne ha una.
      /// </summary>
      public AnStazioneGps StazioneGps
      {
         get { return m_cStazioneGps; }
         set { m_cStazioneGps = value; }
      }

      public List<AnAllineamento> Allineamento
      {
         get { return m_cListAllineamento; }
         set { m_cListAllineamento = value; }
      }

      public List<AnPoligono> Poligono
      {
         get { return m_cListPoligono; }
         set { m_cListPoligono = value; }
      }

      /// <summary>
      /// Punti di appoggio: punti del libretto con coordinate locali e coordinate WGS84.
      /// </summary>
      public List<AnPoint> ListPointCeliGPS
      {
         get { return m_cListPointCeliGPS; }
         set { m_cListPointCeliGPS = value; }
      }

      #endregion

      #region Metodi Pubblici

      /// <summary>
      /// Vero quando il libretto ha una stazione GPS.
      /// </summary>
      public bool IsGps()
      {
         return m_cStazioneGps != null;
      }

      /// <summary>
      /// Converte il libretto in un documento KML 2.2.
      /// </summary>
      /// <param name="csKml">riceve il KML</param>
      /// <returns>falso, senza toccare csKml, quando nulla del libretto può essere posizionato</returns>
      public bool ConvertLibrettoToKml(ref string csKml)
      {
         List<KmlItem> cItems = new List<KmlItem>();
         if (FitLocalPlane())
         {
            foreach (AnStazione cStazione in m_cListStazioni)
            {
               cItems.Add(PlaceLocal(cStazione.Name, cStazione.Commento, KmlItem.ciPoint, 0, cStazione));
               foreach (AnPoint cPoint in cStazione.Points)
                  cItems.Add(PlaceLocal(cPoint.Name, cPoint.Commento, KmlItem.ciPoint, 0, cPoint));
            }
            foreach (AnAllineamento cAllineamento in m_cListAllineamento)
               cItems.Add(PlaceLocal(cAllineamento.Name, cAllineamento.Commento, KmlItem.ciLine, 0, cAllineamento.Points.ToArray()));
            foreach (AnPoligono cPoligono in m_cListPoligono)
            {
               // The ring is closed on its first vertex.
               List<AnPoint> cRing = new List<AnPoint>(cPoligono.Vertex.ToArray());
               if (cRing.Count > 0)
                  cRing.Add(cRing[0]);
               cItems.Add(PlaceLocal(cPoligono.Name, null, KmlItem.ciPolygon, cPoligono.Colore, cRing.ToArray()));
            }
         }
         if (IsGps())
         {
            AnStazioneGps cStazione = m_cStazioneGps;
            cItems.Add(PlaceGps(cStazione, 0, 0, 0));
            foreach (AnPointGps cPoint in cStazione.Points)
               cItems.Add(PlaceGps(cPoint, cStazione.GpsX, cStazione.GpsY, cStazione.GpsZ));
         }
         if (cItems.Count == 0)
            return false;

         // The view looks at the centre of the box around everything placed.
         double dMinLat = double.MaxValue, dMaxLat = double.MinValue, dMinLon = double.MaxValue, dMaxLon = double.MinValue;
         foreach (KmlItem cItem in cItems)
            foreach (double[] dCoord in cItem.Coords)
            {
               dMinLat = Math.Min(dMinLat, dCoord[0]);
               dMaxLat = Math.Max(dMaxLat, dCoord[0]);
               dMinLon = Math.Min(dMinLon, dCoord[1]);
               dMaxLon = Math.Max(dMaxLon, dCoord[1]);
            }

         MemoryStream cStream = new MemoryStream();
         XmlWriterSettings cSettings = new XmlWriterSettings();
         cSettings.Indent = true;
         cSettings.Encoding = new UTF8Encoding(false);
         using (XmlWriter cWriter = XmlWriter.Create(cStream, cSettings))
         {
            cWriter.WriteStartElement("kml", csKmlNs);
            cWriter.WriteStartElement("Document");
            cWriter.WriteElementString("name", "Libretto");
            if (dMinLat <= dMaxLat)
            {
               cWriter.WriteStartElement("LookAt");
               cWriter.WriteElementString("longitude", ToText((dMinLon + dMaxLon) / 2));
               cWriter.WriteElementString("latitude", ToText((dMinLat + dMaxLat) / 2));
               cWriter.WriteElementString("range", ToText(cdRange));
               cWriter.WriteEndElement();
            }
            foreach (KmlItem cItem in cItems)
               WritePlacemark(cWriter, cItem);
            cWriter.WriteEndElement();
            cWriter.WriteEndElement();
         }
         csKml = Encoding.UTF8.GetString(cStream.ToArray());
         return true;
      }

      #endregion

      #region Metodi Privati

      /// <summary>
      /// Stima per minimi quadrati la similitudine (scala, rotazione, traslazione) dal piano locale
      /// al piano metrico est/nord intorno alla media dei punti di appoggio. Falso con meno di due
      /// punti distinti.
      /// </summary>
      private bool FitLocalPlane()
      {
         List<AnPoint> cList = m_cListPointCeliGPS;
         if (cList == null || cList.Count < 2)
            return false;
         m_dXm = m_dYm = m_dLat0 = m_dLon0 = 0;
         foreach (AnPoint cPoint in cList)
         {
            m_dXm += cPoint.X / cList.Count;
            m_dYm += cPoint.Y / cList.Count;
            m_dLat0 += cPoint.Latitude / cList.Count;
            m_dLon0 += cPoint.Longitude / cList.Count;
         }
         // Metres per degree along the meridian and the parallel at the mean latitude.
         double dLatRad = m_dLat0 * Math.PI / 180;
         double dW = Math.Sqrt(1 - cdE2 * Math.Sin(dLatRad) * Math.Sin(dLatRad));
         m_dMetersLat = Math.PI / 180 * cdA * (1 - cdE2) / (dW * dW * dW);
         m_dMetersLon = Math.PI / 180 * cdA / dW * Math.Cos(dLatRad);
         double dSum = 0, dCos = 0, dSin = 0;
         foreach (AnPoint cPoint in cList)
         {
            double dX = cPoint.X - m_dXm;
            double dY = cPoint.Y - m_dYm;
            double dEast = (cPoint.Longitude - m_dLon0) * m_dMetersLon;
            double dNorth = (cPoint.Latitude - m_dLat0) * m_dMetersLat;
            dSum += dX * dX + dY * dY;
            dCos += dX * dEast + dY * dNorth;
            dSin += dX * dNorth - dY * dEast;
         }
         if (dSum == 0)
            return false;
         m_dScaleCos = dCos / dSum;
         m_dScaleSin = dSin / dSum;
         return true;
      }

      /// <summary>
      /// Posiziona con la similitudine stimata punti del piano locale.
      /// </summary>
      private KmlItem PlaceLocal(string csName, string csDescription, int iKind, int iColore, params AnPoint[] cPoints)
      {
         KmlItem cItem = new KmlItem(csName, csDescription, iKind, iColore);
         foreach (AnPoint cPoint in cPoints)
         {
            double dX = cPoint.X - m_dXm;
            double dY = cPoint.Y - m_dYm;
            double dEast = m_dScaleCos * dX - m_dScaleSin * dY;
            double dNorth = m_dScaleSin * dX + m_dScaleCos * dY;
            cItem.Coords.Add(new double[] { m_dLat0 + dNorth / m_dMetersLat, m_dLon0 + dEast / m_dMetersLon });
         }
         return cItem;
      }

      /// <summary>
      /// Posiziona un punto GPS, le cui coordinate geocentriche si sommano a quelle date.
      /// </summary>
      private static KmlItem PlaceGps(AnPointGps cPoint, double dBaseX, double dBaseY, double dBaseZ)
      {
         double dLatitude = 0;
         double dLongitude = 0;
         AnGpsUtil.ConvertCartesianeToWGS84(dBaseX + cPoint.GpsX, dBaseY + cPoint.GpsY, dBaseZ + cPoint.GpsZ, ref dLongitude, ref dLatitude);
         KmlItem cItem = new KmlItem(cPoint.Name, cPoint.Commento, KmlItem.ciPoint, 0);
         cItem.Coords.Add(new double[] { AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude) });
         return cItem;
      }

      private static void WritePlacemark(XmlWriter cWriter, KmlItem cItem)
      {
         cWriter.WriteStartElement("Placemark");
         cWriter.WriteElementString("name", cItem.Name ?? "");
         if (!string.IsNullOrEmpty(cItem.Description))
            cWriter.WriteElementString("description", cItem.Description);
         StringBuilder cCoords = new StringBuilder();
         foreach (double[] dCoord in cItem.Coords)
            cCoords.Append(cCoords.Length == 0 ? "" : " ").Append(ToText(dCoord[1])).Append(',').Append(ToText(dCoord[0]));
         if (cItem.Kind == KmlItem.ciPoint)
            cWriter.WriteStartElement("Point");
         else if (cItem.Kind == KmlItem.ciLine)
            cWriter.WriteStartElement("LineString");
         else
         {
            // Colore is 0xRRGGBB, KML wants aabbggrr.
            int iColore = cItem.Colore;
            cWriter.WriteStartElement("Style");
            cWriter.WriteStartElement("PolyStyle");
            cWriter.WriteElementString("color", string.Format("ff{0:x2}{1:x2}{2:x2}", iColore & 0xFF, (iColore >> 8) & 0xFF, (iColore >> 16) & 0xFF));
            cWriter.WriteEndElement();
            cWriter.WriteEndElement();
            cWriter.WriteStartElement("Polygon");
            cWriter.WriteStartElement("outerBoundaryIs");
            cWriter.WriteStartElement("LinearRing");
         }
         cWriter.WriteElementString("coordinates", cCoords.ToString());
         if (cItem.Kind == KmlItem.ciPolygon)
         {
            cWriter.WriteEndElement();
            cWriter.WriteEndElement();
         }
         cWriter.WriteEndElement();
         cWriter.WriteEndElement();
      }

      private static string ToText(double dValue)
      {
         return dValue.ToString("R", CultureInfo.InvariantCulture);
      }

      #endregion

      /// <summary>
      /// Placemark da scrivere: nome, descrizione, tipo e coordinate (latitudine, longitudine).
      /// </summary>
      private class KmlItem
      {
         public const int ciPoint = 0;
         public const int ciLine = 1;
         public const int ciPolygon = 2;

         public string Name;
         public string Description;
         public int Kind;
         public int Colore;
         public List<double[]> Coords = new List<double[]>();

         public KmlItem(string csName, string csDescription, int iKind, int iColore)
         {
            Name = csName;
            Description = csDescription;
            Kind = iKind;
            Colore = iColore;
         }
      }
   }
}
