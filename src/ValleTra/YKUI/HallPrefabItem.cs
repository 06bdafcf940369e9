/*
 * One menu slot. Initialize shows a page's name and loads its logo asynchronously, or hides the
 * slot when given null. ClickMenuButton binds the button to report the click and to tell
 * SandBoxManager which menuIndex and page id were chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Menu;

namespace ValleTra.YKUI
{
    public class HallPrefabItem : CommonPrefab<PsPage>
    {
        /// <summary>
        /// Statistic label built from the 1-based slot number: menuIndex 0 gives tab1.
        /// </summary>
        private string reset
        {
            get { return string.Format("tab{0}", menuIndex+1); }
        }

        public RawImage mImage;
        public Text mName;

        //菜单中的选中按钮
        public MenuButton mMenuButton;
        //假如图片没有获取到，就用默认的魔法小站图片
        public Texture defaultTexture;
        //当前索引
        public int menuIndex = -1;

        public override void Initialize(PsPage param)
        {
            base.Initialize(param);
            if (param == null)
            {
                mName.enabled = false;
                mImage.enabled = false;
                mMenuButton.enabled = false;
                return;
            }

            if (mName != null)
            {
                mName.text = param.Name();
                mName.enabled = true;
            }

            if (mMenuButton != null)
                mMenuButton.enabled = true;

            //加载图片
            if (mImage != null)
            {
                // The image is enabled only when OnLogoLoaded runs, not here.
                ScriptManager.GetInstance().ResMgr.LoadHallModelLogo(param.ModelId(), OnLogoLoaded);
            }
        }

        /// <summary>
        /// 绑定菜单按钮回掉
        /// </summary>
        /// <param name="callback"></param>
        public void ClickMenuButton(Action<HallPrefabItem> callback)
        {
            mMenuButton.SetOnSelected(null, obj=> {
                if (callback != null)
                    callback(this);
                YKStatisticMgr.GetInstance().GetStatisticBase().OnRseatClick("channel_pg", "channel_select", reset);
                SandBoxManager.GetInstance.OnSandBoxMenuSelected(menuIndex, param.Id());
            });
        }

        /// <summary>
        /// Any result that is not a Texture, null included, falls back to defaultTexture.
        /// </summary>
        private void OnLogoLoaded(object textureObject)
        {
            if (mImage == null)
                return;

            Texture spritetemp = textureObject as Texture;
            if (spritetemp != null)
            {
                mImage.texture = spritetemp;
            }
            else
            {
                mImage.texture = defaultTexture;
            }
            mImage.enabled = true;
        }
    }
}
