// Stand-in for the engine's asset bundles (AssetBundle, its load requests, AssetBundleManifest) and Caching: assets are blank placeholders, text assets read from disk as Resources does.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Bundle files are not parsed: every bundle loads as an empty one, and each asset asked of it comes back
    /// as a blank placeholder of the asked type (a placeholder prefab for GameObjects and components).
    /// </summary>
    public class AssetBundle : Object
    {
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
            new AssetBundleCreateRequest(new AssetBundle { name = System.IO.Path.GetFileName(path ?? "") });

        public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type)
        {
            Object asset;
            if (type == typeof(Object) || type == typeof(GameObject)) asset = PlaceholderObjects.CreatePrefab(name);
            else if (typeof(Component).IsAssignableFrom(type)) asset = PlaceholderObjects.CreatePrefab(name).GetComponent(type);
            else if (type == typeof(TextAsset)) asset = Resources.Load<TextAsset>(name); // the text assets on disk, as Resources reads them
            else asset = PlaceholderObjects.BlankAsset(type, name);
            return new AssetBundleRequest(asset);
        }

        public void Unload(bool unloadAllLoadedObjects) => Destroy(this);
    }

    /// <summary>A load that finishes on the next frame.</summary>
    public class AssetBundleCreateRequest : AsyncOperation
    {
        readonly int m_Frame = Time.frameCount;
        readonly AssetBundle m_Bundle;
        internal AssetBundleCreateRequest(AssetBundle bundle) { m_Bundle = bundle; }
        public AssetBundle assetBundle => isDone ? m_Bundle : null;

        protected internal override void Poll()
        {
            if (Time.frameCount != m_Frame) Complete();
        }
    }

    /// <summary>A load that finishes on the next frame.</summary>
    public class AssetBundleRequest : ResourceRequest
    {
        internal AssetBundleRequest(Object asset) : base(asset) { }
    }

    public class AssetBundleManifest : Object
    {
    }

    /// <summary>Nothing is downloaded into the engine's bundle cache here, so it stays empty.</summary>
    public static class Caching
    {
        public static long spaceOccupied => 0;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
        public static bool ClearCache() => true;
    }
}
