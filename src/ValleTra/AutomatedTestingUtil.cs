/*
 * Answers automated-test queries about scene objects: a test tag, visibility, text, local scale
 * and a camera rotation. Tags are stored either in Unity's own tag or in an AutomatedTestingTag
 * component, chosen by the static IsUseGameObjectTag flag. That flag must hold the same value when
 * tags are written and when they are read. The nested wrapper takes a scene path, finds the object
 * with GameObject.Find and returns each answer as a string.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra
{
    public class AutomatedTestingUtil
    {
        public static bool IsUseGameObjectTag = false;

        public class AutomatedTestingTag : MonoBehaviour
        {
            private string mTag4AutomatedTesting;

            public string Tag
            {
                get { return mTag4AutomatedTesting; }
                set { mTag4AutomatedTesting = value; }
            }

        }

        public static void AddTag(GameObject gameObject, string tag)
        {
            // A null object, or a tag that StringUtil.IsEmpty rejects, is ignored.
            if(gameObject != null && !StringUtil.IsEmpty(tag))
            {
                if(IsUseGameObjectTag)
                {
                    // Unity accepts only tags that are defined in the project's tag list here.
                    gameObject.tag = tag;
                }
                else
                {
                    AutomatedTestingTag component = gameObject.GetComponent<AutomatedTestingTag>();
                    if(component == null)
                    {
                        component = gameObject.AddComponent<AutomatedTestingTag>();
                    }
                    component.Tag = tag;
                }
            }
        }

        public static string GetTag(GameObject gameObject)
        {
            if (gameObject != null)
            {
                if(IsUseGameObjectTag)
                {
                    return gameObject.tag;
                }

                AutomatedTestingTag component = gameObject.GetComponent<AutomatedTestingTag>();
                if (component != null)
                {
                    return component.Tag;
                }
            }
            
            return null;
        }

        public static bool IsVisible(GameObject gameObject)
        {
            // Components are checked in a fixed order and the first one found decides: a disabled
            // MeshRenderer returns false even if a Text on the object is enabled. An active object
            // with none of the four components also returns false.
            if (gameObject != null && gameObject.activeInHierarchy)
            {
                MeshRenderer meshRenderer = gameObject.GetComponent<MeshRenderer>();
                if (meshRenderer != null)
                {
                    return meshRenderer.enabled;
                }

                Image uguiImage = gameObject.GetComponent<Image>();
                if (uguiImage != null)
                {
                    return uguiImage.enabled;
                }

                RawImage uguiRawImage = gameObject.GetComponent<RawImage>();
                if (uguiRawImage != null)
                {
                    return uguiRawImage.enabled;
                }

                Text uguiText = gameObject.GetComponent<Text>();
                if (uguiText != null)
                {
                    return uguiText.enabled;
                }
            }

            return false;
        }

        public static string GetText(GameObject gameObject)
        {
            if (gameObject != null)
            {
                // A TextMesh takes precedence over a UI Text; the result is null when there is
                // neither or the object is null.
                TextMesh textMesh = gameObject.GetComponent<TextMesh>();
                if (textMesh != null)
                {
                    return textMesh.text;
                }

                Text uguiText = gameObject.GetComponent<Text>();
                if (uguiText != null)
                {
                    return uguiText.text;
                }

            }

            return null;
        }

        public static Vector3 GetScale(GameObject gameObject)
        {
            if (gameObject != null)
            {
                // Returns the local scale, not the scale in world space; a null object gives
                // Vector3.zero.
                return gameObject.transform.localScale;
            }

            return Vector3.zero;
        }

        public static Vector3 GetCameraRotation(GameObject gameObject, float pos)
        {
            if (gameObject != null)
            {
                Transform transformLeft = gameObject.transform.Find("leftBound");
                Transform transformRight = gameObject.transform.Find("rightBound");

                if (transformLeft != null && transformRight != null)
                {
                    Vector3 leftPos = transformLeft.position;
                    Vector3 rightPos = transformRight.position;

                    // pos interpolates between the leftBound and rightBound children without
                    // clamping: left (0,0,10), right (10,0,10) and pos 0.5 give (5,0,10), while
                    // pos 1.5 gives (15,0,10).
                    Vector3 cameraPos = ((rightPos - leftPos) * pos) + leftPos ;

                   // Returns the Euler angles, in degrees, of a look rotation pointing from the
                   // camera controller's position toward that point.
                   return Quaternion.LookRotation((cameraPos- ScriptManager.GetInstance().CameraController.GetCameraPosition()).normalized).eulerAngles;
                }
                
            }

            return Vector3.zero;
        }

        public class AutomatedTestingUtilWrapper
        {
            public static string GetTag(string gameObjectPath)
            {
                return AutomatedTestingUtil.GetTag(FindGameObject(gameObjectPath));
            }

            public static string IsVisible(string gameObjectPath)
            {
                return AutomatedTestingUtil.IsVisible(FindGameObject(gameObjectPath)).ToString();
            }

            public static string GetText(string gameObjectPath)
            {
                return AutomatedTestingUtil.GetText(FindGameObject(gameObjectPath));
            }

            public static string GetScale(string gameObjectPath)
            {
                return Vector3ToString(AutomatedTestingUtil.GetScale(FindGameObject(gameObjectPath)));
            }

            public static string GetCameraRotation(string gameObjectPath, string pos)
            {
                try
                {
                    // Single.Parse follows the current culture; a parse failure or any exception
                    // from the query returns an empty string.
                    return Vector3ToString(AutomatedTestingUtil.GetCameraRotation(FindGameObject(gameObjectPath), Single.Parse(pos)));
                }
                catch
                {
                    //do noting
                }

                return String.Empty;
            }

            public static GameObject FindGameObject(string gameObjectPath)
            {
                // GameObject.Find returns only active objects, so an inactive path reads as a null
                // object: IsVisible gives "False" and GetTag gives null.
                return GameObject.Find(gameObjectPath);
            }

            public static string Vector3ToString(Vector3 vec)
            {
                // A scale of (1, 0.5, 2) becomes "1,0.5,2"; each float uses its default ToString.
                return String.Empty + vec.x + "," + vec.y + "," + vec.z;
            }
        }
    }
}
