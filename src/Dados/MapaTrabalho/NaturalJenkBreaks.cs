/*
 * Splits values into a chosen number of classes by Jenks natural breaks, minimising the summed
 * squared deviation inside each class, and colors the classes on a green, yellow, red scale. The
 * constructor does all the work. It sorts the values, fills two dynamic-programming tables bottom
 * up and walks them backwards to find the last index of each class. It then builds the palette and
 * stores one ColorRange per class. GetColor and GetPaint scan those ranges in order, and GetRanges
 * exposes them.
 */
using System.Collections.Generic;
using System.Linq;
using Solribex.Mathematics.Model.Drawing;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho
{
    public class NaturalJenkBreaks : LegendWithPaint
    {
        /// <summary>
        /// Ordered from lowest to highest class; neighbouring ranges share their boundary value.
        /// </summary>
        List<ColorRange> ranges = new List<ColorRange>();
        public NaturalJenkBreaks(IEnumerable<float> values, int numberOfClasses)
        {
            var serie = values.OrderBy(v => v).ToList();
            // Both tables are 1-based on both axes: row l is the first l sorted values and column
            // j a class count. iMat keeps the 1-based start of the last class in the best split,
            // and varMat keeps that split's total cost.
            double[][] iMat = new double[serie.Count + 1][];// Matrix to hold the indice of last element in each class
            double[][] varMat = new double[serie.Count + 1][];// Variance Matrix

            for (int i = 0; i <= serie.Count; i++)
            { iMat[i] = new double[numberOfClasses + 1]; varMat[i] = new double[numberOfClasses + 1]; }

            // One value costs nothing in any class count, and longer prefixes start at MaxValue so
            // the first real candidate always replaces them.
            for (int i = 1; i <= numberOfClasses; i++)
            {
                iMat[1][i] = 1;
                varMat[1][i] = 0;
                for (int j = 2; j <= serie.Count; j++)
                    varMat[j][i] = double.MaxValue;
            }

            double v = 0.0;

            for (int l = 2; l <= serie.Count; l++)
            { // loop over the series

                double sum = 0d;
                double sumSqr = 0d;
                double varN = 0d;

                for (int i = 1; i <= l; i++)
                { // calc the metrics as go up to each index
                    // ii2 walks backwards from l to 1, so the candidate last class is values
                    // ii2..l.
                    int ii2 = l - i + 1;// The actual index, since going backwards 
                    double val = 0.0;
                    val = serie[ii2 - 1];
                    sumSqr += val * val;
                    sum += val;

                    varN++;

                    // Sum of squared deviations of the candidate class, not divided by its size;
                    // for 10 and 11 it is 221 - 441/2 = 0.5.
                    v = sumSqr - (sum * sum) / varN; // the variance
                    int ii3 = ii2 - 1;

                    // ii3 of 0 means the class starts at the first value, which leaves nothing for
                    // the earlier classes.
                    if (ii3 != 0)
                    {
                        for (int j = 2; j <= numberOfClasses; j++)
                        {

                            // With >=, an equal cost found later, with a smaller ii2, replaces the
                            // earlier choice.
                            if (varMat[l][j] >= (v + varMat[ii3][j - 1]))
                            {
                                iMat[l][j] = ii2;
                                varMat[l][j] = v + varMat[ii3][j - 1];
                            }
                        }
                    }
                }
                // After the inner loop, v covers values 1..l, which is the cost of putting them in
                // one class.
                iMat[l][1] = 1;
                varMat[l][1] = v;
            }

            // the final index (output) holder

            int k = serie.Count;
            int[] breaks = new int[numberOfClasses];
            // Set the last index to the length of the serie
            breaks[numberOfClasses - 1] = serie.Count - 1;
            // Each step turns a 1-based class start into the 0-based index of the value just
            // before it. Example with 1, 2, 10, 11 and two classes: iMat[4][2] is 3, so breaks[0]
            // becomes 1 (the value 2) and breaks[1] is 3. That gives ranges 1..2 and 2..11.
            for (int j = numberOfClasses; j >= 2; j--)
            {
                int id = (int)iMat[k][j] - 2; // the ID of the 'new' k
                if (id < 0) id = 0;
                // set to the new break list
                breaks[j - 2] = id;
                // set the new 'k'
                k = (int)iMat[k][j] - 1;// set the new 'k'
                if (k < 0) k = 0;
            }

            var initColor = Color.FromArgb(20, 250, 35);
            var midleColor = Color.FromArgb(255, 255, 0);
            var endColor = Color.FromArgb(255, 0, 0);

            List<Color> colors = new List<Color>(numberOfClasses);

            int deltaR = 0;
            int deltaG = 0;
            int deltaB = 0;
            // stepCount + 1 colors run from initColor to midleColor, and the remaining
            // numberOfClasses - stepCount - 1 from there toward endColor. Integer steps truncate,
            // so with 5 classes the middle color is (254, 254, 1).
            int stepCount = (numberOfClasses / 2);

            if (numberOfClasses > 1)
            {
                deltaR = (int)(midleColor.Red - initColor.Red) / stepCount;
                deltaG = (int)(midleColor.Green - initColor.Green) / stepCount;
                deltaB = (int)(midleColor.Blue - initColor.Blue) / stepCount;
            }

            for (int i = 0; i <= stepCount; i++)
                colors.Add(Color.FromArgb(initColor.Red + i * deltaR, initColor.Green + i * deltaG, initColor.Blue + i * deltaB));

            if (numberOfClasses > 2)
            {
                // An even count leaves only stepCount - 1 colors after the middle one, hence the
                // smaller divisor; 4 classes give a green step of -255 and end exactly on (255, 0,
                // 0).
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

            // Equals serie[0] because the list is sorted; the first range starts here and each
            // later one at the previous break.
            var lastValue = serie.Min();

            for (int i = 0; i < numberOfClasses; i++)
            {
                float min = lastValue;
                float max = serie[breaks[i]];
                ColorRange range = new ColorRange(colors[i], new Paint(0, colors[i], true), min, max);
                ranges.Add(range);
                lastValue = max;
            }
        }
        /// <summary>
        /// Linear scan in class order: a value on a shared boundary gets the lower class, and one
        /// outside every range gets (255, 0, 255).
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
