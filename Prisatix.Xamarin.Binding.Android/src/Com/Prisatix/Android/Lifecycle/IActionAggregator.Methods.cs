/*
 * Adds two methods to the partial IActionAggregator interface, whose type-level Register attribute
 * maps it to the Java ActionAggregator type.
 */
using System;
using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle
{
	public partial interface IActionAggregator
	{
		/// <summary>
		/// Links an ILifecycleAction to a DTXActionImpl. The descriptor lists both Java parameter
		/// types in order and returns void.
		/// </summary>
		[Register("attachLifecycleAction", "(Lcom/prisatix/android/lifecycle/action/LifecycleAction;Lcom/prisatix/android/agent/DTXActionImpl;)V", "GetAttachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_Handler:Com.Prisatix.Android.Lifecycle.IActionAggregatorInvoker, Prisatix.Xamarin.Binding.Android")]
		void AttachLifecycleAction(global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction p0, global::Prisatix.Xamarin.Binding.Android.DTXActionImpl p1);

		/// <summary>
		/// Takes only a name string, unlike the app-start aggregator's method of the same Java
		/// name, which also takes a MeasurementPoint.
		/// </summary>
		[Register("determineUserAction", "(Ljava/lang/String;)Lcom/prisatix/android/agent/DTXAutoAction;", "GetDetermineUserAction_Ljava_lang_String_Handler:Com.Prisatix.Android.Lifecycle.IActionAggregatorInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Prisatix.Xamarin.Binding.Android.DTXAutoAction DetermineUserAction(string p0);
	}
}
