/*
 * Indexes a polygon as a single point, its centroid, paired with a caller-chosen id; only those
 * two values are kept.
 */
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    sealed class PolygonKdTreeElement : Point2DIndexable
    {
        Point2D position;
        uint id;
        public PolygonKdTreeElement(Polygon2D polygon, uint id)
        {
            // Checked only in debug builds.
            System.Diagnostics.Debug.Assert(polygon.PolyLine2D.Points.Count > 0, "Poligono vazio");

            var centroid = polygon.Centroid();
            position = centroid;
            this.id = id;

        }

        public uint ID => id;

        public Point2D Position => position;
    }
}
