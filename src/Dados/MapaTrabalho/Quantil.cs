/*
 * Splits values into six quantile classes and colors them in equal steps from green to red. The
 * constructor sorts a copy of the input, cuts it at fixed fractions of its length and stores six
 * ColorRange entries, each starting where the previous one ended. GetColor and GetPaint return the
 * first range containing a value, with a fixed fallback when none does.
 */
using System.Linq;
using System.Collections.Generic;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    sealed class Quantil : LegendWithPaint
    {
        List<ColorRange> ranges = new List<ColorRange>();
        public Quantil(List<float> values)
        {
            // Fixed at six, matching the six ranges built one by one below.
            int classes = 6;
            // OrderBy with ToList builds a new sorted list, so the caller's list keeps its order.
            values = values.OrderBy(v => v).ToList();
            int count = values.Count;
            Color initColor = Color.FromArgb(0, 255, 0);
            Color endColor = Color.FromArgb(255, 0, 0);
            int deltaRed = 0;
            int deltaGreen = 0;
            int deltaBlue = 0;
            if (classes>1)
            {
                // Five steps of 255 / 5 = 51: the colors go (0,255,0), (51,204,0), (102,153,0) and
                // so on to (255,0,0).
                deltaRed = (endColor.Red - initColor.Red) / (classes -1);
                deltaGreen = (endColor.Green - initColor.Green) / (classes - 1);
                deltaBlue = (endColor.Blue - initColor.Blue) / (classes - 1);
            }

            // pos is 5% of the count, and the cuts sit at 1, 5, 10, 15 and 19 twentieths of the
            // count, i.e. 5%, 25%, 50%, 75% and 95%, each rounded down; e.g. 100 values cut at
            // indices 5, 25, 50, 75 and 95, and 39 values at 1, 9, 19, 29 and 37.
            int pos = (int)(0.05 * count);
            var cor = Color.FromArgb(initColor.Red, initColor.Green, initColor.Blue);
            // Needs at least one value; with fewer than 20 values pos is 0, so the first range
            // collapses onto the minimum.
            var range = new ColorRange(cor, new Paint(0, cor, true), values[0], values[pos]);
            ranges.Add(range);

            cor = Color.FromArgb(initColor.Red + deltaRed, initColor.Green + deltaGreen, initColor.Blue + deltaBlue);
            // Each range begins at the previous range's upper value, so a value equal to a cut
            // point is matched by the lower range first.
            range = new ColorRange(cor, new Paint(0, cor, true), values[pos], values[count * 5 / 20]);
            ranges.Add(range);
            cor = Color.FromArgb(initColor.Red + 2 * deltaRed, initColor.Green + 2 * deltaGreen, initColor.Blue + 2 * deltaBlue);
            range = new ColorRange(cor, new Paint(0, cor, true), values[count * 5 / 20], values[count * 10 / 20]);
            ranges.Add(range);
            cor = Color.FromArgb(initColor.Red + 3 * deltaRed, initColor.Green + 3 * deltaGreen, initColor.Blue + 3 * deltaBlue);
            range = new ColorRange(cor, new Paint(0, cor, true), values[count * 10 / 20], values[count * 15 / 20]);
            ranges.Add(range);
            cor = Color.FromArgb(initColor.Red + 4 * deltaRed, initColor.Green + 4 * deltaGreen, initColor.Blue + 4 * deltaBlue);
            range = new ColorRange(cor, new Paint(0, cor, true), values[count * 15 / 20], values[count * 19 / 20]);
            ranges.Add(range);
            cor = Color.FromArgb(initColor.Red + 5 * deltaRed, initColor.Green + 5 * deltaGreen, initColor.Blue + 5 * deltaBlue);
            // The last range ends at the largest value, so every input value falls in some range.
            range = new ColorRange(cor, new Paint(0, cor, true), values[count * 19 / 20], values[values.Count-1]);
            ranges.Add(range);
        }
        /// <summary>
        /// Scans in ascending order; a value outside all ranges gets (255, 0, 255).
        /// </summary>
        public Color GetColor(float value)
        {
            foreach (ColorRange range in ranges)
            {
                if (value >= range.StartRange && value <= range.EndRange)
                {
                    return range.Color;
                }
            }
            return new Color(255, 0, 255);
        }

        public Paint GetPaint(float value)
        {
            foreach (ColorRange range in ranges)
            {
                if (value >= range.StartRange && value <= range.EndRange)
                {
                    return range.Paint;
                }
            }
            return new Paint(0, new Color(255, 0, 255), true);
        }

        public IEnumerable<ColorRange> GetRanges()
        {
            return ranges;
        }
    }
}
