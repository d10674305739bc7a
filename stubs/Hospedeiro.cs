// Stand-in for the host program's own registrations: the services a host hands the module (bus,
// data service, map renderer, navigation, dialogs, synchronization context, presenters, factories)
// and the sibling controller module's controllers and screens.
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Infraestrutura.Dependency;
using Solribex.Mapa;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioControlador.Controladores;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloBase;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloGuia;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Maquina.ServicoDados;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Hospedeiro
{
    public sealed class HospedeiroContainerRegistrations : ContainerBuilder
    {
        public override void Register(IServiceCollection services)
        {
            services.AddSingleton<ServicoDadosMaquina>();
            services.AddSingleton<MapaEmMemoria>();
            services.AddSingleton(provider =>
            {
                var bus = new Bus();
                provider.GetRequiredService<ServicoDadosMaquina>().Registrar(bus);
                provider.GetRequiredService<MapaEmMemoria>().Registrar(bus);
                bus.Registrar<ObterModeloControladorNavegacao>(m =>
                    provider.GetServices<ModeloControladorNavegacao>().FirstOrDefault(c => c.Identidade == m.Identidade));
                return bus;
            });
            services.AddSingleton(new SynchronizationContext());
            services.AddSingleton<NavigationController>();
            services.AddSingleton<MessageDialog>();
            services.AddSingleton<OpenShapeFileDialog>();
            services.AddTransient(typeof(Factory<>));
            services.AddTransient(typeof(PresenterBase<,,>));

            services.AddSingleton<SessaoDoDispositivo>();
            AddControlador<ControladorVeiculoGuia>(services);
            AddControlador<ControladorVeiculoPilotoEletrico>(services);
            AddControlador<ControladorVeiculoPilotoHidraulico>(services);

            services.AddTransient<ModeloApresentacaoNavegarRelatorio>();
            services.AddTransient<ModeloApresentacaoNavegarCarrossel>();
            services.AddTransient<ModeloApresentacaoInformacoesGps>();
            services.AddTransient<ModeloApresentacaoConfiguracaoGeralVeiculoGuia>();
            services.AddTransient<ModeloApresentacaoConfiguracaoGpsVeiculoGuia>();
            services.AddTransient<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo>();
            services.AddTransient<ModeloApresentacaoDeslocamentoLateral>();
            services.AddTransient<ModeloApresentacaoConfiguracaoSecao>();
        }

        private static void AddControlador<T>(IServiceCollection services) where T : ModeloControladorNavegacao
        {
            services.AddSingleton<T>();
            services.AddSingleton<ModeloControladorNavegacao>(provider => provider.GetRequiredService<T>());
        }
    }
}
