/*
 * Backs a paged alarm list for a navigation controller screen. When a run starts, ObterAlarmes
 * gathers full and summarised alarm records for the device's current job and keeps only navigation
 * ones. It sorts them newest first and builds a current-session subset from the newest alarm
 * applied by this device. EscolhaGeral picks which list is shown, TipoDeAlarmeSelecionado adds an
 * optional name filter, and CurrentPage picks a slice of five. Their setters reload
 * PaginacaoAlarmes through LoadPagedItems or LoadPagedItemsAtual, and the paging commands only
 * move CurrentPage.
 */
using Solribex.Framework.Aplicacao.Messaging;
using Solribex.Framework.Modelo.Consulta;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloNavegacao.TiposControlador;
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioOperacao.ApontamentosAlarme;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Utils;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao.Configuracoes;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarme;
using Solribex.Maquina.Mensagens.ModuloOperacao.ApontamentosAlarmeResumido;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;
using Solribex.Presentation.View;
using Solribex.Maquina.Mensagens.ModuloCapacidade.TrabalhosPorAplicacao.Dados;
using Solribex.Dominio.Mensagens.ModuloCapacidade.Dados;
using Solribex.Maquina.Cadastro.ModeloAplicacao.DominioControlador.Controladores;
using Solribex.Validation;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Dados;

public class ModeloApresentacaoListaDeAlarmes : ModeloApresentacaoControladorVeiculoIdentidade
{
    private readonly Bus bus;
    private readonly SynchronizationContext synchronizationContext;
    private readonly NavigationController navigationController;
    /// <summary>
    /// Page size. With 12 matching alarms, TotalPages is ceil(12 / 5) = 3, and the last page holds
    /// 2.
    /// </summary>
    private readonly int itemsPerPage = 5;
    /// <summary>
    /// Every navigation alarm of the current job, full and summarised, newest first after
    /// ObterAlarmes. Each load replaces it with a new sorted list.
    /// </summary>
    private List<AlarmData> listTodasAlarmes = [];
    /// <summary>
    /// Session of the newest alarm applied by this device. It decides which alarms go into
    /// listaTodosAlarmesAtual.
    /// </summary>
    private IdentidadeSessaoDeTrabalho identidadeSessaoDeTrabalho = new();
    /// <summary>
    /// Subset of listTodasAlarmes from that session, in the same newest-first order.
    /// </summary>
    private List<AlarmData> listaTodosAlarmesAtual = [];
    private IdentidadeDispositivo idDispositivo = new();

    /// <summary>
    /// Alarm names offered as filters. The leading "---" entry means no filter, which the load
    /// methods treat the same as null.
    /// </summary>
    public ObservableCollection<string> TiposDeAlarme { get; } = ["---"];

    /// <summary>
    /// The two views EscolhaGeral can take: the current session or the whole job.
    /// </summary>
    public ObservableCollection<string> ListaGeral { get; } = [StringsNavegacao.ApresentacaoRelatorioSessaoAtual, StringsNavegacao.ApresentacaoRelatorioGeral];

    /// <summary>
    /// The slice shown on screen. Each load clears and refills the same collection rather than
    /// replacing it.
    /// </summary>
    public ObservableCollection<AlarmData> PaginacaoAlarmes { get; } = [];

    public ModeloApresentacaoListaDeAlarmes(
        Bus bus,
        MessageDialog messageDialog,
        OpenShapeFileDialog openShapeFileDialog,
        SynchronizationContext synchronizationContext,
        NavigationController navigationController)
    : base(bus, messageDialog, openShapeFileDialog, synchronizationContext, navigationController)
    {
        this.bus = bus;
        this.synchronizationContext = synchronizationContext;
        this.navigationController = navigationController;

        // Each paging command only changes CurrentPage, and the setter's change handler does the
        // reload.
        ComandoNextPage = new SynchronizedCommand(FuncaoNextPage, SynchronizationBehavior.Post, true);
        ComandoPreviousPage = new SynchronizedCommand(FuncaoPreviousPage, SynchronizationBehavior.Post, true);
        ComandoFirstPage = new SynchronizedCommand(FuncaoFirstPage, SynchronizationBehavior.Post, true);
        ComandoLastPage = new SynchronizedCommand(FuncaoLastPage, SynchronizationBehavior.Post, true);
    }

