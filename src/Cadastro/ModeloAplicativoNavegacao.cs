/*
 * Presentation model whose constructor sets IdentidadeAplicativo to
 * FabricaIdentidadeAplicativo.Navegacao; the base class drives the rest. When the base calls
 * ConfiguracaoesAlterada and a device is present, the device's parameter collection is read twice,
 * into a displayed set and a separate editable set. The device's default configuration is then
 * read and mapped to exactly one controller type, which replaces IdentidadesTiposControlador. Each
 * property setter ignores an equal value, and otherwise stores it and calls
 * __n07f2e0d28ba9804aacadc75f with the matching av member. ObterParametrosEditaveis later turns
 * the editable set back into a collection.
 */
using System.Threading;
using System.Threading.Tasks;
using Solribex.Maquina.Cadastro.ModeloAplicacao;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloBase.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados.Parametros;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Validation;

#pragma warning disable       __A0001
#pragma warning disable       __A0004

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Cadastro
{
    public class ModeloAplicativoNavegacao
        :  ModeloAplicativoBase
    {
        private ParametrosAplicativoNavegacao? v_Parametros;
        /// <summary>
        /// Filled by its own, second ObterNavegacao call, and ObterParametrosEditaveis reads only
        /// this field, never v_Parametros.
        /// </summary>
        private ParametrosAplicativoNavegacao? v_ParametrosEditaveis;
        private IdentidadeConfiguracaoAplicativoNavegacao v_configuracaoes;
        public ModeloAplicativoNavegacao(Solribex.Framework.Aplicacao.Messaging.Bus bus, SynchronizationContext synchronizationContext) : base(bus, synchronizationContext)
        {

            IdentidadeAplicativo = FabricaIdentidadeAplicativo.Navegacao;
        }

        public ParametrosAplicativoNavegacao? Parametros
        {
            get => v_Parametros;
            protected set 
            {
                // The static object.Equals accepts null on either side, so setting null over null
                // returns here without a call.
                if (Equals(v_Parametros, value))
                    return;
                v_Parametros = value;
                __n07f2e0d28ba9804aacadc75f(av.Parametros);
            }
        }

        public ParametrosAplicativoNavegacao? ParametrosEditaveis
        {
            get => v_ParametrosEditaveis;
            private  set 
            {
                if (Equals(v_ParametrosEditaveis, value))
                    return;
                v_ParametrosEditaveis = value;
                __n07f2e0d28ba9804aacadc75f(av.ParametrosEditaveis);
            }
        }

        public IdentidadeConfiguracaoAplicativoNavegacao IdentidadeConfiguracaoAplicativoNavegacao
        {
            get => v_configuracaoes;
            private set 
            {
                // Enum values compare by value, so reassigning the same configuration makes no
                // call.
                if ( v_configuracaoes == value)
                    return;
                v_configuracaoes = value;
                __n07f2e0d28ba9804aacadc75f(av.IdentidadeConfiguracaoAplicativoNavegacao);
            }
        }

        protected override Task ConfiguracaoesAlterada(CancellationToken cancellationToken)
        {
            // Without a device nothing is reloaded, and the earlier values,
            // IdentidadesTiposControlador included, stay as they were.
            if (DispositivoAplicativo == null)
                return Task.CompletedTask;
            Parametros=ServicoAplicativoNavegacao.ObterNavegacao(DispositivoAplicativo.ColecaoParametros);
            ParametrosEditaveis= ServicoAplicativoNavegacao.ObterNavegacao(DispositivoAplicativo.ColecaoParametros);
            // Assumes ConfiguracaoPadrao.Valor holds this enum type; the cast runs before any
            // check.
            IdentidadeConfiguracaoAplicativoNavegacao = (IdentidadeConfiguracaoAplicativoNavegacao)DispositivoAplicativo.ConfiguracaoPadrao.Valor;
            // Only Veiculo, VeiculoPilotoEletrico and VeiculoPilotoHidraulico map to a controller
            // type, and any other value yields null; for example, VeiculoPilotoHidraulico selects
            // QuickControlPilotoHidraulico.
            IdentidadeTipoControladorNavegacao? identidadeTipo=IdentidadeConfiguracaoAplicativoNavegacao switch {
                IdentidadeConfiguracaoAplicativoNavegacao.Veiculo => IdentidadeTipoControladorNavegacao.QuickControl,
                IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoEletrico => IdentidadeTipoControladorNavegacao.QuickControlPilotoEletrico,
                IdentidadeConfiguracaoAplicativoNavegacao.VeiculoPilotoHidraulico => IdentidadeTipoControladorNavegacao.QuickControlPilotoHidraulico,
                _ => (IdentidadeTipoControladorNavegacao?)null
            };
           
            // Guards the .Value read below; by this point the three properties above have already
            // been assigned.
            Verify.Operation(identidadeTipo.HasValue, "Tipo de Controlador Veiculo não identificado para a configuração do aplicativo.");
            var tipo=ServicoTipoControladorNavegacao.TipoControlador(identidadeTipo.Value);
            // Replaces the whole list with a single entry rather than adding to it.
            IdentidadesTiposControlador = [tipo];
            return Task.CompletedTask;
        }

        protected override ColecaoParametroAplicativo ObterParametrosEditaveis()
        {
            // Built from the editable set, so what is returned reflects ParametrosEditaveis and
            // not Parametros.
            return ServicoAplicativoNavegacao.ObterColecao(ParametrosEditaveis); 
        }
    }
}
