/*
 * Wraps a Java data-class object that holds a SaveLocation and a sub-folder name. Managed code
 * builds it with either constructor, then reads or changes both values through SaveAt and
 * SubFolderName, which call the Java getters and setters every time. Component1, Component2 and
 * Copy mirror Kotlin's data-class members. The Java object holds all the state, and each member
 * reaches it through _members.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Config {
    [Register("com/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration", DoNotGenerateAcw=true)]
    public sealed class SharedStorageConfiguration : global::Java.Lang.Object {
        /// <summary>
        /// Lookups are keyed by method name plus JNI signature, so the two constructors are told
        /// apart only by their signature strings.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration", typeof (SharedStorageConfiguration));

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
        /// Used to wrap an existing Java reference, for example the object returned by Copy. The
        /// transfer value decides who owns the handle.
        /// </summary>
        internal SharedStorageConfiguration (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        [Register (".ctor", "()V", "")]
        public unsafe SharedStorageConfiguration () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means a Java object is already bound to this wrapper, so creating
            // another one is skipped.
            if (Handle != IntPtr.Zero)
                return;
            
            // StartCreateInstance creates the Java object for GetType(), SetHandle makes this
            // wrapper own the returned local reference, and FinishCreateInstance completes
            // construction. Both calls must name the same signature and arguments.
            JniObjectReference __result = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
            SetHandle (__result.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance ("()V", this, null);
        }

        [Register (".ctor", "(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;Ljava/lang/String;)V", "")]
        public unsafe SharedStorageConfiguration (global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation saveAt, string subFolderName) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            if (Handle != IntPtr.Zero)
                return;
            
            // The string is converted before the try, so the finally block can delete its local
            // reference on every path, including when the Java constructor throws.
            IntPtr native_subFolderName = JNIEnv.NewString (subFolderName);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                // A null saveAt is passed as IntPtr.Zero, a JNI null, and whether that is accepted
                // is left to the Java constructor.
                __args [0] = new JniArgumentValue ((saveAt == null) ? IntPtr.Zero : ((global::Java.Lang.Object) saveAt).Handle);
                __args [1] = new JniArgumentValue (native_subFolderName);
                JniObjectReference __result = _members.InstanceMethods.StartCreateInstance ("(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;Ljava/lang/String;)V", GetType (), __args);
                SetHandle (__result.Handle, JniHandleOwnership.TransferLocalRef);
                _members.InstanceMethods.FinishCreateInstance ("(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;Ljava/lang/String;)V", this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_subFolderName);
                // Keeps the saveAt wrapper, and so its handle, alive until construction has
                // finished using it.
                GC.KeepAlive (saveAt);
            }
        }

        public unsafe global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation SaveAt {
            [Register ("getSaveAt", "()Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", "")]
            get {
                // The trailing ! adds no run-time check, so a null Java result still reaches the
                // caller as null.
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getSaveAt.()Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            [Register ("setSaveAt", "(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;)V", "")]
            set {
                const string __id = "setSaveAt.(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;)V";
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // A null value maps to IntPtr.Zero. The KeepAlive in the finally block keeps
                    // the value's handle valid for the whole Java call.
                    __args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
                } finally {
                    GC.KeepAlive (value);
                }
            }
        }

        public unsafe string SubFolderName {
            [Register ("getSubFolderName", "()Ljava/lang/String;", "")]
            get {
                // GetString copies the Java string into a managed string and, through
                // TransferLocalRef, takes over the local reference returned by the getter.
                return JNIEnv.GetString (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("getSubFolderName.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
            }
            [Register ("setSubFolderName", "(Ljava/lang/String;)V", "")]
            set {
                const string __id = "setSubFolderName.(Ljava/lang/String;)V";
                // The new local string reference is deleted in the finally block once
                // setSubFolderName has returned or thrown.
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

        [Register ("component1", "()Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", "")]
        public unsafe global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation Component1 ()
        {
            // componentN methods give positional access in constructor order. component1 returns
            // the SaveLocation, the same kind of value SaveAt reads.
            return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation> (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("component1.()Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
        }

        [Register ("component2", "()Ljava/lang/String;", "")]
        public unsafe string? Component2 ()
        {
            // Returns the folder-name string through a separate Java method from SubFolderName's
            // getter, and the ! adds no null check.
            return JNIEnv.GetString (_members.InstanceMethods.InvokeNonvirtualObjectMethod ("component2.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef)!;
        }

        [Register ("copy", "(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;", "")]
        public unsafe global::Com.Fenritix.Lightcompressorlibrary.Config.SharedStorageConfiguration Copy (global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation saveAt, string subFolderName)
        {
            IntPtr native_subFolderName = JNIEnv.NewString (subFolderName);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue ((saveAt == null) ? IntPtr.Zero : ((global::Java.Lang.Object) saveAt).Handle);
                __args [1] = new JniArgumentValue (native_subFolderName);
                // Returns the object Java builds from the two arguments, wrapped as a managed
                // peer. For example, config.Copy(SaveLocation.Movies, config.SubFolderName)
                // carries the folder name over with a different location.
                var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("copy.(Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/config/SharedStorageConfiguration;", this, __args);
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SharedStorageConfiguration> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
            } finally {
                JNIEnv.DeleteLocalRef (native_subFolderName);
                GC.KeepAlive (saveAt);
            }
        }
    }
}
