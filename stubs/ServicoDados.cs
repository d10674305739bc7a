// Stand-in for the machine's data service (a server that cannot be had here): one in-memory store
// that the host fills, answering the module's queries on the bus.
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Framework.Aplicacao;
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioCapacidade.Aplicativos;
using Solribex.Maquina.Mensagens;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Aplicativos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho;
using Solribex.Maquina.Mensagens.ModuloOperacao.TelemetriasContinua;

namespace Solribex.Maquina.ServicoDados
{
    public sealed class ServicoDadosMaquina
    {
        private readonly List<DispositivoAplicativo> aplicativos = [];
        private readonly List<ContornoTrabalho> contornos = [];
        private readonly List<(IdentidadeDispositivo Dispositivo, IdentidadeTrabalhoPorAplicacao Trabalho, object Item)> registros = [];

        /// <summary>This machine's device.</summary>
        public IdentidadeDispositivo Dispositivo { get; set; } = new(1);

        /// <summary>The work the device is on now, if any.</summary>
        public IdentidadeTrabalho? TrabalhoAtual { get; set; }

        public void Adicionar(DispositivoAplicativo aplicativo) => aplicativos.Add(aplicativo);

        public void Adicionar(ContornoTrabalho contorno) => contornos.Add(contorno);

        /// <summary>Records what a device recorded for a work by application: alarms, sessions, telemetry.</summary>
        public void Adicionar<T>(IdentidadeDispositivo dispositivo, IdentidadeTrabalhoPorAplicacao trabalho, params T[] itens) where T : notnull
        {
            foreach (var item in itens)
                registros.Add((dispositivo, trabalho, item));
        }

        public void Registrar(Bus bus)
        {
            bus.Registrar<ObterDispositivoAplicativo>(m => aplicativos.FindLast(a => a.IdentidadeDispositivo == Dispositivo && a.IdentidadeAplicativo == m.IdentidadeAplicativo));
            bus.Registrar<ObterContornoTrabalho>(m => contornos.FindLast(c => c.Identidade == m.IdentidadeTrabalho));
            bus.Registrar<ObterTodosApontamentosAlarmePorTrabalhoPorAplicacao>(Consultar);
            bus.Registrar<ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao>(Consultar);
            bus.Registrar<ObterTodasSessoesDeTrabalhoPorTrabalhoPorAplicacao>(Consultar);
            bus.Registrar<ObterTodasTelemetriasContinuaGeometriaPorTrabalhoPorAplicacao>(Consultar);
        }

        /// <summary>The page of the items of type T that the device recorded for the work by application.</summary>
        private Resultado<PaginaResultado<T>, TAviso> Consultar<T, TAviso>(ConsultaPorTrabalhoPorAplicacao<T, TAviso> consulta)
        {
            var itens = registros
                .Where(r => r.Dispositivo == consulta.IdentidadeDispositivo && r.Trabalho == consulta.IdentidadeTrabalhoPorAplicacao)
                .Select(r => r.Item)
                .OfType<T>()
                .Skip((int)Math.Min(int.MaxValue, (long)consulta.Pagina * consulta.LinhasPorPagina))
                .Take(consulta.LinhasPorPagina);
            return new(new PaginaResultado<T>([.. itens]), default!);
        }
    }
}
