/*
 * Gathers helpers for a Unity VR client: disk-space checks that govern Unity's asset cache,
 * showing and hiding objects by toggling renderer and collider components, mesh UV and texture
 * setup from atlas data, static batching, DES decryption of per-device channel entries, file and
 * JSON I/O, input validation, and a check for uniform-colour textures. Util is stateless apart
 * from the cached space flag and a shared random generator. VideoTextureUtil is a lazily created
 * singleton that pools VideoPlayer objects rendering into RenderTextures; Init must run before
 * GetVideo or FreeVideo. ActiveButton links a VRInteractiveItem's gaze over and out events to a
 * shared radial progress indicator and to optional callbacks.
 */
using System;
using ValleTra;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using brariVio;
using VideoPlayer = UnityEngine.Video.VideoPlayer;

namespace UnityEngine
{
    /// <summary>
    /// Static helper methods; Show, Hide, EnableCollider and DisableCollider are also extension
    /// methods on GameObject.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Result of the most recent forced space check. It starts true, so every unforced call
        /// reports enough space until a forced check finds too little.
        /// </summary>
        public static bool mSpaceIsEnough = true;

        /// <summary>
        /// 检测磁盘空间是否满足需求。
        /// 1.如果满足，则直接返回true
        /// 2.如果不满足，则清除缓存视频资源后。并返回false
        /// </summary>
        /// <returns></returns>
        public static bool CheckAvailableSpaceEnough(bool force = false)
        {
            // Only a forced call measures the disk; all other calls return the cached flag without
            // touching the cache settings.
            if (!force)
            {
                return mSpaceIsEnough;
            }

            // On PSVR and cardboard or panoramic-phone categories nothing is measured and the
            // cached flag is returned unchanged.
            if (ValleTra.PlatformManager.CheckIfPSVR())
            {// PSVR设备忽略检查
                return mSpaceIsEnough;
            }
            if (ValleTra.PlatformManager.CheckIfFullCardboardCategory())
            {// 如果是纸盒子或者全景手机。那么都直接忽略检测
                return mSpaceIsEnough;
            }
            long availableBytes = Util.GetPhoneSpaceLeft();
            
            ValleTra.DordatorLog.LogDebug("UNITY", "Free Space is: " + availableBytes);

            // The threshold works out to 80 MB (83,886,080 bytes); the cache cap below is 60 MB
            // (62,914,560 bytes).
            long targetAvailableSize = (long)(80.0f) * 1024 * 1024;
            long sdcardSpace = 60 * 1024 * 1024;
            long spaceOccupied = Caching.spaceOccupied; //获取当前视频缓存目录占用的空间大小

            //  验证手机的剩余空间（或加上缓存目录占用的空间）是否超过设定值
            if (availableBytes > targetAvailableSize || availableBytes + spaceOccupied > targetAvailableSize)
            {
                mSpaceIsEnough = true;
                // Caps Unity's cache at 60 MB so it cannot grow into the remaining free space.
                Caching.maximumAvailableDiskSpace = sdcardSpace;
            }
            else
            {
                mSpaceIsEnough = false;
                // When space is short the cache is emptied and its cap set to zero, so nothing new
                // is cached until a later forced check passes.
                Caching.ClearCache();
                Caching.maximumAvailableDiskSpace = 0L;
            }

            return mSpaceIsEnough;
        }

