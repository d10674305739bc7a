// Stand-in for the machine's shared presentation models: the app startup's base, the carousel and
// report navigation screens, and the GPS information screen, which the module only pushes.
using Solribex.Presentation.View;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.AplicativoCapacidade
{
    /// <summary>Base of a full-screen app model.</summary>
    public class ModeloAplicativoTelaCheia;
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.Comuns
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarControladores
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarSessaoDoDispositivo
{
    internal static class Namespace;
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarEletronica
{
    public class ModeloApresentacaoInformacoesGps : ScreenModel<Void>;
}

namespace Solribex.Maquina.Apresentacao.ModeloApresentacao.GerenciarAplicativo.Aplicativos
{
    /// <summary>An app's startup: the jobs the host calls.</summary>
    public abstract class AplicativoVeiculo
    {
        protected AplicativoVeiculo(
            NavigationController navigationController,
            Factory<PresenterBase<ModeloApresentacaoNavegarRelatorio, EntradaNavegarRelatorio, Void>> fabricaNavegarRelatorio)
        {
        }

        public abstract Task Navegacao(CancellationToken cancellationToken);

        public abstract Task Configuracao(string trabalho, CancellationToken cancellationToken);

        public abstract Task RelatorioIndicadores();

        public abstract Task RelatorioMapa();

        public abstract Task RelatorioAlarmes();
    }

    public sealed class EntradaNavegarRelatorio;

    public class ModeloApresentacaoNavegarRelatorio : ScreenModel<EntradaNavegarRelatorio>;

    /// <summary>One entry of a carousel; choosing it runs its action.</summary>
    public sealed class ItemNavegarCarrossel(string titulo, Func<Task> acao, string iconeBranco, string iconePreto, bool habilitado)
    {
        public ItemNavegarCarrossel(string titulo, Func<Task> acao, string icone, bool habilitado)
            : this(titulo, acao, icone, icone, habilitado) { }

        public string Titulo => titulo;
        public Func<Task> Acao => acao;
        public string IconeBranco => iconeBranco;
        public string IconePreto => iconePreto;
        public bool Habilitado => habilitado;
    }

    public sealed record EntradaNavegarCarrossel(string Titulo, ItemNavegarCarrossel[] Itens);

    public class ModeloApresentacaoNavegarCarrossel : ScreenModel<EntradaNavegarCarrossel>;
}
