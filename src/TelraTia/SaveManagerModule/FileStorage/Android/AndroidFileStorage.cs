using System;

using UnityEngine;

namespace TelraTia.SaveManagerModule.FileStorage.Android
{
	public static class AndroidFileStorage
	{
		private const string ENVIRONMENT_CLASS = "android.os.Environment";
		private const string GET_STORAGE_STATE_METHOD = "getExternalStorageState";
		private const string MEDIA_MOUNTED = "mounted";
		
		// External storage can be written only while it is mounted read-write ("mounted"; a
		// read-only mount reports "mounted_ro").
		public static bool IsExternalStorageWritable
		{
			get
			{
				var isWritable = false;
				
#if UNITY_ANDROID && !UNITY_EDITOR
				try
				{
					var environment = new AndroidJavaClass( ENVIRONMENT_CLASS );
					var state = environment.CallStatic< string >( GET_STORAGE_STATE_METHOD );
					environment.Dispose();
					isWritable = MEDIA_MOUNTED == state;
				}
				catch( Exception )
				{
					isWritable = false;
				}
#endif
				
				return isWritable;
			}
		}
	}
}
