/*
 * Colors values by how many half standard deviations they lie from the mean, using 13 classes on a
 * blue, green, red scale. The constructor builds the 13-color palette and computes the mean and
 * population standard deviation. It then lays out contiguous half-deviation bands from three
 * deviations below the mean to three above. The two outer bands are stretched to at least four
 * deviations and to the data's extremes. GetColor and GetPaint return the first band holding a
 * value.
 */
using Solribex.Mathematics.Model.Drawing;
using System;
using System.Linq;
using System.Collections.Generic;
using MathF = System.MathF;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    sealed class StandardDeviation : LegendWithPaint
    {
        List<ColorRange> ranges = new List<ColorRange>();
        public StandardDeviation(List<float> values)
        {
            int count = values.Count;
            int number = 13;

            // Only this list's capacity, 13, is used to size the palette; the colors themselves go
            // into cores.
            List<Color> colors = new List<Color>(number);

            Color initColor = Color.FromArgb(0, 0, 255);
            Color midleColor = Color.FromArgb(0, 255, 0);
            Color endColor = Color.FromArgb(255, 0, 0);

            List<Color> cores = new List<Color>(colors.Capacity);

            int deltaR = 0;
            int deltaG = 0;
            int deltaB = 0;
            // stepCount is 6, so cores gets 7 colors from blue to green and then 6 more toward
            // red: 13 in all, one per band below.
            int stepCount = (colors.Capacity / 2);

            if (colors.Capacity > 1)
            {
                // Steps truncate to 255 / 6 = 42, so the seventh color is (0,252,3) and the last
                // one (252,3,0).
                deltaR = (int)(midleColor.Red - initColor.Red) / stepCount;
                deltaG = (int)(midleColor.Green - initColor.Green) / stepCount;
                deltaB = (int)(midleColor.Blue - initColor.Blue) / stepCount;
            }

            for (int i = 0; i <= stepCount; i++)
                cores.Add(Color.FromArgb(initColor.Red + i * deltaR, initColor.Green + i * deltaG, initColor.Blue + i * deltaB));

            if (colors.Capacity > 1)
            {
                if (colors.Capacity % 2 == 0)
                {
                    deltaR = (int)(endColor.Red - midleColor.Red) / (stepCount - 1);
                    deltaG = (int)(endColor.Green - midleColor.Green) / (stepCount - 1);
                    deltaB = (int)(endColor.Blue - midleColor.Blue) / (stepCount - 1);
                }
                else
                {
                    deltaR = (int)(endColor.Red - midleColor.Red) / stepCount;
                    deltaG = (int)(endColor.Green - midleColor.Green) / stepCount;
                    deltaB = (int)(endColor.Blue - midleColor.Blue) / stepCount;
                }
            }


            for (int i = (stepCount + 1); i < colors.Capacity; i++)
            {
                cores.Add(Color.FromArgb(midleColor.Red + (i - stepCount) * deltaR, midleColor.Green + (i - stepCount) * deltaG, midleColor.Blue + (i - stepCount) * deltaB));
            }

            float sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum = sum + values[i];
            }

            float mean = sum / count;
            sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum = sum + MathF.Pow(values[i] - mean, 2);
            }
            // Population deviation, divided by count rather than count - 1; for 2, 4, 4, 4, 5, 5,
            // 7, 9 the mean is 5 and DP is 2.
            float DP = MathF.Sqrt(sum / count);

            var minValue = values.Min();
            var maxValue = values.Max();

            // With that example the first band runs from min(2, -3) = -3 to -1, the middle band
            // from 4 to 6, and the last from 11 to max(9, 13) = 13. Because the outer bounds reach
            // the data's extremes, every finite input value lands in a band.
            ranges.Add(new ColorRange(cores[0], new Paint(0, cores[0], true), MathF.Min(minValue, mean - 4 * DP), mean - 3 * DP));
            ranges.Add(new ColorRange(cores[1], new Paint(0, cores[1], true), mean - 3 * DP, mean - 2.5f * DP));
            ranges.Add(new ColorRange(cores[2], new Paint(0, cores[2], true), mean - 2.5f * DP, mean - 2f * DP));
            ranges.Add(new ColorRange(cores[3], new Paint(0, cores[3], true), mean - 2f * DP, mean - 1.5f * DP));
            ranges.Add(new ColorRange(cores[4], new Paint(0, cores[4], true), mean - 1.5f * DP, mean - 1f * DP));
            ranges.Add(new ColorRange(cores[5], new Paint(0, cores[5], true), mean - 1f * DP, mean - 0.5f * DP));
            // When all values are equal DP is 0, every band collapses to the mean and lookups
            // return the first, blue class.
            ranges.Add(new ColorRange(cores[6], new Paint(0, cores[6], true), mean - 0.5f * DP, mean + 0.5f * DP));
            ranges.Add(new ColorRange(cores[7], new Paint(0, cores[7], true), mean + 0.5f * DP, mean + 1f * DP));
            ranges.Add(new ColorRange(cores[8], new Paint(0, cores[8], true), mean + 1f * DP, mean + 1.5f * DP));
            ranges.Add(new ColorRange(cores[9], new Paint(0, cores[9], true), mean + 1.5f * DP, mean + 2f * DP));
            ranges.Add(new ColorRange(cores[10], new Paint(0, cores[10], true), mean + 2f * DP, mean + 2.5f * DP));
            ranges.Add(new ColorRange(cores[11], new Paint(0, cores[11], true), mean + 2.5f * DP, mean + 3f * DP));
            ranges.Add(new ColorRange(cores[12], new Paint(0, cores[12], true), mean + 3f * DP, Math.Max(maxValue, mean + 4 * DP)));

        }
        /// <summary>
        /// Bands share boundaries, so a value on one gets the lower band; anything outside every
        /// band gets (255, 0, 255).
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
