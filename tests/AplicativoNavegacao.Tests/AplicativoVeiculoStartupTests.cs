using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;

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
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Guia);

        await Assert.ThrowsAsync<InvalidOperationException>(() => host.Aplicativo.Navegacao(CancellationToken.None));
        Assert.Empty(host.Navegacao.Stack);
    }
}
