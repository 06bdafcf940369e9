/*
 * Downloads the bytes at apngUrl when the component starts and passes them to an APNGPlayer on the
 * same GameObject, adding one if none exists. It shows the player's RenderTexture on a RawImage,
 * on the MeshRenderer material's _MainTex, or on both, and then starts playback. Start runs as a
 * coroutine, so the request yields across frames.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using UnityEngine.UI;

public class APNGLoader : MonoBehaviour
{
    public string apngUrl;
    private RawImage rawImage;
    private MeshRenderer meshRenderer;

    IEnumerator Start()
    {
        rawImage = GetComponent<RawImage>();
        meshRenderer = GetComponent<MeshRenderer>();

        // Without either target there is nowhere to show the animation, so nothing is downloaded.
        if(rawImage == null && meshRenderer == null)
        {
            Debug.LogWarning("apng no RawImage or MeshRenderer");
            yield break;
        }

        if(!string.IsNullOrEmpty(apngUrl))
        {
            using (UnityWebRequest uwr = UnityWebRequest.Get(apngUrl))
            {
                yield return uwr.Send();
                if (uwr.isNetworkError)
                {
                    Debug.LogWarning("apng download error " + apngUrl);
                }
                else
                {
                    byte[] data = uwr.downloadHandler.data;
                    APNGPlayer player = GetComponent<APNGPlayer>();
                    if (player == null)
                    {
                        player = gameObject.AddComponent<APNGPlayer>();
                    }
                    // Load creates the RenderTexture, so it must run before the texture is
                    // assigned below.
                    player.Load(data);

                    if(rawImage != null)
                    {
                       rawImage.texture = player.RenderTexture;
                    }
                    if (meshRenderer != null && meshRenderer.material != null)
                    {
                        meshRenderer.material.SetTexture("_MainTex", player.RenderTexture);
                    }
                    player.Play();
                }
            }
        }

       
    }

}
