namespace Analist
{
   /// <summary>
   /// Vertice di un poligono.
   /// </summary>
   class AnVertex : AnPoint
   {
   }
}
