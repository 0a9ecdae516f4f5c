/*
 * Wraps a Java user-action aggregator so managed code can build it and call it, and so Java can
 * call back into managed overrides. Each call goes through the one static _members table, using
 * the Java method name and JNI signature. Outgoing calls turn managed peers into raw handles, with
 * null sent as a zero handle, then make the JNI call and wrap any returned object. Incoming calls
 * come through the static n_ callbacks, which look up the managed peer for the Java object and
 * then call the public virtual method. Neither the constructor nor the methods read or write any
 * managed state besides the handle.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Prisatix.Android.Useraction
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='ActionAggregatorImpl']"
	[global::Android.Runtime.Register ("com/prisatix/android/useraction/ActionAggregatorImpl", DoNotGenerateAcw=true)]
	public partial class ActionAggregatorImpl : global::Java.Lang.Object, global::Com.Prisatix.Android.Lifecycle.IActionAggregator
	{
		/// <summary>
		/// JNI class handle for com/prisatix/android/useraction/ActionAggregatorImpl. It comes from
		/// the shared _members, so every lookup in this type resolves against the same Java class.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands Java.Lang.Object the shared _members, so member lookups on this instance use this
		/// class's Java signatures rather than those of a base peer.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The base class compares the instance's type against this threshold. A managed subclass
		/// is then sent to the Java implementation non-virtually, so an override that calls base
		/// does not loop back into itself.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Holds the managed type recorded in _members, which is the type the threshold check above
		/// compares against.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists. It creates no new Java
		/// instance, and transfer says whether this wrapper takes over the given reference.
		/// </summary>
		protected ActionAggregatorImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='ActionAggregatorImpl']/constructor[@name='ActionAggregatorImpl' and count(parameter)=2 and parameter[1][@type='com.prisatix.android.lifecycle.action.LifecycleActionObserver'] and parameter[2][@type='com.prisatix.android.useraction.ActionNameCustomizer']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/prisatix/android/lifecycle/action/LifecycleActionObserver;Lcom/prisatix/android/useraction/ActionNameCustomizer;)V", "")]
		public unsafe ActionAggregatorImpl (global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleActionObserver? p0, global::Com.Prisatix.Android.Useraction.IActionNameCustomizer? p1) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A Java-side construction of a managed subclass may already have bound a handle to
			// this peer. Returning here stops a second Java object from being created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Two JNI argument slots on the stack, in the same order as the signature. A null
				// managed argument becomes a zero handle, which Java receives as null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// Creation runs in two steps. The object is made and its local reference is handed
				// to this peer (TransferLocalRef), and only then does the Java constructor run, so
				// callbacks made during construction find this instance already bound.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/prisatix/android/lifecycle/action/LifecycleActionObserver;Lcom/prisatix/android/useraction/ActionNameCustomizer;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/prisatix/android/lifecycle/action/LifecycleActionObserver;Lcom/prisatix/android/useraction/ActionNameCustomizer;)V", this, __args);
			} finally {
				// Keeps both argument wrappers reachable until the JNI call has returned, so their
				// handles cannot be released by finalization partway through the call.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Caches the marshalling delegate for attachLifecycleAction. It starts as null and is
		/// filled by the handler getter below.
		/// </summary>
		static Delegate cb_attachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on AttachLifecycleAction names this getter. The delegate is built
		/// on the first request and the same one is handed back on every later request.
		/// </summary>
		static Delegate GetAttachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_Handler ()
		{
			if (cb_attachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_ == null)
				cb_attachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_V (n_AttachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_));
			return cb_attachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_;
		}

		static void n_AttachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			// Entry point for Java calling attachLifecycleAction on this object. It finds the
			// existing managed peer and wraps both arguments without taking over their references,
			// because the Java caller still owns them.
			global::Com.Prisatix.Android.Useraction.ActionAggregatorImpl __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.ActionAggregatorImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction? p0 = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			global::Prisatix.Xamarin.Binding.Android.DTXActionImpl? p1 = global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.DTXActionImpl> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			// Goes through the virtual method, so a managed subclass override receives the call
			// coming from Java.
			__this.AttachLifecycleAction (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='ActionAggregatorImpl']/method[@name='attachLifecycleAction' and count(parameter)=2 and parameter[1][@type='com.prisatix.android.lifecycle.action.LifecycleAction'] and parameter[2][@type='com.prisatix.android.agent.DTXActionImpl']]"
		[global::Android.Runtime.Register ("attachLifecycleAction", "(Lcom/prisatix/android/lifecycle/action/LifecycleAction;Lcom/prisatix/android/agent/DTXActionImpl;)V", "GetAttachLifecycleAction_Lcom_prisatix_android_lifecycle_action_LifecycleAction_Lcom_prisatix_android_agent_DTXActionImpl_Handler")]
		public unsafe virtual void AttachLifecycleAction (global::Com.Prisatix.Android.Lifecycle.Action.ILifecycleAction? p0, global::Prisatix.Xamarin.Binding.Android.DTXActionImpl? p1)
		{
			// Calls the Java method by name and signature. The same call also reaches this point
			// when a managed override calls base.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("attachLifecycleAction.(Lcom/prisatix/android/lifecycle/action/LifecycleAction;Lcom/prisatix/android/agent/DTXActionImpl;)V", this, __args);
			} finally {
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Caches the marshalling delegate for determineUserAction(String), filled on first use in
		/// the same way as the attach callback.
		/// </summary>
		static Delegate cb_determineUserAction_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetDetermineUserAction_Ljava_lang_String_Handler ()
		{
			if (cb_determineUserAction_Ljava_lang_String_ == null)
				cb_determineUserAction_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_L (n_DetermineUserAction_Ljava_lang_String_));
			return cb_determineUserAction_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-managed path for determineUserAction. The Java string is copied into a managed
		/// string, and the original Java reference stays with the caller.
		/// </summary>
		static IntPtr n_DetermineUserAction_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Prisatix.Android.Useraction.ActionAggregatorImpl __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.ActionAggregatorImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// Makes a new local reference for Java to receive. A null managed result is returned
			// to Java as a zero handle.
			return JNIEnv.ToLocalJniHandle (__this.DetermineUserAction (p0));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='ActionAggregatorImpl']/method[@name='determineUserAction' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[global::Android.Runtime.Register ("determineUserAction", "(Ljava/lang/String;)Lcom/prisatix/android/agent/DTXAutoAction;", "GetDetermineUserAction_Ljava_lang_String_Handler")]
		public unsafe virtual global::Prisatix.Xamarin.Binding.Android.DTXAutoAction? DetermineUserAction (string? p0)
		{
			// Makes a Java string local reference from the managed text. A null argument gives a
			// zero handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("determineUserAction.(Ljava/lang/String;)Lcom/prisatix/android/agent/DTXAutoAction;", this, __args);
				// The wrapper takes over the returned local reference. When the Java method
				// returns null, the result here is null.
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.DTXAutoAction> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Releases the string's local reference on every path, including an exception, so
				// repeated calls do not fill the JNI local reference table.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// One table per type, keyed by the Java class name and the managed type. Every property
		/// and call above reads it, so it is used only through those members and not at static
		/// field initialization.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/ActionAggregatorImpl", typeof (ActionAggregatorImpl));
	}
}
