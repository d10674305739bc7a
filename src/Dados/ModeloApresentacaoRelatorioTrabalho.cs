/*
 * A screen model that passes its five dependencies unchanged to
 * ModeloApresentacaoControladorVeiculoIdentidade and adds no members, so all its behaviour comes
 * from that base class.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;

/// <summary>
/// Work indicators report for the navigation controller it is started with.
/// </summary>
public class ModeloApresentacaoRelatorioTrabalho : ModeloApresentacaoControladorVeiculoIdentidade
{
    public ModeloApresentacaoRelatorioTrabalho(
        Bus bus,
        MessageDialog messageDialog,
        OpenShapeFileDialog openShapeFileDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController)
    : base(bus, messageDialog, openShapeFileDialog, synchronizationContext, navigationController)
    {
    }
}
