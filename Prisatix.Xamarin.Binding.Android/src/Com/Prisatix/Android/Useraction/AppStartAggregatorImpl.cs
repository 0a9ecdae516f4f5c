/*
 * Wraps a Java app-start aggregator. Managed code can construct it with a name customizer, pass
 * placeholder segments to it, and ask it for an automatic action. Outgoing calls pack peers and
 * strings into JNI arguments and invoke the Java method through the shared _members. Returned
 * objects are wrapped, and a Java null comes back as null. Java calls into managed code through
 * the static n_ callbacks, which reach the public virtual methods so that overrides run. Local
 * string references are freed, and argument wrappers are kept alive, until each JNI call ends.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Prisatix.Android.Useraction
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='AppStartAggregatorImpl']"
	[global::Android.Runtime.Register ("com/prisatix/android/useraction/AppStartAggregatorImpl", DoNotGenerateAcw=true)]
	public partial class AppStartAggregatorImpl : global::Java.Lang.Object, global::Com.Prisatix.Android.Lifecycle.Appstart.IAppStartAggregator
	{
		/// <summary>
		/// JNI class handle for com/prisatix/android/useraction/AppStartAggregatorImpl, taken from
		/// the same _members used for every call below.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Returns this class's own member table, so the base object resolves this type's
		/// signatures and not a base peer's.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Compared with the instance's runtime type to choose between a virtual and a non-virtual
		/// Java call. This keeps a base call from a managed override from recursing.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type paired with the Java class in _members, used for that same comparison.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance handed over by the runtime. No Java constructor runs
		/// here.
		/// </summary>
		protected AppStartAggregatorImpl (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='AppStartAggregatorImpl']/constructor[@name='AppStartAggregatorImpl' and count(parameter)=1 and parameter[1][@type='com.prisatix.android.useraction.ActionNameCustomizer']]"
		[global::Android.Runtime.Register (".ctor", "(Lcom/prisatix/android/useraction/ActionNameCustomizer;)V", "")]
		public unsafe AppStartAggregatorImpl (global::Com.Prisatix.Android.Useraction.IActionNameCustomizer? p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java-side activation has already given this peer a handle, for
			// example a managed subclass built from Java.
			if (Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null customizer is sent to Java as a zero handle, meaning null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The object is created and its handle bound to this peer before the Java
				// constructor runs in FinishCreateInstance. A subclass therefore gets its own Java
				// type, and calls made during construction reach this instance.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Lcom/prisatix/android/useraction/ActionNameCustomizer;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Lcom/prisatix/android/useraction/ActionNameCustomizer;)V", this, __args);
			} finally {
				// Keeps the customizer wrapper from being collected while Java is still reading
				// its handle.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls to aggregatePlaceholder. It stays null until the handler
		/// getter first runs.
		/// </summary>
		static Delegate cb_aggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on AggregatePlaceholder. The delegate is created once on
		/// first request and then reused.
		/// </summary>
		static Delegate GetAggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_Handler ()
		{
			if (cb_aggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_ == null)
				cb_aggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPL_V (n_AggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_));
			return cb_aggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_;
		}

		static void n_AggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Looks up the managed peer for the Java receiver and wraps the segment without taking
			// over its reference, since the Java caller keeps ownership.
			global::Com.Prisatix.Android.Useraction.AppStartAggregatorImpl __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.AppStartAggregatorImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			global::Com.Prisatix.Android.Useraction.AppStartPlaceholderSegment? p0 = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.AppStartPlaceholderSegment> (native_p0, JniHandleOwnership.DoNotTransfer)!;
			__this.AggregatePlaceholder (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='AppStartAggregatorImpl']/method[@name='aggregatePlaceholder' and count(parameter)=1 and parameter[1][@type='com.prisatix.android.useraction.AppStartPlaceholderSegment']]"
		[global::Android.Runtime.Register ("aggregatePlaceholder", "(Lcom/prisatix/android/useraction/AppStartPlaceholderSegment;)V", "GetAggregatePlaceholder_Lcom_prisatix_android_useraction_AppStartPlaceholderSegment_Handler")]
		public unsafe virtual void AggregatePlaceholder (global::Com.Prisatix.Android.Useraction.AppStartPlaceholderSegment? p0)
		{
			// Sends the segment's handle to the Java method, with null as a zero handle. The
			// wrapper stays alive until the call returns.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("aggregatePlaceholder.(Lcom/prisatix/android/useraction/AppStartPlaceholderSegment;)V", this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached delegate for the two-argument determineUserAction callback.
		/// </summary>
		static Delegate cb_determineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_;
#pragma warning disable 0169
		static Delegate GetDetermineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_Handler ()
		{
			if (cb_determineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_ == null)
				cb_determineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPLL_L (n_DetermineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_));
			return cb_determineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_;
		}

		/// <summary>
		/// Java-to-managed path. The string is copied into managed memory, the measurement point is
		/// wrapped as a peer, and the virtual method is called so that overrides run.
		/// </summary>
		static IntPtr n_DetermineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Prisatix.Android.Useraction.AppStartAggregatorImpl __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.AppStartAggregatorImpl> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint? p1 = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint> (native_p1, JniHandleOwnership.DoNotTransfer)!;
			// Hands Java a fresh local reference to the result. A null action becomes a zero
			// handle.
			return JNIEnv.ToLocalJniHandle (__this.DetermineUserAction (p0, p1));
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='AppStartAggregatorImpl']/method[@name='determineUserAction' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.prisatix.android.agent.measurement.MeasurementPoint']]"
		[global::Android.Runtime.Register ("determineUserAction", "(Ljava/lang/String;Lcom/prisatix/android/agent/measurement/MeasurementPoint;)Lcom/prisatix/android/agent/DTXAutoAction;", "GetDetermineUserAction_Ljava_lang_String_Lcom_prisatix_android_agent_measurement_MeasurementPoint_Handler")]
		public unsafe virtual global::Prisatix.Xamarin.Binding.Android.DTXAutoAction? DetermineUserAction (string? p0, global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint? p1)
		{
			// For example, DetermineUserAction("Loading", point) first makes a Java string local
			// reference here, and a null name gives a zero handle.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// The slot order matches the signature: the string handle first, then the
				// MeasurementPoint handle, with zero when it is null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("determineUserAction.(Ljava/lang/String;Lcom/prisatix/android/agent/measurement/MeasurementPoint;)Lcom/prisatix/android/agent/DTXAutoAction;", this, __args);
				// The returned local reference is handed to the wrapper. A Java null gives null.
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.DTXAutoAction> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Frees the string's local reference and keeps the point wrapper alive, on both
				// normal and exceptional exit.
				JNIEnv.DeleteLocalRef (native_p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Member table for this Java class, shared by every call and property above.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/AppStartAggregatorImpl", typeof (AppStartAggregatorImpl));
	}
}
