using System;
using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle.Action
{
	/// <summary>
	/// <para>Consume an incrementally collected data of a LifecycleAction, after the user action which the LifecycleAction is contained within, has finished. </para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/action/LifecycleActionObserver</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/action/LifecycleActionObserver", "", "Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionObserverInvoker")]
	public partial interface ILifecycleActionObserver : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// <para>Verify and Process an Activity LifecycleAction. Is called once the user action the LifecycleAction is contained within, has finished. </para>
		/// </summary>
		/// <java-name>onActivityLifecycleAction</java-name>
		[global::Android.Runtime.Register("onActivityLifecycleAction", "(Lcom/prisatix/android/lifecycle/action/LifecycleAction;)V", "GetOnActivityLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Handler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionObserverInvoker, Prisatix.Xamarin.Binding.Android")]
		void OnActivityLifecycleAction(global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction p0);
	}
}
