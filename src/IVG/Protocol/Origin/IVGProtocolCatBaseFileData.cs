/*
 * Serializable shapes of the cat-scene base file: resources, asset bundles with one entry per
 * Unity version, and the play content that the cat-base wrapper searches.
 */
namespace IVG.Protocol.Origin
{
	using System;

    [Serializable]
	public class IVRCatBaseFileData
	{
		public IndexBaseInfo @base;
		/// <summary>
		/// Initialized empty, so a freshly built object can be looped over by the lookups without a
		/// null check.
		/// </summary>
		public CatResData[] ivrResData = new CatResData[0];
		public CatABResData[] ivrAssetBundleRes = new CatABResData[0];
		public CatPlayContent ivrPlayContent;

		public IndexOther others;
	}
    [Serializable]
    public class CatResData
	{
		public string resid;
		public string restype;
		public string ressourcetype;
		public string resurl;
		public string assetbundlename;
		public string des;
	}
    [Serializable]
    public class CatABResData
	{
		public string assetbundlename;
		public CatABVersionData[] versions = new CatABVersionData[0];
	}
    [Serializable]
    public class CatABVersionData
	{
		public string unityversion;
		public string url;
		public string md5;
	}
}
