using UnityEngine;

public class InteractiveAnimatorCtrl : MonoBehaviour
{
    private string mStartAniName;
    private Animator mAnimator;

    void Awake()
    {
        mAnimator = GetComponent<Animator>();
        // This needs an Animator that is playing a clip on layer 0; otherwise this line throws.
        mStartAniName = mAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name;
    }

    void OnEnable()
    {
        if (mAnimator != null && mStartAniName != null)
        {
            mAnimator.Play(mStartAniName);
        }
    }
}
