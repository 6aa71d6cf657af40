using System;
using System.Globalization;
using Avalonia.Data.Converters;
using QSideloader.Models;
using QSideloader.Properties;

namespace QSideloader.Converters;

/// <summary>
/// A downloaded game to its update status: up to date, update available, or NA when the game list does not know it.
/// </summary>
public class UpdateStatusStringValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is not DownloadedGame game ? null
        : game.LatestVersionCode is not { } latest ? Resources.NA
        : game.IsUpdateAvailable ? string.Format(Resources.UpdateAvailableStatus, game.VersionCode, latest)
        : Resources.UpToDate;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
