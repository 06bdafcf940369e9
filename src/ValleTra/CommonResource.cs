using System;
using UnityEngine;

namespace ValleTra
{
    /// <summary>
    /// Shared resources: the default home box texture, loaded once from the home box bundle.
    /// </summary>
    public class CommonResource
    {
        private Texture2D mDefaultHomeBoxTexture;

        public void Initialize()
        {
            GetDefaultHomeBoxTexture(null);
        }

        /// <summary>
        /// With cache false the texture is loaded again and not kept.
        /// </summary>
        public void GetDefaultHomeBoxTexture(Action<Texture2D> callback, bool cache = true)
        {
            if (cache && mDefaultHomeBoxTexture != null)
            {
                if (callback != null)
                {
                    callback(mDefaultHomeBoxTexture);
                }
                return;
            }
            ScriptManager.GetInstance().ResMgr.LoadTexture(HomeBoxConfig.strHomeSphereFolder, HomeBoxConfig.strSphereTexture4KName, obj =>
            {
                Texture2D texture = obj as Texture2D;
                if (cache && texture != null)
                {
                    mDefaultHomeBoxTexture = texture;
                }
                if (callback != null)
                {
                    callback(texture);
                }
            });
        }
    }
}
