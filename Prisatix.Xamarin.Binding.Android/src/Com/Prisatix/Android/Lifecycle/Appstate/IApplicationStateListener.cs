using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle.Appstate
{
	/// <summary>
	/// <para>Receive updates about application Foreground and background status.</para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/appstate/ApplicationStateListener</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/appstate/ApplicationStateListener", "", "Com.Prisatix.Android.Lifecycle.Appstate.IApplicationStateListenerInvoker")]
	public partial interface IApplicationStateListener : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// <para>The application has transitioned to the 'background' state.</para>
		/// </summary>
		/// <java-name>onBackground</java-name>
		[global::Android.Runtime.Register("onBackground", "()V", "GetOnBackgroundHandler:Com.Prisatix.Android.Lifecycle.Appstate.IApplicationStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnBackground();

		/// <summary>
		/// <para>The application has transitioned to the 'foreground' state.</para>
		/// </summary>
		/// <java-name>onForeground</java-name>
		[global::Android.Runtime.Register("onForeground", "()V", "GetOnForegroundHandler:Com.Prisatix.Android.Lifecycle.Appstate.IApplicationStateListenerInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnForeground();
	}
}
