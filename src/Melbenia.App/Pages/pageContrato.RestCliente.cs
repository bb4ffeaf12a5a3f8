/*
 * Lists the contract files for the client account and lets the user download and open each one.
 * The constructor installs a code-built row template and then starts CargarDatos, which waits for
 * CheckContratoFile and, if it returns true, binds the result of RestCliente.ObtenerContratos to
 * the list. Each row's download button carries its own data item, so DownloadFile_Clicked can ask
 * RestCliente.ObtenerFile for a local path and pass it to the system launcher. Both paths share
 * stackIndicator, lblError and stackContrato to show progress and errors. Icons and converters
 * come from ObtenerRecurso, which checks page resources before application resources.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageContrato : ContentPage
    {
        public pageContrato()
        {
            InitializeComponent();

            // A factory delegate rather than a single cell, so every row gets its own controls and
            // its own Clicked subscription.
            listViewFileIcons.ItemTemplate = new DataTemplate(CrearCeldaContrato);

            // Not awaited: CargarDatos only posts its work to the main thread, so the constructor
            // returns before any data is loaded.
            CargarDatos();
        }

        #region Eventos
        private async void DownloadFile_Clicked(object sender, EventArgs e)
        {
            IconButton btn = (IconButton)sender;
            // Relies on CrearCeldaContrato binding CommandParameter to the whole row item; any
            // other sender or parameter type throws InvalidCastException here.
            ContratoResponse item = (ContratoResponse)btn.CommandParameter;

            stackIndicator.IsVisible = true;

            String archivo = await RestCliente.ObtenerFile(item);

            // A null path is the only failure signal checked; the indicator is hidden in both
            // branches so it never stays on screen.
            if (archivo != null)
            {
                stackIndicator.IsVisible = false;

                // All three branches make the same OpenAsync call, so every platform opens the
                // file the same way.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        await Launcher.OpenAsync(new OpenFileRequest
                        {
                            File = new ReadOnlyFile(archivo)
                        });
                        break;
                    case Device.Android:
                        await Launcher.OpenAsync(new OpenFileRequest
                        {
                            File = new ReadOnlyFile(archivo)
                        });

                        break;
                    default:

                        await Launcher.OpenAsync(new OpenFileRequest
                        {
                            File = new ReadOnlyFile(archivo)
                        });
                        break;
                }
            }
            else
            {
                stackIndicator.IsVisible = false;
                lblError.Text = "No se pudo descargar su archivo.";
                lblError.IsVisible = true;
            }
        }
        #endregion

        #region Méotods

        private void CargarDatos()
        {
            // The lambda is async void, so an exception from Task.Delay or CheckContratoFile falls
            // outside the try below and is not caught here.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Waits 100 ms before the file check begins.
                await Task.Delay(100);
                var fileExist = await CheckContratoFile();
                if (fileExist)
                {
                    try
                    {
                        stackIndicator.IsVisible = false;
                        var files = await RestCliente.ObtenerContratos();
                        listViewFileIcons.ItemsSource = files;
                    }catch(Exception ex)
                    {
                        // Any exception from ObtenerContratos ends up here; the list keeps its
                        // previous ItemsSource and stackContrato is made visible to show the
                        // message.
                        lblError.Text = "No se pudo encontrar al servidor, vuelva a intentarlo.";
                        stackContrato.IsVisible = true;
                    }
                }
                else
                {
                    // A false result from CheckContratoFile skips the server call entirely.
                    lblError.Text = "No se encontraron archivos relacionados a su cuenta de cliente.";
                    stackContrato.IsVisible = true;
                }
            });
        }

        private ViewCell CrearCeldaContrato()
        {
            var iconoContrato = new IconLabel
            {
                Text = (string)ObtenerRecurso("IconContratos"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                Margin = new Thickness(5, 0)
            };

            var lblDescripcion = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 18
            };
            // Binds the row item's descripcion through the converter found in resources; if the
            // key is missing, the cast yields null and the text is shown without conversion.
            lblDescripcion.SetBinding(Label.TextProperty, new Binding("descripcion", converter: (IValueConverter)ObtenerRecurso("DescripcionContratoConverter")));

            var stackDescripcion = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(stackDescripcion, 0);
            stackDescripcion.Children.Add(iconoContrato);
            stackDescripcion.Children.Add(lblDescripcion);

            var btnDescargar = new IconButton
            {
                Text = (string)ObtenerRecurso("IconDownload"),
                TextColor = Color.FromHex("#F3C43C"),
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(IconButton)),
                BackgroundColor = Color.White,
                BorderColor = Color.FromHex("#F3C43C"),
                BorderWidth = 2,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            btnDescargar.Clicked += DownloadFile_Clicked;
            // "." binds the entire row item, which DownloadFile_Clicked reads back as a
            // ContratoResponse.
            btnDescargar.SetBinding(Button.CommandParameterProperty, new Binding("."));
            // Margin is left 10, right 20, keeping the 40x40 round button clear of the row's edge.
            btnDescargar.Margin = new Thickness(10, 0, 20, 0);

            var stackDescarga = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(stackDescarga, 1);
            stackDescarga.Children.Add(btnDescargar);

            var stackFila = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 5)
            };
            stackFila.Children.Add(stackDescripcion);
            stackFila.Children.Add(stackDescarga);

            return new ViewCell { View = stackFila };
        }

        /// <summary>
        /// Page resources win over application resources: a key found in both returns the page
        /// value, a key found only in the application returns that value, and a missing key or null
        /// dictionaries return null, which callers cast without checking.
        /// </summary>
        private object ObtenerRecurso(string clave)
        {
            if (Resources != null && Resources.TryGetValue(clave, out object valor))
                return valor;

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(clave, out valor))
                return valor;

            return null;
        }
        #endregion
    }
}
