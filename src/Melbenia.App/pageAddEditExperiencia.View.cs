/*
 * Builds this page's whole visual tree in code: a busy indicator above a scrolling form for one
 * work-experience item, with fields bound by name to the binding context. Static helpers build the
 * title labels, icon labels and horizontal rows, reading icons and converters from the
 * application's resources. Each date row pairs a visible entry with a hidden date picker, linked
 * by focus and unfocus events. The delete and save buttons bind the context itself as their
 * command parameter.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Helpers;
using Melbenia.App.Resources;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App
{
    public partial class pageAddEditExperiencia : ContentPage, ITabPage
    {
        /// <summary>
        /// Shared by the title labels and the save button's text and border.
        /// </summary>
        private static readonly Color AccentColor = Color.FromRgb(243, 196, 60);

        /// <summary>
        /// Starts hidden inside stackIndicator, which shows only while IsBusy is true.
        /// </summary>
        private Label lblError;
        private ActivityIndicator loadingIndicator;
        private StackLayout stackIndicator;
        private BorderlessEntry entryFechaEntrada;
        private BorderlessDatePicker pickerFechaEntrada;
        private BorderlessEntry entryFechaSalida;
        private BorderlessDatePicker pickerFechaSalida;
        private Switch trabajandoActualmenteSwich;
        private BorderlessPicker pickerEtts;
        private BorderlessPicker pickerMotivos;
        private StackLayout stackForm;
        private StackLayout stackExperiencia;

        /// <summary>
        /// Reads Application.Current resources, so the app's resource dictionary must be loaded
        /// before this runs.
        /// </summary>
        private void InitializeComponent()
        {
            var lowerCaseConverter = (IValueConverter)GetResource("LowerCaseConverter");
            var iosBottomMargin = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 10) : default(Thickness);

            lblError = new Label
            {
                IsVisible = false,
                Text = AppResources.msgErrorCurriv,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");

            stackIndicator = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { lblError, loadingIndicator }
            };
            stackIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");

            var entryEmpresa = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Margin = iosBottomMargin
            };
            entryEmpresa.SetBinding(Entry.TextProperty, "empresa");

            var entryPuesto = new BorderlessEntry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 18,
                Margin = iosBottomMargin
            };
            entryPuesto.SetBinding(Entry.TextProperty, "puesto");

            var editorFunciones = new BorderlessEditor
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18,
                Margin = Device.RuntimePlatform == Device.iOS
                    ? new Thickness(0, 0, 0, 10)
                    : Device.RuntimePlatform == Device.Android ? new Thickness(5, 0, 0, 0) : default(Thickness)
            };
            editorFunciones.SetBinding(Editor.TextProperty, "funciones");

            entryFechaEntrada = new BorderlessEntry
            {
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            entryFechaEntrada.Focused += FechaEntradaEntry_Focused;

            pickerFechaEntrada = new BorderlessDatePicker
            {
                Format = "dd/MM/yyyy",
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Margin = iosBottomMargin
            };
            pickerFechaEntrada.SetBinding(DatePicker.DateProperty, "fechaentrada");
            pickerFechaEntrada.Unfocused += PickerFechaEntrada_Unfocused;

            entryFechaSalida = new BorderlessEntry
            {
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            entryFechaSalida.Focused += FechaSalidaEntry_Focused;

            pickerFechaSalida = new BorderlessDatePicker
            {
                Format = "dd/MM/yyyy",
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Margin = iosBottomMargin
            };
            pickerFechaSalida.SetBinding(DatePicker.DateProperty, "fechasalida");
            pickerFechaSalida.Unfocused += PickerFechaSalida_Unfocused;

            var stackFechaSalida = CreateRow(CreateIconLabel("IconCalendar"), entryFechaSalida, pickerFechaSalida);
            stackFechaSalida.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("trabajando", converter: (IValueConverter)GetResource("InverseBoolConverter")));

            var lblTrabajando = new Label
            {
                Text = Resources_Experiencia.txtTrabajandoActualmente,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 18,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(5, 0),
                TextColor = Color.Black
            };

            trabajandoActualmenteSwich = new Switch
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Scale = Device.RuntimePlatform == Device.iOS
                    ? 0.8
                    : Device.RuntimePlatform == Device.Android ? 1 : default(double)
            };
            trabajandoActualmenteSwich.SetBinding(Switch.IsToggledProperty, "trabajando");
            trabajandoActualmenteSwich.Toggled += TrabajandoActualmenteSwich_Toggled;

            var stackTrabajando = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Padding = iosBottomMargin,
                Children = { lblTrabajando, trabajandoActualmenteSwich }
            };

            var entrySalario = new BorderlessEntry
            {
                Placeholder = "0",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                Keyboard = Keyboard.Numeric,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 18
            };
            entrySalario.SetBinding(Entry.TextProperty, "salario");
            entrySalario.TextChanged += SalarioEntry_TextChanged;

            pickerEtts = new BorderlessPicker
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = iosBottomMargin
            };
            pickerEtts.SetBinding(Picker.SelectedItemProperty, "ett");

            pickerMotivos = new BorderlessPicker
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = iosBottomMargin
            };
            pickerMotivos.SetBinding(Picker.SelectedItemProperty, "motivo");

            var btnDelete = new IconButton
            {
                Text = (string)GetResource("IconDelete"),
                TextColor = Color.Red,
                BackgroundColor = Color.White,
                BorderColor = Color.Red,
                BorderWidth = 2,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            btnDelete.FontSize = Device.GetNamedSize(NamedSize.Default, btnDelete);
            btnDelete.Clicked += DeleteFromButton;
            btnDelete.SetBinding(Button.CommandParameterProperty, ".");

            var btnSave = new IconButton
            {
                Text = (string)GetResource("IconSave"),
                TextColor = AccentColor,
                BackgroundColor = Color.White,
                BorderColor = AccentColor,
                BorderWidth = 2,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            btnSave.FontSize = Device.GetNamedSize(NamedSize.Default, btnSave);
            btnSave.Clicked += EditItemSaveToCollection;
            btnSave.SetBinding(Button.CommandParameterProperty, ".");

            var stackButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 20, 0, 20),
                Children = { btnDelete, btnSave }
            };

            stackForm = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    CreateTitleLabel(Resources_Experiencia.titleEmpresa, lowerCaseConverter),
                    CreateRow(CreateIconLabel("IconFactory"), entryEmpresa),
                    CreateTitleLabel(Resources_Experiencia.titlePuesto, lowerCaseConverter),
                    CreateRow(CreateIconLabel("IconTag"), entryPuesto),
                    CreateTitleLabel(Resources_Experiencia.titleFunciones, lowerCaseConverter),
                    CreateRow(CreateIconLabel("IconOfertasFunciones"), editorFunciones),
                    CreateTitleLabel(Resources_Experiencia.txtFechaEntrada, lowerCaseConverter),
                    CreateRow(CreateIconLabel("IconCalendar"), entryFechaEntrada, pickerFechaEntrada),
                    CreateTitleLabel(Resources_Experiencia.txtFechaSalida, lowerCaseConverter),
                    stackFechaSalida,
                    stackTrabajando,
                    CreateTitleLabel(Resources_Experiencia.titleSalario, lowerCaseConverter, "{0}"),
                    CreateRow(CreateIconLabel("IconEuro"), entrySalario),
                    CreateTitleLabel(Resources_Experiencia.titleEtt, lowerCaseConverter),
                    CreateRow(CreateIconLabel("IconBuilding"), pickerEtts),
                    CreateTitleLabel(Resources_Experiencia.titleMotivoSalida, lowerCaseConverter),
                    CreateRow(CreateIconLabel("IconArchive"), pickerMotivos),
                    stackButtons
                }
            };

            stackExperiencia = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Padding = new Thickness(5, 5),
                Children = { stackIndicator, stackForm }
            };

            Content = new ScrollView { Content = stackExperiencia };
        }

        private static object GetResource(string key)
        {
            return Application.Current.Resources[key];
        }

        private static Label CreateTitleLabel(string title, IValueConverter converter, string stringFormat = null)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 18,
                TextColor = AccentColor,
                Margin = new Thickness(5, 0)
            };
            // Path "." with the title as source binds a constant string, so the converter and an
            // optional format such as "{0}" still apply to it.
            label.SetBinding(Label.TextProperty,
                new Binding(".", converter: converter, stringFormat: stringFormat, source: title));
            return label;
        }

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

        /// <summary>
        /// Views are added in argument order, which places each date entry before its picker.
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
