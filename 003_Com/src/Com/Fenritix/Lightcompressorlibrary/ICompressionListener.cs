using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Fenritix.Lightcompressorlibrary {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionListener']"
	[Register ("com/fenritix/lightcompressorlibrary/CompressionListener", "", "Com.Fenritix.Lightcompressorlibrary.ICompressionListenerInvoker")]
	public interface ICompressionListener : IJavaObject, IDisposable, IJavaPeerable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionListener']/method[@name='onCancelled' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onCancelled", "(I)V", "GetOnCancelled_IHandler:Com.Fenritix.Lightcompressorlibrary.ICompressionListenerInvoker, LightCompressor.Droid")]
		void OnCancelled (int index);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionListener']/method[@name='onFailure' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.String']]"
		[Register ("onFailure", "(ILjava/lang/String;)V", "GetOnFailure_ILjava_lang_String_Handler:Com.Fenritix.Lightcompressorlibrary.ICompressionListenerInvoker, LightCompressor.Droid")]
		void OnFailure (int index, string? failureMessage);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionListener']/method[@name='onProgress' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='float']]"
		[Register ("onProgress", "(IF)V", "GetOnProgress_IFHandler:Com.Fenritix.Lightcompressorlibrary.ICompressionListenerInvoker, LightCompressor.Droid")]
		void OnProgress (int index, float percent);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionListener']/method[@name='onStart' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onStart", "(I)V", "GetOnStart_IHandler:Com.Fenritix.Lightcompressorlibrary.ICompressionListenerInvoker, LightCompressor.Droid")]
		void OnStart (int index);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionListener']/method[@name='onSuccess' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='long'] and parameter[3][@type='java.lang.String']]"
		[Register ("onSuccess", "(IJLjava/lang/String;)V", "GetOnSuccess_IJLjava_lang_String_Handler:Com.Fenritix.Lightcompressorlibrary.ICompressionListenerInvoker, LightCompressor.Droid")]
		void OnSuccess (int index, long size, string? path);

	}

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionProgressListener']"
	[Register ("com/fenritix/lightcompressorlibrary/CompressionProgressListener", "", "Com.Fenritix.Lightcompressorlibrary.ICompressionProgressListenerInvoker")]
	public interface ICompressionProgressListener : IJavaObject, IDisposable, IJavaPeerable {

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionProgressListener']/method[@name='onProgressCancelled' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onProgressCancelled", "(I)V", "GetOnProgressCancelled_IHandler:Com.Fenritix.Lightcompressorlibrary.ICompressionProgressListenerInvoker, LightCompressor.Droid")]
		void OnProgressCancelled (int index);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.fenritix.lightcompressorlibrary']/interface[@name='CompressionProgressListener']/method[@name='onProgressChanged' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='float']]"
		[Register ("onProgressChanged", "(IF)V", "GetOnProgressChanged_IFHandler:Com.Fenritix.Lightcompressorlibrary.ICompressionProgressListenerInvoker, LightCompressor.Droid")]
		void OnProgressChanged (int index, float percent);

	}
}
