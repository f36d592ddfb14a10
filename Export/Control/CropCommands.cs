using System.Windows.Input;

namespace Export.Control
{
    /// <summary>
    /// The commands of CropControl: crop to the preview, go back to editing the selection, and
    /// reset to the whole image.
    /// </summary>
    public static class CropCommands
    {
        public static readonly RoutedUICommand Crop = new RoutedUICommand("Crop", "Crop", typeof(CropCommands));
        public static readonly RoutedUICommand Reset = new RoutedUICommand("Reset", "Reset", typeof(CropCommands));
        public static readonly RoutedUICommand Edit = new RoutedUICommand("Edit", "Edit", typeof(CropCommands));
    }
}
