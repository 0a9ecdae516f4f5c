/*
 * Wraps a Java app-start placeholder segment, which is a subclass of the DTXActionImpl peer. It
 * adds only its own JNI type information and a three-argument constructor, and inherits all of its
 * behaviour from that base. The constructor copies the name into a Java string, passes the parent
 * action and controller handles, and frees the string once the Java object is created. The
 * placeholder can then be passed to the app-start aggregator's AggregatePlaceholder.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Prisatix.Android.Useraction
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='AppStartPlaceholderSegment']"
	[global::Android.Runtime.Register ("com/prisatix/android/useraction/AppStartPlaceholderSegment", DoNotGenerateAcw=true)]
	public partial class AppStartPlaceholderSegment : global::Prisatix.Xamarin.Binding.Android.DTXActionImpl
	{
		/// <summary>
		/// Hides the base type's class_ref, so lookups through this type find this Java class and
		/// not DTXActionImpl's.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Overrides the base member table, so calls made on this peer resolve against this Java
		/// class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The threshold taken from this type's own table, used to decide between virtual and
		/// non-virtual Java dispatch for managed subclasses.
		/// </summary>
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
		/// Wraps a Java segment that already exists, without running any Java constructor.
		/// </summary>
		protected AppStartPlaceholderSegment (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prisatix.android.useraction']/class[@name='AppStartPlaceholderSegment']/constructor[@name='AppStartPlaceholderSegment' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.prisatix.android.agent.DTXActionImpl'] and parameter[3][@type='com.prisatix.android.lifecycle.appstart.AppStartController']]"
		[global::Android.Runtime.Register (".ctor", "(Ljava/lang/String;Lcom/prisatix/android/agent/DTXActionImpl;Lcom/prisatix/android/lifecycle/appstart/AppStartController;)V", "")]
		public unsafe AppStartPlaceholderSegment (string? p0, global::Prisatix.Xamarin.Binding.Android.DTXActionImpl? p1, global::Com.Prisatix.Android.Lifecycle.Appstart.AppStartController? p2) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns early when an activation from Java has already bound a handle to this peer,
			// so no second Java object is created.
			if (Handle != IntPtr.Zero)
				return;

			// The name becomes a Java string local reference, and a null name gives a zero handle.
			// That reference is freed in the finally block.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (native_p0);
				// The parent action and controller are passed as handles in signature order, and a
				// null for either becomes a Java null.
				__args [1] = new JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				__args [2] = new JniArgumentValue ((p2 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p2).Handle);
				// The object is made and bound to this peer before the Java constructor runs, so
				// construction callbacks already see this instance.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;Lcom/prisatix/android/agent/DTXActionImpl;Lcom/prisatix/android/lifecycle/appstart/AppStartController;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;Lcom/prisatix/android/agent/DTXActionImpl;Lcom/prisatix/android/lifecycle/appstart/AppStartController;)V", this, __args);
			} finally {
				// Frees the name's local reference and keeps both wrappers alive until the Java
				// constructor has returned.
				JNIEnv.DeleteLocalRef (native_p0);
				GC.KeepAlive (p1);
				GC.KeepAlive (p2);
			}
		}

		/// <summary>
		/// Member table keyed by this Java class and managed type, separate from the one held by
		/// the base class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/AppStartPlaceholderSegment", typeof (AppStartPlaceholderSegment));
	}
}
