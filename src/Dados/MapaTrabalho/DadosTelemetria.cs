/*
 * Pairs a 2D polygon with two sensor readings, line distance and speed, taken from a sensor value
 * collection, and derives the polygon's bounding rectangle. The constructor reads both values
 * once; GetSensor later maps a sensor identity back to the stored value.
 */
using System.Linq;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;
using Solribex.Mathematics.Model.Geometry.Types;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    internal sealed class DadosTelemetria
    {
        public DadosTelemetria(Polygon2D polygon, ColecaoValorSensor colecaoValorSensor)
        {
            // Takes the first reading whose identity matches; if there is none, DistanciaLinha
            // keeps its default of 0.
            var sensor = colecaoValorSensor.ListaSensores.FirstOrDefault(x => x.IdentidadeSensor == Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores.FabricaIdentidadeSensorNavegacao.DistanciaLinha);

            if (sensor is not null)
            {
                DistanciaLinha = sensor.Valor;
            }


            // Same lookup for speed; with no matching reading, Velocidade stays 0.
            var sensorVelocidade = colecaoValorSensor.ListaSensores.FirstOrDefault(x => x.IdentidadeSensor == Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores.FabricaIdentidadeSensorNavegacao.Velocidade);

            if (sensorVelocidade is not null)
            {
                Velocidade = sensorVelocidade.Valor;
            }

            Polygon = polygon;
        }

        public Polygon2D Polygon { get; private set; }

        public Rectangle2D Bounds
        {
            get
            {
                // Recomputed on every read: Min and Max use the point type's default ordering, and
                // the two results become the rectangle's corners.
                var minX = Polygon.PolyLine2D.Points.Min();
                var maxX = Polygon.PolyLine2D.Points.Max();

                return new(ref minX, ref maxX);
            }
        }
        public float DistanciaLinha { get; private set; }

        public float Velocidade { get; private set; }

        public float GetSensor(IdentidadeSensor identidade)
        {
            if (identidade == Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores.FabricaIdentidadeSensorNavegacao.DistanciaLinha)
            {
                return DistanciaLinha;
            }
            else if (identidade == Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores.FabricaIdentidadeSensorNavegacao.Velocidade)
            {
                return Velocidade;
            }

            // An unrecognised identity fails only in debug builds; release builds fall through and
            // report 0.
            System.Diagnostics.Debug.Assert(false, "Sensor invalido");

            return 0;
        }
    }
}
