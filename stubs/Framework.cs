// Stand-in for the application framework the module is built on: the message bus, query replies,
// validation, context switching and the awaitable helpers. Only the members the module calls.
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace Solribex
{
    /// <summary>Type argument for a screen that takes or gives nothing.</summary>
    public readonly struct Void;

    public static class AwaitExtensions
    {
        /// <summary>Continues on the captured context, like ConfigureAwait(true).</summary>
        public static ConfiguredTaskAwaitable WithSync(this Task task) => task.ConfigureAwait(true);

        public static ConfiguredTaskAwaitable<T> WithSync<T>(this Task<T> task) => task.ConfigureAwait(true);

        /// <summary>Continues on any thread, like ConfigureAwait(false).</summary>
        public static ConfiguredTaskAwaitable NoSync(this Task task) => task.ConfigureAwait(false);

        public static ConfiguredTaskAwaitable<T> NoSync<T>(this Task<T> task) => task.ConfigureAwait(false);
    }

    public static class DateTimeExtensions
    {
        /// <summary>Stored dates are UTC; the screens show local time.</summary>
        public static DateTime ToLocalDateTime(this DateTime dataHora) => dataHora.ToLocalTime();
    }
}

namespace Solribex.Validation
{
    public static class Verify
    {
        public static void Operation([DoesNotReturnIf(false)] bool condicao, string mensagem)
        {
            if (!condicao)
                throw new InvalidOperationException(mensagem);
        }
    }

    public static class Requires
    {
        public static void NotNull([NotNull] object? valor, string nome)
        {
            if (valor is null)
                throw new ArgumentNullException(nome);
        }
    }
}

namespace Solribex.Threading
{
    public static class ContextSwitcher
    {
        /// <summary>Awaiting the result continues on the given context.</summary>
        public static ContextAwaitable SwitchTo(SynchronizationContext context) => new(context);
    }

    public readonly struct ContextAwaitable(SynchronizationContext context) : INotifyCompletion
    {
        public ContextAwaitable GetAwaiter() => this;

        public bool IsCompleted => context is null || SynchronizationContext.Current == context;

        public void OnCompleted(Action continuation) => context.Post(_ => continuation(), null);

        public void GetResult() { }
    }
}

namespace Solribex.Framework.Aplicacao
{
    /// <summary>Reply of a query: a value, or none, with the query's notice.</summary>
    public sealed class Resultado<TValor, TAviso>(TValor? valor, TAviso aviso)
    {
        public bool TryGetValue([NotNullWhen(true)] out TValor? resultado, out TAviso avisoResultado)
        {
            resultado = valor;
            avisoResultado = aviso;
            return valor is not null;
        }
    }
}

namespace Solribex.Framework.Aplicacao.Messaging
{
    /// <summary>A message whose handler answers a TResposta.</summary>
    public interface IMensagem<TResposta>;

    /// <summary>
    /// Keeps one handler per message type and runs it inside Send, one message at a time, so sends
    /// that are not awaited still reach their handlers in order. A message type that no handler
    /// serves answers its default.
    /// </summary>
    public class Bus
    {
        private readonly Dictionary<Type, Func<object, object?>> tratadores = [];

        public void Registrar<TMensagem>(Func<TMensagem, object?> tratador)
        {
            lock (tratadores)
                tratadores[typeof(TMensagem)] = mensagem => tratador((TMensagem)mensagem);
        }

        public Task<TResposta> Send<TResposta>(IMensagem<TResposta> mensagem, CancellationToken cancellationToken = default)
        {
            lock (tratadores)
            {
                if (!tratadores.TryGetValue(mensagem.GetType(), out var tratador))
                    return Task.FromResult(default(TResposta)!);
                return Task.FromResult((TResposta)tratador(mensagem)!);
            }
        }
    }
}

namespace Solribex.Framework.Aplicacao.Mensagens
{
    public enum EventLevel
    {
        Warning,
    }
}

namespace Solribex.Framework.Infraestrutura.IoC
{
    /// <summary>Marks a type meant to have one instance.</summary>
    public interface ISingleton<T>;

    /// <summary>Marks a constructor parameter the container fills.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class DependencyAttribute : Attribute;
}

namespace Solribex.Framework.Modelo.Consulta
{
    public sealed record PaginaResultado<T>(T[] Itens);
}
