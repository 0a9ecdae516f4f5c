/*
 * Exposes a Java enum to C# as a managed peer class, where every constant, property and method
 * reaches Java through the shared _members lookup using name-and-signature strings. The constants
 * are read from Java static fields, InternalValue calls an instance method, and
 * FromServerResponse, ValueOf and Values call static Java methods. Java references returned by
 * these calls are wrapped into managed peers with TransferLocalRef, so the wrapper takes ownership
 * of each local reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

#nullable disable
namespace Prisatix.Xamarin.Binding.Android.Data {
	[global::Android.Runtime.Register ("com/prisatix/android/agent/data/VisitStoreVersion", DoNotGenerateAcw=true)]
	public sealed partial class VisitStoreVersion : global::Java.Lang.Enum {
		[global::Android.Runtime.Register ("V1_SERVER_SPLITTING")]
		public static global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion V1ServerSplitting {
			get {
				// Each read fetches the static field again and wraps it, and TransferLocalRef
				// hands the local reference to the wrapper, so no separate delete is needed here.
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion> (_members.StaticFields.GetObjectValue ("V1_SERVER_SPLITTING.Lcom/prisatix/android/agent/data/VisitStoreVersion;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
		[global::Android.Runtime.Register ("V2_AGENT_SPLITTING")]
		public static global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion V2AgentSplitting {
			get {
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion> (_members.StaticFields.GetObjectValue ("V2_AGENT_SPLITTING.Lcom/prisatix/android/agent/data/VisitStoreVersion;").Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// JNI class handle for the bound Java type, the same value ThresholdClass returns.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public unsafe int InternalValue {
			[global::Android.Runtime.Register ("getInternalValue", "()I", "")]
			get {
				const string __id = "getInternalValue.()I";
				// Calls through the Java object itself, so the result is whatever the constant's
				// Java implementation returns.
				var __rm = _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				return __rm;
			}
		}

		[global::Android.Runtime.Register ("fromServerResponse", "(ILcom/prisatix/android/agent/data/VisitStoreVersion;)Lcom/prisatix/android/agent/data/VisitStoreVersion;", "")]
		public static unsafe global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion? FromServerResponse (int p0, global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion? p1)
		{
			const string __id = "fromServerResponse.(ILcom/prisatix/android/agent/data/VisitStoreVersion;)Lcom/prisatix/android/agent/data/VisitStoreVersion;";
			try {
				// Two JNI arguments are built on the stack, the int and then the object handle,
				// with a null p1 passed as a zero handle so Java receives null.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// The nullable return type allows for a null result from the Java method.
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps p1's managed peer alive until the call ends, so its handle stays valid
				// while Java uses it.
				global::System.GC.KeepAlive (p1);
			}
		}

		[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)Lcom/prisatix/android/agent/data/VisitStoreVersion;", "")]
		public static unsafe global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion? ValueOf (string? p0)
		{
			// Creates a Java string local reference from p0, and the finally block deletes it even
			// if the call throws.
			global::System.IntPtr native_p0 = global::Android.Runtime.JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/prisatix/android/agent/data/VisitStoreVersion;", __args);
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				global::Android.Runtime.JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("values", "()[Lcom/prisatix/android/agent/data/VisitStoreVersion;", "")]
		public static unsafe global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion?[]? Values ()
		{
			// Calls the Java values method, then GetArray converts the returned Java array into a
			// managed array of wrappers and takes ownership of the local reference.
			return (global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion?[]?) global::Android.Runtime.JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/prisatix/android/agent/data/VisitStoreVersion;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Prisatix.Xamarin.Binding.Android.Data.VisitStoreVersion));
		}

		/// <summary>
		/// Ties the Java class path to this managed type, and every field and method lookup in the
		/// class goes through this single instance.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/agent/data/VisitStoreVersion", typeof (VisitStoreVersion));
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			// Along with ThresholdType, reports the Java class handle and managed type this
			// binding stands for, both taken from _members.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when wrapping an existing Java reference, where transfer states how the wrapper
		/// handles ownership of that reference.
		/// </summary>
		internal VisitStoreVersion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
