/*
 * Button subtype with a bindable TextShadowColor that defaults to gray.
 */
using Xamarin.Forms;

namespace Melbenia.App.CustomRenderers
{
    public class TextShadowButton : Button
    {
        /// <summary>
        /// OneWay is the default binding mode, so bindings push source values into the button and
        /// never write back.
        /// </summary>
        public static readonly BindableProperty TextShadowColorProperty = BindableProperty.Create(propertyName: nameof(TextShadowColor), returnType: typeof(Color), declaringType: typeof(TextShadowButton), defaultValue: Color.Gray, defaultBindingMode: BindingMode.OneWay);

        public Color TextShadowColor
        {
            get { return (Color)GetValue(TextShadowColorProperty); }
            set { SetValue(TextShadowColorProperty, value); }
        }
    }
}
