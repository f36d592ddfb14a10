using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Export.View;
using Export.ViewModel;
using FileManager;

namespace ExportExample
{
    /// <summary>
    /// Shows the export dialog for the ISF drawing named on the command line.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var window = new Window
            {
                Title = "Export",
                Width = 640,
                Height = 560,
                Content = new ExportView()
            };

            // The crop control fits the image to its own size, so the view model comes once the
            // window is laid out: Loaded reaches the window before ExportView, which then finds
            // its view model.
            window.Loaded += (sender, e) => window.DataContext = new ExportViewModel(FileHandler.Open(args[0]), Path.GetFileNameWithoutExtension(args[0]));

            // ExportView closes its window through ApplicationCommands.Close.
            window.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, e) => window.Close()));
            new Application().Run(window);
        }
    }
}
