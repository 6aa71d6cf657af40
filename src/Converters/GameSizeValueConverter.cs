using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace QSideloader.Converters;

/// <summary>
/// A game size in MB (int) to a readable text: MB below 1024 MB, GB from there on.
/// </summary>
public class GameSizeValueConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        value is int megabytes
            ? megabytes < 1024 ? $"{megabytes} MB" : (megabytes / 1024.0).ToString("0.00", culture) + " GB"
            : null;

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) =>
        throw new NotSupportedException();
}
