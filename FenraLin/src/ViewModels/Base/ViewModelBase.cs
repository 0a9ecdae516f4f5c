using Prism.Commands;
using Prism.Navigation;
using Prism.Mvvm;
using System;
using System.ComponentModel;
using System.Reactive.Disposables;
using System.Threading;
using System.Reactive.Linq;
using FenraLin.Extensions;
using FenraLin.Database.Extensions;

namespace FenraLin.ViewModels.Base
{
    public class ViewModelBase : BindableBase, IDisposable, IDestructible
    {
        public DelegateCommand<ViewModelBase> HandleIsSelectedCommand { get; protected set; }

        protected readonly CompositeDisposable dependencyProperties = new CompositeDisposable();
        private bool disposed;

        public ViewModelBase() {
            HandleIsSelectedCommand = new DelegateCommand<ViewModelBase>(OnHandleIsSelected);
        }

        public void Destroy() {
            Dispose();
        }

        public void Dispose() {
            if (disposed)
                return;
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing)
                dependencyProperties.Dispose();
            disposed = true;
        }

        private bool isEmpty = true;
        public bool IsEmpty {
            get => isEmpty;
            set => SetProperty(ref isEmpty, value);
        }

        private string isEmptyMessage = "";
        public string IsEmptyMessage {
            get => isEmptyMessage;
            set => SetProperty(ref isEmptyMessage, value);
        }

        private bool isBusy = false;
        public bool IsBusy {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        private bool isSelected = false;
        public bool IsSelected {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        private void OnHandleIsSelected(ViewModelBase viewModelBase) {
            if (!OnIsSelectedCommand(viewModelBase))
                IsSelected = !IsSelected;
        }

        public void SetSelected(bool value) {
            IsSelected = value;
        }

        public void SilentSetSelected(bool value) {
            isSelected = value;
        }

        protected void ActionIsDependentOn(string sourceProperty, Action action) {
            ActionIsDependentOn(this, sourceProperty, action);
        }

        protected void PropertyIsDependentOn(string sourceProperty, string propertyToNotify) {
            PropertyIsDependentOn(this, sourceProperty, propertyToNotify);
        }

        protected void ActionIsDependentOn(INotifyPropertyChanged source, string sourceProperty, Action action) {
            source.WhenPropertyChanged(sourceProperty)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(_ => action())
                .DisposeWith(dependencyProperties);
        }

        protected void PropertyIsDependentOn(INotifyPropertyChanged source, string sourceProperty, string propertyToNotify) {
            source.WhenPropertyChanged(sourceProperty)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(_ => RaisePropertyChanged(propertyToNotify))
                .DisposeWith(dependencyProperties);
        }

        protected virtual bool OnIsSelectedCommand(ViewModelBase viewModelBase) {
            return false;
        }

        public bool IsDebug {
            get {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }
    }
}
