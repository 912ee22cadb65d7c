using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelescopeMobile.imgs.imgsclass
{
    /// <summary>
    /// XAML markup for an image embedded in this assembly: {local:nahdilogo Source=name}.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class nahdilogo : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Source == null ? null : ImageSource.FromResource(Source, typeof(nahdilogo).Assembly);
        }
    }
}
