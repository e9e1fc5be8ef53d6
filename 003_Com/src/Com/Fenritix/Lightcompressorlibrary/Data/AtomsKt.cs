/*
 * Exposes a set of named int values held by a Java class as static read-only properties, plus one
 * static conversion from a byte array to an int. No value is cached on the managed side. Each
 * property read calls its Java getter through the shared static _members table, and FourCcToInt
 * calls the Java method after copying the array across. No instance is needed for any member. The
 * values are whatever the Java class returns at the moment of the read.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Data {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/data/AtomsKt", DoNotGenerateAcw=true)]
	public sealed partial class AtomsKt : global::Java.Lang.Object {
		/// <summary>
		/// One peer table for the Java class; every static getter and the conversion method find
		/// their Java methods through it by name and signature.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/data/AtomsKt", typeof (AtomsKt));

		/// <summary>
		/// Raw handle of the Java class, read from the same table.
		/// </summary>
		internal static IntPtr class_ref {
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
		/// Only wraps an existing Java object of this class; there is no public constructor, and
		/// every other member is static.
		/// </summary>
		internal AtomsKt (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public static unsafe int CMOV_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getCMOV_ATOM' and count(parameter)=0]"
			[Register ("getCMOV_ATOM", "()I", "")]
			get {
				// The signature "()I" means no parameters and an int result; the id must match the
				// Java getter exactly, or the lookup fails the first time the property is read.
				const string __id = "getCMOV_ATOM.()I";
				// Passes null because the getter takes no arguments; the call is repeated on every
				// access, so a loop that needs the value many times can read it once into a local.
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int CO64_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getCO64_ATOM' and count(parameter)=0]"
			[Register ("getCO64_ATOM", "()I", "")]
			get {
				// Same pattern as CMOV_ATOM; the getters differ only in the Java method name
				// inside their id strings.
				const string __id = "getCO64_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int FREE_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getFREE_ATOM' and count(parameter)=0]"
			[Register ("getFREE_ATOM", "()I", "")]
			get {
				const string __id = "getFREE_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int FTYP_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getFTYP_ATOM' and count(parameter)=0]"
			[Register ("getFTYP_ATOM", "()I", "")]
			get {
				const string __id = "getFTYP_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int JUNK_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getJUNK_ATOM' and count(parameter)=0]"
			[Register ("getJUNK_ATOM", "()I", "")]
			get {
				const string __id = "getJUNK_ATOM.()I";
				// A Java exception raised by the getter surfaces in managed code at this call, not
				// when the value is later used.
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int MDAT_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getMDAT_ATOM' and count(parameter)=0]"
			[Register ("getMDAT_ATOM", "()I", "")]
			get {
				const string __id = "getMDAT_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int MOOV_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getMOOV_ATOM' and count(parameter)=0]"
			[Register ("getMOOV_ATOM", "()I", "")]
			get {
				const string __id = "getMOOV_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int PICT_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getPICT_ATOM' and count(parameter)=0]"
			[Register ("getPICT_ATOM", "()I", "")]
			get {
				const string __id = "getPICT_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int PNOT_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getPNOT_ATOM' and count(parameter)=0]"
			[Register ("getPNOT_ATOM", "()I", "")]
			get {
				const string __id = "getPNOT_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int SKIP_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getSKIP_ATOM' and count(parameter)=0]"
			[Register ("getSKIP_ATOM", "()I", "")]
			get {
				const string __id = "getSKIP_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int STCO_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getSTCO_ATOM' and count(parameter)=0]"
			[Register ("getSTCO_ATOM", "()I", "")]
			get {
				const string __id = "getSTCO_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int UUID_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getUUID_ATOM' and count(parameter)=0]"
			[Register ("getUUID_ATOM", "()I", "")]
			get {
				const string __id = "getUUID_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		public static unsafe int WIDE_ATOM {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='getWIDE_ATOM' and count(parameter)=0]"
			[Register ("getWIDE_ATOM", "()I", "")]
			get {
				const string __id = "getWIDE_ATOM.()I";
				return _members.StaticMethods.InvokeInt32Method (__id, null);
			}
		}

		#pragma warning disable 1591

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.data']/class[@name='AtomsKt']/method[@name='fourCcToInt' and count(parameter)=1 and parameter[1][@type='byte[]']]"
		[Register ("fourCcToInt", "([B)I", "")]
		public static unsafe int FourCcToInt (byte[]? byteArray)
		{
			// The managed bytes are copied into a new Java byte array, and the Java method works
			// on that copy rather than on the managed array.
			IntPtr native_byteArray = JNIEnv.NewArray (byteArray);
			try {
				// One argument slot for the single byte[] parameter of the "([B)I" signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_byteArray);
				// The int comes straight from the Java method; the conversion itself runs entirely
				// on the Java side.
				int __ret = _members.StaticMethods.InvokeInt32Method ("fourCcToInt.([B)I", __args);
				return __ret;
			} finally {
				// Only a non-null array is copied back and freed. The copy back writes any bytes
				// the Java method changed into the caller's array, so callers should not assume
				// the array is left untouched. After that the local reference to the Java array is
				// deleted.
				if (byteArray != null) {
					JNIEnv.CopyArray (native_byteArray, byteArray);
					JNIEnv.DeleteLocalRef (native_byteArray);
				}
				// Keeps the managed array reachable until this point, so it cannot be collected
				// before the copy back has finished.
				GC.KeepAlive (byteArray);
			}
		}
		#pragma warning restore 1591
	}
}
