/*
 * Opens the vehicle application's navigation, configuration and report screens by pushing
 * presenters onto a navigation controller, based on configuration read into a model that is
 * created from the bus. Navegacao picks one of three guide screens from the configured application
 * identity. Configuracao builds a carousel menu whose GPS entry opens a second carousel. The three
 * report methods push report, map and alarm screens for the controller type whose application type
 * is Navegacao. All methods share the model that LerConfiguracao fills: Navegacao and Configuracao
 * read it on every call, while the report methods read only when the controller type list is null
 * or empty.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Mapa.Mensagens.Marker;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarSessaoDoDispositivo;
using Solribex.Maquina.Cadastro.ModeloAplicacao;
using Solribex.Maquina.Cadastro.Mensagens.ModuloBase.Navegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloBase;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloGuia;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados.MapaTrabalho;
using Solribex.Maquina.Mensagens.ModuloAplicativo.TiposNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Framework.Aplicacao.Mensagens;
using Solribex.Maquina.Mensagens.ModuloMapaTrabalho.MapaTrabalho;
using Solribex.Maquina.Mensagens.ModuloMapaTrabalho.MapaTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloMapaTrabalho.MapaTrabalho.Dados.Relatorios;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao
{
    /// <summary>
    /// Each entry point builds its presenter from a factory when it runs, so every push gets a new
    /// presenter. The base class receives the navigation controller and the report-navigation
    /// factory, and this class keeps neither of those for its own use beyond the controller.
    /// </summary>
    public class AplicativoVeiculoStartup : AplicativoVeiculo, System.IDisposable
    {
        /// <summary>
        /// Shows warnings when reading the configuration fails and when the chosen controller type
        /// has no vehicle settings screen.
        /// </summary>
        private readonly MessageDialog messageDialog;
        /// <summary>
        /// The same controller is passed to the base class and is disposed in Dispose, so this
        /// instance ends its lifetime as well.
        /// </summary>
        private readonly NavigationController navigationController;
        /// <summary>
        /// In each factory type, the second type argument of PresenterBase matches the value given
        /// alongside the presenter in PushAsync, such as a controller type or an array of
        /// controller types; Void marks a screen pushed with no input.
        /// </summary>
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoGeralVeiculoGuia, Void, Void>> fabricaApresentacaoConfiguracaoVeiculoVeiculo;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoGpsVeiculoGuia, Void, Void>> fabricaApresentacaoConfiguracaoGpsVeiculoGuia;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo;
        private readonly Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps;
        private readonly Factory<PresenterBase<ModeloApresentacaoDeslocamentoLateral, Void, Void>> fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeTipoControlador[], Void>> fabricaApresentacaoConfiguracaoSecao;
        private readonly Factory<PresenterBase<ModeloApresentacaoNavegarCarrossel, EntradaNavegarCarrossel, Void>> fabricaNavegacaoCarrossel;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoGuia, Void, Void>> fabricaApresentacaoVeiculoGuia;
        private readonly Factory<PresenterBase<ModeloApresentacaoRelatorioTrabalho, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoRelatorio;
        private readonly Factory<PresenterBase<ModeloApresentacaoMapaTrabalho, IdentidadeTipoControladorNavegacao, Void>> fabricaMapaTrabalho;
        private readonly Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico, Void, Void>> fabricaApresentacaoVeiculoPilotoEletrico;
        private readonly Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico, Void, Void>> fabricaApresentacaoVeiculoPilotoHidraulico;
        /// <summary>
        /// Holds the configured application identity and the list of controller types, and all
        /// entry points read from it. It is created in the constructor and disposed in Dispose.
        /// </summary>
        private readonly Cadastro.ModeloAplicativoNavegacao modeloAplicativoVeiculo;

        /// <summary>
        /// The report-navigation factory is only forwarded to the base class and is not stored in a
        /// field here.
        /// </summary>
        public AplicativoVeiculoStartup(
            Bus bus,
            SynchronizationContext synchronizationContext,
            MessageDialog messageDialog,
            NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoGeralVeiculoGuia, Void, Void>> fabricaApresentacaoConfiguracaoVeiculoVeiculo,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoGpsVeiculoGuia, Void, Void>> fabricaApresentacaoConfiguracaoGpsVeiculoGuia,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo,
            Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps,
            Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes,
            Factory<PresenterBase<ModeloApresentacaoRelatorioTrabalho, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoRelatorio,
            Factory<PresenterBase<ModeloApresentacaoDeslocamentoLateral, Void, Void>> fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoSecao, IdentidadeTipoControlador[], Void>> fabricaApresentacaoConfiguracaoSecao,
            Factory<PresenterBase<ModeloApresentacaoNavegarRelatorio, EntradaNavegarRelatorio, Void>> fabricaTaskNavegarRelatorio,
            Factory<PresenterBase<ModeloApresentacaoNavegarCarrossel, EntradaNavegarCarrossel, Void>> fabricaNavegacaoCarrossel,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoGuia, Void, Void>> fabricaApresentacaoVeiculoGuia,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico, Void, Void>> fabricaApresentacaoVeiculoPilotoEletrico,
            Factory<PresenterBase<ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico, Void, Void>> fabricaApresentacaoVeiculoPilotoHidraulico,
            Factory<PresenterBase<ModeloApresentacaoMapaTrabalho, IdentidadeTipoControladorNavegacao, Void>> fabricaMapaTrabalho)
            : base(navigationController, fabricaTaskNavegarRelatorio)
        {
            this.messageDialog = messageDialog;
            this.navigationController = navigationController;
            this.fabricaApresentacaoConfiguracaoVeiculoVeiculo = fabricaApresentacaoConfiguracaoVeiculoVeiculo;
            this.fabricaApresentacaoConfiguracaoGpsVeiculoGuia = fabricaApresentacaoConfiguracaoGpsVeiculoGuia;
            this.fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo = fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo;
            this.fabricaApresentacaoInformacoesGps = fabricaApresentacaoInformacoesGps;
            this.fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps = fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps;
            this.fabricaApresentacaoConfiguracaoSecao = fabricaApresentacaoConfiguracaoSecao;
            this.fabricaApresentacaoRelatorio = fabricaApresentacaoRelatorio;
            this.fabricaNavegacaoCarrossel = fabricaNavegacaoCarrossel;
            this.fabricaApresentacaoVeiculoGuia = fabricaApresentacaoVeiculoGuia;
            this.fabricaApresentacaoListaDeAlarmes = fabricaApresentacaoListaDeAlarmes;
            this.fabricaApresentacaoVeiculoPilotoEletrico = fabricaApresentacaoVeiculoPilotoEletrico;
            this.fabricaApresentacaoVeiculoPilotoHidraulico = fabricaApresentacaoVeiculoPilotoHidraulico;
            this.fabricaMapaTrabalho = fabricaMapaTrabalho;
            // The bus and synchronization context are used only to build this model and are not
            // kept otherwise.
            modeloAplicativoVeiculo = new Cadastro.ModeloAplicativoNavegacao(bus, synchronizationContext);
        }

        /// <summary>
        /// Reads the configuration again on every call, so a changed application identity is used
        /// the next time navigation starts.
        /// </summary>
        public override async Task Navegacao(CancellationToken cancellationToken)
        {
            // A failed read only shows a warning and does not stop the method, so the switch below
            // still runs on whatever identity the model holds.
            await LerConfiguracao().WithSync();

            // Each of the three supported identities maps to one guide presenter, pushed with no
            // input. For example, VeiculoPilotoEletrico opens the electric pilot vehicle screen.
            switch (modeloAplicativoVeiculo.IdentidadeConfiguracaoAplicativoNavegacao)
            {
                case IdentidadeConfiguracaoAplicativoNavegacao.Veiculo:
                    await navigationController.PushAsync(
                        fabricaApresentacaoVeiculoGuia.Create()
                        ).WithSync();
                    break;
                case IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoEletrico:
                    await navigationController.PushAsync(
                        fabricaApresentacaoVeiculoPilotoEletrico.Create()
                        ).WithSync();
                    break;
                case IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoHidraulico:
                    await navigationController.PushAsync(
                        fabricaApresentacaoVeiculoPilotoHidraulico.Create()
                        ).WithSync();
                    break;
                // Any other identity throws when navigation starts, and no screen is pushed.
                default:
                    throw new System.InvalidOperationException($"Configuração do aplicativo Veiculo não suportada: {modeloAplicativoVeiculo.IdentidadeConfiguracaoAplicativoNavegacao}.");
            }
        }

        /// <summary>
        /// Builds a two-level menu. The top carousel has vehicle, sections, light bar and GPS
        /// entries, and choosing GPS pushes a second carousel with three GPS screens. The
        /// controller type is looked up once, before the menu is built, and the entries' actions
        /// capture it.
        /// </summary>
        public override async Task Configuracao(string trabalho, CancellationToken cancellationToken)
        {
            await LerConfiguracao().WithSync();
            // First throws InvalidOperationException when no controller type has the Navegacao
            // application type, so this needs LerConfiguracao to have filled the list. A failed
            // read only shows a warning, so the method then stops here.
            var idTipoControlador = modeloAplicativoVeiculo.IdentidadesTiposControlador.First(x => x.IdentidadeTipoAplicacao == FabricaIdentidadeTipoAplicacao.Navegacao);

            // The GPS item is declared first so it can be placed last in the top-level array. Its
            // action builds its sub-items only when it is chosen, so each choice creates a new
            // item array.
            ItemNavegarCarrossel menuGps = new ItemNavegarCarrossel(
                "GPS",
                async () =>
                {
                    // Each GPS entry pushes its own presenter with no input: lateral offset,
                    // antenna information and the GPS buffer settings.
                    ItemNavegarCarrossel[] itemsGps =
                    {
                        new ItemNavegarCarrossel(
                            StringsNavegacao.DeslocamentoLateral,
                            async () => await navigationController.PushAsync(fabricaApresentacaoConfiguracaoDeslocamentoAntenaGps.Create()).WithSync(),
                            "Deslocamento",
                            true
                        ),
                        new ItemNavegarCarrossel(StringsNavegacao.InformacaoAntena, async () => await navigationController.PushAsync(fabricaApresentacaoInformacoesGps.Create()).WithSync(), "InformacaoGps", true),
                        new ItemNavegarCarrossel(
                            StringsNavegacao.Buffer,
                            async () => await navigationController.PushAsync(fabricaApresentacaoConfiguracaoGpsVeiculoGuia.Create()).WithSync(),
                            "IconGps2",
                            true
                        )
                    };

                    // Create returns a new carousel presenter, so the GPS carousel opens above the
                    // configuration carousel that is already on screen.
                    await navigationController.PushAsync(fabricaNavegacaoCarrossel.Create(), new EntradaNavegarCarrossel(
                        "GPS", itemsGps
                    )).WithSync();
                },
                "IconGps2",
                true
            );

            // The first three entries take a pair of image resource paths, while the GPS entry
            // takes a single icon name. The sections entry calls ToArray when it is chosen, so the
            // sections screen gets a snapshot of every controller type in the model at that
            // moment, not just the Navegacao one.
            ItemNavegarCarrossel[] items =
            {
                new ItemNavegarCarrossel(StringsNavegacao.Veiculo,
                    async () =>
                    {
                        // Valor is an int, so each case casts the enum value to compare. For
                        // example, a Valor equal to QuickControl pushes the general vehicle guide
                        // screen, while either pilot type only shows a warning and pushes nothing.
                        switch (idTipoControlador.Valor)
                        {
                            // The presenter type is named explicitly here; the general vehicle
                            // screen is pushed with no input.
                            case (int)IdentidadeTipoControladorNavegacao.QuickControl:
                                await navigationController.PushAsync<ModeloApresentacaoConfiguracaoGeralVeiculoGuia>(
                                    fabricaApresentacaoConfiguracaoVeiculoVeiculo.Create()
                                ).WithSync();
                                break;
                            // The electric pilot has no vehicle settings screen, so a warning
                            // dialog replaces navigation and the user stays on the carousel.
                            case (int)IdentidadeTipoControladorNavegacao.QuickControlPilotoEletrico:
                                await messageDialog.ShowAsync(
                                    "Configurações de veículo não disponíveis para o Piloto Elétrico.",
                                    "Configurações Indisponíveis",
                                    EventLevel.Warning).WithSync();
                                break;
                            // The hydraulic pilot is handled like the electric pilot: a warning
                            // only.
                            case (int)IdentidadeTipoControladorNavegacao.QuickControlPilotoHidraulico:
                                await messageDialog.ShowAsync(
                                    "Configurações de veículo não disponíveis para o Piloto Hidráulico.",
                                    "Configurações Indisponíveis",
                                    EventLevel.Warning).WithSync();
                                break;
                            // An unknown controller type does not throw while the menu is built;
                            // it throws only when the vehicle entry is chosen.
                            default:
                                throw new System.InvalidOperationException($"Identidade de Configuração de Aplicativo Veículo desconhecida: {modeloAplicativoVeiculo.IdentidadeConfiguracaoAplicativoNavegacao}");
                        }
                    },           
                    "avares://Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao/Assets/ConfigVeiculoWhite.png",
                    "avares://Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao/Assets/ConfigVeiculoBlack.png",
                    true),
                new ItemNavegarCarrossel(StringsNavegacao.Secoes,
                    async () => await navigationController.PushAsync(
                        fabricaApresentacaoConfiguracaoSecao.Create(),
                        modeloAplicativoVeiculo.IdentidadesTiposControlador.ToArray()
                    ).WithSync(),
                    "avares://Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao/Assets/ConfigSecoesWhite.png",
                    "avares://Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao/Assets/ConfigSecoesBlack.png",
                    true),
                new ItemNavegarCarrossel(StringsNavegacao.BarraDeLuz,
                    async () =>
                    {
                        // The int Valor is cast back to the navigation controller enum, so the
                        // light bar screen receives the same controller type that the vehicle
                        // entry switches on.
                        await navigationController.PushAsync(
                            fabricaApresentacaoConfiguracaoBarraDeLuzVeiculo.Create(),
                            (IdentidadeTipoControladorNavegacao)idTipoControlador.Valor
                        ).WithSync();
                    },
                    "avares://Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao/Assets/ConfigBarraDeLuzWhite.png",
                    "avares://Solribex.Maquina.Controladores.ControladorNavegacao.Apresentacao/Assets/ConfigBarraDeLuzBlack.png",
                    true),
                menuGps
            };

            // The top-level carousel is pushed last, after all its entries exist, under the
            // Configurar title.
            await navigationController.PushAsync(fabricaNavegacaoCarrossel.Create(), new EntradaNavegarCarrossel(
                    StringsNavegacao.Configurar, items
                )
            ).WithSync();
        }

        /// <summary>
        /// Unlike Navegacao and Configuracao, this reads only when the list is null or empty, so a
        /// list that is already loaded is reused without being refreshed.
        /// </summary>
        public override async Task RelatorioIndicadores()
        {
            if(modeloAplicativoVeiculo.IdentidadesTiposControlador is null || 
                modeloAplicativoVeiculo.IdentidadesTiposControlador.Count <= 0)
                await LerConfiguracao().WithSync();
            // This lookup uses the Navegacao application type, as Configuracao does. First throws
            // when no entry matches, including when the re-read above still left the list empty.
            var idTipoControlador = modeloAplicativoVeiculo.IdentidadesTiposControlador.First(x => x.IdentidadeTipoAplicacao == FabricaIdentidadeTipoAplicacao.Navegacao);
            // The report screen receives the controller type as its input, cast from the int
            // Valor.
            await navigationController.PushAsync(fabricaApresentacaoRelatorio.Create(),
                (IdentidadeTipoControladorNavegacao)idTipoControlador.Valor
                ).WithSync();

        }

        /// <summary>
        /// Follows the same pattern as RelatorioIndicadores, but pushes the work map screen.
        /// </summary>
        public override async Task RelatorioMapa()
        {
            if (modeloAplicativoVeiculo.IdentidadesTiposControlador is null ||
                modeloAplicativoVeiculo.IdentidadesTiposControlador.Count <= 0)
                await LerConfiguracao().WithSync();
            // As in the other report methods, First throws when no controller type has the
            // Navegacao application type.
            var idTipoControlador = modeloAplicativoVeiculo.IdentidadesTiposControlador.First(x => x.IdentidadeTipoAplicacao == FabricaIdentidadeTipoAplicacao.Navegacao);
            await navigationController.PushAsync(fabricaMapaTrabalho.Create(),
                (IdentidadeTipoControladorNavegacao)idTipoControlador.Valor
                ).WithSync();
        }

        /// <summary>
        /// Follows the same pattern as RelatorioIndicadores, but pushes the alarm list screen.
        /// </summary>
        public override async Task RelatorioAlarmes()
        {
            if (modeloAplicativoVeiculo.IdentidadesTiposControlador is null ||
                modeloAplicativoVeiculo.IdentidadesTiposControlador.Count <= 0)
                await LerConfiguracao().WithSync();

            // The lookup matches the other report methods, so all three report screens receive the
            // same controller type.
            var idTipoControlador = modeloAplicativoVeiculo.IdentidadesTiposControlador.First(x => x.IdentidadeTipoAplicacao == FabricaIdentidadeTipoAplicacao.Navegacao);

            await navigationController.PushAsync(fabricaApresentacaoListaDeAlarmes.Create(),
                (IdentidadeTipoControladorNavegacao)idTipoControlador.Valor
                ).WithSync();
        }

        /// <summary>
        /// Disposes the injected navigation controller first and then the model this instance
        /// created.
        /// </summary>
        public void Dispose()
        {
            navigationController.Dispose();
            modeloAplicativoVeiculo.Dispose();
        }

        /// <summary>
        /// The model's read reports success as a bool. On false, a warning dialog is shown and no
        /// exception is raised, so callers go on with the model's current contents. Any caller that
        /// then calls First on an empty list fails there.
        /// </summary>
        private async Task LerConfiguracao()
        {
            if (!await modeloAplicativoVeiculo.LerConfiguracao().WithSync())
                await messageDialog.ShowAsync(
                    "Configuração do aplicativo não inicializada.",
                    "Configuração Inválida",
                    EventLevel.Warning).WithSync();
        }
    }

}
