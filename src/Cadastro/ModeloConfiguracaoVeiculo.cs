/*
 * Abstract generic base for configuration models bound to the navigation application model. It
 * forwards every constructor argument unchanged to ModeloConfiguracaoBase and also keeps the
 * controller under its concrete type parameter.
 */
using System.Threading;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.IoC;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Configuracoes;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro;

public abstract class ModeloConfiguracaoVeiculo<TControlador> : 
    ModeloConfiguracaoBase<ModeloAplicativoNavegacao>
    where TControlador : ModeloControladorNavegacao
{
    /// <summary>
    /// identidadeConfiguracaoAplicativo is the only parameter not marked [Dependency].
    /// </summary>
    protected ModeloConfiguracaoVeiculo(
        [Dependency] Bus bus,
        [Dependency] MessageDialog messageDialog,
        [Dependency] SynchronizationContext synchronizationContext,
        [Dependency] NavigationController navigationController,
        IdentidadeConfiguracaoAplicativo identidadeConfiguracaoAplicativo,
        [Dependency] ModeloAplicativoNavegacao modeloAplicativo,
        [Dependency] TControlador controlador1) : 
        base(bus, messageDialog, synchronizationContext, navigationController, identidadeConfiguracaoAplicativo, modeloAplicativo, controlador1)
    {
        // The same controller instance also goes to the base constructor. Storing it here as
        // TControlador lets subclasses reach its specific members without a cast.
        ModeloControlador = controlador1;
    }

    public TControlador ModeloControlador { get; }
}
