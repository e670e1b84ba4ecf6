using UnityEngine;

namespace RenreRia.DressOrganization
{
	public class TallenorDressAssetHelper
	{
		public static string DressBundleRootDirectory
		{
			get 
			{
#if UNITY_EDITOR
				string tTargetPlatform = "editor";
#elif UNITY_IOS
				string tTargetPlatform = "ios";
#elif UNITY_ANDROID
				string tTargetPlatform = "android";
#endif
				return "assetbundles_" + tTargetPlatform + "/";
			}
		}

		public static string DressBundleBackUpRootDirectory
		{
			get 
			{
#if UNITY_EDITOR
				string tTargetPlatform = "editor";
#elif UNITY_IOS
				string tTargetPlatform = "ios";
#elif UNITY_ANDROID
				string tTargetPlatform = "android";
#endif
				return Application.dataPath + "/_MultiPlatformFolder/AssetBundlesFolders/" + "assetbundles_" + tTargetPlatform + "/";
			}
		}

		public static string DressBundleInfoDirectory
		{
			get {return DressBundleRootDirectory + "infos/";}
		}

		public static string DressBundleStylePackDirectory
		{
			get {return DressBundleRootDirectory + "styles/";}
		}

		public static string DressBundleModelPackDirectory
		{
			get {return DressBundleRootDirectory + "models/";}
		}

		public static string DressBundleSkinPackDirectory
		{
			get {return DressBundleRootDirectory + "skins/";}
		}

		public static string DressBundleSlotPackDirectory
		{
			get {return DressBundleRootDirectory + "slots/";}
		}

		public static string DressBundleBackgroundDirectory
		{
			get {return DressBundleRootDirectory + "bgs/";}
		}

		public static string DressBundleInfoName
		{
			get { return "global_info";}
		}

		public static string DressBundleInfoExtension
		{
			get { return ".infab";}
		}
		public static string DressBundleUiAtlasExtension
		{
			get {return ".atlab";}
		}

		public static string DressBundleTextureExtension
		{
			get {return ".texab";}
		}

		public static string DressBundleModelExtension
		{
			get {return ".modab";}
		}
		
		public static string DressBundleMaterialExtension
		{
			get {return ".matab";}
		}
	
	}
}
