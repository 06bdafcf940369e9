using UnityEngine;
using System;

using ValleTra;

namespace UnityEngine
{
    public class ResourcesPathBase
    {
        protected bool mAsynchronize = true;
        /// <summary>
        /// An empty string means the prefix hasn't been computed yet; the subclasses test it to
        /// decide whether to reuse the cached value.
        /// </summary>
        protected string mResourcesPath = string.Empty;

        protected ResourcesPathBase(bool asynchronize)
        {
			mAsynchronize = asynchronize;
        }

        public virtual string GetResourcesUrl()
        {
            return mResourcesPath;
        }

        /// <summary>
        /// True returns the packaged-location resolver and false the download-root resolver. Each
        /// call makes a new instance with an empty cache.
        /// </summary>
        public static ResourcesPathBase GetResourcesPath(bool inPackage, bool asynchronize)
        {
            ResourcesPathBase resourcesPath = null;

            if (inPackage)
            {
                resourcesPath = new ResourcesPathInPackage(asynchronize);
            }
            else
            {
                resourcesPath = new ResourcesPathUnPackage(asynchronize);
            }

            return resourcesPath;
        }
    }

    public class ResourcesPathInPackage : ResourcesPathBase
    {
        public ResourcesPathInPackage(bool asynchronize)
			: base(asynchronize)
        {
        }

        public override string GetResourcesUrl()
        {
            if (mResourcesPath != string.Empty)
            {
                return mResourcesPath;
            }

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    {
                        mResourcesPath = "jar:file://" + Application.dataPath + "!/assets/res/";
                    }
                    break;

                case RuntimePlatform.IPhonePlayer:
                    {
                        if(mAsynchronize){
							mResourcesPath = Application.dataPath + "/Raw/res/";
						}else{
							mResourcesPath = "file:///" + Application.dataPath + "/Raw/res/";
						}
                    }
                    break;
				
                default:
                    {
						// Editor and desktop builds read packaged bundles from the "res" folder
						// under StreamingAssets.
						if(mAsynchronize){
							mResourcesPath = Application.streamingAssetsPath + "/res/";
						}else{
							mResourcesPath = "file:///" + Application.streamingAssetsPath + "/res/";
						}
                    }
                    break;
            }

            return mResourcesPath;
        }
    }

    public class ResourcesPathUnPackage : ResourcesPathBase
    {
        public ResourcesPathUnPackage(bool asynchronize)
			: base(asynchronize)
        {
        }

        public override string GetResourcesUrl()
        {
            if (mResourcesPath != string.Empty)
            {
                return mResourcesPath;
            }

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    {
                        // On Android the download root is used unchanged, whatever the
                        // asynchronize flag is.
                        mResourcesPath = Config.DownABResRootPath;
                    }
                    break;

                case RuntimePlatform.IPhonePlayer:
                    {
						if(mAsynchronize){
							mResourcesPath = Config.DownABResRootPath;
						}else{
							mResourcesPath = Config.DownABResRootPath;
						}
                    }
                    break;

                default:
                    {
						if(mAsynchronize){
							mResourcesPath = Config.DownABResRootPath;
						}else{
							mResourcesPath = "file:///" + Config.DownABResRootPath;
						}
                    }
                    break;
            }
            
            return mResourcesPath;
        }
    }

    public class ResourcesPathUtil
    {
        /// <summary>
        /// In `GetAbsolutePath` on mobile, `Auto` matches neither branch, so only the bare path is
        /// returned for ordinary bundle names.
        /// </summary>
        public enum ResourcesPathType
        {
            Auto = 0,

            /**
             *	res       <==> package-in-resource
             *  resex     <==> package-in-hdresource
             *  res_hd    <==> download-resource
             */
            InPackage = 1,

            /**
             *	res       <==> download-resource
             *  resex     <==> package-in-hdresource
             *  res_hd    <==> package-in-resource  
             */
            OutPackage = 2
        }


        private ResourcesPathBase mInPackagePath;
        private ResourcesPathBase mUnPackagePath;

        private ResourcesPathType mPathType;
        /// <summary>
        /// Bundle names ending in this suffix are always resolved against the download root.
        /// </summary>
        private string mHDResourcePostFix = string.Empty;

        /// <summary>
        /// Both resolvers are created up front but compute nothing until their first
        /// `GetResourcesUrl` call.
        /// </summary>
        public ResourcesPathUtil(ResourcesPathType pathType, bool asynchronize)
        {
            mHDResourcePostFix = "_hd.unity3d";
            mInPackagePath = ResourcesPathBase.GetResourcesPath(true, asynchronize);
            mUnPackagePath = ResourcesPathBase.GetResourcesPath(false, asynchronize);
            mPathType = pathType;
        }

        public string GetAbsolutePath(string path)
        {
            string absolutePath = string.Empty;

			// On mobile, the exact name "res" always maps to the packaged location and names
			// ending in "_hd.unity3d" always map to the download root; every other name follows
			// `mPathType`. For example, "ui_hd.unity3d" on Android becomes
			// `Config.DownABResRootPath` + "ui_hd.unity3d".
			if (Application.isMobilePlatform) {
				if (path.Equals("res")) {
					absolutePath = mInPackagePath.GetResourcesUrl ();
				} else {
					if (path.EndsWith (mHDResourcePostFix)) {
						absolutePath = mUnPackagePath.GetResourcesUrl ();
					} else {
						if (mPathType == ResourcesPathType.InPackage) {
							absolutePath = mInPackagePath.GetResourcesUrl ();
						} else if (mPathType == ResourcesPathType.OutPackage) {
							absolutePath = mUnPackagePath.GetResourcesUrl ();
						}
					}
				}
			}
			else
            {
                // Off mobile, `mPathType` is ignored and only the HD suffix decides between the
                // two locations.
                if (path.EndsWith(mHDResourcePostFix))
                {
                    absolutePath = mUnPackagePath.GetResourcesUrl();
                }
                else
                {
                    absolutePath = mInPackagePath.GetResourcesUrl();
                }
            }

            // The name is concatenated directly, so the prefix must end with a separator. For
            // example, on desktop with asynchronize true, "res" becomes `streamingAssetsPath` +
            // "/res/res".
            return absolutePath + path;
        }
    }
}
