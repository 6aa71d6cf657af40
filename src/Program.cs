using System;
using Avalonia;
using ReactiveUI.Avalonia;

namespace QSideloader;

internal static class Program
{
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .UseReactiveUI(builder => builder.WithExceptionHandler(new ErrorLog()))
            .LogToTrace();

    /// <summary>Writes the errors of the commands to the console instead of ending the program.</summary>
    private sealed class ErrorLog : IObserver<Exception>
    {
        public void OnNext(Exception value) => Console.Error.WriteLine(value.Message);
        public void OnError(Exception error) => OnNext(error);

        public void OnCompleted()
        {
        }
    }
}
