// Stand-in for the phone's screen and finger: a page shown as text, and the taps and typing that
// reach its elements. What a renderer would draw, it names: each label, entry, button, image,
// progress bar, tappable frame and mark, with its bindings applied.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Telefono
{
    public static class Pantalla
    {
        /// <summary>
        /// The page in front: a NavigationPage's current page, or the page itself.
        /// </summary>
        public static Page Actual(Page pagina) => pagina is NavigationPage navegacion ? navegacion.CurrentPage : pagina;

        public static string Texto(Page pagina)
        {
            Page actual = Actual(pagina);
            var lineas = new List<string> { $"==== {actual.Title} ====" };
            if (actual.ToolbarItems.Count > 0)
            {
                lineas.Add("Menú: " + string.Join(" ", actual.ToolbarItems.Select(t => $"[{t.Text}]")));
            }
            // Every tab's content is listed one after another, where a phone shows only the
            // selected tab's page.
            if (actual is TabbedPage pestañas)
            {
                foreach (Page pestaña in pestañas.Children)
                {
                    lineas.Add($"-- {pestaña.Title} --");
                    lineas.AddRange(Lineas(pestaña));
                }
            }
            else
            {
                lineas.AddRange(Lineas(actual));
            }
            return string.Join(Environment.NewLine, lineas);
        }

        static IEnumerable<Element> Hijos(Element elemento) => ((IElementController)elemento).LogicalChildren;

        static List<string> Lineas(Element elemento)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
            {
                return new List<string>();
            }
            switch (elemento)
            {
                case Label label:
                    return Una(label.Text ?? label.FormattedText?.ToString());
                case Entry entry:
                    string texto = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    return Una($"{entry.Placeholder}: [{texto}]");
                case Button button:
                    return Una($"[{button.Text}]");
                case Image image:
                    return Una($"(imagen {Fuente(image.Source)})");
                case ProgressBar barra:
                    int lleno = (int)Math.Round(Math.Clamp(barra.Progress, 0, 1) * 20);
                    return Una($"[{new string('#', lleno)}{new string('-', 20 - lleno)}]");
                // A BoxView whose requested width is one or less is left out here, though
                // Xamarin.Forms draws every visible BoxView whatever its requested width.
                case BoxView marca when marca.WidthRequest > 1:
                    return Una($"■ {marca.BackgroundColor.ToHex()}");
                case Frame frame when frame.GestureRecognizers.Count > 0:
                    return Una($"[{string.Join(" ", Etiquetas(frame))}]");
                case Grid grid:
                    return Hijos(grid).Cast<View>().GroupBy(Grid.GetRow).OrderBy(fila => fila.Key)
                        .Select(fila => Renglon(fila.OrderBy(Grid.GetColumn))).Where(l => l.Length > 0).ToList();
                case StackLayout fila when fila.Orientation == StackOrientation.Horizontal:
                    return Una(Renglon(Hijos(fila)));
                default:
                    return Hijos(elemento).SelectMany(Lineas).ToList();
            }
        }

        static List<string> Una(string linea) => string.IsNullOrEmpty(linea) ? new List<string>() : new List<string> { linea };

        static string Renglon(IEnumerable<Element> elementos)
        {
            return string.Join(" | ", elementos.Select(e => string.Join(" ", Lineas(e))).Where(l => l.Length > 0));
        }

        static string Fuente(ImageSource fuente)
        {
            switch (fuente)
            {
                case UriImageSource uri:
                    return uri.Uri?.ToString();
                case FileImageSource archivo:
                    return archivo.File;
                default:
                    return fuente?.ToString();
            }
        }

        static IEnumerable<string> Etiquetas(Element elemento)
        {
            return elemento is Label label ? new[] { label.Text } : Hijos(elemento).SelectMany(Etiquetas);
        }

        static IEnumerable<Element> Todos(Element elemento) => new[] { elemento }.Concat(Hijos(elemento).SelectMany(Todos));

        /// <summary>
        /// Types into the entry with that placeholder; false when the page has none.
        /// </summary>
        public static bool Escribir(Page pagina, string placeholder, string texto)
        {
            Entry entry = Todos(Actual(pagina)).OfType<Entry>().FirstOrDefault(e => e.Placeholder == placeholder);
            if (entry == null)
            {
                return false;
            }
            entry.Text = texto;
            return true;
        }

        /// <summary>
        /// Taps the button, toolbar item or tappable frame that shows that text; false when the page
        /// has none.
        /// </summary>
        public static bool Tocar(Page pagina, string texto)
        {
            Page actual = Actual(pagina);
            ToolbarItem item = actual.ToolbarItems.FirstOrDefault(t => t.Text == texto);
            if (item != null)
            {
                ((IMenuItemController)item).Activate();
                return true;
            }
            Element elemento = Todos(actual).FirstOrDefault(e => e is Button b && b.Text == texto
                || e is Frame f && f.GestureRecognizers.Count > 0 && Etiquetas(f).Contains(texto));
            switch (elemento)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return true;
                case Frame frame:
                    // Only each tap recognizer's Command runs; a real tap in Xamarin.Forms also
                    // raises the recognizer's Tapped event, which is not raised here.
                    foreach (TapGestureRecognizer tap in frame.GestureRecognizers.OfType<TapGestureRecognizer>())
                    {
                        tap.Command?.Execute(tap.CommandParameter);
                    }
                    return true;
                default:
                    return false;
            }
        }
    }
}
