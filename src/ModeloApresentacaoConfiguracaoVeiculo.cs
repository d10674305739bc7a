/*
 * Builds the screen models for three kinds of vehicle configuration. Each model differs only in
 * its controller type and in the configuration identity it passes to the shared generic base. The
 * generic base hands most dependencies on to ModeloConfiguracaoVeiculo and keeps two presenter
 * factories. It then points the controller's commands at handlers defined in the base. It also
 * exposes commands that push the alarm list and GPS information screens onto the navigation
 * controller, plus a settable alarm command that raises change notification.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Controladores;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao
{
    // modelos de configurações dos veiculos
    public class ModeloApresentacaoConfiguracaoVeiculoGuia : ModeloConfiguracaoVeiculoGenerico<ControladorVeiculoGuia>
    {
        /// <summary>
        /// The Guia identity is resolved through ServicoConfiguracaoAplicativoNavegacao. Every
        /// other argument is forwarded unchanged.
        /// </summary>
        public ModeloApresentacaoConfiguracaoVeiculoGuia(Bus bus,
            MessageDialog messageDialog,
            SynchronizationContext synchronizationContext,
            NavigationController navigationController,
            Cadastro.ModeloAplicativoNavegacao modeloAplicativo,
            ControladorVeiculoGuia controladorVeiculoGuia,
            Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes,
            Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps)
            : base(
                bus,
                messageDialog,
                synchronizationContext,
                navigationController,
                ServicoConfiguracaoAplicativoNavegacao.ConfiguracaoAplicativo(IdentidadeConfiguracaoAplicativoNavegacao.Guia),
                modeloAplicativo,
                controladorVeiculoGuia,
                fabricaApresentacaoListaDeAlarmes,
                fabricaApresentacaoInformacoesGps
            )
        {

        }

    }

    /// <summary>
    /// Same wiring as the Guia model, but with the PilotoEletrico configuration identity and its
    /// own controller type.
    /// </summary>
    public class ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico : ModeloConfiguracaoVeiculoGenerico<ControladorVeiculoPilotoEletrico>
    {
        public ModeloApresentacaoConfiguracaoVeiculoPilotoEletrico(Bus bus,
            MessageDialog messageDialog,
            SynchronizationContext synchronizationContext,
            NavigationController navigationController,
            Cadastro.ModeloAplicativoNavegacao modeloAplicativo,
            ControladorVeiculoPilotoEletrico controladorVeiculoPilotoEletrico,
            Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes,
            Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps)
            : base(
                bus,
                messageDialog,
                synchronizationContext,
                navigationController,
                ServicoConfiguracaoAplicativoNavegacao.ConfiguracaoAplicativo(IdentidadeConfiguracaoAplicativoNavegacao.PilotoEletrico),
                modeloAplicativo,
                controladorVeiculoPilotoEletrico,
                fabricaApresentacaoListaDeAlarmes,
                fabricaApresentacaoInformacoesGps
            )
        {
        }
    }

    /// <summary>
    /// Same wiring as the Guia model, but with the PilotoHidraulico configuration identity and its
    /// own controller type.
    /// </summary>
    public class ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico : ModeloConfiguracaoVeiculoGenerico<ControladorVeiculoPilotoHidraulico>
    {
        public ModeloApresentacaoConfiguracaoVeiculoPilotoHidraulico(Bus bus,
            MessageDialog messageDialog,
            SynchronizationContext synchronizationContext,
            NavigationController navigationController,
            Cadastro.ModeloAplicativoNavegacao modeloAplicativo,
            ControladorVeiculoPilotoHidraulico controladorVeiculoPilotoHidraulico,
            Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes,
            Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps)
            : base(
                bus,
                messageDialog,
                synchronizationContext,
                navigationController,
                ServicoConfiguracaoAplicativoNavegacao.ConfiguracaoAplicativo(IdentidadeConfiguracaoAplicativoNavegacao.PilotoHidraulico),
                modeloAplicativo,
                controladorVeiculoPilotoHidraulico,
                fabricaApresentacaoListaDeAlarmes,
                fabricaApresentacaoInformacoesGps
            )
        {
        }
    }


    /// <summary>
    /// The constraint guarantees that the controller has the ComandoAlterarStatusControlador,
    /// ComandoAlterarContorno and ControlLinhas members that the constructor assigns.
    /// </summary>
    public abstract class ModeloConfiguracaoVeiculoGenerico<TControlador> : ModeloConfiguracaoVeiculo<TControlador>
        where TControlador : ModeloControladorVeiculoGenerico
    {
        /// <summary>
        /// Factories are stored instead of presenters, so each navigation creates a fresh
        /// presenter.
        /// </summary>
        private readonly Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes;
        private readonly Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps;

        /// <summary>
        /// The base receives every argument except the two factories, which only this class uses.
        /// </summary>
        protected ModeloConfiguracaoVeiculoGenerico(
            Bus bus,
            MessageDialog messageDialog,
            SynchronizationContext synchronizationContext,
            NavigationController navigationController,
            IdentidadeConfiguracaoAplicativo identidadeConfiguracaoAplicativo,
            Cadastro.ModeloAplicativoNavegacao modeloAplicativo,
            TControlador controlador,
            Factory<PresenterBase<ModeloApresentacaoListaDeAlarmes, IdentidadeTipoControladorNavegacao, Void>> fabricaApresentacaoListaDeAlarmes,
            Factory<PresenterBase<ModeloApresentacaoInformacoesGps, Void, Void>> fabricaApresentacaoInformacoesGps)
            : base(
                bus,
                messageDialog,
                synchronizationContext,
                navigationController,
                identidadeConfiguracaoAplicativo,
                modeloAplicativo,
                controlador)
        {
            this.fabricaApresentacaoListaDeAlarmes = fabricaApresentacaoListaDeAlarmes;
            this.fabricaApresentacaoInformacoesGps = fabricaApresentacaoInformacoesGps;

            // This runs after the base constructor, so the controller's command properties are
            // pointed at the already constructed model. Invoking them from the controller side
            // then runs this model's ComandoAlterarStatus, ComandoAlterarContorno and
            // ComandoAlterarLinha handlers.
            controlador.ComandoAlterarStatusControlador = ComandoAlterarStatus;
            controlador.ComandoAlterarContorno = ComandoAlterarContorno;
            // Some controllers have no ControlLinhas. In that case the line command is simply left
            // unassigned rather than throwing.
            if (controlador.ControlLinhas != null)
                controlador.ControlLinhas.ComandoAlterarLinha = ComandoAlterarLinha;


            // Both commands are created once here. Because their properties are getter-only, they
            // never change and need no change notification.
            ComandoTelaAlarmes = new SynchronizedCommand(NavegarAlarmes, SynchronizationBehavior.Ignore, true);
            ComandoTelaInformacaoGps = new SynchronizedCommand(FuncaoComandoTelaInformacaoGps, SynchronizationBehavior.Ignore, true);

        }

        /// <summary>
        /// Creates a new alarm list presenter on every call. It pushes that presenter with the
        /// controller's Identidade as the navigation argument, which matches the presenter's
        /// IdentidadeTipoControladorNavegacao parameter type.
        /// </summary>
        private async Task NavegarAlarmes()
        {
            await NavigationController
                .PushAsync(fabricaApresentacaoListaDeAlarmes.Create(),
                    ModeloControlador.Identidade
                ).WithSync();
        }

        private async Task FuncaoComandoTelaInformacaoGps()
        {
            // The GPS presenter's parameter type is Void, so it is pushed without an argument.
            await NavigationController.PushAsync(fabricaApresentacaoInformacoesGps.Create()).WithSync();
        }

        public ICommand ComandoTelaAlarmes { get; }
        public ICommand ComandoTelaInformacaoGps { get; }

        ICommand comandoMostrarAlarmes;

        /// <summary>
        /// Unlike the two getter-only commands, this one can be replaced from outside, so bound
        /// views need PropertyChanged to pick up the new value.
        /// </summary>
        public ICommand ComandoMostrarAlarmes
        {
            get => comandoMostrarAlarmes;
            set
            {
                // Static object.Equals also handles null on either side, so assigning the same
                // command again, or null over null, raises no notification.
                if (Equals(comandoMostrarAlarmes, value))
                    return;

                comandoMostrarAlarmes = value;
                OnPropertyChanged(nameof(ComandoMostrarAlarmes));
            }
        }

    }
}
