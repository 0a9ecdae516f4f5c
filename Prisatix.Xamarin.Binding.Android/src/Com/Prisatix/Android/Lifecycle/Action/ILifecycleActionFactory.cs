using System;
using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle.Action
{
	/// <summary>
	/// <para>Returns LifecycleActions according to a specific type. </para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/action/LifecycleActionFactory</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/action/LifecycleActionFactory", "", "Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionFactoryInvoker")]
	public partial interface ILifecycleActionFactory : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// <para>Create a LifecycleAction belonging to an Activity. </para>
		/// </summary>
		/// <java-name>createActivityLifecycleAction</java-name>
		[global::Android.Runtime.Register("createActivityLifecycleAction", "(Ljava/lang/String;Lcom/prisatix/android/agent/measurement/MeasurementPoint;)Lcom/prisatix/android/lifecycle/action/LifecycleAction;", "GetCreateActivityLifecycleAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_Handler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionFactoryInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction CreateActivityLifecycleAction(string p0, global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint p1);
	}
}
