/*
 * Flashes a background and an icon, fading in, holding and fading out, to signal fast or slow
 * playback. A Start video status enables it, and a Stop or Error status disables it; each of these
 * kills any running fades and hides both images. While it is enabled, the EventMgr callback
 * triggers Play. Play orients the widget, flips the icon for slow, and replaces any running
 * sequences with new ones built from the colors saved in Start.
 */
using DG.Tweening;
using Eppy;
using ValleTra;
using ValleTra.YKUI;
using UnityEngine;
using UnityEngine.UI;

public class FastAngSlow : MonoBehaviour
{
    public Image bg;
    public Image icon;

    public float showtime = 0.5f;
    public float staytime = 0.5f;
    public float hidetime = 0.5f;

    private Sequence iconTweener;
    private Sequence bgTweener;

    /// <summary>
    /// These are the authored colors, saved before Start zeroes the alpha. They are the fade-in
    /// targets, so this capture must come first.
    /// </summary>
    private Color _oriBgColor;
    private Color _oriIconColor;

    /// <summary>
    /// False until a Start status arrives. It gates only the event callback, not the keyboard path
    /// in Update.
    /// </summary>
    private bool _isEnable;

    private void Start()
    {
        VRServiceManager.GetMessageService().RegisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);
		EventMgr.FastAngSlowCallBack += FastAngSlowCallBack;
        
	    _oriBgColor = bg.color;
	    _oriIconColor = icon.color;
	    
		bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0);
		icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);

    }

	/// <summary>
	/// true: 快进。 false：慢进。
	/// </summary>
	/// <param name="fast"></param>
	private void FastAngSlowCallBack (bool fast)
	{
		if (_isEnable)
		{
			Play(fast);
		}
	}

	private void Play(bool fast)
	{
		// The Normal manager type resets the widget to its parent's rotation; any other type turns
		// the widget about Y to follow the camera.
		if (ViewUtil.PageData.CurVideoDataProvider.GetManagerType == brariVio.SubVideoManagerType.Normal)
		{
			transform.localRotation = Quaternion.identity;
		}
		else
		{
			YKRelactiveToCameraTools.SetRotationYFollowCamera(this.transform);
		}

		// Slow reuses the same icon, rotated 180 degrees on Z.
		icon.rectTransform.localEulerAngles = fast ? Vector3.zero : new Vector3(0, 0, 180);

		// Killing the old sequences lets a repeated trigger restart the flash, instead of two
		// tweens fighting over the same color.
		if (bgTweener != null)
		{
			bgTweener.Kill();

		}

		if (iconTweener != null)
		{
			iconTweener.Kill();
		}

		bgTweener = GetSequence(bg, _oriBgColor);
		iconTweener = GetSequence(icon, _oriIconColor);
		
	}


	private void OnDestroy()
    {
        VRServiceManager.GetMessageService().UnregisterMessageReceiver(MessageServiceKeys.DORDATORVideoInfoChanged, OnVideoInfoChanged);
	    EventMgr.FastAngSlowCallBack -= FastAngSlowCallBack;
    }

    protected void OnVideoInfoChanged(object obj)
    {
        EppyTuple<brariVio.VideoInfoStatus, object> tuple = obj as EppyTuple<brariVio.VideoInfoStatus, object>;

        YKVideoPlayPage page = YKPageManager.GetInstance().GetCurrentPage() as YKVideoPlayPage;
	    // Status changes are ignored unless the current page is a video play page.
	    if (page == null)
	    {
		    return;
	    }
	   	
        switch (tuple.Item1)
        {
            case brariVio.VideoInfoStatus.Start:
                Clear();
				_isEnable = true;
                break;

            case brariVio.VideoInfoStatus.Stop:
                Clear();
	            _isEnable = false;
                break;

            case brariVio.VideoInfoStatus.Error:
                Clear();
	            _isEnable = false;
                break;
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
          Play(true);
        }

		if (Input.GetKeyDown(KeyCode.B))
		{
			Play(false);
		}
	}

    private void Clear()
    {
        if (bgTweener != null)
        {
            bgTweener.Kill();
        }

        if (iconTweener != null)
        {
            iconTweener.Kill();
        }

	     bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0);
	     icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);

    }

    public Sequence GetSequence(Graphic graphic,Color color)
    {
        // With the default times the sequence runs 1.5 s: 0.5 s to the target color, a 0.5 s hold,
        // then 0.5 s to the same color with alpha 0.
        Sequence sequence = DOTween.Sequence(); sequence.Append(graphic.DOColor(color, showtime));
        sequence.AppendInterval(staytime); sequence.Append(graphic.DOColor(new Color(color.r, color.g, color.b, 0), hidetime));

        return sequence;
    }


}
