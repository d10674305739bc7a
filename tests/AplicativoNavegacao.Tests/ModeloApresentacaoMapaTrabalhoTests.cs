/*
 * Tests the work map screen from loading to closing. Carregado seeds a work with a contour and
 * twelve telemetry squares and opens the map report. It then hands the model an empty IMapa3DLight
 * view, waits for Carregando to become false, and returns the map that MapaEmMemoria rendered for
 * that view. The tests check layers, legends, framing and zoom, switching sensor and legend, tap
 * popups and the context they are raised on, unregistering when the screen is popped, and the
 * error raised when there is no current work. Asynchronous completion is caught by turning
 * PropertyChanged or ShowPopupErro into a TaskCompletionSource that is awaited with a ten-second
 * timeout.
 */
using System.Numerics;
using Solribex.Mapa;
using Solribex.Mapa.Mensagens;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Mathematics.Model.Geographic;
using static AplicativoNavegacao.Tests.ModeloApresentacaoConfiguracaoVeiculoTests;

namespace AplicativoNavegacao.Tests;

public class ModeloApresentacaoMapaTrabalhoTests
{
    /// <summary>
    /// An empty view that only serves as the key under which MapaEmMemoria records the rendered
    /// map.
    /// </summary>
    private sealed class Vista : IMapa3DLight;

    /// <summary>
    /// Returns the four corners starting at the given point and going east, then north, then back
    /// west.
    /// </summary>
    private static GeoPoint[] Retangulo(double latitude, double longitude, double altura, double largura) =>
        [new(latitude, longitude), new(latitude, longitude + largura), new(latitude + altura, longitude + largura), new(latitude + altura, longitude)];

    /// <summary>
    /// The work map after the view handed in a map, over a work with a contour and 12 telemetry
    /// squares in a row, square k at distance k / 2 from the line and speed 5 + k.
    /// </summary>
    private static async Task<(Host Host, ModeloApresentacaoMapaTrabalho Modelo, MapaRenderizado Mapa)> Carregado()
    {
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo);
        var trabalho = new IdentidadeTrabalho(3);
        host.Dados.TrabalhoAtual = trabalho;
        // The contour covers latitudes -22.0001 to -21.9998 and longitudes -47.0001 to -46.9984,
        // which encloses every telemetry square.
        host.Dados.Adicionar(new ContornoTrabalho(trabalho, Retangulo(-22.0001, -47.0001, 0.0003, 0.0017)));
        // Square k starts at longitude -47 + k × 0.00012 and is 0.0001 wide, which leaves gaps of
        // 0.00002. It carries DistanciaLinha k / 2 and Velocidade 5 + k; for example, k = 11 gives
        // 5.5 and 16.
        host.Dados.Adicionar(host.Dados.Dispositivo, new IdentidadeTrabalhoPorAplicacao(trabalho, FabricaIdentidadeTipoAplicacao.Navegacao),
            [.. Enumerable.Range(0, 12).Select(k => new TelemetriaContinuaGeometria([new(Retangulo(-22, -47 + k * 0.00012, 0.0001, 0.0001), new ColecaoValorSensor(
                [new(FabricaIdentidadeSensorNavegacao.DistanciaLinha, k / 2f), new(FabricaIdentidadeSensorNavegacao.Velocidade, 5 + k)]))]))]);
        await host.Aplicativo.RelatorioMapa();
        var modelo = Assert.IsType<ModeloApresentacaoMapaTrabalho>(host.Navegacao.Current);
        // RunContinuationsAsynchronously keeps the awaiting test from resuming inline inside the
        // PropertyChanged handler.
        var carregado = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        modelo.PropertyChanged += (_, e) =>
        {
            // Only the change to Carregando = false completes the wait.
            if (e.PropertyName == nameof(modelo.Carregando) && !modelo.Carregando)
                carregado.TrySetResult();
        };

        var vista = new Vista();
        // Handing the model a view is what starts the loading.
        modelo.Mapa3DInterface = vista;
        // WaitAsync throws a TimeoutException if loading does not finish within ten seconds.
        await carregado.Task.WaitAsync(TimeSpan.FromSeconds(10));

