using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Video
{
	/// <summary>
	/// A managed wrapper for the corresponding Java class
	/// <c>com.fenritix.lightcompressorlibrary.video.InputSurface</c>.
	/// </summary>
	/// <remarks>
	/// Holds state associated with a Surface used for MediaCodec encoder input.
	///  <p>
	///  The constructor takes a Surface obtained from MediaCodec.createInputSurface(), and uses that to create an EGL window surface. Calls to eglSwapBuffers() cause a frame of data to be sent to the video encoder. The object owns the Surface -- releasing this will release the Surface too.
	/// </remarks>
	// Metadata.xml XPath class reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='InputSurface']"
	[global::Android.Runtime.Register ("com/fenritix/lightcompressorlibrary/video/InputSurface", DoNotGenerateAcw=true)]
	public sealed class InputSurface : global::Java.Lang.Object {
		/// <summary>
		/// Handle of the Java class, used for member lookups on this type.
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
		/// The runtime uses this when it wraps an existing Java object. The transfer value decides
		/// ownership of the incoming reference.
		/// </summary>
		internal InputSurface (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/video/InputSurface", typeof (InputSurface));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='InputSurface']/constructor[@name='InputSurface' and count(parameter)=1 and parameter[1][@type='android.view.Surface']]"
		[Register (".ctor", "(Landroid/view/Surface;)V", "")]
		public unsafe InputSurface (global::Android.Views.Surface? surface) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the Java object already exists and is bound to this peer, so
			// a second Java instance must not be created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null surface is passed as a zero handle, which reaches the Java constructor as
				// null.
				__args [0] = new JniArgumentValue ((surface == null) ? IntPtr.Zero : ((global::Java.Lang.Object) surface).Handle);
				// Steps run in a fixed order: allocate, bind the handle to this peer, then run the
				// Java constructor. The peer is therefore registered before any constructor code
				// runs.
				JniObjectReference o = _members.InstanceMethods.StartCreateInstance ("(Landroid/view/Surface;)V", ((object) this).GetType (), __args);
				SetHandle (o.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/view/Surface;)V", this, __args);
			} finally {
				// Keeps the managed surface alive until the Java constructor has used its handle.
				global::System.GC.KeepAlive (surface);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='InputSurface']/method[@name='makeCurrent' and count(parameter)=0]"
		[Register ("makeCurrent", "()V", "")]
		public unsafe void MakeCurrent ()
		{
			// The class is sealed, so a nonvirtual call to the Java method is enough.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("makeCurrent.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='InputSurface']/method[@name='release' and count(parameter)=0]"
		[Register ("release", "()V", "")]
		public unsafe void Release ()
		{
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("release.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='InputSurface']/method[@name='setPresentationTime' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("setPresentationTime", "(J)V", "")]
		public unsafe void SetPresentationTime (long nsecs)
		{
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			// The value is passed to Java unchanged as a long named nsecs. It is not converted
			// here.
			__args [0] = new JniArgumentValue (nsecs);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("setPresentationTime.(J)V", this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary.video']/class[@name='InputSurface']/method[@name='swapBuffers' and count(parameter)=0]"
		[Register ("swapBuffers", "()Z", "")]
		public unsafe bool SwapBuffers ()
		{
			// Returns the Java boolean result unchanged.
			return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("swapBuffers.()Z", this, null);
		}
	}
}
