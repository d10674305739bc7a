// The start program: does the host's part only. It builds the container from the module's and the
// host's registrations, fills the in-memory store with one small work, runs one job of the app and
// prints the screen that job pushed as a view would show it.
//
//     dotnet run --project example -- <job> [kind]
using System.Numerics;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Hospedeiro;
using Solribex.Mapa;
using Solribex.Mapa.Mensagens.Mapas.Dados;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.DependencyInversion;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Maquina.ServicoDados;
using Solribex.Mathematics.Model.Geographic;
using Solribex.Presentation.View;
using Kind = Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos.IdentidadeConfiguracaoAplicativoNavegacao;

// Each job calls one abstract member of AplicativoVeiculo with no way to cancel it, and these keys
// are also what the usage text lists, so one new entry makes a job both runnable and documented.
var jobs = new Dictionary<string, Func<AplicativoVeiculo, Task>>
{
    ["navegacao"] = app => app.Navegacao(CancellationToken.None),
    ["configuracao"] = app => app.Configuracao("", CancellationToken.None),
    ["indicadores"] = app => app.RelatorioIndicadores(),
    ["mapa"] = app => app.RelatorioMapa(),
    ["alarmes"] = app => app.RelatorioAlarmes(),
};
Kind[] kinds = [Kind.Veiculo, Kind.VeiculoPilotoEletrico, Kind.VeiculoPilotoHidraulico];
// An unknown name makes FirstOrDefault return the enum's default, 0, which none of the three kinds
// equals, so the Contains check below rejects it; a real member left out of the array, such as
// Guia, fails the same way.
var kind = args.Length > 1 ? kinds.FirstOrDefault(k => k.ToString() == args[1]) : Kind.Veiculo;
// A missing job, an unknown job name or a rejected kind prints the usage to standard error and
// exits with 1 before the container is built.
if (args.Length == 0 || !jobs.TryGetValue(args[0], out var job) || !kinds.Contains(kind))
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <job> [kind]");
    Console.Error.WriteLine($"  jobs:  {string.Join(", ", jobs.Keys)}");
    Console.Error.WriteLine($"  kinds: {string.Join(", ", kinds)} (default {Kind.Veiculo})");
    return 1;
}

var services = new ServiceCollection();
// Order matters: in Microsoft.Extensions.DependencyInjection a service type registered twice
// resolves to its last registration, so whatever the host registers below replaces the module's
// choice for that type.
new VeiculoAplicativoModeloApresentacaoContainerRegistrations().Register(services);
new HospedeiroContainerRegistrations().Register(services);
using var provider = services.BuildServiceProvider();

// One work on this machine's device: the app as installed, the field, two sessions, alarms and telemetry.
var store = provider.GetRequiredService<ServicoDadosMaquina>();
var device = store.Dispositivo;
var work = new IdentidadeTrabalho(42);
var workByApp = new IdentidadeTrabalhoPorAplicacao(work, FabricaIdentidadeTipoAplicacao.Navegacao);
// Set before any job runs: SessaoDoDispositivo reads TrabalhoAtual from the store each time its
// Comando is read, and the map's contour drawing returns early when there is no work identity.
store.TrabalhoAtual = work;
// The app is stored with no parameters and the chosen kind as its default configuration;
// LerConfiguracao asks for this record by app identity and returns false when it finds none.
store.Adicionar(new DispositivoAplicativo(device, FabricaIdentidadeAplicativo.Navegacao, [], new ConfiguracaoPadraoAplicativo(kind)));

// Points in steps of 0.0001 degree (about 11 m) north and east of a corner near -22, -47.
static GeoPoint Ponto(double norte, double leste) => new(-22 + norte * 1e-4, -47 + leste * 1e-4);
// Five corners; when no UTM zone is set yet, the map takes its zone from the first one, Ponto(0,
// 0). For example, Ponto(30, 45) is (-21.997, -46.9955).
store.Adicionar(new ContornoTrabalho(work, [Ponto(0, 0), Ponto(0, 40), Ponto(30, 45), Ponto(45, 20), Ponto(30, -5)]));

var sessions = new[] { 1, 2 }.Select(n => new IdentidadeSessaoDeTrabalho(n, new IdentidadeDispositivoAplicando(device))).ToArray();
store.Adicionar(device, workByApp, [.. sessions.Select(s => new SessaoDeTrabalho(s))]);