    public ICommand ComandoNextPage
    {
        get;
        set
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(nameof(ComandoNextPage));
        }
    }

    public ICommand ComandoPreviousPage
    {
        get;
        set
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(nameof(ComandoPreviousPage));
        }
    }

    public ICommand ComandoFirstPage
    {
        get;
        set
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(nameof(ComandoFirstPage));
        }
    }

    public ICommand ComandoLastPage
    {
        get;
        set
        {
            if (Equals(field, value)) return;
            field = value;
            OnPropertyChanged(nameof(ComandoLastPage));
        }
    }

    /// <summary>
    /// A new page reloads the visible slice before notifying. Assigning the same value does
    /// nothing, so a reload at page 1 must be called explicitly. The page is not clamped, and a
    /// page past TotalPages gives an empty slice.
    /// </summary>
    public int CurrentPage { get; set { if (field == value) return; field = value; OnCurrentPageChanged(); OnPropertyChanged(nameof(CurrentPage)); } } = 1;

    public string TipoDeAlarmeSelecionado { get; set { if (string.Equals(field, value, StringComparison.Ordinal)) return; field = value; OnTipoDeAlarmeSelecionadoChanged(); OnPropertyChanged(nameof(TipoDeAlarmeSelecionado)); } }

    public int TotalPages { get; set { if (field == value) return; field = value; OnPropertyChanged(nameof(TotalPages)); } } = 1;

    /// <summary>
    /// Starts on the current-session view. OnRunStarting switches it to the full job list.
    /// </summary>
    public string EscolhaGeral { get; set { if (string.Equals(field, value, StringComparison.Ordinal)) return; field = value; OnEscolhaGeralChanged(); OnPropertyChanged(nameof(EscolhaGeral)); } } = StringsNavegacao.ApresentacaoRelatorioSessaoAtual;

    /// <summary>
    /// True when the visible slice is empty, either because no alarm matched or because the page
    /// lies past the last one.
    /// </summary>
    public bool NenhumAlarmeGerado
    {
        get;

        private set
        {
            if (field == value) return;
            field = value;
            OnPropertyChanged(nameof(NenhumAlarmeGerado));
        }
    }

    protected override async Task OnRunStarting(IdentidadeTipoControladorNavegacao input)
    {
        await base.OnRunStarting(input).WithSync();
        NenhumAlarmeGerado = false;
        // ModeloControlador supplies both the device identity and the job that ObterAlarmes
        // queries, so it must be set before loading.
        Requires.NotNull(ModeloControlador, nameof(ModeloControlador));
        idDispositivo = ModeloControlador.SessaoDoDispositivo.Identidade.IdentidadeDispositivo;
        await ObterAlarmes().WithSync();
        CurrentPage = 1;
        // The setter skips CurrentPage = 1 when the page is already 1, so this call loads the
        // first page either way.
        LoadPagedItems();
        // Switching to the full list triggers its change handler, which reloads it. The page is
        // set to 1 just before, as a run that finds the full list already chosen skips that handler.
        EscolhaGeral = StringsNavegacao.ApresentacaoRelatorioGeral;
    }

    private void LoadPagedItems()
    {
        if (TipoDeAlarmeSelecionado is null or "---")
        {
            // Math.Max keeps at least one page, so an empty list shows page 1 of 1 instead of 0.
            TotalPages = Math.Max(1, (int)Math.Ceiling((double)listTodasAlarmes.Count / itemsPerPage));

            // Page n skips (n - 1) * 5 items. Page 3 of 12 skips 10 and takes the last 2.
            var pagedItems = listTodasAlarmes
                .Skip((CurrentPage - 1) * itemsPerPage)
                .Take(itemsPerPage);

            PaginacaoAlarmes.Clear();

            foreach (var item in pagedItems)
            {
                PaginacaoAlarmes.Add(item);
            }
        }
        else
        {
            // Exact match on the alarm name. Page counts cover only the matching alarms.
            var filtroAlarmes = listTodasAlarmes.Where(x => x.Name == TipoDeAlarmeSelecionado).ToArray();

            TotalPages = Math.Max(1, (int)Math.Ceiling((double)filtroAlarmes.Length / itemsPerPage));

            var alarmesPaginados = filtroAlarmes
                .Skip((CurrentPage - 1) * itemsPerPage)
                .Take(itemsPerPage);

            PaginacaoAlarmes.Clear();

            foreach (var item in alarmesPaginados)
            {
                PaginacaoAlarmes.Add(item);
            }
        }
        NenhumAlarmeGerado = PaginacaoAlarmes.Count == 0;
    }

    private void LoadPagedItemsAtual()
    {
        // Same paging as LoadPagedItems, run over listaTodosAlarmesAtual instead of the full job
        // list.
        if (TipoDeAlarmeSelecionado is null or "---")
        {
            TotalPages = Math.Max(1, (int)Math.Ceiling((double)listaTodosAlarmesAtual.Count / itemsPerPage));

            var pagedItems = listaTodosAlarmesAtual
                .Skip((CurrentPage - 1) * itemsPerPage)
                .Take(itemsPerPage);

            PaginacaoAlarmes.Clear();

            foreach (var item in pagedItems)
            {
                PaginacaoAlarmes.Add(item);
            }
        }
        else
        {
            var filtroAlarmes = listaTodosAlarmesAtual.Where(x => x.Name == TipoDeAlarmeSelecionado).ToArray();

            TotalPages = Math.Max(1, (int)Math.Ceiling((double)filtroAlarmes.Length / itemsPerPage));

            var alarmesPaginados = filtroAlarmes
                .Skip((CurrentPage - 1) * itemsPerPage)
                .Take(itemsPerPage);

            PaginacaoAlarmes.Clear();

            foreach (var item in alarmesPaginados)
            {
                PaginacaoAlarmes.Add(item);
            }
        }
        NenhumAlarmeGerado = PaginacaoAlarmes.Count == 0;
    }

    private void OnCurrentPageChanged()
    {
        // Reloads whichever list EscolhaGeral names. Any other value leaves the slice as it is.
        if (EscolhaGeral == StringsNavegacao.ApresentacaoRelatorioGeral)
            LoadPagedItems();
        else if (EscolhaGeral == StringsNavegacao.ApresentacaoRelatorioSessaoAtual)
            LoadPagedItemsAtual();
    }

    private async Task ObterAlarmes()
    {
        // Cleared so repeated runs do not duplicate entries. TiposDeAlarme is not cleared, so
        // names from earlier runs stay, each listed once.
        listTodasAlarmes.Clear();

        // Full alarm records for this device and the current job, scoped to the navigation
        // application type.
        var retornoObterTodosAlarmes = await ServicoApontamentoAlarme.ObterTodosPorTrabalhoPorAplicacao(
            bus: bus,
            identidadeDispositivo: idDispositivo,
            identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao(
            identidadeTrabalho: ModeloControlador.SessaoDoDispositivo.Comando.IdentidadeTrabalho,
            identidadeTipoAplicacao: FabricaIdentidadeTipoAplicacao.Navegacao),
            considerarInformacoesPosicao: false).WithSync();

        // A failed result is dropped together with its error, and this source then adds nothing.
        if (retornoObterTodosAlarmes.TryGetValue(
            out PaginaResultado<ApontamentoAlarme>? alarmes, out _))
        {
            if (alarmes.Itens.Length != 0)
            {
                foreach (var apontamentoAlarme in alarmes.Itens)
                {
                    // Records whose alarm belongs to another application type are skipped.
                    if (apontamentoAlarme.Identidade.IdentidadeAlarme.IdentidadeTipoAplicacao ==
                        FabricaIdentidadeTipoAplicacao.Navegacao)
                    {
                        listTodasAlarmes.Add(new AlarmData(
                            identidadeAlarme: apontamentoAlarme.Identidade.IdentidadeAlarme,
                            date: apontamentoAlarme.Identidade.DataHora.ToLocalDateTime(),
                            resumido: false,
                            identidadeSessaoSecundaria: apontamentoAlarme.IdentidadeSessao));

                        // [^1] is the entry just added. Its name joins the filter list only if it
                        // is not already present.
                        if (!TiposDeAlarme.Contains(listTodasAlarmes[^1].Name))
                            TiposDeAlarme.Add(listTodasAlarmes[^1].Name);
                    }
                }
            }
        }

        // Summarised records come through a direct bus query. Page 0 with int.MaxValue rows per
        // page asks for all of them in one page.
        var comandoObterTodosAlarmesResumidos = new ObterTodasApontamentosAlarmeResumidoPorTrabalhoPorAplicacao(
                identidadeDispositivo: idDispositivo,
                identidadeTrabalhoPorAplicacao: new IdentidadeTrabalhoPorAplicacao(
                identidadeTrabalho: ModeloControlador.SessaoDoDispositivo.Comando.IdentidadeTrabalho,
                identidadeTipoAplicacao: FabricaIdentidadeTipoAplicacao.Navegacao),
                pagina: 0, linhasPorPagina: int.MaxValue, considerarInformacoesPosicao: false);

        var retornoObterTodosAlarmesResumidos = await bus.Send(comandoObterTodosAlarmesResumidos, CancellationToken.None).WithSync();

        if (retornoObterTodosAlarmesResumidos.TryGetValue(
            out PaginaResultado<ApontamentoAlarmeResumido>? alarmesResumidos, out _))
        {
            if (alarmesResumidos.Itens.Length != 0)
            {
                foreach (var apontamentoAlarmeResumido in alarmesResumidos.Itens)
                {
                    if (apontamentoAlarmeResumido.Identidade.IdentidadeAlarme
                        .IdentidadeTipoAplicacao == FabricaIdentidadeTipoAplicacao.Navegacao)
                    {
                        // resumido marks which source an entry came from, since both sources feed
                        // the same list.
                        listTodasAlarmes.Add(new AlarmData(
                            identidadeAlarme:
                            apontamentoAlarmeResumido.Identidade.IdentidadeAlarme,
                            date:
                            apontamentoAlarmeResumido.Identidade.DataHora.ToLocalDateTime(),
                            resumido: true,
                            identidadeSessaoSecundaria: apontamentoAlarmeResumido.IdentidadeSessao));

                        if (!TiposDeAlarme.Contains(listTodasAlarmes[^1].Name))
                            TiposDeAlarme.Add(listTodasAlarmes[^1].Name);
                    }
                }
            }
        }

        // Sorts both sources together by the date and time parsed from each entry's text.
        listTodasAlarmes = [.. listTodasAlarmes.OrderByDescending(ParseDateTime)];

        // The list is newest first, so the first entry applied by this device gives its latest
        // session.
        for (var i = 0; i < listTodasAlarmes.Count; i++)
        {
            if (listTodasAlarmes[i].IdentidadeSessaoDeTrabalho.IdentidadeDispositivoAplicando.IdentidadeDispositivo == idDispositivo)
            {
                identidadeSessaoDeTrabalho = listTodasAlarmes[i].IdentidadeSessaoDeTrabalho;
                break;
            }
        }

        // If no entry matches, the session and listaTodosAlarmesAtual keep what an earlier run
        // left. Otherwise the subset is rebuilt in newest-first order.
        if (!identidadeSessaoDeTrabalho.IsNull())
        {
            listaTodosAlarmesAtual.Clear();

            for (var i = 0; i < listTodasAlarmes.Count; i++)
            {
                if (listTodasAlarmes[i].IdentidadeSessaoDeTrabalho == identidadeSessaoDeTrabalho)
                {
                    listaTodosAlarmesAtual.Add(listTodasAlarmes[i]);
                }
            }
        }
    }

    private DateTime ParseDateTime(AlarmData alarm)
    {
        // Date is read as day/month/year and Time as hour:minute:second. Missing segments raise
        // IndexOutOfRangeException, and non-numeric ones make int.Parse throw FormatException.
        string[] dateParts = alarm.Date.Split('/');

        string[] timeParts = alarm.Time.Split(':');

        return new DateTime(
            int.Parse(dateParts[2], CultureInfo.CurrentCulture),
            int.Parse(dateParts[1], CultureInfo.CurrentCulture),
            int.Parse(dateParts[0], CultureInfo.CurrentCulture),
            int.Parse(timeParts[0], CultureInfo.CurrentCulture),
            int.Parse(timeParts[1], CultureInfo.CurrentCulture),
            int.Parse(timeParts[2], CultureInfo.CurrentCulture)
        );
    }

    private void FuncaoNextPage()
    {
        // Stops at TotalPages, so the command does nothing on the last page.
        if (CurrentPage < TotalPages)
        {
            CurrentPage++;
        }
    }

    private void FuncaoPreviousPage()
    {
        // Stops at page 1, the lowest page the slice arithmetic expects.
        if (CurrentPage > 1)
        {
            CurrentPage--;
        }
    }

    private void FuncaoFirstPage()
    {
        CurrentPage = 1;
    }

    private void FuncaoLastPage()
    {
        // TotalPages is set by each load, so this jumps to the last page of whichever list and
        // filter was loaded last.
        CurrentPage = TotalPages;
    }

    private void OnEscolhaGeralChanged()
    {
        // Loads before resetting the page. If CurrentPage is already 1, the reset is skipped and
        // this load is the one shown. Otherwise the reset reloads page 1 through
        // OnCurrentPageChanged.
        if (EscolhaGeral == StringsNavegacao.ApresentacaoRelatorioGeral)
            LoadPagedItems();
        else if (EscolhaGeral == StringsNavegacao.ApresentacaoRelatorioSessaoAtual)
            LoadPagedItemsAtual();

        CurrentPage = 1;
    }

    private void OnTipoDeAlarmeSelecionadoChanged()
    {
        // Same order as OnEscolhaGeralChanged, so a new filter always ends on its first page.
        if (EscolhaGeral == StringsNavegacao.ApresentacaoRelatorioGeral)
            LoadPagedItems();
        else if (EscolhaGeral == StringsNavegacao.ApresentacaoRelatorioSessaoAtual)
            LoadPagedItemsAtual();

        CurrentPage = 1;
    }
}
