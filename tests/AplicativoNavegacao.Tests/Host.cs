using Microsoft.Extensions.DependencyInjection;
using Solribex.Hospedeiro;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.DependencyInversion;
using Solribex.Maquina.ServicoDados;
using Solribex.Presentation.View;

namespace AplicativoNavegacao.Tests;

/// <summary>The host's part: the module's registrations beside the stand-ins', and the app resolved by its abstraction.</summary>
internal sealed class Host
{
    public Host()
    {
        var services = new ServiceCollection();
        new VeiculoAplicativoModeloApresentacaoContainerRegistrations().Register(services);
        new HospedeiroContainerRegistrations().Register(services);
        services.AddSingleton<SynchronizationContext>(new ContextoVista());
        Provider = services.BuildServiceProvider();
    }

    public ServiceProvider Provider { get; }

    public T Get<T>() where T : notnull => Provider.GetRequiredService<T>();

    public AplicativoVeiculo Aplicativo => Get<AplicativoVeiculo>();

    public ServicoDadosMaquina Dados => Get<ServicoDadosMaquina>();

    public NavigationController Navegacao => Get<NavigationController>();

    public MessageDialog Dialogo => Get<MessageDialog>();

    /// <summary>Installs the navigation app on this machine's device with the given configuration.</summary>
    public Host Configurar(IdentidadeConfiguracaoAplicativoNavegacao configuracao)
    {
        Dados.Adicionar(new DispositivoAplicativo(Dados.Dispositivo, FabricaIdentidadeAplicativo.Navegacao, [], new ConfiguracaoPadraoAplicativo(configuracao)));
        return this;
    }
}

/// <summary>The view's context: runs what is posted to it on the pool, as the current context there.</summary>
internal sealed class ContextoVista : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object? state) => base.Post(_ =>
    {
        SetSynchronizationContext(this);
        try { d(state); }
        finally { SetSynchronizationContext(null); }
    }, state);
}
