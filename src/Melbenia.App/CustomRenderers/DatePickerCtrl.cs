/*
 * DatePicker subtype that makes Placeholder a bindable property, so XAML styles and bindings can
 * set it.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class DatePickerCtrl : DatePicker
    {
        public string Placeholder { get { return (string)GetValue(PlaceholderProperty); } set { SetValue(PlaceholderProperty, value); } }

        /// <summary>
        /// It is registered without a default value, so Placeholder reads null until a setter or
        /// binding supplies a string.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(
                                                                                             propertyName: "Placeholder",
                                                                                             returnType: typeof(string),
                                                                                             declaringType: typeof(DatePickerCtrl));
    }
}
