/*
 * Builds the call-up page's layout in code instead of XAML. While IsBusy is true only the spinner
 * stack shows; otherwise the call-up panel shows, holding a "no call-up" message and a details
 * panel with accept and reject buttons, both hidden at first. The spinner, the panel, the detail
 * rows and their text all come from bindings against the page's BindingContext: "IsBusy" plus
 * detail paths such as "empresa" or "alta". Converters and icon glyphs are looked up by key in the
 * application resources, so those keys must exist before InitializeComponent runs.
 */
using Melbenia.App.CustomRenderers;
using Melbenia.App.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Melbenia.App.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageLlamamiento : ContentPage, INotifyPropertyChanged
    {
        #region "ctor/overrides"
        StackLayout stackIndicator;
        ActivityIndicator loadingIndicator;
        Label lblError;
        StackLayout llamamientoStackLayout;
        StackLayout stackLayoutNoLlamamiento;
        Label labelNoLlamamiento;
        StackLayout stackLayoutSiLlamamiento;
        StackLayout rechazarStackLayout;
        IconButton rechazarIconButton;
        StackLayout aceptarStackLayout;
        IconButton aceptarIconButton;

        private void InitializeComponent()
        {
            Title = "llamamiento";

            var rootStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            stackIndicator = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            stackIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
            loadingIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
            stackIndicator.Children.Add(loadingIndicator);
            lblError = new Label
            {
                IsVisible = false,
                Text = "no hemos podido obtener los datos, inténtelo de nuevo mas tarde.",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            stackIndicator.Children.Add(lblError);
            rootStackLayout.Children.Add(stackIndicator);

            llamamientoStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 0)
            };
            llamamientoStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: GetResource<IValueConverter>("InverseBoolConverter")));

            stackLayoutNoLlamamiento = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false
            };
            labelNoLlamamiento = new Label
            {
                Text = "no tienes ningún llamamiento",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 18
            };
            stackLayoutNoLlamamiento.Children.Add(labelNoLlamamiento);
            llamamientoStackLayout.Children.Add(stackLayoutNoLlamamiento);

            stackLayoutSiLlamamiento = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                IsVisible = false
            };
            stackLayoutSiLlamamiento.Children.Add(new Label
            {
                Text = "haz clic en aceptar y realizaremos tu contrato en:",
                FontSize = 18,
                TextColor = Color.Black
            });
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("empresa:", "empresa", true, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("fecha alta:", "alta", false, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("fecha baja:", "baja", false, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("puesto:", "puesto", true, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("horario:", "horario", true, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("funciones:", "funciones", true, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("seccion:", "seccion", true, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("centro:", "centro", true, new Thickness(10, 5)));
            stackLayoutSiLlamamiento.Children.Add(CreateDetailRow("salario:", "salario", true, new Thickness(10)));

            var buttonsStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            rechazarStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Background = new SolidColorBrush(Color.Red),
                Margin = new Thickness(10)
            };
            rechazarStackLayout.Children.Add(new Label
            {
                Text = "rechazar",
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                Padding = new Thickness(10, 0, 0, 0),
                FontSize = 16
            });
            rechazarIconButton = new IconButton
            {
                Text = GetResource<string>("IconDelete"),
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Button)),
                BackgroundColor = Color.Red,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            rechazarIconButton.Clicked += rechazarIconButton_Clicked;
            rechazarStackLayout.Children.Add(rechazarIconButton);
            buttonsStackLayout.Children.Add(rechazarStackLayout);

            aceptarStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Background = new SolidColorBrush(Color.Green),
                Margin = new Thickness(10)
            };
            aceptarStackLayout.Children.Add(new Label
            {
                Text = "aceptar",
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                Padding = new Thickness(10, 0, 0, 0),
                FontSize = 16
            });
            aceptarIconButton = new IconButton
            {
                Text = GetResource<string>("IconCheck"),
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Button)),
                BackgroundColor = Color.Green,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            aceptarIconButton.Clicked += aceptarIconButton_Clicked;
            aceptarStackLayout.Children.Add(aceptarIconButton);
            buttonsStackLayout.Children.Add(aceptarStackLayout);

            stackLayoutSiLlamamiento.Children.Add(buttonsStackLayout);
            llamamientoStackLayout.Children.Add(stackLayoutSiLlamamiento);
            rootStackLayout.Children.Add(llamamientoStackLayout);

            Content = new ScrollView { Content = rootStackLayout };
        }

        private StackLayout CreateDetailRow(string title, string path, bool uppercase, Thickness padding)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = padding
            };
            // The row binds its visibility to the same path as its value, through the
            // StringNullOrEmptyBoolConverter resource.
            row.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: GetResource<IValueConverter>("StringNullOrEmptyBoolConverter")));
            row.Children.Add(new Label
            {
                Text = title,
                FontSize = 16,
                TextColor = new Color(0.6, 0.6, 0.6, 1),
                VerticalOptions = LayoutOptions.Start
            });
            var value = new Label
            {
                FontSize = 18,
                VerticalOptions = LayoutOptions.Start,
                TextColor = Color.Black
            };
            // When uppercase is false the converter is null, so the bound value is shown without
            // conversion.
            value.SetBinding(Label.TextProperty, new Binding(path, converter: uppercase ? GetResource<IValueConverter>("UppercaseConverter") : null));
            row.Children.Add(value);
            return row;
        }

        private static T GetResource<T>(string key)
        {
            // Needs Application.Current with the key in its Resources, and the direct cast fails
            // if the stored value is not of type T.
            return (T)Application.Current.Resources[key];
        }
    }
    #endregion
}
