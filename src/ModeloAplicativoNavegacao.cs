/*
 * Declares the navigation application model that ModeloConfiguracaoVeiculo binds its
 * configurations to. It adds no members of its own and inherits all behaviour from
 * ModeloAplicativoTelaCheia.
 */
using System.Runtime.CompilerServices;
using Solribex;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Infraestrutura.IoC;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.AplicativoCapacidade;
using Solribex.Maquina.Apresentacao.ModeloApresentacao.Comuns;
using Solribex.Maquina.Cadastro.ModeloAplicacao.CapacidadeConfiguracao;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Configuracoes;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Cadastro;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Presentation.View;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao;

/// <summary>
/// Passes itself as ISingleton's type argument, so the interface is tied to this exact type rather
/// than to the base class.
/// </summary>
public class ModeloAplicativoNavegacao : ModeloAplicativoTelaCheia, ISingleton<ModeloAplicativoNavegacao>
{
}