        return (host, modelo, host.Get<MapaEmMemoria>().MapaDe(vista)!);
    }

    [Fact]
    public async Task HandedAMap_DrawsTheContourAndOneLayerPerSensor_ShowingTheCurrentOne()
    {
        var (_, modelo, mapa) = await Carregado();

        Assert.True(mapa.GradeVisivel);
        Assert.False(mapa.Perspectiva);
        var camadas = mapa.Camadas.Where(c => c.Tipo == LayerType.LayerPolygon).ToList();
        // The polygon layers are the contour with one polygon, then the distance layer, then the
        // speed layer, each with twelve polygons. Only the distance layer is shown at first, and
        // the model's Ranges come from its legend.
        Assert.Equal([1, 12, 12], camadas.Select(c => c.Poligonos.Count));
        Assert.Equal([true, true, false], camadas.Select(c => c.Visivel));
        Assert.Equal(Enumerable.Range(0, 12).Select(k => k / 2f), camadas[1].Poligonos.Select(p => p.Valor));
        Assert.IsType<NaturalJenkBreaks>(camadas[2].Legenda);
        Assert.Equal(camadas[1].Legenda!.GetRanges(), modelo.Ranges);
        // A single marker layer holds one image, which a tap later moves.
        Assert.Single(Assert.Single(mapa.Camadas, c => c.Tipo == LayerType.LayerMarkers).Imagens);

        var contorno = camadas[0].Poligonos[0].Poligono.PolyLine2D.Points;
        // The framing equals the bounding corners of the contour.
        Assert.Equal(contorno.Min(), mapa.Enquadramento.Min);
        Assert.Equal(contorno.Max(), mapa.Enquadramento.Max);

        // Two zoom-ins followed by one zoom-out must leave the zoom at 1.
        await Executar(modelo.ComandoZoomIn);
        await Executar(modelo.ComandoZoomIn);
        await Executar(modelo.ComandoZoomOut);
        Assert.Equal(1, mapa.Zoom);
    }

    [Fact]
    public async Task SensorAndLegendSwitch_ShowTheOtherLayerWithTheChosenLegend()
    {
        var (_, modelo, mapa) = await Carregado();
        var camadas = mapa.Camadas.Where(c => c.Tipo == LayerType.LayerPolygon).ToList();

        // Each change is assigned first and then applied by awaiting its task. After that the
        // speed layer must be shown and the distance layer hidden.
        modelo.SensorAtual = StringsNavegacao.VelocidadeNormal;
        await modelo.TaskAlterarSensor();
        modelo.LegendaAtual = StringsNavegacao.LegendaIntervalosIguais;
        await modelo.TaskAlterarLegenda();

        Assert.Equal([true, false, true], camadas.Select(c => c.Visivel));
        Assert.IsType<SameRange>(camadas[1].Legenda);
        // Speeds 5 to 16 in equal intervals of (16 − 5) / 5 = 2.2 make the first range run from 5
        // to 7.2.
        Assert.Equal((5f, 7.2f), (modelo.Ranges[0].StartRange, modelo.Ranges[0].EndRange));
    }

    /// <summary>Taps the map from the renderer's thread and waits until the popup shows or hides.</summary>
    private static async Task Tocar(ModeloApresentacaoMapaTrabalho modelo, MapaRenderizado mapa, double x, double y)
    {
        // A new source is made for each tap, and TrySetResult lets later PopupIsVisible events
        // pass over a source that has already completed.
        var popup = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        modelo.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(modelo.PopupIsVisible))
                popup.TrySetResult();
        };
        // Tocar delivers the tap the way the renderer would, so the model must take the result
        // back to the view's context.
        mapa.Tocar(new Vector2((float)x, (float)y));
        await popup.Task.WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task Tap_ShowsTheTappedPolygonsValues_OrHidesThePopupOutsideEveryPolygon_OnTheViewsContext()
    {
        var (host, modelo, mapa) = await Carregado();
        // Takes the centre of square 11 in the distance layer, whose values are speed 16 and
        // distance 5.5.
        var quadrado = mapa.Camadas.First(c => c.Tipo == LayerType.LayerPolygon && c.Poligonos.Count == 12).Poligonos[11].Poligono.Centroid();
        var foraDoContexto = new List<string?>();
        modelo.PropertyChanged += (_, e) =>
        {
            // Records any property change raised outside the host's SynchronizationContext; the
            // test expects none.
            if (SynchronizationContext.Current != host.Get<SynchronizationContext>())
                foraDoContexto.Add(e.PropertyName);
        };

        await Tocar(modelo, mapa, quadrado.X, quadrado.Y);

        Assert.True(modelo.PopupIsVisible);
        Assert.Equal(16f, modelo.Velocidade);
        Assert.Equal(5.5f, modelo.DistanciaLinha);
        // The marker moves to the tapped point.
        Assert.Equal((float)quadrado.X, (float)mapa.Camadas.Single(c => c.Tipo == LayerType.LayerMarkers).Imagens.Values.Single().Posicao.X);

        // A point far outside every polygon must hide the popup and reset the shown values to
        // zero.
        await Tocar(modelo, mapa, -500, -500);

        Assert.False(modelo.PopupIsVisible);
        Assert.Equal(0f, modelo.Velocidade);
        Assert.Empty(foraDoContexto);
    }

    [Fact]
    public async Task Finishing_UnregistersTheMap()
    {
        var (host, _, _) = await Carregado();

        // Popping the screen must remove its map from MapaEmMemoria.
        await host.Navegacao.PopAsync();

        Assert.Empty(host.Get<MapaEmMemoria>().Mapas);
    }

    [Fact]
    public async Task WithNoCurrentWork_RaisesTheInvalidWorkError()
    {
        // No TrabalhoAtual is set, so loading has no work to read.
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo);
        await host.Aplicativo.RelatorioMapa();
        var modelo = Assert.IsType<ModeloApresentacaoMapaTrabalho>(host.Navegacao.Current);
        var erro = new TaskCompletionSource<(string, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
        // ShowPopupErro carries a title and a message, which the test compares as one pair.
        modelo.ShowPopupErro += (_, e) => erro.TrySetResult(e);

        // Handing in a view starts the loading, and the loading raises the error.
        modelo.Mapa3DInterface = new Vista();

        Assert.Equal((StringsNavegacao.Erro, StringsNavegacao.IdentidadeDoTrabalhoInvalida), await erro.Task.WaitAsync(TimeSpan.FromSeconds(10)));
    }
}
