/*
 * Drives the vehicle navigation app through the Host container. Each test calls Navegacao,
 * Configuracao or RelatorioIndicadores, then checks the model on top of the NavigationController,
 * that model's Input, and the messages the MessageDialog kept. Every test builds a new Host, so
 * the stack and the dialog start empty. Configurar must run before the call, because it stores the
 * app with its configuration kind for the machine's device; without it the app finds nothing
 * stored.
 */
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloBase;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloGuia;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;

namespace AplicativoNavegacao.Tests;

public class AplicativoVeiculoStartupTests
{
    [Fact]
    public async Task Navegacao_PushesTheGuidanceScreenOfTheConfiguredKind()
    {
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo);

        await host.Aplicativo.Navegacao(CancellationToken.None);

        Assert.IsType<ModeloApresentacaoConfiguracaoVeiculoGuia>(host.Navegacao.Current);
    }

    [Fact]
    public async Task Navegacao_ThrowsForAKindOutsideTheVehicleKinds()
    {
        // Guia is a navigation kind but not a vehicle kind. The call throws before any push, which
        // is why the stack stays empty.
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Guia);

        await Assert.ThrowsAsync<InvalidOperationException>(() => host.Aplicativo.Navegacao(CancellationToken.None));
        Assert.Empty(host.Navegacao.Stack);
    }

    [Fact]
    public async Task Navegacao_WithNoAppStored_ShowsTheWarningAndThrows()
    {
        // Configurar is not called, so the data service has no app for the device and the app
        // query answers null.
        var host = new Host();

        await Assert.ThrowsAsync<InvalidOperationException>(() => host.Aplicativo.Navegacao(CancellationToken.None));

        // Assert.Single also proves the warning is shown only once before the throw.
        var (mensagem, titulo, _) = Assert.Single(host.Dialogo.Exibidas);
        Assert.Equal("Configuração do aplicativo não inicializada.", mensagem);
        Assert.Equal("Configuração Inválida", titulo);
    }

    [Fact]
    public async Task Configuracao_PushesTheCarouselWhoseItemsPushTheirScreens()
    {
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo);
        await host.Aplicativo.Configuracao("", CancellationToken.None);
        // Configuracao pushes a carousel; its Input holds the items, each with a title and an
        // action.
        var carrossel = Assert.IsType<ModeloApresentacaoNavegarCarrossel>(host.Navegacao.Current);
        var itens = carrossel.Input!.Itens;

        // The order is checked as well, since the item actions below are reached by index.
        Assert.Equal(["Veículo", "Seções", "Barra de luz", "GPS"], itens.Select(i => i.Titulo));

        // Items are run one after another without popping. Each action pushes on the same stack,
        // so Current is always the screen the last item pushed.
        await itens[0].Acao();
        Assert.IsType<ModeloApresentacaoConfiguracaoGeralVeiculoGuia>(host.Navegacao.Current);

        await itens[1].Acao();
        var secoes = Assert.IsType<ModeloApresentacaoConfiguracaoSecao>(host.Navegacao.Current);
        // The sections screen is started with a one-element array: the controller type for
        // QuickControl, the kind the Veiculo configuration leads to.
        Assert.Equal([ServicoTipoControladorNavegacao.TipoControlador(IdentidadeTipoControladorNavegacao.QuickControl)], secoes.Input!);

        await itens[2].Acao();
        var barra = Assert.IsType<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo>(host.Navegacao.Current);
        Assert.Equal(IdentidadeTipoControladorNavegacao.QuickControl, barra.Input);

        await itens[3].Acao();
        // The GPS item pushes a second carousel. Its three items are zipped with the screen types
        // they must push, in that order.
        var gps = Assert.IsType<ModeloApresentacaoNavegarCarrossel>(host.Navegacao.Current).Input!.Itens;
        Assert.Equal(3, gps.Length);
        foreach (var (item, tela) in gps.Zip([typeof(ModeloApresentacaoDeslocamentoLateral), typeof(ModeloApresentacaoInformacoesGps), typeof(ModeloApresentacaoConfiguracaoGpsVeiculoGuia)]))
        {
            await item.Acao();
            Assert.IsType(tela, host.Navegacao.Current);
        }
    }

    /// <summary>
    /// For the two autopilot kinds, the vehicle item only shows a message that names the pilot.
    /// </summary>
    [Theory]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoEletrico, "Configurações de veículo não disponíveis para o Piloto Elétrico.")]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoHidraulico, "Configurações de veículo não disponíveis para o Piloto Hidráulico.")]
    public async Task Configuracao_VehicleItemOfAnAutopilot_ShowsItsWarningAndPushesNothing(IdentidadeConfiguracaoAplicativoNavegacao configuracao, string aviso)
    {
        var host = new Host().Configurar(configuracao);
        await host.Aplicativo.Configuracao("", CancellationToken.None);
        var carrossel = host.Navegacao.Current;

        await ((ModeloApresentacaoNavegarCarrossel)carrossel!).Input!.Itens[0].Acao();

        // Assert.Same proves the carousel pushed earlier is still on top, so the item pushed
        // nothing.
        Assert.Same(carrossel, host.Navegacao.Current);
        Assert.Equal(aviso, Assert.Single(host.Dialogo.Exibidas).Mensagem);
    }

    [Fact]
    public async Task RelatorioIndicadores_PushesTheReportForTheNavigationController()
    {
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo);

        await host.Aplicativo.RelatorioIndicadores();

        var relatorio = Assert.IsType<ModeloApresentacaoRelatorioTrabalho>(host.Navegacao.Current);
        Assert.Equal(IdentidadeTipoControladorNavegacao.QuickControl, relatorio.Input);
        // The report holds the same controller instance the container hands out, not a new one.
        Assert.Same(host.Get<ControladorVeiculoGuia>(), relatorio.ModeloControlador);
    }
}
