// Stand-in for Prism.Forms: auto-wiring a view's BindingContext to its view model.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>
    /// Setting AutowireViewModel to true makes the view model and sets it as BindingContext. The
    /// view model is the one registered for the view type (RegisterForNavigation&lt;TView,
    /// TViewModel&gt;), else &lt;root namespace&gt;.ViewModels.&lt;view name&gt;ViewModel in the view's
    /// assembly; with neither, BindingContext is left alone.
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty = BindableProperty.CreateAttached(
            "AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        private static readonly Dictionary<Type, Type> ViewModelTypes = new Dictionary<Type, Type>();

        /// <summary>Makes view models; PrismApplication points it at its container.</summary>
        internal static Func<Type, object> Resolve { get; set; } = Activator.CreateInstance;

        public static bool? GetAutowireViewModel(BindableObject bindable)
        {
            return (bool?)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool? value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        internal static void Register(Type viewType, Type viewModelType)
        {
            ViewModelTypes[viewType] = viewModelType;
        }

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool?)newValue != true)
            {
                return;
            }
            var viewType = bindable.GetType();
            if (!ViewModelTypes.TryGetValue(viewType, out var viewModelType))
            {
                var rootNamespace = viewType.Namespace.Split('.')[0];
                viewModelType = viewType.Assembly.GetType($"{rootNamespace}.ViewModels.{viewType.Name}ViewModel");
            }
            if (viewModelType != null)
            {
                bindable.BindingContext = Resolve(viewModelType);
            }
        }
    }
}
