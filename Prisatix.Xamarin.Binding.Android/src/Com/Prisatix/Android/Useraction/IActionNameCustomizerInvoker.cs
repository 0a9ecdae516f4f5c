/*
 * Lets managed code call a Java object that implements the name-customizer interface, and lets
 * Java call a managed implementation of that interface. The constructor checks the handle against
 * the interface type. It then keeps a global reference to the object's concrete class, which
 * Customize uses to look up and cache its method ID and which Dispose releases. The static handler
 * and the n_ callback carry calls the other way, converting the Java string argument in and the
 * managed result out.
 */
using Android.Runtime;
using Java.Interop;
using System;
using System.Text;

namespace Com.Prisatix.Android.Useraction
{
	[global::Android.Runtime.Register("com/prisatix/android/useraction/ActionNameCustomizer", DoNotGenerateAcw = true)]
	internal class IActionNameCustomizerInvoker : Java.Lang.Object, global::Com.Prisatix.Android.Useraction.IActionNameCustomizer
	{
		/// <summary>
		/// This is the interface type from _members, and Validate checks against it, while
		/// class_ref holds the object's concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Global reference owned by this instance: it is created in the constructor, used for
		/// ThresholdClass and the method ID lookup, and freed in Dispose.
		/// </summary>
		IntPtr class_ref;

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		public static global::Com.Prisatix.Android.Useraction.IActionNameCustomizer GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IActionNameCustomizer> (handle, transfer);
		}

		/// <summary>
		/// Runs before the base constructor stores the handle, so a Java object that does not
		/// implement the interface fails with an InvalidCastException naming its actual class.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.prisatix.android.useraction.ActionNameCustomizer"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Zeroing class_ref after the delete means a second Dispose does not free the same
			// global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IActionNameCustomizerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass gives a local reference that lapses when the current JNI frame ends,
			// so it is promoted to a global one before the local is freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_customize_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Builds the Java-to-managed delegate once and keeps it in the static field for later
		/// lookups.
		/// </summary>
		static Delegate GetCustomize_Ljava_lang_String_Handler ()
		{
			if (cb_customize_Ljava_lang_String_ == null)
				cb_customize_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_L) n_Customize_Ljava_lang_String_);
			return cb_customize_Ljava_lang_String_;
		}

		static IntPtr n_Customize_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			// DoNotTransfer is used because the handles belong to the calling Java frame, while
			// the returned string is a new local reference for Java to consume.
			global::Com.Prisatix.Android.Useraction.IActionNameCustomizer __this = global::Java.Lang.Object.GetObject<global::Com.Prisatix.Android.Useraction.IActionNameCustomizer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.Customize (p0));
		}
#pragma warning restore 0169

		IntPtr id_customize_Ljava_lang_String_;
		public unsafe string Customize (string p0)
		{
			// Zero means the ID is not yet looked up; once found, it is reused for later calls on
			// this instance.
			if (id_customize_Ljava_lang_String_ == IntPtr.Zero)
				id_customize_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "customize", "(Ljava/lang/String;)Ljava/lang/String;");
			IntPtr native_p0 = JNIEnv.NewString (p0);
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (native_p0);
			// TransferLocalRef hands the returned Java string's local reference to GetString,
			// which releases it once converted.
			var __rm = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_customize_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
			JNIEnv.DeleteLocalRef (native_p0);
			return __rm;
		}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/prisatix/android/useraction/ActionNameCustomizer", typeof (IActionNameCustomizerInvoker));
	}
}
