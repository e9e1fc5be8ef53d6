/*
 * Wraps a Java object that holds one subfolder name string. Managed code can create it, read and
 * write that name, and ask it for a copy with another name. Every member goes through the single
 * static _members table, which finds Java methods by name plus a JNI signature string. Strings
 * cross as JNI local references that are made before each call and deleted in a finally block,
 * even when the Java side throws.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Config {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='AppSpecificStorageConfiguration']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration", DoNotGenerateAcw=true)]
	public sealed partial class AppSpecificStorageConfiguration : global::Java.Lang.Object {
		/// <summary>
		/// Binds this managed type to the Java class path once, shared by all instances; every
		/// method lookup below resolves through this table.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration", typeof (AppSpecificStorageConfiguration));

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
		/// Wraps a Java object that already exists; the ownership flag tells the base whether this
		/// wrapper takes over the given reference or only borrows it.
		/// </summary>
		internal AppSpecificStorageConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='AppSpecificStorageConfiguration']/constructor[@name='AppSpecificStorageConfiguration' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe AppSpecificStorageConfiguration () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when the Java side created the object first and this managed
			// peer is being attached to it, so creating a second Java instance here would leave
			// one of them orphaned.
			if (Handle != IntPtr.Zero)
				return;

			// Creation happens in two steps: allocate the Java object and store its local
			// reference as this wrapper's handle, then run the Java "()V" constructor on it; the
			// handle must be set first because FinishCreateInstance acts on this wrapper.
			JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
			JniPeerMembers.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='AppSpecificStorageConfiguration']/constructor[@name='AppSpecificStorageConfiguration' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register (".ctor", "(Ljava/lang/String;)V", "")]
		public unsafe AppSpecificStorageConfiguration (string subFolderName) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			// The Java string must stay alive through both creation steps, so it is freed only in
			// the finally block after them.
			IntPtr native_subFolderName = JNIEnv.NewString (subFolderName);
			try {
				// One stack slot matches the single String parameter in the signature.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_subFolderName);
				JniObjectReference reference = _members.InstanceMethods.StartCreateInstance ("(Ljava/lang/String;)V", this.GetType (), __args);
				SetHandle (reference.Handle, JniHandleOwnership.TransferLocalRef);
				JniPeerMembers.InstanceMethods.FinishCreateInstance ("(Ljava/lang/String;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_subFolderName);
			}
		}

		public unsafe string? SubFolderName {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='AppSpecificStorageConfiguration']/method[@name='getSubFolderName' and count(parameter)=0]"
			[Register ("getSubFolderName", "()Ljava/lang/String;", "")]
			get {
				// The id joins the method name and the JNI signature; changing either part makes
				// the lookup fail at run time.
				const string __id = "getSubFolderName.()Ljava/lang/String;";

				// A nonvirtual call runs this exact Java class's getter; GetString then turns the
				// returned local reference into a managed string and releases that reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setSubFolderName", "(Ljava/lang/String;)V", "")]
			set {
				const string __id = "setSubFolderName.(Ljava/lang/String;)V";
				// Each assignment creates its own Java string and deletes it after the call, so
				// repeated sets do not pile up references.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='AppSpecificStorageConfiguration']/method[@name='component1' and count(parameter)=0]"
		[Register ("component1", "()Ljava/lang/String;", "")]
		public unsafe string? Component1 ()
		{
			const string __id = "component1.()Ljava/lang/String;";

			// Calls the Java component1 method with no arguments and converts its String result
			// the same way the SubFolderName getter does.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.config']/class[@name='AppSpecificStorageConfiguration']/method[@name='copy' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("copy", "(Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration;", "")]
		public unsafe global::Com.Fenritix.Lightcompressorlibrary.Config.AppSpecificStorageConfiguration? Copy (string? subFolderName)
		{
			const string __id = "copy.(Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/config/AppSpecificStorageConfiguration;";

			IntPtr native_subFolderName = JNIEnv.NewString (subFolderName);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_subFolderName);
				// GetObject wraps the returned Java object as this class and takes ownership of
				// its local reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.AppSpecificStorageConfiguration> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Only the argument string needs deleting here, because the returned reference was
				// already handed over to GetObject.
				JNIEnv.DeleteLocalRef (native_subFolderName);
			}
		}

	}
}
