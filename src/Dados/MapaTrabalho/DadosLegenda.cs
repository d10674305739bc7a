/*
 * Reads one sensor's value from every telemetry item, in list order, and builds all five legends
 * from those values once, in the constructor. GetLegenda then only looks a legend up by name, so
 * later calls never classify the values again.
 */
using System.Collections.Generic;
using System.Linq;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    /// <summary>
    /// The five legends of one sensor, built once from its values over every telemetry polygon and
    /// keyed by the names listed in Legendas.
    /// </summary>
    internal sealed class DadosLegenda
    {
        private readonly Dictionary<string, LegendWithPaint> legendas;

        public DadosLegenda(List<DadosTelemetria> dados, IdentidadeSensor sensor)
        {
            var valores = dados.Select(d => d.GetSensor(sensor)).ToList();

            // Natural breaks and equal ranges are built with five classes each, and the telemetry
            // legend is the only one built without the sensor values.
            legendas = new Dictionary<string, LegendWithPaint>
            {
                [StringsNavegacao.LegendaQuebrasNaturais] = new NaturalJenkBreaks(valores, 5),
                [StringsNavegacao.LegendaQuantis] = new Quantil(valores),
                [StringsNavegacao.LegendaIntervalosIguais] = new SameRange(valores, 5),
                [StringsNavegacao.LegendaDesvioPadrao] = new StandardDeviation(valores),
                [StringsNavegacao.Telemetria] = new LegendaTelemetria(),
            };
        }

        public LegendWithPaint GetLegenda(string nome)
        {
            // A name that is not one of the five keys throws KeyNotFoundException.
            return legendas[nome];
        }
    }
}
