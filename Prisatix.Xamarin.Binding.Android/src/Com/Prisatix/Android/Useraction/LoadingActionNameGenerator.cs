/*
 * Binds a concrete Java class that implements the name-customizer interface. Managed code can
 * create one with its no-argument constructor and call Customize, and a managed subclass can
 * override Customize through the static handler and the n_ callback. Each call converts the string
 * argument to a Java string, invokes the Java method virtually through _members, and converts the
 * returned Java string back.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Text;

namespace Com.Prisatix.Android.Useraction
{
	[global::Android.Runtime.Register("com/prisatix/android/useraction/LoadingActionNameGenerator", DoNotGenerateAcw = true)]
	public class LoadingActionNameGenerator : Java.Lang.Object, global::Com.Prisatix.Android.Useraction.IActionNameCustomizer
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
		/// Wraps an existing Java object and does nothing beyond the base constructor.
		/// </summary>
		protected LoadingActionNameGenerator (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe LoadingActionNameGenerator () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when a Java peer already exists for this object.
			if (Handle != IntPtr.Zero)
				return;

			// There are no arguments, so null is passed for the argument array. SetHandle links
			// the handle between the start and finish calls because FinishCreateInstance receives
			// this object.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		static Delegate cb_customize_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetCustomize_Ljava_lang_String_Handler ()
		{
			if (cb_customize_Ljava_lang_String_ == null)
				cb_customize_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Customize_Ljava_lang_String_);
			return cb_customize_Ljava_lang_String_;
		}

		static IntPtr n_Customize_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// Receives Java's string as a borrowed handle and returns the managed result as a new
			// Java local reference.
			global::Com.Prisatix.Android.Useraction.LoadingActionNameGenerator __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.LoadingActionNameGenerator> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Customize (p0));
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("customize", "(Ljava/lang/String;)Ljava/lang/String;", "GetCustomize_Ljava_lang_String_Handler")]
		public virtual unsafe string Customize (string p0)
		{
			// The argument's local reference is freed in the finally block even if the Java call
			// throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("customize.(Ljava/lang/String;)Ljava/lang/String;", this, __args);
				// The result's local reference is transferred to GetString, which releases it
				// after conversion.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/LoadingActionNameGenerator", typeof (LoadingActionNameGenerator));
	}
}
