/*
 * Tests how the navigation application model reads its configuration from the message bus.
 * Instalado seeds a fresh host with one navigation application that has a single parameter and a
 * chosen configuration kind, and then builds the model on that host's Bus. Each test calls
 * LerConfiguracao and checks the resulting kind, the controller types and the parameter
 * collections. The nested Modelo subclass exposes the protected ObterParametrosEditaveis, so the
 * test can see the editable parameters the model would hand back.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados.Parametros;
using Cadastro = Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro;

namespace AplicativoNavegacao.Tests;

public class ModeloAplicativoNavegacaoTests
{
    /// <summary>
    /// The subclass passes its own new SynchronizationContext and adds nothing but a public route
    /// to ObterParametrosEditaveis.
    /// </summary>
    private sealed class Modelo(Bus bus) : Cadastro.ModeloAplicativoNavegacao(bus, new SynchronizationContext())
    {
        public ColecaoParametroAplicativo Editaveis() => ObterParametrosEditaveis();
    }

    /// <summary>
    /// Registers the application on the host's own device with LarguraImplemento set to "12" and
    /// the given configuration as its default, so the model has exactly one application to read.
    /// </summary>
    private static Modelo Instalado(IdentidadeConfiguracaoAplicativoNavegacao configuracao)
    {
        var host = new Host();
        host.Dados.Adicionar(new DispositivoAplicativo(host.Dados.Dispositivo, FabricaIdentidadeAplicativo.Navegacao,
            [new ParametroAplicativo("LarguraImplemento", "12")], new ConfiguracaoPadraoAplicativo(configuracao)));
        return new Modelo(host.Get<Bus>());
    }

    [Theory]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo, IdentidadeTipoControladorNavegacao.QuickControl)]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoEletrico, IdentidadeTipoControladorNavegacao.QuickControlPilotoEletrico)]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoHidraulico, IdentidadeTipoControladorNavegacao.QuickControlPilotoHidraulico)]
    public async Task LerConfiguracao_SetsTheKindItsOneControllerTypeAndAnEditableCopy(IdentidadeConfiguracaoAplicativoNavegacao configuracao, IdentidadeTipoControladorNavegacao tipo)
    {
        var modelo = Instalado(configuracao);

        Assert.True(await modelo.LerConfiguracao());

        Assert.Equal(configuracao, modelo.IdentidadeConfiguracaoAplicativoNavegacao);
        // Each vehicle kind must yield a list holding exactly one controller type; for example,
        // VeiculoPilotoHidraulico yields QuickControlPilotoHidraulico.
        Assert.Equal([ServicoTipoControladorNavegacao.TipoControlador(tipo)], modelo.IdentidadesTiposControlador);
        // Changing the editable copy to "14" while Parametros still reads "12" shows that the two
        // collections do not share storage.
        modelo.ParametrosEditaveis!.Valores["LarguraImplemento"] = "14";
        Assert.Equal("12", modelo.Parametros!.Valores["LarguraImplemento"]);
        // The editable parameters handed back hold only the one parameter, and it carries the
        // edited value.
        Assert.Equal(new ParametroAplicativo("LarguraImplemento", "14"), Assert.Single(modelo.Editaveis()));
    }

    [Fact]
    public async Task LerConfiguracao_FailsForAKindOutsideTheVehicleKinds()
    {
        // PilotoEletrico is not one of the three vehicle kinds, so reading it must throw and leave
        // the controller type list empty.
        var modelo = Instalado(IdentidadeConfiguracaoAplicativoNavegacao.PilotoEletrico);

        await Assert.ThrowsAsync<InvalidOperationException>(modelo.LerConfiguracao);
        Assert.Empty(modelo.IdentidadesTiposControlador);
    }
}
