using System;
using System.Threading.Tasks;
using Avalonia.Threading;
using QSideloader.Services;
using ReactiveUI;
using ReactiveUI.Primitives;

namespace QSideloader.ViewModels;

/// <summary>
/// A page's view model that follows the headset's connection state.
/// </summary>
public abstract class DeviceViewModelBase : ReactiveObject
{
    private bool _isBusy;
    private bool _isDeviceConnected;

    protected DeviceViewModelBase()
    {
        _isDeviceConnected = AdbService.Instance.IsDeviceConnected;
        AdbService.Instance.DeviceStateChanged += (_, connected) => Dispatcher.UIThread.Post(() =>
        {
            IsDeviceConnected = connected;
            if (connected)
                OnDeviceConnected();
        });
    }

    public bool IsDeviceConnected
    {
        get => _isDeviceConnected;
        private set => this.RaiseAndSetIfChanged(ref _isDeviceConnected, value);
    }

    public bool IsBusy
    {
        get => _isBusy;
        set => this.RaiseAndSetIfChanged(ref _isBusy, value);
    }

    /// <summary>A command that sets IsBusy while it works.</summary>
    protected ReactiveCommand<RxVoid, RxVoid> CreateBusyCommand(Func<Task> work) =>
        ReactiveCommand.CreateFromTask(async () =>
        {
            IsBusy = true;
            try
            {
                await work();
            }
            finally
            {
                IsBusy = false;
            }
        });

    /// <summary>Runs on the UI thread each time a device connects.</summary>
    protected virtual void OnDeviceConnected()
    {
    }
}
