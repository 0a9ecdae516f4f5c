/*
 * Wraps the Java listener class com/prisatix/android/agent/CloseActionListener so that .NET code
 * can create it, subclass it and receive its application-state callbacks. Every member works
 * through the static _members table, which finds Java fields, methods and constructors by their
 * JNI name and signature. Managed calls to OnBackground or OnForeground go to the Java methods.
 * When Java calls back, the cached handler delegates route through n_OnBackground or
 * n_OnForeground to the managed peer, so an override in a subclass runs. IsForceClosing exposes a
 * static Java flag object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Prisatix.Xamarin.Binding.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CloseActionListener']"
	[global::Android.Runtime.Register ("com/prisatix/android/agent/CloseActionListener", DoNotGenerateAcw=true)]
	public class CloseActionListener : global::Java.Lang.Object, global::Com.Prisatix.Android.Lifecycle.Appstate.IApplicationStateListener
	{

		internal static new IntPtr class_ref {
			get {
				// Returns the JNI class handle held by the shared _members table.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}


		[global::Android.Runtime.RegisterAttribute("IS_FORCE_CLOSING")]
		public static unsafe global::Java.Util.Concurrent.Atomic.AtomicBoolean IsForceClosing {
			get {
				// The id is field name, a dot, then the JNI type of
				// java.util.concurrent.atomic.AtomicBoolean.
				const string __id = "IS_FORCE_CLOSING.Ljava/util/concurrent/atomic/AtomicBoolean;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				// TransferLocalRef gives the wrapper ownership of the local reference just read.
				// Each get therefore re-reads the static Java field instead of caching it.
				return global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.Atomic.AtomicBoolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Both threshold members report the Java class and managed type this binding maps,
			// taken from _members.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when a Java object already exists and needs a managed wrapper. transfer states who
		/// owns javaReference.
		/// </summary>
		protected CloseActionListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static Delegate cb_onBackground;
#pragma warning disable 0169
		static Delegate GetOnBackgroundHandler ()
		{
			// The delegate is built on the first request and reused after that.
			if (cb_onBackground == null)
				cb_onBackground = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnBackground);
			return cb_onBackground;
		}

		static void n_OnBackground (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer looks up the managed peer for native__this without taking ownership of
			// the caller's reference.
			global::Prisatix.Xamarin.Binding.Android.CloseActionListener __this = global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.CloseActionListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Dispatches virtually, so a managed subclass override handles the Java callback.
			__this.OnBackground ();
		}
#pragma warning restore 0169


		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CloseActionListener']/method[@name='onBackground' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onBackground", "()V", "GetOnBackgroundHandler")]
		public virtual unsafe void OnBackground ()
		{
			const string __id = "onBackground.()V";
			try {
				// "()V" means no arguments and a void return. The call passes no argument array.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		static Delegate cb_onForeground;
#pragma warning disable 0169
		static Delegate GetOnForegroundHandler ()
		{
			if (cb_onForeground == null)
				cb_onForeground = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_OnForeground);
			return cb_onForeground;
		}

		static void n_OnForeground (IntPtr jnienv, IntPtr native__this)
		{
			global::Prisatix.Xamarin.Binding.Android.CloseActionListener __this = global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.CloseActionListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.OnForeground ();
		}
#pragma warning restore 0169


		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CloseActionListener']/method[@name='onForeground' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onForeground", "()V", "GetOnForegroundHandler")]
		public virtual unsafe void OnForeground ()
		{
			const string __id = "onForeground.()V";
			try {
				// Same as OnBackground: this calls the Java onForeground method virtually, with no
				// arguments.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='CloseActionListener']/constructor[@name='CloseActionListener' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe CloseActionListener () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle already set means a Java object exists, so a second one is not created.
			if (Handle != IntPtr.Zero)
				return;

			const string __id = "()V";
			
			try {
				// GetType() lets a subclass instantiate its own Java type, not this base class.
				var __o = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
				// The handle is set before FinishCreateInstance, so Java callbacks made during
				// construction can find this peer.
				SetHandle (__o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// This one table serves every field, method and constructor lookup in the class, keyed by
		/// JNI names.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/agent/CloseActionListener", typeof (CloseActionListener));

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
	}
}
