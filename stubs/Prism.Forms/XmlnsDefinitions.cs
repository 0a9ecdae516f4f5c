// Stand-in for Prism.Forms: the XAML namespace http://prismlibrary.com the pages and App.xaml use.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.DryIoc")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
