/*
 * Looks up the confirm button by child name in Awake, so a controller adding this component can
 * attach its handler.
 */
using UnityEngine;

public class BiDislikeGuideView : MonoBehaviour
{
    public YKButton BtnConfirm;

    void Awake()
    {
        BtnConfirm = GetElementComponent<YKButton>("launcherModuleBtnBg");
    }

    private T GetElementComponent<T>(string childname) where T : Component
    {
        return YKViewHelper.GetElementComponent<T>(transform, childname);
    }
}