// Twelve alarms, six a session, every third one summarized, seven minutes apart.
CodigoGeradorAlarme[] codes = [CodigoGeradorAlarme.PerdaDeSinalGPS, CodigoGeradorAlarme.VelocidadeLinearMaxima, CodigoGeradorAlarme.DesvioLinhaForaMeta, CodigoGeradorAlarme.AlarmeSinal];
var inicio = new DateTime(2026, 3, 5, 11, 0, 0, DateTimeKind.Utc);
// Alarm i goes to session i / 6 and gets code codes[i % 4] at inicio plus 7·i minutes; for
// example, i = 7 goes to session 2 as AlarmeSinal at 11:49.
var alarms = Enumerable.Range(0, 12).Select(i => (Numero: i, Sessao: sessions[i / 6],
    Identidade: new IdentidadeApontamentoAlarme(new IdentidadeAlarme((int)codes[i % codes.Length], FabricaIdentidadeTipoAplicacao.Navegacao), inicio.AddMinutes(7 * i)))).ToArray();
// Numbers 0, 1, 3, 4, 6, 7, 9 and 10 become eight detailed alarms, and the next line stores 2, 5,
// 8 and 11 as four summarized ones, so each number is stored once.
store.Adicionar(device, workByApp, [.. alarms.Where(a => a.Numero % 3 != 2).Select(a => new ApontamentoAlarme(a.Identidade, a.Sessao))]);
store.Adicionar(device, workByApp, [.. alarms.Where(a => a.Numero % 3 == 2).Select(a => new ApontamentoAlarmeResumido(a.Identidade, a.Sessao))]);

// Four passes of two sections each: eight small patches inside the field, each with its two readings.
store.Adicionar(device, workByApp, [.. Enumerable.Range(0, 4).Select(passada => new TelemetriaContinuaGeometria([.. Enumerable.Range(0, 2).Select(secao =>
{
    // Patch i = 2·pass + section starts 5 + 8·pass steps north and 5 + 12·section steps east, and
    // spans 6 by 10 steps; for example, pass 3, section 1 gives i = 7, covering north 29 to 35 and
    // east 17 to 27.
    var (norte, leste, i) = (5 + 8 * passada, 5 + 12 * secao, 2 * passada + secao);
    // The distance to line is (i % 3 − 1)·0.12 + 0.03·i and the speed is 5.5 + 0.75·i: i = 0 gives
    // −0.12 and 5.5, i = 7 gives 0.21 and 10.75, and the distances span −0.12 to 0.27.
    return new TelemetriaContinuaSecaoGeometria(
        [Ponto(norte, leste), Ponto(norte, leste + 10), Ponto(norte + 6, leste + 10), Ponto(norte + 6, leste)],
        new ColecaoValorSensor([new ValorSensor(FabricaIdentidadeSensorNavegacao.DistanciaLinha, (i % 3 - 1) * 0.12f + i * 0.03f),
            new ValorSensor(FabricaIdentidadeSensorNavegacao.Velocidade, 5.5f + 0.75f * i)]));
})]))]);

// The job, run through the app's abstraction as the host calls it.
var navigation = provider.GetRequiredService<NavigationController>();
Console.WriteLine($"job {args[0]}, kind {kind}");
await job(provider.GetRequiredService<AplicativoVeiculo>());
var tela = navigation.Current;
Console.WriteLine($"pushed: {tela?.GetType().Name ?? "(nothing)"}");
switch (tela)
{
    case ModeloApresentacaoNavegarCarrossel carrossel:
        Console.WriteLine($"  carousel \"{carrossel.Input?.Titulo}\": {string.Join(" | ", carrossel.Input?.Itens.Select(i => i.Titulo) ?? [])}");
        break;
    case ModeloApresentacaoListaDeAlarmes lista:
        Console.WriteLine($"  page {lista.CurrentPage} of {lista.TotalPages} ({lista.EscolhaGeral})");
        foreach (var alarme in lista.PaginacaoAlarmes)
            Console.WriteLine($"  {alarme.Name,-30} {alarme.Date} {alarme.Time}  {alarme.Prioridade}");
        Console.WriteLine($"  alarm kinds: {string.Join(" | ", lista.TiposDeAlarme)}");
        break;
    case ModeloApresentacaoMapaTrabalho mapa:
        await JogarMapa(mapa, provider.GetRequiredService<MapaEmMemoria>());
        break;
    default:
        Console.WriteLine($"  controller: {Controlador(tela)?.Identidade.ToString() ?? "(none)"}");
        break;
}

