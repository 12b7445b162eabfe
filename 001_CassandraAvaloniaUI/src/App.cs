/*
 * Avalonia application class. Initialize loads the paired XAML markup for this instance, and
 * nothing else is set up here.
 */
using ALRATO.Views.AvaloniaUI;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using Avalonia.Controls.Primitives;
using AvaloniaEdit.CodeCompletion;
using Avalonia.Controls.Templates;

namespace Cassandra.AvaloniaUI
{
    public class App : Application
    {
        public override void Initialize()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
