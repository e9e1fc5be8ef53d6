/*
 * Binds the Java class StreamableVideo so .NET code can call its start method on the object read
 * from the Java static field INSTANCE. Start sends an input and an output java.io.File by handle,
 * with null as IntPtr.Zero, and returns the Java boolean result. Both files stay reachable until
 * that call returns.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Utils {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='StreamableVideo']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/utils/StreamableVideo", DoNotGenerateAcw=true)]
	public sealed partial class StreamableVideo : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='StreamableVideo']/field[@name='INSTANCE']"
		[Register ("INSTANCE")]
		public static global::Com.Fenritix.Lightcompressorlibrary.Utils.StreamableVideo Instance {
			// Fetches the static field again on each read, so callers that use it repeatedly can
			// keep the returned peer instead.
			get {
				const string __id = "INSTANCE.Lcom/fenritix/lightcompressorlibrary/utils/StreamableVideo;";

				var __v = _members.StaticFields.GetObjectValue (__id);
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Utils.StreamableVideo> (__v.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Lookup table for this class's static field and its one method; the class path must match
		/// the Java class exactly.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/utils/StreamableVideo", typeof (StreamableVideo));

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
		/// Lets the runtime wrap an existing Java reference; this class declares no public
		/// constructor.
		/// </summary>
		internal StreamableVideo (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.utils']/class[@name='StreamableVideo']/method[@name='start' and count(parameter)=2 and parameter[1][@type='java.io.File'] and parameter[2][@type='java.io.File']]"
		[global::Android.Runtime.Register ("start", "(Ljava/io/File;Ljava/io/File;)Z", "")]
		public unsafe bool Start (global::Java.IO.File? @in, global::Java.IO.File? @out)
		{
			// @in and @out are escaped only because in and out are C# keywords.
			try {
				const string __id = "start.(Ljava/io/File;Ljava/io/File;)Z";
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// Index 0 must be the input file and index 1 the output, matching the order of the
				// two File parameters in the signature.
				__args [0] = new JniArgumentValue (@in == null ? IntPtr.Zero : ((global::Java.Lang.Object) @in).Handle);
				__args [1] = new JniArgumentValue (@out == null ? IntPtr.Zero : ((global::Java.Lang.Object) @out).Handle);
				// Returns the Java boolean as it is; the wrapper adds no meaning to true or false.
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				// Both files are kept alive, because either handle may still be in use until the
				// call returns.
				global::System.GC.KeepAlive (@in);
				global::System.GC.KeepAlive (@out);
			}
		}

	}
}
