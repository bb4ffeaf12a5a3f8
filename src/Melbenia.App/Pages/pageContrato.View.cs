using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Melbenia.App.Resources;
using Melbenia.App.CustomRenderers;

namespace Melbenia.App.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pageContrato : ContentPage
	{
        /// <summary>
        /// Shared by the title labels, the sign area and the download button border.
        /// </summary>
        private static readonly Color ColorPrincipal = Color.FromHex("#F3C43C");

        private StackLayout stackIndicator;
        private ActivityIndicator loadingIndicator;
        private Label lblError;
        private StackLayout stackContrato;
        private ListView listViewFileIcons;

        public pageContrato()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Visibility is split by IsBusy: stackIndicator binds to it directly and the scroll view
        /// binds to its inverse. The end-date row holds two labels whose visibility comes from
        /// converters on codContrato, choosing between the formatted fFin and replacement text. The
        /// file list takes its height from a converter on listaFiles.
        /// </summary>
        private void InitializeComponent()
        {
            loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            lblError = new Label
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            lblError.SetBinding(Label.TextProperty, new Binding(".", converter: GetConverter("LowerCaseConverter"), source: Resources_Nominas.txtDescargando));

            stackIndicator = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            stackIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            stackIndicator.Children.Add(loadingIndicator);
            stackIndicator.Children.Add(lblError);

            var stackDatos = new StackLayout
            {
                Padding = new Thickness(10, 5),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            stackDatos.Children.Add(CreateTitleLabel(Resources_Contratos.titleNumContrato));
            stackDatos.Children.Add(CreateRow(CreateIconLabel("IconHashtag"), CreateValueLabel(new Binding("numContrato"))));

            stackDatos.Children.Add(CreateTitleLabel(Resources_Contratos.titleNombreEmpresa));
            stackDatos.Children.Add(CreateRow(CreateIconLabel("IconFactory"), CreateValueLabel(new Binding("nombreEmpresa"))));

            stackDatos.Children.Add(CreateTitleLabel(Resources_Contratos.titleFechaInicio));
            stackDatos.Children.Add(CreateRow(CreateIconLabel("IconCalendar"), CreateValueLabel(new Binding("fInicio", stringFormat: "{0:dd/MM/yyyy}"))));

            stackDatos.Children.Add(CreateTitleLabel(Resources_Contratos.titleFechaFin));
            var lblFechaFin = CreateValueLabel(new Binding("fFin", stringFormat: "{0:dd/MM/yyyy}"));
            lblFechaFin.SetBinding(VisualElement.IsVisibleProperty, new Binding("codContrato", converter: GetConverter("ShowFechaFinByCodContratoConverter")));
            var lblFechaFinAlternativa = CreateValueLabel(new Binding("codContrato", converter: GetConverter("ChangeFechaFinByCodContratoConverter")));
            lblFechaFinAlternativa.SetBinding(VisualElement.IsVisibleProperty, new Binding("codContrato", converter: GetConverter("ShowFechaFinByCodContratoInverseConverter")));
            stackDatos.Children.Add(CreateRow(CreateIconLabel("IconCalendar"), lblFechaFin, lblFechaFinAlternativa));

            stackDatos.Children.Add(CreateTitleLabel(Resources_Contratos.titleCategoria));
            stackDatos.Children.Add(CreateRow(CreateIconLabel("IconTag"), CreateValueLabel(new Binding("categoria"))));

            stackDatos.Children.Add(CreateTitleLabel(Resources_Contratos.titleCodContrato));
            stackDatos.Children.Add(CreateRow(CreateIconLabel("IconBarcode"), CreateValueLabel(new Binding("codContrato"))));

            var lblPulsaParaVerFichero = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Text = Resources_Contratos.txtPulsaParaVerFichero,
                FontSize = 16,
                FontAttributes = FontAttributes.Italic,
                Margin = new Thickness(10, 5)
            };

            listViewFileIcons = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                SelectionMode = ListViewSelectionMode.None,
                Margin = new Thickness(10, 0)
            };
            listViewFileIcons.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "listaFiles");
            listViewFileIcons.SetBinding(VisualElement.HeightRequestProperty, new Binding("listaFiles", converter: GetConverter("HeightListViewByNumbersOfItemsConverter")));
            listViewFileIcons.ItemTemplate = new DataTemplate(LoadFileIconTemplate);

            var btnFirmar = new LowercaseButton
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 0, 0, 0),
                BackgroundColor = ColorPrincipal,
                TextColor = Color.White
            };
            btnFirmar.SetBinding(Button.TextProperty, new Binding(".", converter: GetConverter("LowerCaseConverter"), source: Resources_Contratos.txtFirmar));
            btnFirmar.SetBinding(Button.CommandParameterProperty, ".");
            btnFirmar.Clicked += FirmarContrato;

            var iconFirmar = new IconLabel
            {
                Text = (string)GetResource("IconFileFirmar"),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                TextColor = Color.White,
                Margin = new Thickness(0, 0, 15, 0)
            };

            var stackFirmar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = ColorPrincipal,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 0, 20)
            };
            stackFirmar.SetBinding(VisualElement.IsVisibleProperty, new Binding("todoFirmado", converter: GetConverter("InverseBoolConverter")));
            stackFirmar.Children.Add(btnFirmar);
            stackFirmar.Children.Add(iconFirmar);

            stackContrato = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            stackContrato.Children.Add(stackDatos);
            stackContrato.Children.Add(lblPulsaParaVerFichero);
            stackContrato.Children.Add(listViewFileIcons);
            stackContrato.Children.Add(stackFirmar);

            var scrollContrato = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            scrollContrato.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: GetConverter("InverseBoolConverter")));
            scrollContrato.Content = stackContrato;

            var stackPrincipal = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            stackPrincipal.Children.Add(stackIndicator);
            stackPrincipal.Children.Add(scrollContrato);

            Content = stackPrincipal;
        }

        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// The cast fails at runtime if the key holds anything other than an IValueConverter.
        /// </summary>
        private static IValueConverter GetConverter(string key)
        {
            return (IValueConverter)GetResource(key);
        }

        private static Label CreateTitleLabel(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Text = text,
                FontSize = 15,
                TextColor = ColorPrincipal
            };
        }

        /// <summary>
        /// The key must name a string resource, or the cast fails.
        /// </summary>
        private static IconLabel CreateIconLabel(string iconKey)
        {
            return new IconLabel
            {
                Text = (string)GetResource(iconKey),
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18,
                Margin = new Thickness(5, 0)
            };
        }

        private static Label CreateValueLabel(Binding textBinding)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 18
            };
            // The binding is applied after construction, so callers can pass any path, format or
            // converter.
            label.SetBinding(Label.TextProperty, textBinding);
            return label;
        }

        /// <summary>
        /// The DataTemplate calls this once per created cell, so each cell gets its own controls
        /// and its own Clicked subscription.
        /// </summary>
        private ViewCell LoadFileIconTemplate()
        {
            var lblDescripcion = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 18
            };
            lblDescripcion.SetBinding(Label.TextProperty, new Binding("descripcion", converter: GetConverter("LowerCaseConverter")));

            var btnDescargar = new IconButton
            {
                Text = (string)GetResource("IconDownload"),
                TextColor = ColorPrincipal,
                BackgroundColor = Color.White,
                BorderColor = ColorPrincipal,
                BorderWidth = 2,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0, 20, 0)
            };
            // The cell's item becomes the CommandParameter, which lets the shared Clicked handler
            // tell which file was tapped.
            btnDescargar.SetBinding(Button.CommandParameterProperty, ".");
            btnDescargar.Clicked += DownloadFile_Clicked;

            var stackFila = CreateRow(CreateIconLabel("IconContratos"), lblDescripcion, btnDescargar);
            stackFila.Margin = new Thickness(0, 5);
            return new ViewCell { View = stackFila };
        }

        /// <summary>
        /// Views are added left to right in argument order. With no arguments, the row is empty.
        /// </summary>
        private static StackLayout CreateRow(params View[] views)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            foreach (var view in views)
            {
                row.Children.Add(view);
            }
            return row;
        }
    }
}
