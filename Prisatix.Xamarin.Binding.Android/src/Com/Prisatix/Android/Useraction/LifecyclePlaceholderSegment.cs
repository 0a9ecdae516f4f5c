/*
 * Binds a Java class derived from the DTXActionImpl binding, so managed code can create instances
 * and call setLifecycleDelegates on them. A managed subclass can also override that method. The
 * public constructor builds the Java object through _members from a name, a parent action and a
 * measurement provider, then attaches the new handle to this managed object. SetLifecycleDelegates
 * dispatches virtually to Java, and the static handler with its n_ callback routes Java calls back
 * to a managed override.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Prisatix.Android.Useraction
{
	[global::Android.Runtime.Register("com/prisatix/android/useraction/LifecyclePlaceholderSegment", DoNotGenerateAcw = true)]
	public class LifecyclePlaceholderSegment : global::Prisatix.Xamarin.Binding.Android.DTXActionImpl
	{
		/// <summary>
		/// This is the handle of the Java class itself from _members, shared by all instances;
		/// ThresholdClass returns the same value.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when wrapping an existing Java object, and it only passes the handle and ownership
		/// mode to the base.
		/// </summary>
		protected LifecyclePlaceholderSegment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;Lcom/prisatix/android/agent/DTXActionImpl;Lcom/prisatix/android/agent/measurement/MeasurementProvider;)V", "")]
		public unsafe LifecyclePlaceholderSegment (string p0, global::Prisatix.Xamarin.Binding.Android.DTXActionImpl p1, global::Com.Prisatix.Android.Agent.Measurement.IMeasurementProvider p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle here means a Java peer already exists for this object, so no
			// second Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// The string is created before the try, and the finally block deletes its local
			// reference whether creation succeeds or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_p0);
				// A null managed argument is passed as a null Java reference, and the same applies
				// to p2.
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				__args [2] = new JniArgumentValue ((p2 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
				// The instance is created for this.GetType(), so a managed subclass is created
				// under its own type. SetHandle must link the new handle, taking ownership of its
				// local reference, before FinishCreateInstance receives this object.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Lcom/prisatix/android/agent/DTXActionImpl;Lcom/prisatix/android/agent/measurement/MeasurementProvider;)V", this.GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Lcom/prisatix/android/agent/DTXActionImpl;Lcom/prisatix/android/agent/measurement/MeasurementProvider;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				// KeepAlive keeps p1 and p2 reachable until here, so their Java handles stay valid
				// while the constructor call uses them.
				GC.KeepAlive (p1);
				GC.KeepAlive (p2);
			}
		}

		static Delegate cb_setLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_;
#pragma warning disable 0169
		static Delegate GetSetLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Handler ()
		{
			if (cb_setLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_ == null)
				cb_setLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SetLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_);
			return cb_setLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_;
		}

		static void n_SetLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// This is the Java-to-managed path for an override: it resolves the receiver and both
			// arguments to managed peers without taking ownership, then calls the virtual method.
			global::Com.Prisatix.Android.Useraction.LifecyclePlaceholderSegment __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.LifecyclePlaceholderSegment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionObserver p0 = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionObserver> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction p1 = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.SetLifecycleDelegates (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// The third Register argument names the static getter above that supplies the callback
		/// delegate for this method.
		/// </summary>
		[global::Android.Runtime.Register ("setLifecycleDelegates", "(Lcom/prisatix/android/lifecycle/action/LifecycleActionObserver;Lcom/prisatix/android/lifecycle/action/LifecycleAction;)V", "GetSetLifecycleDelegates_Lcom_prisatix_android_lifecycle_action_LifecycleActionObserver_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Handler")]
		public virtual unsafe void SetLifecycleDelegates (global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionObserver p0, global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// Makes a virtual call through _members, keyed by the method name and descriptor
				// joined with a dot.
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setLifecycleDelegates.(Lcom/prisatix/android/lifecycle/action/LifecycleActionObserver;Lcom/prisatix/android/lifecycle/action/LifecycleAction;)V", this, __args);
			} finally {
				// Keeps both arguments alive until the Java call has used their handles.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/LifecyclePlaceholderSegment", typeof (LifecyclePlaceholderSegment));
	}
}
