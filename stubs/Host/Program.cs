// Stands in for the Silverlight browser plug-in: starts SpaceShoot's App headless, takes one command a
// line from standard input (down KEY, up KEY, wait N, show) and prints the page as text.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Silverlight;

namespace Host
{
    class program
    {
        static void Main()
        {
            plugin.Start(new SpaceShoot.App());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Key key;
                int frames;
                if (words.Length == 2 && words[0] == "down" && Enum.TryParse(words[1], out key) && Enum.IsDefined(key))
                    plugin.KeyDown(key);
                else if (words.Length == 2 && words[0] == "up" && Enum.TryParse(words[1], out key) && Enum.IsDefined(key))
                    plugin.KeyUp(key);
                else if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out frames) && frames >= 0)
                    plugin.Run(frames);
                else if (words.Length == 1 && words[0] == "show")
                {
                    Show((Panel)((FrameworkElement)Application.Current.RootVisual).FindName("LayoutRoot"), "");
                    Console.WriteLine();
                }
                else
                    Console.WriteLine("unknown: " + line);
            }
        }

        static void Show(Panel panel, string indent)
        {
            foreach (UIElement element in panel.Children)
            {
                string name = ((FrameworkElement)element).Name;
                string text = indent + element.GetType().Name + " " + (string.IsNullOrEmpty(name) ? "-" : name)
                    + " " + Number(Canvas.GetLeft(element)) + " " + Number(Canvas.GetTop(element));
                if (element.Visibility != Visibility.Visible)
                    text += " collapsed";
                TextBlock block = element as TextBlock;
                if (block != null)
                {
                    text += " \"" + (block.Text ?? "").Replace("\n", "\\n") + "\"";
                    if (block.Foreground is SolidColorBrush)
                        text += " " + ((SolidColorBrush)block.Foreground).Color;
                }
                Console.WriteLine(text);
                if (element is Panel)
                    Show((Panel)element, indent + "  ");
            }
        }

        static string Number(double value)
        {
            return value.ToString("0.#", CultureInfo.InvariantCulture);
        }
    }
}
