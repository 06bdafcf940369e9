/*
 * Shows a marketing image on a clickable UI object and reports its display and clicks to
 * statistics. Init takes the first entry from ProxyServer, activates the object, loads the entry's
 * first image through ImageMgrMono, enables the collider only for the two cashier jump kinds and
 * wires the button's select, hover and out handlers. Without a usable entry it hides the object
 * and releases its texture. The block and rseat statistic keys are built only by TriggerPopBlock,
 * either from Init when IsNeedShowAtFirstShow is set or by an outside call, and clicks are
 * reported only after that. Selection opens the matching cashier and forwards hover and click
 * events to an optional IUfoManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using VRStandardAssets.Menu;
using ValleTra;
using ValleTra.YKUI;
using static ValleTra.DordatorVideo;

public class UfoManager : MonoBehaviour
{
    /// <summary>
    /// Read by Init through PopBlock: when true, the display statistic is sent as soon as the entry
    /// is shown.
    /// </summary>
    public static bool IsNeedShowAtFirstShow = false;

    /// <summary>
    /// 默认纹理
    /// </summary>
    public Texture mdefaultTexture;
    /// <summary>
    /// 互动营销位图片
    /// </summary>
    public RawImage mUfoPhoto;
    /// <summary>
    /// 互动营销位盒子对象
    /// </summary>
    public BoxCollider mUfoBoxCollider;
    /// <summary>
    /// 互动营销位按钮盒子对象
    /// </summary>
    public MenuButton mUfoMenuButton;
    /// <summary>
    /// 互动营销位
    /// </summary>
    public GameObject mGameObject;
    protected HuDongYingXiaoWeiProto proto = null;
    protected IUfoManager _IUfoManager = null;

    /// <summary>
    /// Empty until TriggerPopBlock runs; OnSelected skips the click statistic while either key is
    /// empty.
    /// </summary>
    private string block = string.Empty;
    private string rseat = string.Empty;
    public void Init() 
    {
        // The entry is used only when the proxy returns true, the list is non-empty and the first
        // entry has at least one image URL, because Dispaly reads imgUrlList[0].
        List<HuDongYingXiaoWeiProto> prots = null;
        if (ProxyServer.Inst.GetHuDongYingXiaoWeiYunDuoTieTu(out prots) && prots != null && prots.Count > 0 && prots[0].imgUrlList.Count > 0)
        {
            proto = prots[0];

            PopBlock(block);
            Dispaly();
            // Jump kinds other than the two cashier kinds disable the collider, so the image shows
            // but cannot be hit.
            switch (proto.jump)
            {
                case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
                    this.mUfoBoxCollider.enabled = true;
                    break;
                case HuDongYingXiaoWeiProto.JumpTo.VrVip:
                    this.mUfoBoxCollider.enabled = true;
                    break;
                default:
                    this.mUfoBoxCollider.enabled = false;
                    break;
            }
            this.mUfoMenuButton.SetOnSelected(null, OnSelected);
            this.mUfoMenuButton.SetOnOver(null, OnOver);
            this.mUfoMenuButton.SetOnOut(null, OnOut);
        }
        else
        {
            DordatorLog.LogInfo("UNITY", "UFOView():LoadPrefab sucessfull");
            UnInit();
        }
    }

    /// <summary>
    /// Stores the listener before Init so the handlers bound there forward hover and click events
    /// to it.
    /// </summary>
    public void Init(IUfoManager _IUfoManager)
    {
        this._IUfoManager = _IUfoManager;
        Init();
    }

    protected virtual void Dispaly()
    {
        DordatorLog.LogInfo("UfoManager", "Dispaly");
        this.mGameObject.SetActive(true);
        InitUfoPhoto(proto.imgUrlList[0], proto.imgUniqueNameList[0]);
    }

    public void UnInit()
    {
        UnDipaly();
    }

    /// <summary>
    /// Acts only while the object is active, so calling UnInit twice releases the texture once.
    /// </summary>
    protected virtual void UnDipaly()
    {
        if (UfoActive)
        {
            DordatorLog.LogInfo("UfoManager", "UnDipaly");
            this.mGameObject.SetActive(false);
            ReleaseTextures();
        }
    }

    /// <summary>
    /// Writes Enabled only when it differs from the requested state.
    /// </summary>
    public void Effective(bool effective)
    {
        if (effective)
        {
            if (!mUfoMenuButton.Enabled)
            {
                this.mUfoMenuButton.Enabled = true;
            }
        }
        else
        {
            if (mUfoMenuButton.Enabled)
            {
                this.mUfoMenuButton.Enabled = false;
            }
        }
    }

    public bool UfoActive { get { return this.mGameObject.activeSelf; } }

    /// <summary>
    /// Calls UnRef with the displayed texture's name and puts the default texture back. Nothing
    /// happens while no texture is set.
    /// </summary>
    private void ReleaseTextures()
    {
        if (this.mUfoPhoto.texture != null)
        {
            ImageMgrMono.Inst.UnRef(mUfoPhoto.texture.name);
            this.mUfoPhoto.texture = mdefaultTexture;
        }
    }

	/// <summary>
	/// The load callback returns early if the RawImage is gone. It shows the default texture while
	/// loading, with no flag or with a null reference, and otherwise shows the texture from
	/// imageRef.Ref() when that is not null.
	/// </summary>
	private void InitUfoPhoto(string url, string imgUniqueName)
    {
        ImageMgrMono.Inst.PrepareTexture(ImageMgrMono.Inst.GetToken(), imgUniqueName, url, delegate (uint token, ImageRef imageRef, PosterImageFlag flag, object obj) 
        {
            if (this.mUfoPhoto == null) 
            {
                return;
            }

	        if (flag == PosterImageFlag.LoadingTexutre || flag == PosterImageFlag.None || imageRef == null) 
            {
		        this.mUfoPhoto.texture = mdefaultTexture;
                return;
            }

            Texture texture = imageRef.Ref();
            if (texture != null) {
                this.mUfoPhoto.texture = texture;
            }
        }, null);
    }

    /// <summary>
    /// DiamVip opens the diamond cashier and VrVip the VIP cashier with a renew action, both
    /// passing proto.fc. The listener is notified even when proto is null.
    /// </summary>
    private void OnSelected(object obj)
    {
        if (proto != null)
        {
            if (!string.IsNullOrEmpty(block) && !string.IsNullOrEmpty(rseat)) 
            {
                PopRseatClick(block, rseat);
            }

            switch (proto.jump)
            {
                case HuDongYingXiaoWeiProto.JumpTo.DiamVip:
                    CashierAgent.instance.OpenDiamondCashier(CashierSMSPara.FC_Type.VIP_PLAY_UFO, OnCashierClose, proto.fc);
                    break;
                case HuDongYingXiaoWeiProto.JumpTo.VrVip:
                    CashierAgent.instance.OpenVipCashier(CashierType.VIP_CASHIER, CashierSMSPara.FC_Type.VIP_PLAY_UFO, OnCashierClose, string.Empty, CashierAction.RenewVip, proto.fc);
                    break;
                default:
                    break;
            }
        }
        if (this._IUfoManager != null)
            this._IUfoManager.mUfoMenuBtn();        
    }

    private void OnOver(object obj)
    {
        if (this._IUfoManager != null)
            this._IUfoManager.mUfoMenuOver();
    }

    private void OnOut(object obj)
    {
        if (this._IUfoManager != null)
            this._IUfoManager.mUfoMenuOut();
    }

    private void OnCashierClose(object obj)
    {
    }

    private void PopRseatClick(string block, string rseat)
    {
        YKStatisticMgr.GetInstance().GetPopStatistic().OnPopRseatClickWithCustomAndBSTP(block, rseat, YkStatisticConfig.custom, "56");
    }

    /// <summary>
    /// The block argument is not read; the decision rests only on IsNeedShowAtFirstShow.
    /// </summary>
    private void PopBlock(string block)
    {
        if (IsNeedShowAtFirstShow) 
        {
            TriggerPopBlock();
        }
    }

    /// <summary>
    /// Does nothing before an entry is loaded. Otherwise it builds a prefix by passing the
    /// interface, strategy and cover codes with "_" separators to StringUtil.JonitWithNull, appends
    /// "_block" and "_rseat" to form the two keys, then records the display.
    /// </summary>
    public void TriggerPopBlock()
    {
        if (proto == null)
        {
            return;
        }

        string keyPrefix = StringUtil.JonitWithNull(proto.interfaceCode, "_", proto.strategyCode, "_", proto.coverCode);
        block = StringUtil.JonitWithNull(keyPrefix, "_block");
        rseat = StringUtil.JonitWithNull(keyPrefix, "_rseat");
        YKStatisticMgr.GetInstance().GetPopStatistic().ShowPopBlockWithCustomAndBSTP(block, YkStatisticConfig.custom, "56", "bt_Marketing_");
    }

}
