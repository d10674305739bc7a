// Stand-in for the sibling navigation controller module: its display strings, the three vehicle
// controllers, the screen bases this module derives from, and the settings screens it only pushes.
using System.Windows.Input;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Cadastro.ModeloAplicacao;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioControlador.Controladores;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao
{
    /// <summary>The navigation screens' display strings.</summary>
    public static class StringsNavegacao
    {
        public static string AltaPrioridade => "Alta";
        public static string ApresentacaoRelatorioGeral => "Geral";
        public static string ApresentacaoRelatorioSessaoAtual => "Sessão atual";
        public static string BaixaPrioridade => "Baixa";
        public static string Bandeira => "Bandeira";
        public static string BarraDeLuz => "Barra de luz";
        public static string Buffer => "Buffer";
        public static string Configurar => "Configurar";
        public static string DeslocamentoLateral => "Deslocamento lateral";
        public static string DesvioLinhaForaMeta => "Desvio da linha fora da meta";
        public static string DistanciaDaLinha => "Distância da linha";
        public static string Erro => "Erro";
        public static string ErroPiloto => "Erro no piloto";
        public static string IdentidadeDoTrabalhoInvalida => "Identidade do trabalho inválida.";
        public static string InformacaoAntena => "Informação da antena";
        public static string LegendaDesvioPadrao => "Desvio padrão";
        public static string LegendaIntervalosIguais => "Intervalos iguais";
        public static string LegendaQuantis => "Quantis";
        public static string LegendaQuebrasNaturais => "Quebras naturais";
        public static string MediaPrioridade => "Média";
        public static string MudaSolucaoGps => "Mudança de solução do GPS";
        public static string NaoFoiPossivelCadastrarOMapa => "Não foi possível cadastrar o mapa.";
        public static string NaoFoiPossivelDescadastratOMapa => "Não foi possível descadastrar o mapa.";
        public static string PerdaDeSinalGPS => "Perda de sinal do GPS";
        public static string PilotoNaoCalibrado => "Piloto não calibrado";
        public static string PilotoSemComunicacao => "Piloto sem comunicação";
        public static string Secoes => "Seções";
        public static string SessoesDeTrabalhoNaoEncontradas => "Sessões de trabalho não encontradas.";
        public static string SistemaCalibrado => "Sistema calibrado";
        public static string Telemetria => "Telemetria";
        public static string TempoProcesamento => "Tempo de processamento";
        public static string Veiculo => "Veículo";
        public static string VelocidadeAngularMaxima => "Velocidade angular máxima";
        public static string VelocidadeMaxima => "Velocidade máxima";
        public static string VelocidadeMinima => "Velocidade mínima";
        public static string VelocidadeNormal => "Velocidade";
        public static string Warning => "Aviso";
    }
}

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro
{
    /// <summary>A navigation controller of the machine and the state its screens change.</summary>
    public abstract class ModeloControladorNavegacao(IdentidadeTipoControladorNavegacao identidade, SessaoDoDispositivo sessaoDoDispositivo)
    {
        public IdentidadeTipoControladorNavegacao Identidade => identidade;
        public SessaoDoDispositivo SessaoDoDispositivo => sessaoDoDispositivo;
        public bool Ligado { get; set; }
        public bool ContornoLigado { get; set; }
        public int Linha { get; set; }
    }

    /// <summary>Base of a controller's settings screen: its commands change the controller's state.</summary>
    public abstract class ModeloConfiguracaoBase<TApp> : ScreenModel<Void> where TApp : ModeloAplicativoBase
    {
        protected ModeloConfiguracaoBase(
            Bus bus,
            MessageDialog messageDialog,
            SynchronizationContext synchronizationContext,
            NavigationController navigationController,
            IdentidadeConfiguracaoAplicativo identidadeConfiguracaoAplicativo,
            TApp modeloAplicativo,
            ModeloControladorNavegacao controlador)
        {
            NavigationController = navigationController;
            ComandoAlterarStatus = new SynchronizedCommand(() => controlador.Ligado = !controlador.Ligado, SynchronizationBehavior.Post, true);
            ComandoAlterarContorno = new SynchronizedCommand(() => controlador.ContornoLigado = !controlador.ContornoLigado, SynchronizationBehavior.Post, true);
            ComandoAlterarLinha = new SynchronizedCommand(() => controlador.Linha++, SynchronizationBehavior.Post, true);
        }

        public NavigationController NavigationController { get; }
        public ICommand ComandoAlterarStatus { get; }
        public ICommand ComandoAlterarContorno { get; }
        public ICommand ComandoAlterarLinha { get; }
    }
}

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores
{
    public sealed class ControleLinhas
    {
        public ICommand? ComandoAlterarLinha { get; set; }
    }

    /// <summary>A vehicle controller whose commands its screen sets.</summary>
    public abstract class ModeloControladorVeiculoGenerico(IdentidadeTipoControladorNavegacao identidade, SessaoDoDispositivo sessaoDoDispositivo)
        : ModeloControladorNavegacao(identidade, sessaoDoDispositivo)
    {
        public ICommand? ComandoAlterarStatusControlador { get; set; }
        public ICommand? ComandoAlterarContorno { get; set; }
        public ControleLinhas? ControlLinhas { get; } = new();
    }

    public sealed class ControladorVeiculoGuia(SessaoDoDispositivo sessaoDoDispositivo)
        : ModeloControladorVeiculoGenerico(IdentidadeTipoControladorNavegacao.QuickControl, sessaoDoDispositivo);

    public sealed class ControladorVeiculoPilotoEletrico(SessaoDoDispositivo sessaoDoDispositivo)
        : ModeloControladorVeiculoGenerico(IdentidadeTipoControladorNavegacao.QuickControlPilotoEletrico, sessaoDoDispositivo);

    public sealed class ControladorVeiculoPilotoHidraulico(SessaoDoDispositivo sessaoDoDispositivo)
        : ModeloControladorVeiculoGenerico(IdentidadeTipoControladorNavegacao.QuickControlPilotoHidraulico, sessaoDoDispositivo);
}

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes
{
    /// <summary>The machine's controller with this identity, if it has one.</summary>
    public sealed record ObterModeloControladorNavegacao(IdentidadeTipoControladorNavegacao Identidade) : IMensagem<ModeloControladorNavegacao?>;

    /// <summary>Base of a screen started with a controller identity: it finds that controller.</summary>
    public abstract class ModeloApresentacaoControladorVeiculoIdentidade : ScreenModel<IdentidadeTipoControladorNavegacao>
    {
        protected ModeloApresentacaoControladorVeiculoIdentidade(
            Bus bus,
            MessageDialog messageDialog,
            OpenShapeFileDialog openShapeFileDialog,
            SynchronizationContext synchronizationContext,
            NavigationController navigationController)
        {
            Bus = bus;
            SynchronizationContext = synchronizationContext;
        }

        protected Bus Bus { get; }

        protected SynchronizationContext SynchronizationContext { get; }

        public ModeloControladorNavegacao? ModeloControlador { get; private set; }

        protected override async Task OnRunStarting(IdentidadeTipoControladorNavegacao input) =>
            ModeloControlador = await Bus.Send(new ObterModeloControladorNavegacao(input)).ConfigureAwait(true);
    }
}

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloBase
{
    public class ModeloApresentacaoConfiguracaoBarraDeLuzVeiculo : ScreenModel<IdentidadeTipoControladorNavegacao>;

    public class ModeloApresentacaoDeslocamentoLateral : ScreenModel<Void>;

    public class ModeloApresentacaoConfiguracaoSecao : ScreenModel<IdentidadeTipoControlador[]>;
}

namespace Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes.ModuloGuia
{
    public class ModeloApresentacaoConfiguracaoGeralVeiculoGuia : ScreenModel<Void>;

    public class ModeloApresentacaoConfiguracaoGpsVeiculoGuia : ScreenModel<Void>;
}
