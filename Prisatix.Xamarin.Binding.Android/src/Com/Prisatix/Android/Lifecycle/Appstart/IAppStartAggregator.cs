/*
 * Exposes the Java app-start aggregator. One method hands it an AppStartPlaceholderSegment, and
 * another maps a string and a MeasurementPoint to a DTXAutoAction.
 */
using System;
using Android.Runtime;

namespace Com.Prisatix.Android.Lifecycle.Appstart
{
	/// <java-name>com/prisatix/android/lifecycle/appstart/AppStartAggregator</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/appstart/AppStartAggregator", "", "Com.Prisatix.Android.Lifecycle.Appstart.IAppStartAggregatorInvoker")]
	public partial interface IAppStartAggregator : global::Android.Runtime.IJavaObject
	{

		/// <summary>
		/// Has a void descriptor. The segment is passed as a reference to its Java object, so the
		/// Java side works on that same instance.
		/// </summary>
		[global::Android.Runtime.Register("aggregatePlaceholder", "(Lcom/prisatix/android/useraction/AppStartPlaceholderSegment;)V", "GetAggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_Handler:Com.Prisatix.Android.Lifecycle.Appstart.IAppStartAggregatorInvoker, Prisatix.Xamarin.Binding.Android")]
		void AggregatePlaceholder(global::Com.Prisatix.Android.Useraction.AppStartPlaceholderSegment p0);

		/// <summary>
		/// The Java return type com/prisatix/android/agent/DTXAutoAction binds to the managed
		/// Prisatix.Xamarin.Binding.Android.DTXAutoAction, so the C# namespace differs from the
		/// Java package.
		/// </summary>
		[global::Android.Runtime.Register("determineUserAction", "(Ljava/lang/String;Lcom/prisatix/android/agent/measurement/MeasurementPoint;)Lcom/prisatix/android/agent/DTXAutoAction;", "GetDetermineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_Handler:Com.Prisatix.Android.Lifecycle.Appstart.IAppStartAggregatorInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Prisatix.Xamarin.Binding.Android.DTXAutoAction DetermineUserAction(string p0, global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint p1);
	}
}
