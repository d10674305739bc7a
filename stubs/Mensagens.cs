// Stand-in for the machine's message and data contracts: identities (compared by value), the
// records the data service keeps, and the queries it answers on the bus.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados;
using Solribex.Mathematics.Model.Geographic;

namespace Solribex.Dominio.Mensagens.ModuloCapacidade.Dados
{
    public sealed record IdentidadeDispositivo(int Valor)
    {
        public IdentidadeDispositivo() : this(0) { }
    }
}

namespace Solribex.Maquina.Mensagens
{
    public enum AvisosConsulta
    {
        Ok,
    }

    /// <summary>A paged query over what one device recorded for one work and application type.</summary>
    public abstract class ConsultaPorTrabalhoPorAplicacao<TItem, TAviso>(
        IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao,
        int pagina,
        int linhasPorPagina,
        bool considerarInformacoesPosicao) : IMensagem<Resultado<PaginaResultado<TItem>, TAviso>>
    {
        public IdentidadeDispositivo IdentidadeDispositivo => identidadeDispositivo;
        public IdentidadeTrabalhoPorAplicacao IdentidadeTrabalhoPorAplicacao => identidadeTrabalhoPorAplicacao;
        public int Pagina => pagina;
        public int LinhasPorPagina => linhasPorPagina;
        public bool ConsiderarInformacoesPosicao => considerarInformacoesPosicao;
    }
}

