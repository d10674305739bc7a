// Stand-in for the machine's registration layer: the app model base, the device session, and the
// services and factories that give the navigation identities and convert its parameters.
using System.ComponentModel;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Mensagens;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados.Parametros;
using Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.ServicoDados;

namespace Solribex.Maquina.Cadastro.ModeloAplicacao
{
    /// <summary>
    /// Base of an app's model: reads the app as installed on this machine's device and lets the app
    /// derive its own state from it.
    /// </summary>
    public abstract class ModeloAplicativoBase : INotifyPropertyChanged, IDisposable
    {
        private readonly Bus bus;

        protected ModeloAplicativoBase(Bus bus, SynchronizationContext synchronizationContext) => this.bus = bus;

        public event PropertyChangedEventHandler? PropertyChanged;

        public IdentidadeAplicativo IdentidadeAplicativo { get; protected set; } = null!;

        public DispositivoAplicativo? DispositivoAplicativo { get; private set; }

        public IReadOnlyList<IdentidadeTipoControlador> IdentidadesTiposControlador { get; protected set; } = [];

        /// <summary>False when the device has no such app; else keeps it and applies it.</summary>
        public async Task<bool> LerConfiguracao()
        {
            var dispositivoAplicativo = await bus.Send(new ObterDispositivoAplicativo(IdentidadeAplicativo)).ConfigureAwait(false);
            if (dispositivoAplicativo == null)
                return false;
            DispositivoAplicativo = dispositivoAplicativo;
            await ConfiguracaoesAlterada(CancellationToken.None).ConfigureAwait(false);
            return true;
        }

        protected abstract Task ConfiguracaoesAlterada(CancellationToken cancellationToken);

        protected abstract ColecaoParametroAplicativo ObterParametrosEditaveis();

        /// <summary>Raises the change notification for the name it is handed.</summary>
        protected void __n07f2e0d28ba9804aacadc75f(string nome) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nome));

        /// <summary>The names handed to the change notification.</summary>
#pragma warning disable CS8981 // the name stands as the module uses it
        protected static class av
        {
            public const string Parametros = nameof(Parametros);
            public const string ParametrosEditaveis = nameof(ParametrosEditaveis);
            public const string IdentidadeConfiguracaoAplicativoNavegacao = nameof(IdentidadeConfiguracaoAplicativoNavegacao);
        }
#pragma warning restore CS8981

        public void Dispose() { }
    }
}

namespace Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos
{
    public sealed record IdentidadeAplicativo(int Valor);

    public sealed record ConfiguracaoPadraoAplicativo(object Valor);

    /// <summary>An app as installed on a device: its parameters and its default configuration.</summary>
    public sealed record DispositivoAplicativo(
        IdentidadeDispositivo IdentidadeDispositivo,
        IdentidadeAplicativo IdentidadeAplicativo,
        ColecaoParametroAplicativo ColecaoParametros,
        ConfiguracaoPadraoAplicativo ConfiguracaoPadrao);
}

namespace Solribex.Maquina.Cadastro.ModeloAplicacao.DominioControlador.Controladores
{
    public sealed record IdentidadeSessaoDoDispositivo(IdentidadeDispositivo IdentidadeDispositivo);

    public sealed record ComandoSessaoDoDispositivo(IdentidadeTrabalho? IdentidadeTrabalho);

    /// <summary>The machine's device and the work it is on now, as the data service holds them.</summary>
    public sealed class SessaoDoDispositivo(ServicoDadosMaquina dados)
    {
        public IdentidadeSessaoDoDispositivo Identidade => new(dados.Dispositivo);

        public ComandoSessaoDoDispositivo Comando => new(dados.TrabalhoAtual);
    }
}

namespace Solribex.Maquina.Cadastro.ModeloAplicacao.CapacidadeConfiguracao
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Configuracoes
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Cadastro.Mensagens.ModuloBase.Navegacao.ConfiguracaoAplicativos
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloBase.Aplicativos
{
    public static class FabricaIdentidadeAplicativo
    {
        public static IdentidadeAplicativo Navegacao { get; } = new(1);
    }
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.Aplicativos
{
    public static class ServicoAplicativoNavegacao
    {
        /// <summary>A new parameters object on each call.</summary>
        public static ParametrosAplicativoNavegacao ObterNavegacao(ColecaoParametroAplicativo colecao)
        {
            var parametros = new ParametrosAplicativoNavegacao();
            foreach (var parametro in colecao)
                parametros.Valores[parametro.Nome] = parametro.Valor;
            return parametros;
        }

        public static ColecaoParametroAplicativo ObterColecao(ParametrosAplicativoNavegacao? parametros)
        {
            var colecao = new ColecaoParametroAplicativo();
            foreach (var (nome, valor) in parametros?.Valores ?? [])
                colecao.Add(new ParametroAplicativo(nome, valor));
            return colecao;
        }
    }
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos
{
    /// <summary>The navigation app's configurations; 0 is none of them.</summary>
    public enum IdentidadeConfiguracaoAplicativoNavegacao
    {
        Veiculo = 1,
        VeiculoPilotoEletrico,
        VeiculoPilotoHidraulico,
        Guia,
        PilotoEletrico,
        PilotoHidraulico,
    }

    public static class ServicoConfiguracaoAplicativoNavegacao
    {
        public static IdentidadeConfiguracaoAplicativo ConfiguracaoAplicativo(IdentidadeConfiguracaoAplicativoNavegacao configuracao) => new((int)configuracao);
    }
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao
{
    public static class FabricaIdentidadeTipoAplicacao
    {
        public static IdentidadeTipoAplicacao Navegacao { get; } = new(1);
    }
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.Sensores
{
    public static class FabricaIdentidadeSensorNavegacao
    {
        public static IdentidadeSensor DistanciaLinha { get; } = new(1);

        public static IdentidadeSensor Velocidade { get; } = new(2);
    }
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador
{
    public enum IdentidadeTipoControladorNavegacao
    {
        QuickControl = 1,
        QuickControlPilotoEletrico,
        QuickControlPilotoHidraulico,
    }

    public static class ServicoTipoControladorNavegacao
    {
        public static IdentidadeTipoControlador TipoControlador(IdentidadeTipoControladorNavegacao tipo) => new((int)tipo, FabricaIdentidadeTipoAplicacao.Navegacao);
    }
}

namespace Solribex.Maquina.Cadastro.ServicoAplicacao.DominioOperacao.ApontamentosAlarme
{
    public static class ServicoApontamentoAlarme
    {
        /// <summary>Every detailed alarm of the device for the work, in one page.</summary>
        public static Task<Resultado<PaginaResultado<ApontamentoAlarme>, AvisosConsulta>> ObterTodosPorTrabalhoPorAplicacao(
            Bus bus,
            IdentidadeDispositivo identidadeDispositivo,
            IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao,
            bool considerarInformacoesPosicao) =>
            bus.Send(new ObterTodosApontamentosAlarmePorTrabalhoPorAplicacao(identidadeDispositivo, identidadeTrabalhoPorAplicacao, 0, int.MaxValue, considerarInformacoesPosicao));
    }
}
