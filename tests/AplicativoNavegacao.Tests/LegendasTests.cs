/*
 * Checks the legend classes built from a series of values: natural breaks, quantiles, equal ranges
 * and standard deviation, plus DadosLegenda choosing a legend by its name. Classes turns GetRanges
 * into start and end pairs so a whole legend can be compared in one assert.
 */
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Mathematics.Model.Drawing;
using Solribex.Mathematics.Model.Geometry.DoublePrecision;

namespace AplicativoNavegacao.Tests;

public class LegendasTests
{
    private static (float Start, float End)[] Classes(LegendWithPaint legenda) => [.. legenda.GetRanges().Select(r => (r.StartRange, r.EndRange))];

    [Fact]
    public void NaturalJenkBreaks_SplitsAtTheGapsOfTheSortedSeries()
    {
        // The input is unsorted and forms three groups: 1–3, 10–12 and 20–22. The first class
        // starts at the minimum, and each later class starts where the one before it ended.
        var legenda = new NaturalJenkBreaks([20, 1, 11, 2, 21, 3, 10, 12, 22], 3);

        Assert.Equal([(1f, 3f), (3f, 12f), (12f, 22f)], Classes(legenda));
        Assert.Equal(Color.FromArgb(20, 250, 35), legenda.GetColor(2));
        // A value above every class still gets a colour, one that is not the colour of the first
        // class.
        Assert.Equal(Color.FromArgb(255, 0, 255), legenda.GetColor(30));
    }

    [Fact]
    public void Quantil_CutsAtTheFivePercentStepsOfTheSortedValues()
    {
        // The values run from 99 down to 0, so the legend must sort them. With 100 values, a cut
        // at 5 percent falls at index 5, which holds value 5, and the last class ends at the
        // maximum, 99.
        var legenda = new Quantil([.. Enumerable.Range(0, 100).Reverse().Select(v => (float)v)]);

        Assert.Equal([(0f, 5f), (5f, 25f), (25f, 50f), (50f, 75f), (75f, 95f), (95f, 99f)], Classes(legenda));

        // A count that is no multiple of twenty still cuts at the same shares of it.
        Assert.Equal([(0f, 1f), (1f, 9f), (9f, 19f), (19f, 29f), (29f, 37f), (37f, 38f)], Classes(new Quantil([.. Enumerable.Range(0, 39).Select(v => (float)v)])));
    }

    [Fact]
    public void SameRange_SplitsTheSpanIntoEqualWidths()
    {
        // The span runs from 10 to 30. It is 20 wide and is split into 4 classes of width 5.
        var legenda = new SameRange([30, 10, 17], 4);

        Assert.Equal([(10f, 15f), (15f, 20f), (20f, 25f), (25f, 30f)], Classes(legenda));
        Assert.Equal(Color.FromArgb(0, 0, 255), legenda.GetColor(15));
    }

    [Fact]
    public void StandardDeviation_CutsHalfDeviationsAroundTheMean_EachClassInItsOwnColour()
    {
        // The mean of 8 and 12 is 10, and the middle class of the 13 holds it. The asserts fix
        // only the first, middle and last class, and check that every colour is different.
        var legenda = new StandardDeviation([8, 12]);
        var classes = legenda.GetRanges().ToList();

        Assert.Equal(13, classes.Count);
        Assert.Equal((2f, 4f), Classes(legenda)[0]);
        Assert.Equal((9f, 11f), Classes(legenda)[6]);
        Assert.Equal((16f, 18f), Classes(legenda)[12]);
        Assert.All(classes, c => Assert.Equal(c.Color, c.Paint.Color));
        Assert.Equal(13, classes.Select(c => c.Color).Distinct().Count());
        // The mean itself gets the colour of the middle class.
        Assert.Equal(classes[6].Color, legenda.GetPaint(10).Color);
    }

    [Fact]
    public void DadosLegenda_GivesEachLegendByNameFromTheSensorsValues()
    {
        // Five items, each a small polygon with two sensor values: line distance i and speed 10·i,
        // so the speeds run from 10 to 50.
        List<DadosTelemetria> dados = [.. Enumerable.Range(1, 5).Select(i => new DadosTelemetria(
            new Polygon2D([new(i, 0), new(i + 1, 0), new(i + 1, 1)]),
            new ColecaoValorSensor([new(FabricaIdentidadeSensorNavegacao.DistanciaLinha, i), new(FabricaIdentidadeSensorNavegacao.Velocidade, 10 * i)])))];

        var legendas = new DadosLegenda(dados, FabricaIdentidadeSensorNavegacao.Velocidade);

        Assert.IsType<NaturalJenkBreaks>(legendas.GetLegenda(StringsNavegacao.LegendaQuebrasNaturais));
        Assert.IsType<Quantil>(legendas.GetLegenda(StringsNavegacao.LegendaQuantis));
        Assert.IsType<StandardDeviation>(legendas.GetLegenda(StringsNavegacao.LegendaDesvioPadrao));
        Assert.IsType<LegendaTelemetria>(legendas.GetLegenda(StringsNavegacao.Telemetria));
        var intervalos = Assert.IsType<SameRange>(legendas.GetLegenda(StringsNavegacao.LegendaIntervalosIguais));
        // The equal-range legend uses the speed values, not the distances. The span from 10 to 50
        // in five classes gives a width of 8.
        Assert.Equal([(10f, 18f), (18f, 26f), (26f, 34f), (34f, 42f), (42f, 50f)], Classes(intervalos));
    }
}
