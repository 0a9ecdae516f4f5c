/*
 * Exposes a Java lifecycle action: a named record with a start and an end MeasurementPoint, a
 * parent user action, a placeholder segment, and a map of lifecycle events that AddEvent adds to.
 * The start point is read-only, but the end point also has a setter, so the end can be assigned
 * after the action exists. The Java type parameter recorded on the interface appears in no C#
 * signature, so the interface is not generic here.
 */
using System;
using Android.Runtime;
using Java.Lang;
using Java.Util.Concurrent.Atomic;

namespace Com.Prisatix.Android.Lifecycle.Action
{
	/// <summary>
	/// <para>Collects information for the lifecycle status and lifecycle events that belong to a user action. </para>
	/// </summary>
	/// <java-name>com/prisatix/android/lifecycle/action/LifecycleAction</java-name>
	[global::Android.Runtime.Register("com/prisatix/android/lifecycle/action/LifecycleAction", "", "Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker")]
	[global::Java.Interop.JavaTypeParameters(new string[] {"T extends java.lang.Enum<T>"})]
	public partial interface ILifecycleAction : global::Android.Runtime.IJavaObject
	{

		global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint EndPoint {
			[global::Android.Runtime.Register("getEndPoint", "()Lcom/prisatix/android/agent/measurement/MeasurementPoint;", "GetGetEndPointHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
			// The setter carries its own registration: a descriptor that takes one
			// MeasurementPoint and returns void (V), separate from the getter above it.
			[global::Android.Runtime.Register("setEndPoint", "(Lcom/prisatix/android/agent/measurement/MeasurementPoint;)V", "GetSetEndPoint_Lcom_prisatix_android_agent_measurement_MeasurementPoint_Handler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			set;
		}

		// The java.util.Map surfaces as the non-generic IDictionary, so keys and values come back
		// untyped and the caller must cast them.
		global::System.Collections.IDictionary LifecycleEvents {
			[global::Android.Runtime.Register("getLifecycleEvents", "()Ljava/util/Map;", "GetGetLifecycleEventsHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		string Name {
			[global::Android.Runtime.Register("getName", "()Ljava/lang/String;", "GetGetNameHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		global::Com.Prisatix.Android.Useraction.IUserAction ParentAction {
			[global::Android.Runtime.Register("getParentAction", "()Lcom/prisatix/android/useraction/UserAction;", "GetGetParentActionHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		global::Com.Prisatix.Android.Useraction.LifecyclePlaceholderSegment PlaceholderSegment {
			[global::Android.Runtime.Register("getPlaceholderSegment", "()Lcom/prisatix/android/useraction/LifecyclePlaceholderSegment;", "GetGetPlaceholderSegmentHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint StartPoint {
			[global::Android.Runtime.Register("getStartPoint", "()Lcom/prisatix/android/agent/measurement/MeasurementPoint;", "GetGetStartPointHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
			get;
		}

		// Takes one LifecycleEvent. The descriptor ends in V, so no result reports whether the
		// event was added.
		[global::Android.Runtime.Register("addEvent", "(Lcom/prisatix/android/lifecycle/event/LifecycleEvent;)V", "GetAddEvent_Lcom_prisatix_android_lifecycle_event_LifecycleEvent_Handler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
		void AddEvent(global::Com.Prisatix.Android.Lifecycle.Event.LifecycleEvent p0);

		// Returns the AtomicBoolean object itself, not a bool. The caller reads or changes the
		// flag through its Get, Set or CompareAndSet methods, and those calls act on the same Java
		// instance.
		[global::Android.Runtime.Register("isObservable", "()Ljava/util/concurrent/atomic/AtomicBoolean;", "GetIsObservableHandler:Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionInvoker, Prisatix.Xamarin.Binding.Android")]
		global::Java.Util.Concurrent.Atomic.AtomicBoolean IsObservable();
	}
}
