using System;
using System.Threading.Tasks;
using Solribex.Mapa.Mensagens;
using Solribex.Mapa.Mensagens.LayersImutaveis;
using Solribex.Mapa.Mensagens.Mapas;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    public partial class ModeloApresentacaoMapaTrabalho
    {
        /// <summary>
        /// Raised with a title and a message when the map cannot be loaded or released.
        /// </summary>
        public event EventHandler<(string Titulo, string Mensagem)>? ShowPopupErro;

        /// <summary>
        /// Draws the current work's field contour as one polygon in a layer of its own. The UTM zone
        /// is taken from the contour when none is set yet, so the telemetry drawn after it shares the
        /// same frame.
        /// </summary>
        async Task DesenharContorno()
        {
            var identidadeTrabalho = ModeloControlador?.SessaoDoDispositivo?.Comando?.IdentidadeTrabalho;

            if (identidadeTrabalho == null || identidadeMapa == null)
            {
                return;
            }

            var contorno = await Bus.Send(new ObterContornoTrabalho(identidadeTrabalho)).NoSync();

            if (contorno == null || contorno.Geometria.Length == 0)
            {
                return;
            }

            zone ??= new UtmZoneRelative(contorno.Geometria[0]);
            var polygon = contorno.Geometria.ToUtm(zone).ToMetrePolygon();

            var layerContorno = await Bus.Send(new CadastrarLayerImutavel(identidadeMapa, LayerType.LayerPolygon)).NoSync();

            if (layerContorno == null)
            {
                return;
            }

            await Bus.Send(new CadastrarPoligonoImutavel(layerContorno, polygon, 0f)).NoSync();

            var min = polygon.PolyLine2D.Points.Min();
            var max = polygon.PolyLine2D.Points.Max();
            contourBounds = new Rectangle2D(ref min, ref max);
        }

        /// <summary>
        /// Frames the map on the contour and the telemetry drawn, and resets the zoom count.
        /// </summary>
        async Task TaskEnquadrarView()
        {
            if (identidadeMapa == null)
            {
                return;
            }

            await Bus.Send(new EnquadrarMapa(identidadeMapa, contourBounds.ExtendToInclude(telemetryBounds))).NoSync();
            await Bus.Send(new RedesenharMapa(identidadeMapa)).NoSync();
            zoomLevel = 0;
        }
    }
}
