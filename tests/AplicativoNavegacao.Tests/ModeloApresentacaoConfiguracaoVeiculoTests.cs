/*
 * For each vehicle configuration, opens the navigation app on a configured host and checks which
 * screen it lands on. It drives the matching controller's commands, then follows the screen's
 * alarm and GPS commands to their screens. Executar is shared with the other test classes through
 * using static and is how every test here awaits a command to the end.
 */
using System.Windows.Input;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Presentation.View;

namespace AplicativoNavegacao.Tests;

public class ModeloApresentacaoConfiguracaoVeiculoTests
{
    /// <summary>
    /// Awaits ExecuteAsync so the test resumes only after the command's work is done;
    /// ICommand.Execute alone would return without waiting. A command that is not a
    /// SynchronizedCommand fails the cast, and a null one fails with a NullReferenceException.
    /// </summary>
    internal static Task Executar(ICommand? comando) => ((SynchronizedCommand)comando!).ExecuteAsync();

    [Theory]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo, typeof(ModeloApresentacaoConfiguracaoVeiculoGuia), typeof(ControladorVeiculoGuia))]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoEletrico, typeof(ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico), typeof(ControladorVeiculoPilotoEletrico))]
    [InlineData(IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoHidraulico, typeof(ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico), typeof(ControladorVeiculoPilotoHidraulico))]
    public async Task VehicleScreen_WiresItsControllerAndPushesItsAlarmsAndGps(IdentidadeConfiguracaoAplicativoNavegacao configuracao, Type tela, Type tipoControlador)
    {
        var host = new Host().Configurar(configuracao);
        await host.Aplicativo.Navegacao(CancellationToken.None);
        Assert.IsType(tela, host.Navegacao.Current);
        // dynamic lets the same command names be read off all three screen types.
        dynamic modelo = host.Navegacao.Current!;
        // The controller is taken from the host's provider by its concrete type, and the alarm
        // check below uses Assert.Same to prove the screen works with this same instance.
        var controlador = (ModeloControladorVeiculoGenerico)host.Provider.GetService(tipoControlador)!;

        // After one run of each command, the controller must report itself on, the contour on and
        // the line at 1.
        await Executar(controlador.ComandoAlterarStatusControlador);
        await Executar(controlador.ComandoAlterarContorno);
        await Executar(controlador.ControlLinhas!.ComandoAlterarLinha);
        Assert.True(controlador.Ligado);
        Assert.True(controlador.ContornoLigado);
        Assert.Equal(1, controlador.Linha);

        await Executar(modelo.ComandoTelaAlarmes);
        var alarmes = Assert.IsType<ModeloApresentacaoListaDeAlarmes>(host.Navegacao.Current);
        // The alarm list opened from the vehicle screen takes the controller's identity as its
        // input.
        Assert.Equal(controlador.Identidade, alarmes.Input);
        Assert.Same(controlador, alarmes.ModeloControlador);

        await Executar(modelo.ComandoTelaInformacaoGps);
        Assert.IsType<ModeloApresentacaoInformacoesGps>(host.Navegacao.Current);
    }
}
