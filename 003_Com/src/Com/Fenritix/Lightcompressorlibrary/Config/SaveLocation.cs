/*
 * Wraps a Java enum of three save locations for managed code. The static properties, ValueOf and
 * Values each reach the Java class named in _members through JNI, and each returns wrappers tied
 * to Java references. Nothing is cached here, so every property access reads the Java static field
 * again.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary.Config {
    [Register("com/fenritix/lightcompressorlibrary/config/SaveLocation", DoNotGenerateAcw=true)]
    public sealed class SaveLocation : global::Java.Lang.Enum {
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/fenritix/lightcompressorlibrary/config/SaveLocation", typeof (SaveLocation));

        [Register ("downloads")]
        public static global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation Downloads {
            get {
                // GetObject with TransferLocalRef gives the local reference read from the static
                // field to the wrapper it returns, so the caller has no reference to delete.
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation> (_members.StaticFields.GetObjectValue ("downloads.Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("movies")]
        public static global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation Movies {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation> (_members.StaticFields.GetObjectValue ("movies.Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        [Register ("pictures")]
        public static global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation Pictures {
            get {
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation> (_members.StaticFields.GetObjectValue ("pictures.Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;").Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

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
            // This is the same handle as class_ref, and the base class uses it to find which Java
            // class this wrapper stands for.
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Called when an existing Java enum reference is wrapped, for example by GetObject in the
        /// properties above.
        /// </summary>
        internal SaveLocation (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        [Register ("valueOf", "(Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", "")]
        public static unsafe global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation ValueOf (string value)
        {
            // The name becomes a JNI local string before the try, so the finally block deletes it
            // even when valueOf throws.
            IntPtr native_value = JNIEnv.NewString (value);
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                __args [0] = new JniArgumentValue (native_value);
                // Java's enum valueOf matches the exact constant name. ValueOf("movies") yields
                // the same constant as Movies, but "Movies" matches nothing, and the Java call
                // throws IllegalArgumentException, which surfaces here as a Java exception.
                var __rm = _members.StaticMethods.InvokeObjectMethod ("valueOf.(Ljava/lang/String;)Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", __args);
                return global::Java.Lang.Object.GetObject<global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                JNIEnv.DeleteLocalRef (native_value);
            }
        }

        [Register ("values", "()[Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", "")]
        public static unsafe global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation[] Values ()
        {
            // values() returns a Java array of the constants in declaration order. GetArray copies
            // it into a managed SaveLocation array, and TransferLocalRef lets it release the
            // array's local reference afterwards.
            return (global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation[]) JNIEnv.GetArray (_members.StaticMethods.InvokeObjectMethod ("values.()[Lcom/fenritix/lightcompressorlibrary/config/SaveLocation;", null).Handle, JniHandleOwnership.TransferLocalRef, typeof (global::Com.Fenritix.Lightcompressorlibrary.Config.SaveLocation));
        }
    }
}
