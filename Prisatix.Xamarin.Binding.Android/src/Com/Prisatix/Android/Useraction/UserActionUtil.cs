/*
 * Exposes a Java utility class's static determineAutoUserAction overloads to managed code, one
 * taking a string and one taking a string and a measurement point. Each converts the string to a
 * Java local reference and calls the static Java method through _members. It then wraps the
 * returned Java object as a DTXAutoAction and frees the argument reference in a finally block.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Prisatix.Android.Useraction
{
	[global::Android.Runtime.Register("com/prisatix/android/useraction/UserActionUtil", DoNotGenerateAcw = true)]
	public sealed class UserActionUtil : Java.Lang.Object
	{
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
		/// This constructor is internal, so instances arise only from wrapping Java handles; the
		/// class has no public constructor and is sealed.
		/// </summary>
		internal UserActionUtil (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register ("determineAutoUserAction", "(Ljava/lang/String;)Lcom/prisatix/android/agent/DTXAutoAction;", "")]
		public static unsafe global::Prisatix.Xamarin.Binding.Android.DTXAutoAction DetermineAutoUserAction (string p0)
		{
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Looks up the static method by name and descriptor joined with a dot, and passes
				// no receiver object.
				var __rm = _members.StaticMethods.InvokeObjectMethod ("determineAutoUserAction.(Ljava/lang/String;)Lcom/prisatix/android/agent/DTXAutoAction;", __args);
				// TransferLocalRef passes ownership of the returned local reference to GetObject.
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.DTXAutoAction> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("determineAutoUserAction", "(Ljava/lang/String;Lcom/prisatix/android/agent/measurement/MeasurementPoint;)Lcom/prisatix/android/agent/DTXAutoAction;", "")]
		public static unsafe global::Prisatix.Xamarin.Binding.Android.DTXAutoAction DetermineAutoUserAction (string p0, global::Com.Prisatix.Android.Agent.Measurement.MeasurementPoint p1)
		{
			// Freed in the finally block whether the call returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_p0);
				// A null MeasurementPoint is passed to Java as a null reference.
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : p1.Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod ("determineAutoUserAction.(Ljava/lang/String;Lcom/prisatix/android/agent/measurement/MeasurementPoint;)Lcom/prisatix/android/agent/DTXAutoAction;", __args);
				return global::Java.Lang.Object.GetObject<global::Prisatix.Xamarin.Binding.Android.DTXAutoAction> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				// Keeps p1 reachable until the static call has used its handle.
				GC.KeepAlive (p1);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/UserActionUtil", typeof (UserActionUtil));
	}
}
