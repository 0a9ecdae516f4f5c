using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.ConsoleHost;
using Xunit;

namespace FenraLin.Tests.Views
{
    /// <summary>
    /// Every page App.RegisterNavigation registers is made as navigation makes it: by the app's
    /// container, then auto-wired unless the page says otherwise. Its InitializeComponent (from XAML
    /// or built in code) must run, every element its XAML names must be found, and its
    /// BindingContext must be its view model: the one registered with the page, else
    /// FenraLin.ViewModels.&lt;page&gt;ViewModel when there is one, else none.
    /// </summary>
    public class PageCreationTests : IDisposable
    {
        private readonly string _appData = Path.Combine(Path.GetTempPath(), "fenralin-pages-" + Guid.NewGuid().ToString("N"));
        private readonly string _previousAppData = StandInHost.AppDataDirectory;

        public PageCreationTests()
        {
            StandInHost.AppDataDirectory = _appData;
        }

        public void Dispose()
        {
            StandInHost.AppDataDirectory = _previousAppData;
            if (Directory.Exists(_appData))
                Directory.Delete(_appData, true);
        }

        [Fact]
        public async Task EveryRegisteredPageIsMadeWithItsNamedElementsAndViewModel()
        {
            TestPlatform.Init();
            var failures = await ConsolePlatform.InvokeAsync(() =>
            {
                new App(new FenraLin.Android.AndroidInitializer());
                var pages = RegisteredPages();
                Assert.Contains(typeof(FenraLin.Views.OverviewPage), pages.Values);
                return pages.SelectMany(pair => Check(pair.Key, pair.Value)).ToList();
            });

            Assert.True(failures.Count == 0, string.Join(Environment.NewLine, failures));
        }

        private static IEnumerable<string> Check(string name, Type pageType)
        {
            Page page;
            try
            {
                page = (Page)App.AppContainer.Resolve(pageType);
                if (ViewModelLocator.GetAutowireViewModel(page) == null)
                    ViewModelLocator.SetAutowireViewModel(page, true);
            }
            catch (Exception e)
            {
                return new[] { $"{name}: {e}" };
            }

            var failures = NamedElements(pageType)
                .Where(field => field.GetValue(page) == null)
                .Select(field => $"{name}: named element {field.Name} not found")
                .ToList();
            var viewModelType = ViewModelTypeOf(pageType);
            if (viewModelType == null ? page.BindingContext != null : !viewModelType.IsInstanceOfType(page.BindingContext))
                failures.Add($"{name}: view model {page.BindingContext?.GetType().Name ?? "none"}, expected {viewModelType?.Name ?? "none"}");
            // Destroyed as navigation destroys a page it leaves, so no view model keeps listening.
            (page.BindingContext as IDestructible)?.Destroy();
            return failures;
        }

        /// <summary>
        /// The fields XamlG writes for the x:Name elements of the page's XAML and of its bases'.
        /// </summary>
        private static IEnumerable<FieldInfo> NamedElements(Type pageType)
        {
            for (var type = pageType; type != null && type.Assembly == typeof(App).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (field.GetCustomAttribute<GeneratedCodeAttribute>()?.Tool == "Xamarin.Forms.Build.Tasks.XamlG")
                        yield return field;
                }
            }
        }

        /// <summary>
        /// The pages by navigation name, as RegisterForNavigation left them in the navigation
        /// stand-in (which keeps them to itself).
        /// </summary>
        private static Dictionary<string, Type> RegisteredPages() =>
            new Dictionary<string, Type>((Dictionary<string, Type>)PrismField("Prism.Navigation.PageNavigationService", "PageTypes"));

        /// <summary>
        /// As ViewModelLocator picks it: the view model registered with the page, else the one its
        /// name gives.
        /// </summary>
        private static Type ViewModelTypeOf(Type pageType)
        {
            var registered = (Dictionary<Type, Type>)PrismField("Prism.Mvvm.ViewModelLocator", "ViewModelTypes");
            if (registered.TryGetValue(pageType, out var viewModelType))
                return viewModelType;
            return pageType.Assembly.GetType($"{pageType.Namespace.Split('.')[0]}.ViewModels.{pageType.Name}ViewModel");
        }

        private static object PrismField(string typeName, string fieldName) =>
            typeof(INavigationService).Assembly.GetType(typeName, true)
                .GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static)
                .GetValue(null);
    }
}
