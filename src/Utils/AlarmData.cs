/*
 * Turns an alarm code and its timestamp into display-ready text for a navigation screen. The
 * constructor maps the code to a name and a priority label, formats the timestamp into separate
 * date and time strings, and stores a work-session identity. Equality and hashing compare only the
 * display fields, so alarms that look the same compare equal.
 */
using System;
using Solribex.Maquina.Controladores.ControladorNavegacao.ModeloApresentacao;
using Solribex.Maquina.Mensagens.ModuloControlador.Alarmes.Dados;
using Solribex.Maquina.Mensagens.ModuloOperacao.SessoesDeTrabalho.Dados;

namespace Solribex.Maquina.Controladores.AplicativoNavegacao.ModeloApresentacao.Utils;

public readonly struct AlarmData : IEquatable<AlarmData>
{
    /// <summary>
    /// Every property is derived here. The session argument is stored but plays no part in
    /// equality.
    /// </summary>
    public AlarmData(IdentidadeAlarme identidadeAlarme,
        DateTime date, bool resumido, IdentidadeSessaoDeTrabalho identidadeSessaoSecundaria)
    {
        // Codes not listed in the switch leave both Name and Prioridade as empty strings instead
        // of failing.
        IdentificarAlarme(identidadeAlarme, out string name, out string prioridade);
        Name = name;
        Prioridade = prioridade;
        // A null session is replaced with a fresh instance, so IdentidadeSessaoDeTrabalho is
        // non-null on any instance built by this constructor.
        this.IdentidadeSessaoDeTrabalho = identidadeSessaoSecundaria ?? new IdentidadeSessaoDeTrabalho();
        // Day and month are zero-padded to two digits and the year to four, giving day/month/year
        // order regardless of the current culture.
        Date = $"{date.Day:00}/{date.Month:00}/{date.Year:0000}";
        // Uses the 24-hour clock with two-digit padding. For example, 9 hours, 5 minutes and 3
        // seconds becomes "09:05:03". Fractions of a second are dropped, so instants within the
        // same second produce equal Time strings.
        Time = $"{date.Hour:00}:{date.Minute:00}:{date.Second:00}";
        AlarmeResumido = resumido;
    }

    public IdentidadeSessaoDeTrabalho IdentidadeSessaoDeTrabalho { get; } = new IdentidadeSessaoDeTrabalho();
    public string Name { get; } = string.Empty;
    public string Date { get; } = string.Empty;
    public string Time { get;} = string.Empty;
    public string Prioridade { get; } = string.Empty;
    public bool AlarmeResumido { get; }

    public static bool operator == (AlarmData left, AlarmData right) => left.Equals(right);

    public static bool operator != (AlarmData left, AlarmData right) => !(left == right);

    public override bool Equals(object? obj)
    {
        if (obj is AlarmData data)
        {
            return Equals(data);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Hashes exactly the five fields that Equals compares, so equal values always get equal
        // hashes.
        return HashCode.Combine<string, string, string, string, bool>(Name, Date, Time, Prioridade, AlarmeResumido);
    }

    /// <inheritdoc />
    public bool Equals(AlarmData other)
    {
        // IdentidadeSessaoDeTrabalho is not compared. Two alarms with the same name, priority,
        // date, time and summary flag are equal even if they belong to different sessions.
        return Name == other.Name && Date == other.Date && Time == other.Time && Prioridade == other.Prioridade && AlarmeResumido == other.AlarmeResumido;
    }

    /// <summary>
    /// Returns both labels through out parameters so the constructor can assign its get-only
    /// properties from the result.
    /// </summary>
    private void IdentificarAlarme(IdentidadeAlarme identidadeAlarme, out string name, out string prioridade)
    {
        name = string.Empty;
        prioridade = string.Empty;
        // Matches the raw integer Valor against each CodigoGeradorAlarme member cast to int. The
        // priority label for each code comes from the fixed pairing in these cases.
        switch (identidadeAlarme.Valor)
        {
            case (int)CodigoGeradorAlarme.AlarmeSinal:
                name = StringsNavegacao.Bandeira;
                prioridade = StringsNavegacao.BaixaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.VelocidadeLinearMaxima:
                name = StringsNavegacao.VelocidadeMaxima;
                prioridade = StringsNavegacao.AltaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.VelocidadeLinearMinima:
                name = StringsNavegacao.VelocidadeMinima;
                prioridade = StringsNavegacao.MediaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.VelocidadeAngularMaxima:
                name = StringsNavegacao.VelocidadeAngularMaxima;
                prioridade = StringsNavegacao.AltaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.TempoProcessamentoMaximo:
                name = StringsNavegacao.TempoProcesamento;
                prioridade = StringsNavegacao.AltaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.PilotoSemComunicacao:
                name = StringsNavegacao.PilotoSemComunicacao;
                prioridade = StringsNavegacao.AltaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.PilotoNaoCalibrado:
                name = StringsNavegacao.PilotoNaoCalibrado;
                prioridade = StringsNavegacao.MediaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.DesvioLinhaForaMeta:
                name = StringsNavegacao.DesvioLinhaForaMeta;
                prioridade = StringsNavegacao.MediaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.SistemaCalibrado:
                name = StringsNavegacao.SistemaCalibrado;
                prioridade = StringsNavegacao.BaixaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.ErroPiloto:
                name = StringsNavegacao.ErroPiloto;
                prioridade = StringsNavegacao.MediaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.PerdaDeSinalGPS:
                name = StringsNavegacao.PerdaDeSinalGPS;
                prioridade = StringsNavegacao.AltaPrioridade;
                break;

            case (int)CodigoGeradorAlarme.MudancaSolucaoGps:
                name = StringsNavegacao.MudaSolucaoGps;
                prioridade = StringsNavegacao.MediaPrioridade;
                break;
        }
    }
}
