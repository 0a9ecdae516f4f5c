/*
 * Forwards each PropertyChanged notification from a BindableBase binding context to the
 * overridable ViewModel_ErrorsChanged hook, passing only the property name. Whenever the binding
 * context changes, the handler is moved from the previous context to the new one. Disposing
 * removes the context-changed subscription.
 */
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Prism.Mvvm;

namespace FenraLin.UserControls.Pages
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class ValidatedPage : StyledPage, IDisposable
  {
    public ValidatedPage ()
    {
      BindingContextChanged += Page_BindingContextChanged;
    }

    /// <summary>
    /// Remembers the subscribed context so its handler can be detached later; null when the context
    /// is not a BindableBase.
    /// </summary>
    private BindableBase oldContext = null;

    private void Page_BindingContextChanged(object sender, EventArgs e)
    {
      // Detaching first stops a replaced view model from still triggering the hook.
      if (oldContext != null)
        oldContext.PropertyChanged -= OnBindableOnPropertyChanged;

      if (BindingContext is BindableBase bindable)
      {
        bindable.PropertyChanged += OnBindableOnPropertyChanged;
        oldContext = bindable;
      }
      else
      {
        oldContext = null;
      }
    }

    private void OnBindableOnPropertyChanged(object o, PropertyChangedEventArgs args)
    {
      ViewModel_ErrorsChanged(o, args.PropertyName);
    }

    /// <summary>
    /// Runs on every property change, not only error changes; it does nothing unless a derived page
    /// overrides it.
    /// </summary>
    protected virtual void ViewModel_ErrorsChanged(object sender, string propertyName)
    {
    }

    #region IDisposable Support
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        BindingContextChanged -= Page_BindingContextChanged;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Passes false, so the event handler is not touched during finalization.
    /// </summary>
    ~ValidatedPage()
    {
      // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
      Dispose(false);
    }
    #endregion
  }
}
