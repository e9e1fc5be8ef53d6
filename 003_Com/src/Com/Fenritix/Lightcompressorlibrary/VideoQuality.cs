/*
 * Wraps the Java enum VideoQuality. The five static properties each read one enum constant field
 * through JNI, ValueOf looks a constant up by name, and Values returns all constants as a managed
 * array. Every access asks the Java side, so the managed type holds no constants of its own.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary
{
	/// <summary>
	/// A managed wrapper for the corresponding Java enum
	/// <c>com.fenritix.lightcompressorlibrary.VideoQuality</c>.
	/// </summary>
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoQuality']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/VideoQuality", DoNotGenerateAcw=true)]
	public sealed class VideoQuality : global::Java.Lang.Enum {
		/// <summary>
		/// JNI handle of the enum's Java class, taken from the shared cache.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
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
		/// The only constructor. Wrappers appear when GetObject or GetArray wraps a Java constant,
		/// not through managed construction.
		/// </summary>
		internal VideoQuality (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Member cache for the Java enum class; the static methods and fields below are found by
		/// "name.signature" keys.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/VideoQuality", typeof (VideoQuality));
		[Register ("valueOf", "(Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/VideoQuality;", "")]
		public static unsafe global::Com.Fenritix.Lightcompressorlibrary.VideoQuality ValueOf (string value)
		{
			// The name becomes a Java string local reference, which this method owns and deletes
			// in the finally block even when valueOf throws. Under Java enum rules the match is
			// exact and case-sensitive, so "HIGH" finds a constant. "High" makes valueOf throw
			// IllegalArgumentException, which surfaces through this JNI call as an exception.
			IntPtr native_value = JNIEnv.NewString (value);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_value);
				global::Java.Interop.JniObjectReference __result = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/VideoQuality;", __args);
				// The ! is only a compile-time assertion; valueOf either returns a constant or
				// throws.
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoQuality> (__result.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		[Register ("values", "()[Lcom/fenritix/lightcompressorlibrary/VideoQuality;", "")]
		public static unsafe global::Com.Fenritix.Lightcompressorlibrary.VideoQuality[] Values ()
		{
			// values() returns a new Java array of all constants in their Java declaration order,
			// and GetArray converts it into a VideoQuality[], taking over the local reference.
			// That order need not match the order of the properties below.
			return (global::Com.Fenritix.Lightcompressorlibrary.VideoQuality[]) global::Android.Runtime.JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/fenritix/lightcompressorlibrary/VideoQuality;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Fenritix.Lightcompressorlibrary.VideoQuality));
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoQuality']/field[@name='HIGH']"
		[Register ("HIGH")]
		public static global::Com.Fenritix.Lightcompressorlibrary.VideoQuality High {
			get {
				// Each getter reads its static field on every access and wraps it. High, Low,
				// Medium, VeryHigh and VeryLow map to HIGH, LOW, MEDIUM, VERY_HIGH and VERY_LOW.
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoQuality> (_members.StaticFields.GetObjectValue ("HIGH.Lcom/fenritix/lightcompressorlibrary/VideoQuality;").Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoQuality']/field[@name='LOW']"
		[Register ("LOW")]
		public static global::Com.Fenritix.Lightcompressorlibrary.VideoQuality Low {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoQuality> (_members.StaticFields.GetObjectValue ("LOW.Lcom/fenritix/lightcompressorlibrary/VideoQuality;").Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoQuality']/field[@name='MEDIUM']"
		[Register ("MEDIUM")]
		public static global::Com.Fenritix.Lightcompressorlibrary.VideoQuality Medium {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoQuality> (_members.StaticFields.GetObjectValue ("MEDIUM.Lcom/fenritix/lightcompressorlibrary/VideoQuality;").Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoQuality']/field[@name='VERY_HIGH']"
		[Register ("VERY_HIGH")]
		public static global::Com.Fenritix.Lightcompressorlibrary.VideoQuality VeryHigh {
			get {
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoQuality> (_members.StaticFields.GetObjectValue ("VERY_HIGH.Lcom/fenritix/lightcompressorlibrary/VideoQuality;").Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/class[@name='VideoQuality']/field[@name='VERY_LOW']"
		[Register ("VERY_LOW")]
		public static global::Com.Fenritix.Lightcompressorlibrary.VideoQuality VeryLow {
			get {
				// A constant present on the Java side but lacking a property here would still
				// appear in Values and ValueOf, just not by name.
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.VideoQuality> (_members.StaticFields.GetObjectValue ("VERY_LOW.Lcom/fenritix/lightcompressorlibrary/VideoQuality;").Handle, JniHandleOwnership.TransferLocalRef)!;
			}
		}

	}
}