        /// <summary>
        /// Nothing happens unless go itself has a MeshRenderer. With beSharedMaterial the texture
        /// goes to the shared material, which every renderer using that material also shows.
        /// Otherwise Unity's per-renderer material instance is changed.
        /// </summary>
        public static void SetTexture(GameObject go, Texture2D tex, bool beSharedMaterial = false)
        {
            MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                if (beSharedMaterial)
                {
                    meshRenderer.sharedMaterial.mainTexture = tex;
                }
                else
                {
                    meshRenderer.material.mainTexture = tex;
                }
            }
        }

        /// <summary>
        /// Dispatches to Show or Hide. SetVisible below does exactly the same.
        /// </summary>
        public static void ShowOrNot(GameObject go, bool show, bool bShowSelfOnly = false)
        {
            if (show)
            {
                Show(go, bShowSelfOnly);
            }
            else
            {
                Hide(go, bShowSelfOnly);
            }
        }

        public static void SetVisible(GameObject go, bool show, bool bShowSelfOnly = false)
        {
            if (show)
            {
                Show(go, bShowSelfOnly);
            }
            else
            {
                Hide(go, bShowSelfOnly);
            }
        }

        /// <summary>
        /// Makes content visible by enabling renderer and UI components while leaving the
        /// GameObject active, so its scripts keep running either way. With bShowSelfOnly only go's
        /// own MeshRenderer, Image and RawImage are enabled. Text components are enabled on go and
        /// its active descendants in both modes. A null go does nothing.
        /// </summary>
        public static void Show(this GameObject go, bool bShowSelfOnly = false)
        {
            if (bShowSelfOnly && go != null)
            {
                // MeshRenderer
                MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    meshRenderer.enabled = true;
                }

                //Image
                UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
                if (image != null)
                {
                    image.enabled = true;
                }
                //RawImage
                UnityEngine.UI.RawImage rawImage = go.GetComponent<UnityEngine.UI.RawImage>();
                if (rawImage != null)
                {
                    rawImage.enabled = true;
                }
                //Text
                UnityEngine.UI.Text[] texts = go.GetComponentsInChildren<UnityEngine.UI.Text>();
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i].enabled = true;
                }
            }
            else if (go != null)
            {
                // MeshRenderer
                MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < meshRenderers.Length; i++)
                {
                    meshRenderers[i].enabled = true;
                }

                //Image
                UnityEngine.UI.Image[] images = go.GetComponentsInChildren<UnityEngine.UI.Image>();
                for (int i = 0; i < images.Length; i++)
                {
                    images[i].enabled = true;
                }
                //RawImage
                UnityEngine.UI.RawImage[] rawimages = go.GetComponentsInChildren<UnityEngine.UI.RawImage>();
                for (int i = 0; i < rawimages.Length; i++)
                {
                    rawimages[i].enabled = true;
                }
                //Text
                UnityEngine.UI.Text[] texts = go.GetComponentsInChildren<UnityEngine.UI.Text>();
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i].enabled = true;
                }
            }
        }

        /// <summary>
        /// Unlike Hide, deactivates the whole GameObject, which also stops its scripts and
        /// children. The activeSelf check skips a redundant SetActive call; a null go is ignored.
        /// </summary>
        public static void HideDirectlyGameObject(GameObject go)
        {
            if (go != null)
            {
                if (go.activeSelf)
                {
                    go.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Counterpart of HideDirectlyGameObject. It only sets the object's own active flag, so the
        /// object stays hidden in the hierarchy while a parent is inactive.
        /// </summary>
        public static void ShowDirectlyGameObject(GameObject go)
        {
            if (go != null)
            {
                if (!go.activeSelf)
                {
                    go.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Mirror of Show. In self-only mode the Text check here is limited to go's own component,
        /// while the full mode disables renderers, images and texts on go and its active
        /// descendants.
        /// </summary>
        public static void Hide(this GameObject go, bool bHideSelfOnly = false)
        {
            if (bHideSelfOnly && go != null)
            {
                // MeshRenderer
                MeshRenderer meshRenderer = go.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    meshRenderer.enabled = false;
                }

                //Image
                UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
                if (image != null)
                {
                    image.enabled = false;
                }
                //RawImage
                UnityEngine.UI.RawImage rawImage = go.GetComponent<UnityEngine.UI.RawImage>();
                if (rawImage != null)
                {
                    rawImage.enabled = false;
                }
                //Text
                UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
                if (text != null)
                {
                    text.enabled = false;
                }
            }
            else if (go != null)
            {
                // MeshRenderer
                MeshRenderer[] meshRenderers = go.GetComponentsInChildren<MeshRenderer>();
                for (int i = 0; i < meshRenderers.Length; i++)
                {
                    meshRenderers[i].enabled = false;
                }

                //Image
                UnityEngine.UI.Image[] images = go.GetComponentsInChildren<UnityEngine.UI.Image>();
                for (int i = 0; i < images.Length; i++)
                {
                    images[i].enabled = false;
                }
                //RawImage
                UnityEngine.UI.RawImage[] rawimages = go.GetComponentsInChildren<UnityEngine.UI.RawImage>();
                for (int i = 0; i < rawimages.Length; i++)
                {
                    rawimages[i].enabled = false;
                }
                //Text
                UnityEngine.UI.Text[] texts = go.GetComponentsInChildren<UnityEngine.UI.Text>();
                for (int i = 0; i < texts.Length; i++)
                {
                    texts[i].enabled = false;
                }
            }
        }
        /// <summary>
        /// Dispatches to EnableCollider or DisableCollider so gaze or pointer hits on the object
        /// can be switched without changing its visibility.
        /// </summary>
        public static void SetCollider(GameObject go, bool enable, bool bSelfOnly = false)
        {
            if (enable)
            {
                EnableCollider(go, bSelfOnly);
            }
            else
            {
                DisableCollider(go, bSelfOnly);
            }
        }

        /// <summary>
        /// Self-only mode touches only the MeshCollider and BoxCollider on go. Otherwise mesh
        /// colliders on go and its active descendants are enabled, and box colliders also on
        /// inactive descendants.
        /// </summary>
        public static void EnableCollider(this GameObject go, bool bSelfOnly = false)
        {
            if (bSelfOnly && go != null)
            {
                MeshCollider meshCollider = go.GetComponent<MeshCollider>();
                if (meshCollider != null)
                {
                    meshCollider.enabled = true;
                }

                BoxCollider boxCollider = go.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    boxCollider.enabled = true;
                }
            }
            else if (go != null)
            {
                MeshCollider[] meshColliders = go.GetComponentsInChildren<MeshCollider>();
                for (int i = 0; i < meshColliders.Length; ++i)
                {
                    meshColliders[i].enabled = true;
                }

                //IXVAFEN-1204 VR播放器-扫码遥控手柄-播放状态下其他提示弹窗逻辑错误
                //IXVAFEN-1192 切换音轨-更多音轨-滑动滚动条（未完成滑动）-滑动按钮无变化、用拖动的按钮消失
                BoxCollider[] boxColliders = go.GetComponentsInChildren<BoxCollider>(true);
                for (int i = 0; i < boxColliders.Length; ++i)
                {
                    boxColliders[i].enabled = true;
                }
            }
        }

        /// <summary>
        /// Self-only mode disables the MeshCollider on go alone, yet box colliders on go and all
        /// its active descendants. The full mode disables both types on go and its active
        /// descendants; inactive children keep their current state.
        /// </summary>
        public static void DisableCollider(this GameObject go, bool bSelfOnly = false)
        {
            if (bSelfOnly && go != null)
            {
                MeshCollider meshCollider = go.GetComponent<MeshCollider>();
                if (meshCollider != null)
                {
                    meshCollider.enabled = false;
                }

                //2021.4.19 开会讨论不去掉boxCollider逻辑，如果隐藏后需点击弹出的逻辑也需要去掉boxCollider

                //IXVAFEN-1204 VR播放器-扫码遥控手柄-播放状态下其他提示弹窗逻辑错误
                BoxCollider[] boxColliders = go.GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < boxColliders.Length; ++i)
                {
                    boxColliders[i].enabled = false;
                }
            }
            else if (go != null)
            {
                MeshCollider[] meshColliders = go.GetComponentsInChildren<MeshCollider>();
                for (int i = 0; i < meshColliders.Length; ++i)
                {
                    meshColliders[i].enabled = false;
                }

                BoxCollider[] boxColliders = go.GetComponentsInChildren<BoxCollider>();
                for (int i = 0; i < boxColliders.Length; ++i)
                {
                    boxColliders[i].enabled = false;
                }
            }
        }

        /// <summary>
        /// 设置几个统一固定的 单个UV矩形  传入特定uv的更改起始坐标统一根据左下角处理
        /// </summary>
        /// <param name="gameObj"></param>
        /// <param name="atlasJsonData"></param>
        /// <param name="textureName"></param>
        /// <param name="uvFactor"></param>
        public static void SetMeshUv(GameObject gameObj, JsonData atlasJsonData, string textureName, Vector2[] uvFactor, ValleTra.OverlayValue overlayValue = ValleTra.OverlayValue.None)
        {
            // The atlas JSON must hold meta.size.w/h for the whole texture and
            // frames[textureName].frame with x, y, w, h in pixels, measured from the top-left
            // corner; a missing key or non-integer value throws.
            JsonData atlasSizeIndex = atlasJsonData["meta"]["size"];
            int texwidth = int.Parse(atlasSizeIndex["w"].ToString());
            int texheight = int.Parse(atlasSizeIndex["h"].ToString());

            JsonData elemFrameIndex = atlasJsonData["frames"][textureName]["frame"];
            int wdith = int.Parse(elemFrameIndex["w"].ToString());
            int height = int.Parse(elemFrameIndex["h"].ToString());
            int x = int.Parse(elemFrameIndex["x"].ToString());
            int y = int.Parse(elemFrameIndex["y"].ToString());

            // Flips y to Unity's bottom-left origin. Example: texheight 1024, y 100, height 200
            // gives 1024 - 100 - 200 = 724.
            y = texheight - y - height;     //这里转一下坐标  就可以直接把左上角作为起始坐标了

            // Normalises the frame to 0–1 UV space. Continuing the example with width 256 at x 0
            // in a 1024-wide atlas: (0, 0.707, 0.25, 0.195).
            Rect rect = new Rect((x * 1.0F) / texwidth, (y * 1.0F) / texheight, (wdith * 1.0F) / texwidth, (height * 1.0F) / texheight);

            MeshFilter meshFilter = gameObj.GetComponent<MeshFilter>();
            Vector2[] uvs = new Vector2[uvFactor.Length];
            for (int i = 0; i < uvFactor.Length; i++)
            {
                // Each uvFactor entry is a fraction of the frame: (0,0) maps to its bottom-left
                // corner and (1,1) to its top-right, so the array must list one entry per mesh
                // vertex, in vertex order.
                uvs[i] = new Vector2(rect.x + rect.width * uvFactor[i].x, rect.y + rect.height * uvFactor[i].y);
            }
            Material mat = gameObj.GetComponent<MeshRenderer>().sharedMaterial;
            //IXVAFEN-409：修复赛季选择列表贴图错误的问题
            if (overlayValue != OverlayValue.None)
            {
                // The render queue is set on the shared material, so every object using that
                // material is reordered; None leaves the queue unchanged.
                mat.renderQueue = (int)overlayValue;
            }

            // Reading MeshFilter.mesh gives this renderer its own mesh instance, so the new UVs do
            // not alter other objects built from the same mesh asset.
            meshFilter.mesh.uv = uvs;
        }

        /// <summary>
        /// Same UV mapping as the JSON overload, but rect is already normalised, and tex is
        /// assigned to the shared material before the UVs are written.
        /// </summary>
        public static void SetMeshUv(GameObject gameObj, Texture2D tex, Rect rect, Vector2[] uvFactor, ValleTra.OverlayValue overlayValue = ValleTra.OverlayValue.None)
        {
            MeshRenderer meshRenderer = gameObj.GetComponent<MeshRenderer>();
            meshRenderer.sharedMaterial.mainTexture = tex;

            MeshFilter meshFilter = gameObj.GetComponent<MeshFilter>();
            Vector2[] uvs = new Vector2[uvFactor.Length];
            for (int i = 0; i < uvFactor.Length; i++)
            {
                uvs[i] = new Vector2(rect.x + rect.width * uvFactor[i].x, rect.y + rect.height * uvFactor[i].y);
            }
            //IXVAFEN-409：修复赛季选择列表贴图错误的问题
            if (overlayValue != OverlayValue.None)
            {
                meshRenderer.sharedMaterial.renderQueue = (int)overlayValue;
            }
            meshFilter.mesh.uv = uvs;
        }
        /// <summary>
        /// 把几个贴图合并为一个贴图集
        /// </summary>
        /// <param name="textures">需要合并的贴图</param>
        /// <param name="size">贴图集大小 size*size</param>
        /// <param name="rect">贴图碎片坐标</param>
        /// <returns></returns>
        public static Texture2D TextureAtlas(Texture2D[] textures, int size, out Rect[] rect)
        {
            // Creates an uncompressed ARGB32 square of size by size without mipmaps.
            Texture2D tex = new Texture2D(size, size, TextureFormat.ARGB32, false);
            tex.name = "Util.TextureAtlas";
            rect = null;
            if (tex != null)
            {
                // Packs with 2 pixels of padding and a maximum side of size. The returned rects
                // are in 0–1 UV coordinates and in the same order as textures, ready for the Rect
                // overload of SetMeshUv.
                rect = tex.PackTextures(textures, 2, size, false);
            }
            return tex;
        }

        /// <summary>
        /// Does nothing unless the named child exists and carries both a TextMesh and a
        /// MeshRenderer. It applies size, spacing and layout, forces white colour, rich text and
        /// normal style, and clears any existing text.
        /// </summary>
        public static void SetTextProperties(GameObject GO, string name, float characterSize, int fontSize = 0, float lineSpacing = 1, TextAnchor anchor = TextAnchor.UpperLeft, TextAlignment alignment = TextAlignment.Left)
        {
            // Transform.Find matches a direct child, or a path such as "a/b", below GO.
            Transform pTransform = GO.transform.Find(name);
            if (pTransform != null)
            {
                GameObject pGameObject = pTransform.gameObject;
                if (pGameObject != null)
                {
                    TextMesh pTextMesh = pGameObject.GetComponent<TextMesh>();
                    MeshRenderer pMeshRenderer = pGameObject.GetComponent<MeshRenderer>();
                    if (pTextMesh != null && pMeshRenderer != null)
                    {
                        pTextMesh.characterSize = characterSize;
                        // With the default of 0, TextMesh falls back to the font's own size.
                        pTextMesh.fontSize = fontSize;
                        pTextMesh.lineSpacing = lineSpacing;
                        pTextMesh.richText = true;
                        pTextMesh.color = new Color(1.0f, 1.0f, 1.0f);
                        pTextMesh.anchor = anchor;
                        pTextMesh.alignment = alignment;
                        pTextMesh.text = string.Empty;
                        pTextMesh.fontStyle = FontStyle.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// Marks every direct child of batchRoot static and combines them under batchRoot.
        /// Grandchildren are passed only through their parents, and children added later are not
        /// batched.
        /// </summary>
        public static void StaticBatching(Transform batchRoot)
        {
            List<GameObject> staticChildren = new List<GameObject>();
            for (int i = 0; i < batchRoot.childCount; ++i)
            {
                Transform child = batchRoot.GetChild(i);
                child.gameObject.isStatic = true;
                staticChildren.Add(child.gameObject);
            }
            StaticBatchingUtility.Combine(staticChildren.ToArray(), batchRoot.gameObject);
        }

        /// <summary>
        /// Batches only the direct children whose names match one of the filters, by prefix or by
        /// exact match. Example: filter {"Wall"} with isPrefix matches "Wall_01" but not "MyWall".
        /// </summary>
        public static void StaticBatching(Transform batchRoot, string[] filter, bool isPrefix = true)
        {
            List<GameObject> staticChildren = new List<GameObject>();
            for (int i = 0; i < batchRoot.childCount; ++i)
            {
                Transform child = batchRoot.GetChild(i);
                bool matched = false;
                for (int j = 0; j < filter.Length; ++j)
                {
                    //分批处理 不然Batching 会卡
                    if (isPrefix)
                    {
                        if (child.name.StartsWith(filter[j]))
                        {
                            matched = true;
                            break;
                        }
                    }
                    else
                    {
                        if (child.name.Equals(filter[j]))
                        {
                            matched = true;
                            break;
                        }
                    }
                }
                if (matched)
                {
                    child.gameObject.isStatic = true;
                    staticChildren.Add(child.gameObject);
                }
                else
                {
                    // Unmatched children are explicitly marked non-static, so an earlier call
                    // cannot leave them flagged.
                    child.gameObject.isStatic = false;
                }
            }
            StaticBatchingUtility.Combine(staticChildren.ToArray(), batchRoot.gameObject);
        }

        /// <summary>
        /// Decodes URL-safe Base64 and DES-decrypts it, using the ASCII bytes of sKey as both key
        /// and IV. DES needs exactly 8 key bytes, so a key of any other length throws.
        /// </summary>
        public static string DecryptDES(string pToDecrypt, string sKey)
        {
            // Restores the standard Base64 alphabet: '-' back to '+', '_' to '/' and '~' to '='
            // padding. Malformed input still makes FromBase64String throw.
            pToDecrypt = pToDecrypt.Replace("-", "+");
            pToDecrypt = pToDecrypt.Replace("_", "/");
            pToDecrypt = pToDecrypt.Replace("~", "=");
            byte[] inputByteArray = Convert.FromBase64String(pToDecrypt);
            using (DESCryptoServiceProvider des = new DESCryptoServiceProvider())
            {
                des.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                des.IV = ASCIIEncoding.ASCII.GetBytes(sKey);
                MemoryStream ms = new MemoryStream();
                using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(inputByteArray, 0, inputByteArray.Length);
                    // Decrypts the last block and strips its padding. A wrong key usually shows up
                    // here as a CryptographicException.
                    cs.FlushFinalBlock();
                    cs.Close();
                }
                // The decrypted bytes are read as UTF-8 text.
                string str = Encoding.UTF8.GetString(ms.ToArray());
                ms.Close();
                return str;
            }
        }

        /// <summary>
        /// Reads the bundled text resource, takes the line at the device index and returns it
        /// decrypted with key. It returns an empty string when the file has too few lines.
        /// </summary>
        public static string GetChannelUuid(string key)
        {
            string rt = string.Empty;
            string lines = string.Empty;

            lines = Resources.Load<TextAsset>("uuid/iqiyi").text;
            string[] linesArray;
            // Splitting on both CR and LF with RemoveEmptyEntries drops blank lines, so they do
            // not count toward the device index.
            linesArray = lines.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < linesArray.Length; i++)
            {
                string strTemp = linesArray[i];
                strTemp = strTemp.Replace("\r", string.Empty);
                strTemp = strTemp.Replace("\n", string.Empty);
                linesArray[i] = strTemp;
            }

            // Example: DeviceIndex 3 needs at least 4 lines; with only 3 the error is logged and
            // an empty string returned.
            if (linesArray.Length < UniformVR.Inst.DeviceIndex + 1)
            {
                Debug.LogError("Fatal Get UUID Error...");
                return string.Empty;
            }
            rt = DecryptDES(linesArray[UniformVR.Inst.DeviceIndex], key);

            // The decrypted value is logged only in non-release builds.
            if (!DORDATORReleaseMode.Ins.IsRelease)
            {
                Debug.Log("##uuid=" + rt);
            }
            return rt;
        }

        /// <summary>
        /// Returns the line for the current device index from the bundled channel file.
        /// </summary>
        public static string GetChannelName()
        {
            string rt = Resources.Load<TextAsset>("uuid/qiyichannel").text;

            string[] linesArray = rt.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < linesArray.Length; i++)
            {
                string strTemp = linesArray[i];
                strTemp = strTemp.Replace("\r", string.Empty);
                strTemp = strTemp.Replace("\n", string.Empty);
                linesArray[i] = strTemp;
            }
            if (linesArray.Length < UniformVR.Inst.DeviceIndex + 1)
            {
                // On this path rt still holds the whole file text, and that is what the method
                // returns.
                Debug.LogError("## Fatal Get Channal Name");
            }
            else
            {
                rt = linesArray[UniformVR.Inst.DeviceIndex];

                if (!DORDATORReleaseMode.Ins.IsRelease)
                {
                    Debug.Log("##channal name=" + rt);
                }
            }

            return rt;
        }

        /// <summary>
        /// 查询当前手机剩余空间大小
        /// </summary>
        /// <returns>手机剩余空间字节数</returns>
        public static long GetPhoneSpaceLeft()
        {
            // Bytes free, as reported by the platform's system-info service.
            // CheckAvailableSpaceEnough compares this value with its 80 MB threshold.
            return VRServiceManager.GetSystemInfoService().GetFreeSpace();
        }

        /// <summary>
        /// 查询手机总空间大小
        /// </summary>
        /// <returns>手机总空间字节数</returns>
        public static long GetPhoneTotalSpace()
        {
            return VRServiceManager.GetSystemInfoService().GetTotalSpace();
        }

        /// <summary>
        /// 获取当前Android系统的API版本号
        /// </summary>
        public static int GetAndroidApiLevel()
        {
            // Reads android.os.Build.VERSION.SDK_INT through JNI; this works only in an Android
            // player. The using block disposes of the Java class reference.
            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                int apiLevel = version.GetStatic<int>("SDK_INT");
                DordatorLog.LogDebug("UNITY", "Current Android API Level:" + apiLevel);
                return apiLevel;
            }
        }

        /// <summary>
        /// 将json字符串存入外存卡指定路径中
        /// </summary>
        /// <param name="alljson">原始json数据</param>
        /// <param name="filename">目标路径</param>
        public static void WriteJsonData(string alljson, string filename)
        {
            //数据写入  
            if (File.Exists(filename))
            {
                //如果文件存在则删除文件
                File.Delete(filename);
            }
            // FileMode.Create truncates anyway after the delete above. Encoding.ASCII writes any
            // non-ASCII character as '?'.
            FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write);
            byte[] buffer = Encoding.ASCII.GetBytes(alljson);
            file.Write(buffer, 0, buffer.Length);    //数据写入
            file.Flush();
            file.Close();
        }

        /// <summary>
        /// 从磁盘 读取json格式数据，并返回LitJson.JsonData
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static JsonData GetJsonDatas(string filename)
        {
            // Returns null when the file cannot be read; otherwise the text is parsed with
            // LitJson, whose exceptions on bad JSON are not caught here.
            string rt = ReadJsonFile(filename);
            JsonData listInfoJsonData = null;
            if (rt != null)
            {
                listInfoJsonData = JsonMapper.ToObject(rt);
            }
            return listInfoJsonData;
        }

        /// <summary>
        /// 读取文件里的 json数据格式 并返回
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string ReadJsonFile(string filename)
        {
            //读缓存中的json.txt文件  
            string alljson = String.Empty;
            try
            {
                // IOException covers missing files and directories as well as sharing violations,
                // all logged as "cannot be found". Any other exception, such as access denied, is
                // logged with its message; both return null.
                alljson = System.IO.File.ReadAllText(filename);
            }
            catch (IOException)
            {
                DordatorLog.LogDebug("UNITY", String.Format("{0} cannot be found", filename));
                return null;
            }
            catch (Exception exp) // Any exception
            {
                DordatorLog.LogDebug("UNITY", String.Format("Error happened when read file from {0}, error is {1}", filename, exp.Message));
                return null;
            }
            return alljson;
        }

        /// <summary>
        /// 读取本地图文件
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="tex2D"></param>
        /// <param name="texSizeX"></param>
        /// <param name="texSizyY"></param>
        public static void LoadTextureFromFile(string filename, out Texture2D tex2D, int texSizeX, int texSizyY)
        {
            // Throws if the file cannot be opened. The whole file is read into memory before
            // decoding.
            FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fs.Length];
            // A single Read call is assumed to fill the buffer; its return count is not checked.
            fs.Read(bytes, 0, (int)fs.Length);
            fs.Close();
            fs.Dispose();
            fs = null;

            tex2D = new Texture2D(texSizeX, texSizyY, TextureFormat.RGB24, false);
            tex2D.name = "Util.LoadTextureFromFile";
            // LoadImage replaces the initial size and format with those of the decoded PNG or JPG,
            // so texSizeX and texSizyY only set a placeholder. Passing true drops the CPU-side
            // copy, so later GetPixel calls on this texture fail.
            tex2D.LoadImage(bytes, true);
        }

        /// <summary>
        /// A file counts as present only when it exists and has at least iMinFileSize bytes.
        /// Example with the default: 1023 bytes gives false and 1024 gives true.
        /// </summary>
        public static bool CheckDownloadFileExist(string filename, int iMinFileSize = 1024)
        {
            if (File.Exists(filename))
            {
                FileInfo fileInfo = new FileInfo(filename);
                if (fileInfo.Length < iMinFileSize)
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        //将json数据写入指定的字符串文件中
        public static void SaveJsonStringToFile(string rt, string filename)
        {
            //数据保存到缓存文件中  
            if (File.Exists(filename))  //如果文件存在则删除文件
            {
                File.Delete(filename);
            }
            // Same write path as WriteJsonData: the old file is deleted and the text written as
            // ASCII.
            FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write);
            byte[] bytesFile = Encoding.ASCII.GetBytes(rt);
            fs.Write(bytesFile, 0, bytesFile.Length);    //数据写入
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// 全局Toast
        /// </summary>
        /// <param name="msg"></param>
        public static void Toast(string msg)
        {
            // Shows a normal-style toast not tied to any page type.
            var toast = new ValleTra.Toast(ValleTra.YKUI.YKPageType.None);
            toast.Show(msg, false, ValleTra.ToastStyleEnum.Normal);
        }

        /// <summary>
        /// 是否是邮件格式
        /// </summary>
        /// <param name="str_Email"></param>
        /// <returns></returns>
        public static bool IsEmail(string str_Email)
        {
            return System.Text.RegularExpressions.Regex.IsMatch(str_Email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }

        /// <summary>
        /// 是否是手机号
        /// </summary>
        /// <param name="str_Email"></param>
        /// <returns></returns>
        public static bool IsPhoneNumber(string str_Email)
        {
            // Matches exactly 11 digits starting with 1, for example "13800000000"; spaces or a
            // "+" prefix fail.
            return System.Text.RegularExpressions.Regex.IsMatch(str_Email, @"^1\d{10}$");
        }

        /// <summary>
        /// 是否是数字
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static bool IsNumber(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }
            // One or more digits with nothing else, so signs, decimals and spaces fail. In .NET,
            // \d also matches non-ASCII Unicode digits.
            return System.Text.RegularExpressions.Regex.IsMatch(input, @"^\d+$");
        }

        public static bool IsDebugCommand(string cmd)
        {
            // True only for text starting with "dbg:" that is neither an email nor a phone number,
            // for example "dbg:fps". A null cmd throws inside IsEmail.
            return !IsEmail(cmd) && !IsPhoneNumber(cmd) && cmd.StartsWith("dbg:") ? true : false;
        }

        private const int mErrorPingbackLength = 10000;

        /// <summary>
        /// Seeded once from the timer timestamp cast to int and shared by every GetRandomInt call.
        /// </summary>
        private static System.Random sRandom = new System.Random((int)TimerService.GetTimeStamp());

        public static void AppQuit()
        {
            // The ASR service is released only if it was initialised, then Unity is asked to quit.
            DordatorLog.LogInfo("UNITY", "Util.AppQuit: enter!!!!!!!!");
            // Release Baidu ASR service
            if(ASRService.Initialized)
            {
                VRServiceManager.GetASRService().Release();
            }
            Application.Quit();

        }

        public static void SendPingbackWithLog(string title, string stackTrace)
        {
            // Reports the error to the statistics service under a fixed event name, with the title
            // and stack trace as details.
            VRServiceManager.GetStatisticService().OnError("Internal_ErrorCrashCSharp", title, stackTrace);
        }

        public static int GetRandomInt(int max)
        {
            // Returns 0 to max - 1; max 0 returns 0 and a negative max throws.
            return sRandom.Next(max);
        }

        /// <summary>
        /// 获取当前UTC时间戳
        /// </summary>
        /// <returns>当前UTC时间戳</returns>
        public static uint GetUnixTimestamp()
        {
            // Seconds since 1970-01-01 UTC, truncated and cast to uint.
            return (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Returns true when 13 sampled pixels all share one colour, not only black. A null texture
        /// returns false; tilenumber is used only in the log text.
        /// </summary>
        public static bool CheckBlackTexture(Texture inputTexture, int tilenumber)
        {
            if (inputTexture == null)
            {
                return false;
            }
            // The source may be unreadable or GPU-only, so it is blitted into a RenderTexture and
            // read back into a CPU Texture2D.
            Texture2D inputTex2D = new Texture2D(inputTexture.width, inputTexture.height, TextureFormat.ARGB32, false);
            RenderTexture oldRenderTex = RenderTexture.active;
            RenderTexture baseRenderTex = new RenderTexture(inputTexture.width, inputTexture.height, 32);
            Graphics.Blit(inputTexture, baseRenderTex);
            RenderTexture.active = baseRenderTex;
            inputTex2D.ReadPixels(new Rect(0, 0, baseRenderTex.width, baseRenderTex.height), 0, 0);
            inputTex2D.Apply();
            // RenderTexture.active is restored before the temporary is released, so the caller's
            // render target is unchanged.
            RenderTexture.active = oldRenderTex;
            baseRenderTex.Release();
            GameObject.DestroyImmediate(baseRenderTex);
            //采样13个点  有一个不一样的则直接不为黑图片

            int[] packedPointXs = { 1, 20, 40, 50, 60, 12, 120, 45, 6, 30, 130, 123 ,128};
            int[] packedPointYs = { 1, 20, 40, 50, 60, 12, 120, 45, 6, 30, 130, 123 ,128};
            int pixelR = -1;
            int pixelG = -1;
            int pixelB = -1;
            if (inputTex2D != null)
            {
                bool isBlackTexture = false;
                int count = 0;
                for (int i = 0; i < packedPointXs.Length; i++)
                {
                    Color pixelColor = inputTex2D.GetPixel(packedPointXs[i], packedPointYs[i]);
                    Debug.Log("CheckBlackTexture():" + pixelColor.ToString() + "x=" + packedPointXs[i] + " y="+ packedPointYs[i]);
                    // Channels are scaled by 1000 and truncated before comparison. Example: r
                    // 0.0004 and r 0.0009 both give 0 and count as equal, while 0.0015 gives 1 and
                    // differs.
                    int pixelRtemp = (int)(pixelColor.r * 1000);
                    int pixelGtemp = (int)(pixelColor.g * 1000);
                    int pixelBtemp = (int)(pixelColor.b * 1000);
                    // The first sample is the reference; it always matches itself, so count starts
                    // at 1.
                    if (i == 0)
                    {
                        pixelR = pixelRtemp;
                        pixelG = pixelGtemp;
                        pixelB = pixelBtemp;
                    }
                    if (pixelRtemp == pixelR && pixelGtemp == pixelG && pixelBtemp == pixelB)
                    {
                        count++;
                    }
                }
                // Only when every one of the 13 samples matches the first is the texture reported
                // as uniform.
                if (count == packedPointXs.Length)
                {
                    isBlackTexture = true;
                    DordatorLog.LogInfo(DebugPrefix.s_videoPlaneHandler, string.Format("CheckBlackTexture() ALLBackTEXTURE textureName={0},tilenumber={1}",inputTexture.name,tilenumber));
                }
                // The temporary Texture2D is destroyed on both paths to avoid leaking texture
                // memory.
                GameObject.DestroyImmediate(inputTex2D);
                
                inputTex2D = null;
                return isBlackTexture;
            }
            else
            {
                DordatorLog.LogError(DebugPrefix.s_videoPlaneHandler, string.Format("CheckBlackTexture() Texture is Null textureName={0},tilenumber={1}", inputTexture.name, tilenumber),false);
                GameObject.DestroyImmediate(inputTex2D);
                inputTex2D = null;
            }
            return false;
        }

        public static long TryParseLong(string input)
        {
            // Returns 0 for null, empty, non-numeric or out-of-range input. Example: "42" gives
            // 42, "4x" gives 0, and "99999999999999999999" overflows long and gives 0.
            if (string.IsNullOrEmpty(input))
            {
                return 0;
            }

            long lResult = 0;
            bool bResult = false;
            bResult = long.TryParse(input, out lResult);
            if (bResult)
            {
                return lResult;
            }
            return 0;
        }

        public static int TryParseInt(string input)
        {
            // Same rules as TryParseLong but for int. Example: "2147483648" exceeds int.MaxValue
            // and gives 0.
            if (string.IsNullOrEmpty(input))
            {
                return 0;
            }

            int iResult = 0;
            bool bResult = false;
            bResult = int.TryParse(input, out iResult);
            if (bResult)
            {
                return iResult;
            }
            return 0;
        }
    } //Util
} //UnityEngine

namespace ValleTra
{
    /// <summary>
    /// Pool of URL-driven VideoPlayers, each rendering into its own RenderTexture under one "Video"
    /// container object. This class supplies the pool's create, get and release callbacks.
    /// </summary>
    public class VideoTextureUtil : UIEffectTools_QY.IObjectPool<VideoPlayer>
    {
        /// <summary>
        /// Guards lazy creation of the singleton when Instance is called from several threads.
        /// </summary>
        private static object mLockInstance = new object();

        private UIEffectTools_QY.ObjectPool<VideoPlayer> mObjectPool;
        private static VideoTextureUtil mInstance;

        /// <summary>
        /// Size requested by the latest GetVideo call; ActionOnCreat and ActionOnGet read it to
        /// size render textures.
        /// </summary>
        int renderWidth = 0;
        int renderHeight = 0;
        private VideoTextureUtil()
        {
        }

        public static VideoTextureUtil Instance()
        {
            // Lazily creates the single instance; the private constructor prevents other
            // instances.
            lock (mLockInstance)
            {
                if (mInstance == null)
                {
                    mInstance = new VideoTextureUtil();
                }
                return mInstance;
            }
        }

        /// <summary>
        ///  获取一个可用的视频源
        /// </summary>
        /// <param name="width">视频宽</param>
        /// <param name="height">视频高</param>
        /// <returns></returns>
        public UnityEngine.Video.VideoPlayer GetVideo(int width, int height)
        {
            // The size is stored before OutPool so that any create or get callback run during it
            // sees the requested dimensions. Init must have created the pool first.
            renderWidth = width;
            renderHeight = height;
            return mObjectPool.OutPool();
        }

        public void FreeVideo(UnityEngine.Video.VideoPlayer _renderTexture)
        {
            // Returns a player to the pool; the pool's release callback stops its playback.
            mObjectPool.PushPool(_renderTexture);
        }

        private Transform UI_Video;


        #region 初始化
        public void Init(Transform ts)
        {
            // Creates the container that parents every pooled player and builds the pool with this
            // object as its callback provider. Calling Init again creates a new container and an
            // empty pool.
            UI_Video = new GameObject("Video").transform;
            mObjectPool = new UIEffectTools_QY.ObjectPool<VideoPlayer>(this);
            UI_Video.transform.SetParent(ts);
        }

        public void ActionOnGet(VideoPlayer param)
        {
            if (param != null)
            {
                // Reused players are resized to the latest requested dimensions and stopped, so a
                // recycled player does not resume its previous clip.
                param.targetTexture.width = this.renderWidth;
                param.targetTexture.height = renderHeight;
                param.Stop();
            }
        }

        public void ActionOnReleaset(VideoPlayer param)
        {
            if (param != null)
            {
                param.Stop();
            }
        }

        public VideoPlayer ActionOnCreat()
        {
            GameObject go = new GameObject();
            go.transform.SetParent(UI_Video);
            VideoPlayer videoPlayer =  go.AddComponent<VideoPlayer>();
            // Players stream from a URL into a RenderTexture, silent and looping, and do not start
            // on their own; callers must set url and call Play.
            videoPlayer.source = VideoSource.Url;
            videoPlayer.renderMode = VideoRenderMode.RenderTexture;
            videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
            videoPlayer.isLooping = true;
            videoPlayer.waitForFirstFrame = false;
            videoPlayer.playOnAwake = false;
            videoPlayer.url = string.Empty;
            videoPlayer.Stop();

            // The render texture has no depth buffer and no mipmaps; its size comes from the
            // GetVideo call that triggered creation.
            RenderTexture rt = new RenderTexture(renderWidth, renderHeight, 0);
            rt.useMipMap = false;
            videoPlayer.targetTexture = rt;
            return videoPlayer;
        }
        #endregion
    } //VideoTextureUtil
}
namespace VRStandardAssets.Menu
{
    /// <summary>
    /// Gaze-activated button. Gaze over shows the active bar and starts the shared radial; when the
    /// radial completes, the active callback runs. Gaze out, or disabling the button, stops the
    /// radial and runs the cancel and out callbacks.
    /// </summary>
    public class ActiveButton : ValleTra.BaseController
    {
        public delegate void HandleCallBack(object param);

        /// <summary>
        /// Static, so over and out handling is serialised across all ActiveButton instances, not
        /// just this one.
        /// </summary>
        private static object lockGazeOver = new object();
        // Event that fires when over button
        private HandleCallBack mOnHandleActive;
        private HandleCallBack mOnHandleCancel;

        private HandleCallBack mOnHandleOver;
        private HandleCallBack mOnHandleOut;
        // Reference to the radial effect
        // (which is active when the user's gaze pointer is over the button)
        private VRStandardAssets.Utils.ActiveRadial mActiveRadial;

        // Reference to the VRInteractiveItem on this object (used to check what the gaze is over)
        private VRStandardAssets.Utils.VRInteractiveItem mInteractiveItem;

        /// <summary>
        /// Each stored parameter is passed back to its matching callback unchanged; a setter
        /// replaces both the parameter and the callback.
        /// </summary>
        private object mHandleActiveParam;
        private object mHandleCancelParam;

        private object mHandleOverParam;
        private object mHandleOutParam;

        /// <summary>
        /// True between gaze over and gaze out.
        /// </summary>
        private bool mIsActive = false;

        public bool IsActive
        {
            get
            {
                return mIsActive;
            }
        }

        public void SetHandleActive(object param, HandleCallBack OnHandleActive)
        {
            // Registers what runs when the radial completes while this button is gazed at.
            this.mHandleActiveParam = param;
            this.mOnHandleActive = OnHandleActive;
        }

        public void SetHandleCancel(object param, HandleCallBack OnHandleCancel)
        {
            // The cancel callback runs on every gaze out or disable, including after the active
            // callback has already fired.
            this.mHandleCancelParam = param;
            this.mOnHandleCancel = OnHandleCancel;
        }

        public void SetOver(object param, HandleCallBack over)
        {
            this.mHandleOverParam = param;
            this.mOnHandleOver = over;
        }

        public void SetOut(object param, HandleCallBack onOut)
        {
            this.mHandleOutParam = param;
            this.mOnHandleOut = onOut;
        }

        // Called when the script is enabled
        private void OnEnable()
        {
            // Looked up lazily and kept. The GameObject must carry a VRInteractiveItem, and the
            // radial comes from the shared script manager.
            if (mInteractiveItem == null)
            {
                mInteractiveItem = gameObject.GetComponent<VRStandardAssets.Utils.VRInteractiveItem>();
            }

            if (mActiveRadial == null)
            {
                mActiveRadial = mScriptMgr.CameraActiveRadial;
            }

            // Register for events
            mInteractiveItem.OnOver += HandleOver;
            mInteractiveItem.OnOut += HandleOut;
        }

        // Called when the script is disabled
        private void OnDisable()
        {
            // Unregister for events
            mInteractiveItem.OnOver -= HandleOver;
            mInteractiveItem.OnOut -= HandleOut;

            // Runs the gaze-out path on disable, so a button hidden while gazed at still stops the
            // radial and fires its cancel and out callbacks.
            HandleOut();
        }

        private void HandleActive()
        {
            if (mOnHandleActive != null)
            {
                mOnHandleActive(this.mHandleActiveParam);
            }
        }

        private void HandleCancel()
        {
            if (mOnHandleCancel != null)
            {
                mOnHandleCancel(this.mHandleCancelParam);
            }
        }

        //用于处理 当 htc 放到 qr 码后  停顿2秒的时候也要出现快出栏
        private void HandleOver()
        {
            lock (lockGazeOver)
            {
                // Shows the camera's active bar before starting the radial.
                ValleTra.ScriptManager.GetInstance().CameraController.CameraView.UiActtiveBar.SetActive(true);
                // Hands HandleActive to the radial, so this button's active callback runs when the
                // radial completes.
                mActiveRadial.SetActiveEvent(HandleActive);
                // The radial reacts once over the gaze
                mActiveRadial.Enter(this.gameObject);
                mIsActive = true;
                if (mOnHandleOver != null)
                {
                    mOnHandleOver(mHandleOverParam);
                }              
            }


        }

        private void HandleOut()
        {
            lock (lockGazeOver)
            {

                // Detaches the completion handler before stopping the radial, so leaving cannot
                // still trigger the active callback. The cancel callback then runs, IsActive
                // becomes false, and the out callback runs last.
                mActiveRadial.RemoveActiveEvent(null);
           
                // The radial fades away once the gaze leaves
                mActiveRadial.Leave();

                // The button is no longer active
                HandleCancel();

                mIsActive = false;
                if (mOnHandleOut != null)
                {
                    mOnHandleOut(mHandleOutParam);
                }
            }           

        }

    }
}
