/*
 * Registers the Android implementations of the translation, language, biometric, notification and
 * native-page services with the Prism container as singletons, so every resolve of one interface
 * returns the same shared instance.
 */
using Android.Content;
using FenraLin.Android.Implementations;
using FenraLin.Interfaces;
using FenraLin.Services;
using Prism;
using Prism.Ioc;

namespace FenraLin.Android
{
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ITranslationProvider, TranslationProvider>();
            containerRegistry.RegisterSingleton<ILanguageService, LanguageService>();
            // BiometricService receives the singleton ITranslationProvider in its constructor.
            containerRegistry.RegisterSingleton<IBiometricService, BiometricService>();
            containerRegistry.RegisterSingleton<INotificationManager, AndroidNotificationManager>();
            containerRegistry.RegisterSingleton<INativePages, NativePages>();
        }

    }
}
