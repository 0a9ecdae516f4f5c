using System;
using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle.Appstart
{
	/// <summary>
	/// <para>Consume an incrementally collected AppStart data, after the Application AppStart User Action has finished .</para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/appstart/AppStartActionObserver</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/appstart/AppStartActionObserver", "", "Com.Prisatix.Android.Lifecycle.Appstart.IAppStartActionObserverInvoker")]
	public partial interface IAppStartActionObserver : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// <para>Verify and Process an AppStart. Is called when the Application AppStart User Action has finished .</para>
		/// </summary>
		/// <java-name>onAppStartCompleted</java-name>
		[global::Android.Runtime.Register("onAppStartCompleted", "(Lcom/prisatix/android/lifecycle/appstart/AppStartAction;)V", "GetOnAppStartCompleted_Lcom_prisatix_android_lifecycle_appstart_AppStartAction_Handler:Com.Prisatix.Android.Lifecycle.Appstart.IAppStartActionObserverInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnAppStartCompleted(global::Com.Prisatix.Android.Lifecycle.Appstart.AppStartAction p0);
	}
}
