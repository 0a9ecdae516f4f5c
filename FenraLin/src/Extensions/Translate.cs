using System;
using FenraLin.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FenraLin.Extensions
{
    /// <summary>
    /// The text of Token in the current language, with Text as the fallback when the token has no
    /// translation: {extensions:Translate Text=Dato, Token=System.Date}. Code uses it with a null
    /// service provider.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class Translate : IMarkupExtension<string>
    {
        public string Text { get; set; }

        public string Token { get; set; }

        public string ProvideValue(IServiceProvider serviceProvider)
        {
            return CrossBase.TranslateProvider.TokenToText(Token, Text);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
