using UnityEngine;

public class InteractiveAnimatorCtrl : MonoBehaviour
{
    private string mStartAniName;
    private Animator mAnimator;

    void Awake()
    {
        mAnimator = GetComponent<Animator>();
        // This needs an Animator that is playing a clip on layer 0; otherwise no start animation is recorded.
        mAnimator.Update(0f);
        AnimatorClipInfo[] clipInfos = mAnimator.GetCurrentAnimatorClipInfo(0);
        if (clipInfos.Length > 0)
        {
            mStartAniName = clipInfos[0].clip.name;
        }
    }

    void OnEnable()
    {
        if (mAnimator != null && mStartAniName != null)
        {
            mAnimator.Play(mStartAniName);
        }
    }
}
