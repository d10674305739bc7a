/*
 * Legend that gives every value the same opaque green colour and paint, through one range spanning
 * float.MinValue to float.MaxValue.
 */
using System.Collections.Generic;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    public class LegendaTelemetria : LegendWithPaint
    {
        private readonly Paint paint;
        private readonly List<ColorRange> ranges;
        private readonly Color corVerde = Color.FromArgb(255, 0, 255, 0);
        public LegendaTelemetria()
        {
            paint = new Paint(0f, corVerde, true);
            ranges = new List<ColorRange>()
            {
                new ColorRange(corVerde, paint, float.MinValue, float.MaxValue )
            };
        }

        public Color GetColor(float value)
        {
            return corVerde;
        }

        public Paint GetPaint(float value)
        {
            return paint;
        }

        public IEnumerable<ColorRange> GetRanges()
        {
            return ranges;
        }
    }
}
