/*
 * Splits the span between the smallest and largest value into classes of equal width and colors
 * them on a blue, green, red scale. The constructor computes every class's bounds, then one color
 * per class, and pairs the two into ColorRange entries. GetColor and GetPaint pick the first range
 * that contains a value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    sealed class SameRange : LegendWithPaint
    {
        List<ColorRange> ranges = new List<ColorRange>();
        public SameRange(List<float> values, int numberOfClasses)
        {
            float min = values.Min();
            float max = values.Max();
            float lastValue = min;
            // Example: min 0, max 10 and 4 classes give a step of 2.5 and ranges 0-2.5, 2.5-5,
            // 5-7.5, 7.5-10. When all values are equal, the step is 0, every range collapses to
            // that value and lookups return the first class.
            float rangeStep = (max - min) / numberOfClasses;
            List<Tuple<float, float>> rangestep = new List<Tuple<float, float>>();
            // The upper bound is built by repeated float addition, which can end slightly off the
            // exact maximum, so the last range ends at the maximum itself.
            for (int i = 0; i < numberOfClasses; i++)
            {
              
                rangestep.Add(new Tuple<float,float>(lastValue, i == numberOfClasses - 1 ? max : lastValue + rangeStep));
                lastValue += rangeStep;
            }

            var initColor = Color.FromArgb(0, 0, 255);
            var midleColor = Color.FromArgb(0, 255, 0);
            var endColor = Color.FromArgb(255, 0, 0);

            List<Color> colors = new List<Color>(numberOfClasses);
            
            int deltaR = 0;
            int deltaG = 0;
            int deltaB = 0;
            // stepCount + 1 colors run from blue to green, and the rest run toward red. With 4
            // classes they are (0,0,255), (0,127,128), (0,254,1) and (255,0,0), so truncation
            // keeps the middle one just off pure green.
            int stepCount = (numberOfClasses / 2);

            // With a single class the deltas stay 0 and the only color is blue.
            if(numberOfClasses > 1)
            {
                deltaR = (int)(midleColor.Red - initColor.Red) /stepCount;
                deltaG = (int)(midleColor.Green - initColor.Green) / stepCount;
                deltaB = (int)(midleColor.Blue-initColor.Blue) / stepCount;
            }

            for (int i = 0; i <= stepCount; i++)
                colors.Add(Color.FromArgb(initColor.Red + i * deltaR, initColor.Green + i * deltaG, initColor.Blue + i * deltaB));
                
            if (numberOfClasses > 2)
            {
                // An even count leaves only stepCount - 1 colors after the middle one, hence the
                // smaller divisor.
                if (numberOfClasses % 2 == 0)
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

            for (int i = (stepCount + 1); i < numberOfClasses; i++)
            {
                colors.Add(Color.FromArgb(midleColor.Red + (i - stepCount) * deltaR, midleColor.Green + (i - stepCount) * deltaG, midleColor.Blue + (i - stepCount) * deltaB));
            }
            
            // colors and rangestep each hold numberOfClasses entries, so index i pairs each bound
            // with its own color.
            for (int i = 0; i < numberOfClasses; i++)
            {
                float valMin = rangestep[i].Item1;
                float valMax = rangestep[i].Item2;
                ColorRange range = new ColorRange(colors[i], new Paint(0, colors[i], true), valMin, valMax);
                ranges.Add(range);
            }
        }


        /// <summary>
        /// First match wins, so a shared bound belongs to the lower class; values outside min..max
        /// get (255, 0, 255).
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
