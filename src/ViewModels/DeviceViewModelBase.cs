using Avalonia.Threading;
using QSideloader.Services;
using ReactiveUI;

namespace QSideloader.ViewModels;

/// <summary>
/// A page's view model that follows the headset's connection state.
/// </summary>
public abstract class DeviceViewModelBase : ReactiveObject
{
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

    /// <summary>Runs on the UI thread each time a device connects.</summary>
    protected virtual void OnDeviceConnected()
    {
    }
}
