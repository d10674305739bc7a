/*
 * Checks the alarm report's paging, its filter by alarm name and its current-session view. Lista
 * seeds a host with twelve navigation alarms and one alarm of another application type, then opens
 * the report. Horas turns minute offsets into the local HH:mm:ss strings that the list shows, so
 * the expected rows can be written as minutes. Each test changes the list through commands run
 * with Executar or through its filter properties, then reads the page properties.
 */
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioCapacidade.ModuloNavegacao.ConfiguracaoAplicativos;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Mensagens.ModuloCapacidade.Trabalhos.Dados;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloControlador.TiposAplicacao.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using static AplicativoNavegacao.Tests.ModeloApresentacaoConfiguracaoVeiculoTests;

namespace AplicativoNavegacao.Tests;

public class ModeloApresentacaoListaDeAlarmesTests
{
    /// <summary>
    /// A fixed UTC base keeps every alarm time reproducible, and Horas converts it to local time to
    /// match what the list displays.
    /// </summary>
    private static readonly DateTime Inicio = new(2026, 3, 5, 12, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// Alarm codes cycle by index mod 3: AlarmeSinal at 0, 3, 6 and 9, VelocidadeLinearMaxima at 1,
    /// 4, 7 and 10, and PerdaDeSinalGPS at 2, 5, 8 and 11.
    /// </summary>
    private static readonly CodigoGeradorAlarme[] Codigos = [CodigoGeradorAlarme.AlarmeSinal, CodigoGeradorAlarme.VelocidadeLinearMaxima, CodigoGeradorAlarme.PerdaDeSinalGPS];

    /// <summary>
    /// The alarm list over 12 navigation alarms, one a minute (detailed, and every third one
    /// summarized), the first 7 in session 1 and the newest 5 in session 2, plus a newer alarm of
    /// another application type.
    /// </summary>
    private static async Task<ModeloApresentacaoListaDeAlarmes> Lista()
    {
        var host = new Host().Configurar(IdentidadeConfiguracaoAplicativoNavegacao.Veiculo);
        var dados = host.Dados;
        // All the alarms are filed under this current work for the navigation application type,
        // which is what the report reads.
        dados.TrabalhoAtual = new IdentidadeTrabalho(7);
        var trabalho = new IdentidadeTrabalhoPorAplicacao(dados.TrabalhoAtual, FabricaIdentidadeTipoAplicacao.Navegacao);
        for (var i = 0; i < 12; i++)
        {
            var identidade = new IdentidadeApontamentoAlarme(new IdentidadeAlarme((int)Codigos[i % 3], FabricaIdentidadeTipoAplicacao.Navegacao), Inicio.AddMinutes(i));
            // Indexes 0 to 6 fall in session 1 and 7 to 11 in session 2, so the current-session
            // view should see five alarms.
            var sessao = Sessao(dados.Dispositivo, i < 7 ? 1 : 2);
            // Indexes 2, 5, 8 and 11 are stored as summarized records and the rest as detailed
            // ones.
            if (i % 3 == 2)
                dados.Adicionar(dados.Dispositivo, trabalho, new ApontamentoAlarmeResumido(identidade, sessao));
            else
                dados.Adicionar(dados.Dispositivo, trabalho, new ApontamentoAlarme(identidade, sessao));
        }
        // This alarm of application type 99 is the newest, an hour later and in session 3. Because
        // the first page still starts at minute 11, it must be left out of the list.
        dados.Adicionar(dados.Dispositivo, trabalho, new ApontamentoAlarme(
            new IdentidadeApontamentoAlarme(new IdentidadeAlarme((int)CodigoGeradorAlarme.AlarmeSinal, new IdentidadeTipoAplicacao(99)), Inicio.AddHours(1)),
            Sessao(dados.Dispositivo, 3)));

        await host.Aplicativo.RelatorioAlarmes();
        return Assert.IsType<ModeloApresentacaoListaDeAlarmes>(host.Navegacao.Current);
    }

    private static IdentidadeSessaoDeTrabalho Sessao(Solribex.Dominio.Mensagens.ModuloCapacidade.Dados.IdentidadeDispositivo dispositivo, int valor) =>
        new(valor, new IdentidadeDispositivoAplicando(dispositivo));

    private static string[] Horas(params int[] minutos) => [.. minutos.Select(m => Inicio.AddMinutes(m).ToLocalTime().ToString("HH:mm:ss"))];

    [Fact]
    public async Task Paging_ShowsFiveAPageNewestFirstWithinThePages()
    {
        var lista = await Lista();

        // Twelve alarms at five a page make 3 pages of 5, 5 and 2. The first page runs from minute
        // 11 down to 7, and two of those minutes, 11 and 8, are summarized.
        Assert.Equal(3, lista.TotalPages);
        Assert.Equal(Horas(11, 10, 9, 8, 7), lista.PaginacaoAlarmes.Select(a => a.Time));
        Assert.Equal(2, lista.PaginacaoAlarmes.Count(a => a.AlarmeResumido));

        // Pages expected after each command: next goes 1 to 2, then to 3, and next on the last
        // page stays at 3. Previous then goes to 2, first goes to 1, previous on the first page
        // stays at 1, and last goes to 3.
        int[] esperadas = [2, 3, 3, 2, 1, 1, 3];
        foreach (var (comando, pagina) in new[] { lista.ComandoNextPage, lista.ComandoNextPage, lista.ComandoNextPage, lista.ComandoPreviousPage, lista.ComandoFirstPage, lista.ComandoPreviousPage, lista.ComandoLastPage }.Zip(esperadas))
        {
            await Executar(comando);
            Assert.Equal(pagina, lista.CurrentPage);
        }
        // The last page holds the two oldest alarms, newest first.
        Assert.Equal(Horas(1, 0), lista.PaginacaoAlarmes.Select(a => a.Time));
        Assert.False(lista.NenhumAlarmeGerado);
    }

    [Fact]
    public async Task NameFilter_KeepsOnlyThatAlarm()
    {
        var lista = await Lista();
        // The choices start with "---" and then list one display name per code in Codigos order;
        // AlarmeSinal is shown as Bandeira.
        Assert.Equal(["---", StringsNavegacao.Bandeira, StringsNavegacao.VelocidadeMaxima, StringsNavegacao.PerdaDeSinalGPS], lista.TiposDeAlarme);

        // Only the four VelocidadeLinearMaxima alarms, at minutes 1, 4, 7 and 10, must remain;
        // they fit on one page, and each must have high priority.
        lista.TipoDeAlarmeSelecionado = StringsNavegacao.VelocidadeMaxima;

        Assert.Equal(1, lista.TotalPages);
        Assert.Equal(Horas(10, 7, 4, 1), lista.PaginacaoAlarmes.Select(a => a.Time));
        Assert.All(lista.PaginacaoAlarmes, a => Assert.Equal(StringsNavegacao.AltaPrioridade, a.Prioridade));
    }

    [Fact]
    public async Task CurrentSessionView_HoldsOnlyTheNewestSession()
    {
        var lista = await Lista();
        // Moving to the last page first shows that switching the view sends the list back to page
        // 1.
        await Executar(lista.ComandoLastPage);

        lista.EscolhaGeral = StringsNavegacao.ApresentacaoRelatorioSessaoAtual;

        Assert.Equal(1, lista.CurrentPage);
        Assert.Equal(1, lista.TotalPages);
        Assert.Equal(Horas(11, 10, 9, 8, 7), lista.PaginacaoAlarmes.Select(a => a.Time));
        // Session 2 holds minutes 7 to 11, so five rows fit on a single page.
        Assert.All(lista.PaginacaoAlarmes, a => Assert.Equal(2, a.IdentidadeSessaoDeTrabalho.Valor));
    }
}
