// Stand-in for the presentation framework of the host program: screen models, the navigation stack,
// dialogs, commands, presenters and factories. It lets the module's screens run without a view.
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using Solribex.Framework.Aplicacao.Mensagens;
using Solribex.Presentation.View.UseCase;

namespace Solribex.Presentation.View
{
    /// <summary>Base of every screen model: change notification and the run's start and end.</summary>
    public abstract class ScreenModel : INotifyPropertyChanged, IDisposable
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual Task OnRunFinishing() => Task.CompletedTask;

        internal Task RunFinishingAsync() => OnRunFinishing();

        public void Dispose() { }
    }

    /// <summary>A screen model that is started with an input of type TIn.</summary>
    public abstract class ScreenModel<TIn> : ScreenModel
    {
        /// <summary>The input the screen was pushed with.</summary>
        public TIn? Input { get; private set; }

        protected virtual Task OnRunStarting(TIn input) => Task.CompletedTask;

        internal Task RunStartingAsync(TIn input)
        {
            Input = input;
            return OnRunStarting(input);
        }
    }

    /// <summary>The stack of screens: a push starts the new screen with its input, a pop finishes it.</summary>
    public class NavigationController : IDisposable
    {
        private readonly List<object> stack = [];

        public IReadOnlyList<object> Stack => stack;

        public object? Current => stack.Count == 0 ? null : stack[^1];

        public Task PushAsync<TModel>(PresenterBase<TModel, Void, Void> presenter) => PushAsync(presenter, default(Void));

        public async Task PushAsync<TModel, TIn, TOut>(PresenterBase<TModel, TIn, TOut> presenter, TIn input)
        {
            stack.Add(presenter.Model!);
            if (presenter.Model is ScreenModel<TIn> screen)
                await screen.RunStartingAsync(input);
        }

        public async Task PopAsync()
        {
            var top = Current;
            stack.Remove(top!);
            if (top is ScreenModel screen)
                await screen.RunFinishingAsync();
        }

        public void Dispose() => stack.Clear();
    }

    /// <summary>Keeps and prints every message it shows.</summary>
    public class MessageDialog
    {
        private readonly List<(string Mensagem, string Titulo, EventLevel Nivel)> exibidas = [];

        public IReadOnlyList<(string Mensagem, string Titulo, EventLevel Nivel)> Exibidas => exibidas;

        public Task ShowAsync(string mensagem, string titulo, EventLevel nivel)
        {
            exibidas.Add((mensagem, titulo, nivel));
            Console.WriteLine($"[{nivel}] {titulo}: {mensagem}");
            return Task.CompletedTask;
        }
    }

    public class OpenShapeFileDialog;

    public enum SynchronizationBehavior
    {
        /// <summary>A call made while another runs waits for it and then runs.</summary>
        Post,
        /// <summary>A call made while another runs is dropped.</summary>
        Ignore,
    }

    public sealed class SynchronizedCommand : ICommand
    {
        private readonly Func<Task> acao;
        private readonly SynchronizationBehavior behavior;
        private readonly bool ativo;
        private Task ultima = Task.CompletedTask;

        public SynchronizedCommand(Func<Task> acao) : this(acao, SynchronizationBehavior.Post, true) { }

        public SynchronizedCommand(Action acao, SynchronizationBehavior behavior, bool ativo)
            : this(() => { acao(); return Task.CompletedTask; }, behavior, ativo) { }

        public SynchronizedCommand(Func<Task> acao, SynchronizationBehavior behavior, bool ativo)
        {
            this.acao = acao;
            this.behavior = behavior;
            this.ativo = ativo;
        }

        public event EventHandler? CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object? parameter) => ativo;

        public void Execute(object? parameter) => _ = ExecuteAsync();

        /// <summary>Runs the command and completes when its action has run.</summary>
        public Task ExecuteAsync()
        {
            if (!ultima.IsCompleted && behavior == SynchronizationBehavior.Ignore)
                return ultima;
            return ultima = Depois(ultima);
        }

        private async Task Depois(Task anterior)
        {
            await anterior;
            await acao();
        }
    }
}

namespace Solribex.Presentation.View.UseCase
{
    /// <summary>Wraps the screen model the view binds to.</summary>
    public class PresenterBase<TModel, TIn, TOut>(TModel model)
    {
        public TModel Model => model;
    }

    /// <summary>Resolves a new T from the container on each call.</summary>
    public class Factory<T>(IServiceProvider provider) where T : notnull
    {
        public T Create() => provider.GetRequiredService<T>();
    }
}
