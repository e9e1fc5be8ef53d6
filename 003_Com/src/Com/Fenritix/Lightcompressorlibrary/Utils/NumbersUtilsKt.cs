/*
 * Binds a Java class whose members here are all static numeric helpers. Every call goes through
 * _members.StaticMethods, with no instance, object arguments or KeepAlive needed. Each method
 * packs its primitive arguments into a stack array, calls the Java static method named in its id,
 * and returns the primitive result directly. The name UInt32ToInt is bound twice, for an int and
 * for a long argument. The JNI signature in each id selects the matching Java overload.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Utils {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='NumbersUtilsKt']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/utils/NumbersUtilsKt", DoNotGenerateAcw=true)]
	public sealed partial class NumbersUtilsKt : global::Java.Lang.Object {

		/// <summary>
		/// Resolves the class and its static methods by the signature strings below; the class path
		/// must match the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/utils/NumbersUtilsKt", typeof (NumbersUtilsKt));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get {
				return _members;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get {
				return _members.ManagedPeerType;
			}
		}

		/// <summary>
		/// None of the static methods needs an instance; this constructor only lets the runtime
		/// wrap a Java reference of this type if one is handed over.
		/// </summary>
		internal NumbersUtilsKt (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='NumbersUtilsKt']/method[@name='generateWidthHeightValue' and count(parameter)=2 and parameter[1][@type='double'] and parameter[2][@type='double']]"
		[global::Android.Runtime.Register ("generateWidthHeightValue", "(DD)I", "")]
		public static unsafe int GenerateWidthHeightValue (double value, double factor)
		{
			const string __id = "generateWidthHeightValue.(DD)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue (value);
			__args [1] = new JniArgumentValue (factor);
			// A static call that sends no object reference, only the class that _members resolved.
			var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='NumbersUtilsKt']/method[@name='uInt32ToInt' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("uInt32ToInt", "(I)I", "")]
		public static unsafe int UInt32ToInt (int uInt32)
		{
			// A C# int argument binds to this overload and calls the Java method taking an int
			// (I); a long argument goes to the next method instead.
			const string __id = "uInt32ToInt.(I)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (uInt32);
			var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='NumbersUtilsKt']/method[@name='uInt32ToInt' and count(parameter)=1 and parameter[1][@type='long']]"
		[global::Android.Runtime.Register ("uInt32ToInt", "(J)I", "")]
		public static unsafe int UInt32ToInt (long uInt32)
		{
			const string __id = "uInt32ToInt.(J)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (uInt32);
			var __rm = _members.StaticMethods.InvokeInt32Method (__id, __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='NumbersUtilsKt']/method[@name='uInt32ToLong' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("uInt32ToLong", "(I)J", "")]
		public static unsafe long UInt32ToLong (int int32)
		{
			// (I)J takes a 32-bit input and gives a 64-bit result, so the result is read with
			// InvokeInt64Method to match the J return type.
			const string __id = "uInt32ToLong.(I)J";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (int32);
			var __rm = _members.StaticMethods.InvokeInt64Method (__id, __args);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='NumbersUtilsKt']/method[@name='uInt64ToLong' and count(parameter)=1 and parameter[1][@type='long']]"
		[global::Android.Runtime.Register ("uInt64ToLong", "(J)J", "")]
		public static unsafe long UInt64ToLong (long uInt64)
		{
			// The invoke variant must agree with the return type written in the id; here J pairs
			// with InvokeInt64Method.
			const string __id = "uInt64ToLong.(J)J";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (uInt64);
			var __rm = _members.StaticMethods.InvokeInt64Method (__id, __args);
			return __rm;
		}

	}
}
