using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;

namespace QSideloader.Utilities;

/// <summary>
/// Attached property Source (a file path): loads the bitmap off the UI thread, then sets it on the Image.
/// </summary>
public class AsyncImageLoader : AvaloniaObject
{
    public static readonly AttachedProperty<string?> SourceProperty =
        AvaloniaProperty.RegisterAttached<AsyncImageLoader, Image, string?>("Source");

    static AsyncImageLoader()
    {
        SourceProperty.Changed.AddClassHandler<Image>(async (image, args) =>
        {
            var path = args.GetNewValue<string?>();
            image.Source = path is null ? null : await Task.Run(() => new Bitmap(path));
        });
    }

    public static string? GetSource(Image image) => image.GetValue(SourceProperty);

    public static void SetSource(Image image, string? value) => image.SetValue(SourceProperty, value);
}
