using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class DatePickerCtrl : DatePicker
    {
        public string Placeholder { get; set; }

        public static readonly BindableProperty EnterTextProperty = BindableProperty.Create(
                                                                                             propertyName: "Placeholder",
                                                                                             returnType: typeof(string),
                                                                                             declaringType: typeof(DatePickerCtrl));
    }
}
