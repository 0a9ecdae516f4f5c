/*
 * Exposes a Java class and its nested generator class to C# through JNI, so managed code can read
 * and write the Java object's protected fields, call its methods and subclass it. Each field
 * access and call goes through the static _members peer table, which finds a Java member from a
 * string made of its name, a dot, and its JNI type signature. Calls from C# are forwarded into
 * Java. When Java calls one of the overridable methods on an object whose managed type is a
 * subclass, a lazily created cb_ delegate routes the call to the matching n_ static method, which
 * finds the managed peer and runs the C# override. Object arguments are kept alive with
 * GC.KeepAlive until each Java call returns.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;
using Prisatix.Xamarin.Binding.Android.Comm;
using Prisatix.Xamarin.Binding.Android.Conf;
using Prisatix.Xamarin.Binding.Android.Data;
using Prisatix.Xamarin.Binding.Android.Metrics;
using Java.Lang;

namespace Prisatix.Xamarin.Binding.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']"
	[global::Android.Runtime.Register("com/prisatix/android/agent/BasicSegment", DoNotGenerateAcw=true)]
	public class BasicSegment : global::Java.Lang.Object
	{
		// Metadata.xml XPath field reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/field[@name='metrics']"
		[global::Android.Runtime.Register ("metrics")]
		protected Prisatix.Xamarin.Binding.Android.Metrics.AndroidMetrics Metrics {
			// GetObjectValue returns a local reference to the field's object. GetObject with
			// TransferLocalRef takes over that reference, so it is released once the managed
			// wrapper is found or made. A Java null field comes back as null.
			get {
				const string __id = "metrics.Lcom/prisatix/android/agent/metrics/AndroidMetrics;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.Metrics.AndroidMetrics> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "metrics.Lcom/prisatix/android/agent/metrics/AndroidMetrics;";
				// ToLocalJniHandle makes a new local reference to the value's Java object, or
				// gives IntPtr.Zero for null, which stores a Java null in the field.
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					// The field holds its own reference once it is set, so the temporary local
					// reference is deleted in finally, even when SetValue throws. Otherwise the
					// thread's table of JNI local references would keep filling while control
					// stays in native code.
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/field[@name='mobpApplVersionCode']"
		[global::Android.Runtime.Register ("mobpApplVersionCode")]
		protected int MobpApplVersionCode {
			get {
				const string __id = "mobpApplVersionCode.I";
				var __v = _members.InstanceFields.GetInt32Value (__id, this);
				return __v;
			}
			set {
				const string __id = "mobpApplVersionCode.I";
				_members.InstanceFields.SetValue (__id, this, value);
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/field[@name='mobuApplVersionName']"
		[global::Android.Runtime.Register ("mobuApplVersionName")]
		protected string MobuApplVersionName {
			get {
				// Ljava/lang/String; marks a java.lang.String field. GetString copies the Java
				// string into a .NET string and frees the local reference it was given.
				const string __id = "mobuApplVersionName.Ljava/lang/String;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "mobuApplVersionName.Ljava/lang/String;";
				// NewString makes a fresh Java string from the managed value, and that string's
				// local reference must be deleted below.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/field[@name='mockDeviceLocation']"
		[global::Android.Runtime.Register ("mockDeviceLocation")]
		protected string MockDeviceLocation {
			get {
				const string __id = "mockDeviceLocation.Ljava/lang/String;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return JNIEnv.GetString (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "mockDeviceLocation.Ljava/lang/String;";
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/field[@name='mtsOcUpdt']"
		[global::Android.Runtime.Register ("mtsOcUpdt")]
		protected Java.Lang.Long MtsOcUpdt {
			get {
				// The signature is the boxed java.lang.Long, not the primitive J. The field can
				// therefore hold Java null, and it is read as a Java.Lang.Long wrapper rather than
				// a C# long.
				const string __id = "mtsOcUpdt.Ljava/lang/Long;";
				var __v = _members.InstanceFields.GetObjectValue (__id, this);
				return global::Java.Lang.Object.GetObject<Java.Lang.Long> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
			set {
				const string __id = "mtsOcUpdt.Ljava/lang/Long;";
				IntPtr native_value = global::Android.Runtime.JNIEnv.ToLocalJniHandle (value);
				try {
					_members.InstanceFields.SetValue (__id, this, new JniObjectReference (native_value));
				} finally {
					global::Android.Runtime.JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Handle of the Java class object for this binding, taken from the peer table.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// The runtime reads these overrides to find this type's member table and Java class. The
		/// attributes keep them out of debugger views and editor completion.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The virtual-call helpers compare the object's runtime type with this peer type. For a
		/// BasicSegment instance the Java method is called virtually. For a managed subclass it is
		/// called non-virtually, so an override that calls base reaches the Java body instead of
		/// coming back through the n_ callback.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists. transfer says whether this peer takes over,
		/// copies or leaves the given reference.
		/// </summary>
		protected BasicSegment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/constructor[@name='BasicSegment' and count(parameter)=2 and parameter[1][@type='boolean'] and parameter[2][@type='com.prisatix.android.agent.conf.InstrumentationFlavor']]"
		[global::Android.Runtime.Register (".ctor", "(ZLcom/prisatix/android/agent/conf/InstrumentationFlavor;)V", "")]
		protected unsafe BasicSegment (bool p0, Prisatix.Xamarin.Binding.Android.Conf.InstrumentationFlavor p1)
			: base (
				IntPtr.Zero,
				JniHandleOwnership.DoNotTransfer)
		{
			// The handle is already set when Java created the object first and the runtime is now
			// making its managed peer, so no second Java instance is built.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// Arguments go into a stack buffer in JNI order. The signature
				// (ZL…InstrumentationFlavor;)V reads as a boolean, then an object, with a void
				// return.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				// StartCreateInstance begins creating the Java object for the runtime type from
				// GetType(). SetHandle must bind it to this peer before FinishCreateInstance,
				// which works on this peer's Java object and the same arguments.
				var __r = _members.InstanceMethods.StartCreateInstance ("(ZLcom/prisatix/android/agent/conf/InstrumentationFlavor;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(ZLcom/prisatix/android/agent/conf/InstrumentationFlavor;)V", this, __args);
			} finally {
				// Keeps p1 reachable until the Java call has finished, so the handle copied into
				// __args cannot be released by collection while Java still uses it.
				GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/method[@name='addNewVisitorInfoToDataChunk' and count(parameter)=1 and parameter[1][@type='com.prisatix.android.agent.comm.MonitoringDataPacket']]"
		[global::Android.Runtime.Register ("addNewVisitorInfoToDataChunk", "(Lcom/prisatix/android/agent/comm/MonitoringDataPacket;)Z", "")]
		public static unsafe bool AddNewVisitorInfoToDataChunk (Prisatix.Xamarin.Binding.Android.Comm.MonitoringDataPacket p0)
		{
			// This is a static Java method, so no instance is passed. A null packet is sent as a
			// Java null.
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The trailing Z in the signature is the boolean return, read back as a C# bool.
				var __rm = _members.StaticMethods.InvokeBooleanMethod ("addNewVisitorInfoToDataChunk.(Lcom/prisatix/android/agent/comm/MonitoringDataPacket;)Z", __args);
				return __rm;
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached marshalling delegate for Java calls to createEventData on a managed subclass. It
		/// is built on the first request only.
		/// </summary>
		static Delegate cb_createEventData_Lcom_prisatix_android_agent_data_Session_Z;
#pragma warning disable 0169
		static Delegate GetCreateEventData_Lcom_prisatix_android_agent_data_Session_ZHandler ()
		{
			if (cb_createEventData_Lcom_prisatix_android_agent_data_Session_Z == null)
				cb_createEventData_Lcom_prisatix_android_agent_data_Session_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_L) n_CreateEventData_Lcom_prisatix_android_agent_data_Session_Z);
			return cb_createEventData_Lcom_prisatix_android_agent_data_Session_Z;
		}

		/// <summary>
		/// Entry point from Java. The JNI environment and the receiver come first, then the
		/// arguments. The receiver and Session references belong to the JNI call frame, hence
		/// DoNotTransfer. The result goes back as a new local reference, which Java receives.
		/// </summary>
		static IntPtr n_CreateEventData_Lcom_prisatix_android_agent_data_Session_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.BasicSegment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.Data.Session> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.CreateEventData (p0, p1));
			return __ret;
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/method[@name='createEventData' and count(parameter)=2 and parameter[1][@type='com.prisatix.android.agent.data.Session'] and parameter[2][@type='boolean']]"
		[global::Android.Runtime.Register ("createEventData", "(Lcom/prisatix/android/agent/data/Session;Z)Ljava/lang/StringBuilder;", "GetCreateEventData_Lcom_prisatix_android_agent_data_Session_ZHandler")]
		public virtual unsafe global::Java.Lang.StringBuilder CreateEventData (Prisatix.Xamarin.Binding.Android.Data.Session p0, bool p1)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (p1);
				// Returns a java.lang.StringBuilder wrapper, not a .NET StringBuilder. The wrapper
				// takes ownership of the local reference returned by the call.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("createEventData.(Lcom/prisatix/android/agent/data/Session;Z)Ljava/lang/StringBuilder;", this, __args);
				return global::Java.Lang.Object.GetObject<global::Java.Lang.StringBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached delegate for setGpsLocation, made lazily in the same way as the createEventData
		/// one.
		/// </summary>
		static Delegate cb_setGpsLocation_Landroid_location_Location_;
#pragma warning disable 0169
		static Delegate GetSetGpsLocation_Landroid_location_Location_Handler ()
		{
			if (cb_setGpsLocation_Landroid_location_Location_ == null)
				cb_setGpsLocation_Landroid_location_Location_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetGpsLocation_Landroid_location_Location_);
			return cb_setGpsLocation_Landroid_location_Location_;
		}

		/// <summary>
		/// Wraps the incoming android.location.Location without owning its reference, then calls
		/// the virtual SetGpsLocation so that a subclass override handles it.
		/// </summary>
		static void n_SetGpsLocation_Landroid_location_Location_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.BasicSegment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var p0 = global::Java.Lang.Object.GetObject<global::Android.Locations.Location> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetGpsLocation (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/method[@name='setGpsLocation' and count(parameter)=1 and parameter[1][@type='android.location.Location']]"
		[global::Android.Runtime.Register ("setGpsLocation", "(Landroid/location/Location;)V", "GetSetGpsLocation_Landroid_location_Location_Handler")]
		public virtual unsafe void SetGpsLocation (global::Android.Locations.Location p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod ("setGpsLocation.(Landroid/location/Location;)V", this, __args);
			} finally {
				GC.KeepAlive (p0);
			}
		}

		static Delegate cb_update_Z;
#pragma warning disable 0169
		static Delegate GetUpdate_ZHandler ()
		{
			if (cb_update_Z == null)
				cb_update_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_Update_Z);
			return cb_update_Z;
		}

		/// <summary>
		/// The boolean arrives as a plain bool, so only the receiver needs a lookup.
		/// </summary>
		static void n_Update_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.BasicSegment> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.Update (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment']/method[@name='update' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[global::Android.Runtime.Register ("update", "(Z)V", "GetUpdate_ZHandler")]
		public virtual unsafe void Update (bool p0)
		{
			// The only argument is a primitive, so nothing needs GC.KeepAlive and there is no
			// try/finally.
			const string __id = "update.(Z)V";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// One peer table per Java class, keyed by the class's JNI name. Every field ID and method
		/// ID string in BasicSegment is resolved against it.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/agent/BasicSegment", typeof (BasicSegment));

		// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment.UpdatableDataGenerator']"
		[global::Android.Runtime.Register ("com/prisatix/android/agent/BasicSegment$UpdatableDataGenerator", DoNotGenerateAcw=true)]
		public class UpdatableDataGenerator : global::Java.Lang.Object {

			/// <summary>
			/// Class handle of the nested Java class, whose JNI name joins outer and inner class
			/// with $.
			/// </summary>
			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
			[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java instance of the nested class.
			/// </summary>
			protected UpdatableDataGenerator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment.UpdatableDataGenerator']/constructor[@name='BasicSegment.UpdatableDataGenerator' and count(parameter)=0]"
			[global::Android.Runtime.Register (".ctor", "()V", "")]
			public unsafe UpdatableDataGenerator ()
				: base (
					IntPtr.Zero,
					JniHandleOwnership.DoNotTransfer)
			{
				// Same check as in BasicSegment: creation is skipped when Java already made the
				// object.
				if (Handle != IntPtr.Zero)
					return;

				try {
					// The constructor signature ()V takes no arguments, so null stands for the
					// empty argument list.
					var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
				} finally {
				}
			}

			/// <summary>
			/// Cached delegate for Java calls to generateUpdatableData on a managed subclass.
			/// </summary>
			static Delegate cb_generateUpdatableData_JI;
#pragma warning disable 0169
			static Delegate GetGenerateUpdatableData_JIHandler ()
			{
				if (cb_generateUpdatableData_JI == null)
					cb_generateUpdatableData_JI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPJI_L) n_GenerateUpdatableData_JI);
				return cb_generateUpdatableData_JI;
			}

			/// <summary>
			/// Java passes a long and an int as J and I. The C# string result is turned into a new
			/// Java string, and its local reference goes to Java; a null result becomes a Java
			/// null.
			/// </summary>
			static IntPtr n_GenerateUpdatableData_JI (IntPtr jnienv, IntPtr native__this, long p0, int p1)
			{
				var __this = global::Java.Lang.Object.GetObject<Prisatix.Xamarin.Binding.Android.BasicSegment.UpdatableDataGenerator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				IntPtr __ret = JNIEnv.NewString (__this.GenerateUpdatableData (p0, p1));
				return __ret;
			}
#pragma warning restore 0169

			// Metadata.xml XPath method reference: path="/api/package[@name='com.prisatix.android.agent']/class[@name='BasicSegment.UpdatableDataGenerator']/method[@name='generateUpdatableData' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='int']]"
			[global::Android.Runtime.Register ("generateUpdatableData", "(JI)Ljava/lang/String;", "GetGenerateUpdatableData_JIHandler")]
			public virtual unsafe string GenerateUpdatableData (long p0, int p1)
			{
				// (JI)Ljava/lang/String; means a long, then an int, with a String return.
				const string __id = "generateUpdatableData.(JI)Ljava/lang/String;";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [2];
					__args [0] = new JniArgumentValue (p0);
					__args [1] = new JniArgumentValue (p1);
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
					// GetString converts the returned string and frees its reference. A Java null
					// result becomes null.
					return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}

			/// <summary>
			/// The nested class has its own peer table, so its IDs resolve against
			/// BasicSegment$UpdatableDataGenerator and not the outer class.
			/// </summary>
			static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/agent/BasicSegment$UpdatableDataGenerator", typeof (BasicSegment.UpdatableDataGenerator));
		}

	}
}
