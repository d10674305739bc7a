/*
 * Checks that an alarm built from a generator code, a fixed timestamp and a null work session
 * gives the name and priority strings for its code, the date and time as fixed text, and a null
 * session identity. A code missing from the table gives empty name and priority, not an exception.
 * Each case builds its own alarm, so no state is shared between cases.
 */
using Solribex.Maquina.Cadastro.ServicoAplicacao.DominioControlador.ModuloBase.TiposAplicacao;
using Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Utils;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace AplicativoNavegacao.Tests;

public class AlarmDataTests
{
    /// <summary>
    /// Each row pairs a generator code with the name and priority strings expected for it. A code
    /// that has no row here is not checked by the theory.
    /// </summary>
    public static TheoryData<CodigoGeradorAlarme, string, string> Alarmes => new()
    {
        { CodigoGeradorAlarme.AlarmeSinal, StringsNavegacao.Bandeira, StringsNavegacao.BaixaPrioridade },
        { CodigoGeradorAlarme.VelocidadeLinearMaxima, StringsNavegacao.VelocidadeMaxima, StringsNavegacao.AltaPrioridade },
        { CodigoGeradorAlarme.VelocidadeLinearMinima, StringsNavegacao.VelocidadeMinima, StringsNavegacao.MediaPrioridade },
        { CodigoGeradorAlarme.VelocidadeAngularMaxima, StringsNavegacao.VelocidadeAngularMaxima, StringsNavegacao.AltaPrioridade },
        { CodigoGeradorAlarme.TempoProcessamentoMaximo, StringsNavegacao.TempoProcesamento, StringsNavegacao.AltaPrioridade },
        { CodigoGeradorAlarme.PilotoSemComunicacao, StringsNavegacao.PilotoSemComunicacao, StringsNavegacao.AltaPrioridade },
        { CodigoGeradorAlarme.PilotoNaoCalibrado, StringsNavegacao.PilotoNaoCalibrado, StringsNavegacao.MediaPrioridade },
        { CodigoGeradorAlarme.DesvioLinhaForaMeta, StringsNavegacao.DesvioLinhaForaMeta, StringsNavegacao.MediaPrioridade },
        { CodigoGeradorAlarme.SistemaCalibrado, StringsNavegacao.SistemaCalibrado, StringsNavegacao.BaixaPrioridade },
        { CodigoGeradorAlarme.ErroPiloto, StringsNavegacao.ErroPiloto, StringsNavegacao.MediaPrioridade },
        { CodigoGeradorAlarme.PerdaDeSinalGPS, StringsNavegacao.PerdaDeSinalGPS, StringsNavegacao.AltaPrioridade },
        { CodigoGeradorAlarme.MudancaSolucaoGps, StringsNavegacao.MudaSolucaoGps, StringsNavegacao.MediaPrioridade },
    };

    /// <summary>
    /// The alarm gets the navigation application type and one fixed timestamp, so the expected date
    /// and time strings are the same in every row. The last argument is the session identity, left
    /// null on purpose.
    /// </summary>
    private static AlarmData Alarme(int codigo) =>
        new(new IdentidadeAlarme(codigo, FabricaIdentidadeTipoAplicacao.Navegacao), new DateTime(2026, 3, 5, 7, 4, 9), false, null!);

    [Theory]
    [MemberData(nameof(Alarmes))]
    public void Code_GivesItsNameAndPriority(CodigoGeradorAlarme codigo, string nome, string prioridade)
    {
        var alarme = Alarme((int)codigo);

        Assert.Equal(nome, alarme.Name);
        Assert.Equal(prioridade, alarme.Prioridade);
        // The expected texts fix the field order: day, month and year with two digits for day and
        // month, and a 24-hour time with seconds.
        Assert.Equal("05/03/2026", alarme.Date);
        Assert.Equal("07:04:09", alarme.Time);
        Assert.True(alarme.IdentidadeSessaoDeTrabalho.IsNull());
    }

    [Fact]
    public void UnknownCode_LeavesNameAndPriorityEmpty()
    {
        // The test only expects 999 to be a code with no entry.
        var alarme = Alarme(999);

        Assert.Equal("", alarme.Name);
        Assert.Equal("", alarme.Prioridade);
    }
}