var dialogos = provider.GetRequiredService<MessageDialog>().Exibidas;
Console.WriteLine($"dialogs shown: {dialogos.Count}");
foreach (var (mensagem, titulo, nivel) in dialogos)
    Console.WriteLine($"  [{nivel}] {titulo}: {mensagem}");
return 0;

// The controller a guidance or report screen works with.
static ModeloControladorNavegacao? Controlador(object? tela) => tela switch
{
    ModeloApresentacaoControladorVeiculoIdentidade relatorio => relatorio.ModeloControlador,
    ModeloConfiguracaoVeiculo<ControladorVeiculoGuia> guia => guia.ModeloControlador,
    ModeloConfiguracaoVeiculo<ControladorVeiculoPilotoEletrico> eletrico => eletrico.ModeloControlador,
    ModeloConfiguracaoVeiculo<ControladorVeiculoPilotoHidraulico> hidraulico => hidraulico.ModeloControlador,
    _ => null,
};

// Plays the map view: hands the model a surface, waits for the load, reads the renderer, taps a patch.
static async Task JogarMapa(ModeloApresentacaoMapaTrabalho modelo, MapaEmMemoria renderizador)
{
    // RunContinuationsAsynchronously keeps the code after the await from running inline inside the
    // model's PropertyChanged handler when loading ends.
    var carregado = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
    // The handler is subscribed before the surface is assigned, so an end of loading raised after
    // that assignment is not missed; only a change that leaves Carregando false completes the
    // wait.
    modelo.PropertyChanged += (_, e) =>
    {
        if (e.PropertyName == nameof(modelo.Carregando) && !modelo.Carregando)
            carregado.TrySetResult();
    };
    modelo.ShowPopupErro += (_, erro) => Console.WriteLine($"  error popup: {erro.Titulo}: {erro.Mensagem}");

    var superficie = new Superficie();
    modelo.Mapa3DInterface = superficie;
    // WaitAsync throws TimeoutException if loading has not ended within ten seconds.
    await carregado.Task.WaitAsync(TimeSpan.FromSeconds(10));

    // The renderer is looked up by the same surface instance handed to the model; null means no
    // map was registered for that surface.
    var mapa = renderizador.MapaDe(superficie) ?? throw new InvalidOperationException("the map was not registered");
    foreach (var camada in mapa.Camadas)
        Console.WriteLine($"  layer {camada.Tipo}: visible {camada.Visivel}, {camada.Poligonos.Count} polygons{(camada.Legenda is null ? "" : ", with legend")}");
    Console.WriteLine($"  legend \"{modelo.LegendaAtual}\" of \"{modelo.SensorAtual}\":");
    foreach (var faixa in modelo.Ranges)
        Console.WriteLine($"    {faixa.StartRange,8:0.###} .. {faixa.EndRange,-8:0.###} #{faixa.Color.Red:X2}{faixa.Color.Green:X2}{faixa.Color.Blue:X2}");

    // This takes the last polygon of the first visible layer that has a legend, together with its
    // value; First throws if there is no such layer.
    var (poligono, valor) = mapa.Camadas.First(c => c.Visivel && c.Legenda != null).Poligonos[^1];
    var centro = poligono.Centroid();
    var popup = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
    // A second waiter completes on any change to PopupIsVisible, whether it turns on or off, so
    // the line printed below shows the state the tap left.
    modelo.PropertyChanged += (_, e) =>
    {
        if (e.PropertyName == nameof(modelo.PopupIsVisible))
            popup.TrySetResult();
    };
    // The tap goes to the polygon's centroid in the map's metre coordinates, narrowed to float for
    // Vector2.
    mapa.Tocar(new Vector2((float)centro.X, (float)centro.Y));
    await popup.Task.WaitAsync(TimeSpan.FromSeconds(10));
    Console.WriteLine($"  tap at ({centro.X:0.#}, {centro.Y:0.#}) m on a patch of value {valor:0.###}:");
    Console.WriteLine($"    popup visible {modelo.PopupIsVisible}, speed {modelo.Velocidade:0.###}, distance to line {modelo.DistanciaLinha:0.###}");
}

/// <summary>The view's map surface, as a view would hand it to the model.</summary>
sealed class Superficie : IMapa3DLight;