namespace Solribex.Maquina.Mensagens.ModuloAplicativo.TiposNavegacao.ConfiguracaoAplicativos
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Mensagens.ModuloMapaTrabalho.MapaTrabalho
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Mensagens.ModuloMapaTrabalho.MapaTrabalho.Dados
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Mensagens.ModuloMapaTrabalho.MapaTrabalho.Dados.Relatorios
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos.Dados.Parametros
{
    public sealed record ParametroAplicativo(string Nome, string Valor);

    public sealed class ColecaoParametroAplicativo : List<ParametroAplicativo>;

    /// <summary>The navigation app's parameters, by name.</summary>
    public sealed class ParametrosAplicativoNavegacao
    {
        public Dictionary<string, string> Valores { get; } = [];
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos
{
    /// <summary>The app as installed on this machine's device, if it is.</summary>
    public sealed record ObterDispositivoAplicativo(IdentidadeAplicativo IdentidadeAplicativo) : IMensagem<DispositivoAplicativo?>;
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.ConfiguracaoAplicativos.Dados
{
    public sealed record IdentidadeConfiguracaoAplicativo(int Valor);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados
{
    public sealed record IdentidadeTrabalho(int Valor);

    /// <summary>The field outline of a work.</summary>
    public sealed record ContornoTrabalho(IdentidadeTrabalho Identidade, GeoPoint[] Geometria);
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos
{
    public sealed record ObterContornoTrabalho(IdentidadeTrabalho IdentidadeTrabalho) : IMensagem<ContornoTrabalho?>;
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados
{
    public sealed record IdentidadeTrabalhoPorAplicacao
    {
        public IdentidadeTrabalhoPorAplicacao(IdentidadeTrabalho? identidadeTrabalho, IdentidadeTipoAplicacao identidadeTipoAplicacao)
        {
            IdentidadeTrabalho = identidadeTrabalho;
            IdentidadeTipoAplicacao = identidadeTipoAplicacao;
        }

        public IdentidadeTrabalho? IdentidadeTrabalho { get; }

        public IdentidadeTipoAplicacao IdentidadeTipoAplicacao { get; }
    }
}

namespace Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados
{
    public sealed record IdentidadeTipoAplicacao(int Valor);
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.TiposControlador.Dados
{
    public sealed record IdentidadeTipoControlador(int Valor, IdentidadeTipoAplicacao IdentidadeTipoAplicacao);
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados
{
    public sealed record IdentidadeAlarme(int Valor, IdentidadeTipoAplicacao IdentidadeTipoAplicacao);

    public enum CodigoGeradorAlarme
    {
        AlarmeSinal = 1,
        VelocidadeLinearMaxima,
        VelocidadeLinearMinima,
        VelocidadeAngularMaxima,
        TempoProcessamentoMaximo,
        PilotoSemComunicacao,
        PilotoNaoCalibrado,
        DesvioLinhaForaMeta,
        SistemaCalibrado,
        ErroPiloto,
        PerdaDeSinalGPS,
        MudancaSolucaoGps,
    }
}

namespace Solribex.Maquina.Mensagens.ModuloControlador.Sensores.Dados
{
    public sealed record IdentidadeSensor(int Valor);

    public sealed record ValorSensor(IdentidadeSensor IdentidadeSensor, float Valor);

    public sealed record ColecaoValorSensor(ValorSensor[] ListaSensores);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados
{
    public sealed record IdentidadeDispositivoAplicando(IdentidadeDispositivo IdentidadeDispositivo);

    public sealed record IdentidadeSessaoDeTrabalho(int Valor, IdentidadeDispositivoAplicando IdentidadeDispositivoAplicando)
    {
        public IdentidadeSessaoDeTrabalho() : this(0, new IdentidadeDispositivoAplicando(new IdentidadeDispositivo())) { }

        public bool IsNull() => Valor == 0;
    }

    public sealed record SessaoDeTrabalho(IdentidadeSessaoDeTrabalho Identidade);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho
{
    public sealed class ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao(
        IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao,
        int pagina,
        int linhasPorPagina,
        bool considerarInformacoesPosicao)
        : ConsultaPorTrabalhoPorAplicacao<SessaoDeTrabalho, AvisosConsulta>(identidadeDispositivo, identidadeTrabalhoPorAplicacao, pagina, linhasPorPagina, considerarInformacoesPosicao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados
{
    public sealed record IdentidadeApontamentoAlarme(IdentidadeAlarme IdentidadeAlarme, DateTime DataHora);

    public sealed record ApontamentoAlarme(IdentidadeApontamentoAlarme Identidade, IdentidadeSessaoDeTrabalho IdentidadeSessao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme
{
    public sealed class ObterTodosApontamentosAlarmePorTrabalhoPorAplicacao(
        IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao,
        int pagina,
        int linhasPorPagina,
        bool considerarInformacoesPosicao)
        : ConsultaPorTrabalhoPorAplicacao<ApontamentoAlarme, AvisosConsulta>(identidadeDispositivo, identidadeTrabalhoPorAplicacao, pagina, linhasPorPagina, considerarInformacoesPosicao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados
{
    public sealed record ApontamentoAlarmeResumido(IdentidadeApontamentoAlarme Identidade, IdentidadeSessaoDeTrabalho IdentidadeSessao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido
{
    public sealed class ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao(
        IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao,
        int pagina,
        int linhasPorPagina,
        bool considerarInformacoesPosicao)
        : ConsultaPorTrabalhoPorAplicacao<ApontamentoAlarmeResumido, AvisosConsulta>(identidadeDispositivo, identidadeTrabalhoPorAplicacao, pagina, linhasPorPagina, considerarInformacoesPosicao);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua.Dados
{
    public enum AvisosTelemetriaContinua
    {
        Ok,
    }

    /// <summary>One section's worked patch: its outline and the sensor values read over it.</summary>
    public sealed record TelemetriaContinuaSecaoGeometria(GeoPoint[] Geometria, ColecaoValorSensor ColecaoValorSensor);

    public sealed record TelemetriaContinuaGeometria(TelemetriaContinuaSecaoGeometria[] Secoes);
}

namespace Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua
{
    public sealed class ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao(
        IdentidadeDispositivo identidadeDispositivo,
        IdentidadeTrabalhoPorAplicacao identidadeTrabalhoPorAplicacao,
        int pagina,
        int linhasPorPagina,
        bool considerarInformacoesPosicao,
        bool somenteSecoesComGeometria)
        : ConsultaPorTrabalhoPorAplicacao<TelemetriaContinuaGeometria, AvisosTelemetriaContinua>(identidadeDispositivo, identidadeTrabalhoPorAplicacao, pagina, linhasPorPagina, considerarInformacoesPosicao)
    {
        public bool SomenteSecoesComGeometria => somenteSecoesComGeometria;
    }
}
