/*
 * Adapts two kinds of gift record to YKIGiftData. YKGiftData wraps a store item whose category is
 * chosen by the caller. YKPackageGiftData wraps a backpack entity and always reports Knapsack, a
 * package gift, not VR, with the owned count as its total. ShowGiftBagNum picks a quantity from
 * toggles: a toggle change copies the text of the matching numbers entry into _Num, which calls
 * the callback given to InitBind, and hovering a row moves a highlight mask to it.
 */
using static ValleTra.DordatorVideo;
using DORDATOR.LanlaRio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
    public class LanlarioGiftDefs
    {
    }

    public class YKGiftData : YKIGiftData
    {
        public string BlockName;
        YKGiftType type;
        public DordatorVideo.LanlarioGiftItem giftData;

        public YKGiftData(LanlarioGiftItem data, YKGiftType gType)
        {
            giftData = data;
            type = gType;
            
        }

        public bool IsPackageGift()
        {
            // Store gifts are never package gifts, and GetTotal reports 0 for them because only
            // backpack items carry an owned count.
            return false;
        }

        public YKGiftType GetGiftType()
        {
            return type;
        }

        public string GetName()
        {
            return giftData.name;
        }

        public float GetPrice()
        {
            return giftData.price;
        }

        public float GetDiscountPrice()
        {
            return giftData.discount_price;
        }

        public int GetProductId()
        {
            return giftData.product_id;
        }

        public int GetEffectNum()
        {
            return giftData.effect_num;
        }

        public string GetUrl()
        {
            return giftData.pic_png;
        }

        public bool IsVrGift()
        {
            // Returns true only when is_virtual_dressing is 0; any nonzero value reports a non-VR
            // gift.
            return giftData.is_virtual_dressing == 0;
        }

        public int GetTotal()
        {
            return 0;
        }
    }

    public class YKPackageGiftData : YKIGiftData
    {
        public DordatorVideo.LanlarioUserEntityInfo packgeGiftData;
        public YKPackageGiftData(LanlarioUserEntityInfo data)
        {
            packgeGiftData = data;
        }

        public bool IsPackageGift()
        {
            return true;
        }

        public YKGiftType GetGiftType()
        {
            return YKGiftType.Knapsack;
        }

        public string GetName()
        {
            return packgeGiftData.entity_name;
        }

        public float GetPrice()
        {
            return packgeGiftData.price;
        }

        public int GetProductId()
        {
            return packgeGiftData.product_id;
        }

        public int GetEffectNum()
        {
            return packgeGiftData.effect_num;
        }

        public string GetUrl()
        {
            // The backpack entry's picture comes from entity_pic2.
            return packgeGiftData.entity_pic2;
        }

        public bool IsVrGift()
        {
            return false;
        }

        public int GetTotal()
        {
            // The owned quantity of this backpack item.
            return packgeGiftData.total_num;
        }
    }
	
	public class ShowGiftBagNum : CommonLanlario
    {
        [SerializeField]
        private List<Toggle> toggleList;

        [SerializeField]
        private List<Text> numberTextList;

        /// <summary>
        /// Set to the first toggle by InitBind and updated on each toggle change; OnEnable turns it
        /// back on, so the last selection is restored when the panel reappears, and ReInit points
        /// it back at the first toggle.
        /// </summary>
        private Toggle toggleCurrent;
        [SerializeField]
        private GameObject maskGameObject;

        private string _num;
        private System.Action<string> clickAction;
        private Color32 _NormalColor = new Color32(0x99, 0x99, 0x99, 255);
        private Color32 _SelectedColor = new Color32(139, 97, 244, 255);

        protected override void OnEnable()
        {
            base.OnEnable();

            // Null until InitBind has run.
            if (toggleCurrent != null)
            {
                toggleCurrent.isOn = true;
            }
        }

        /// <summary>
        /// Every assignment calls clickAction, even when the value is unchanged.
        /// </summary>
        public string _Num
        {
            get { return _num; }
            set
            {
                _num = value;

                if (clickAction != null)
                {
                    clickAction(_num);
                }
            }
        }

        public void InitBind(System.Action<string> clickAction)
        {
            this.clickAction = clickAction;
            // The hover mask starts hidden; each call adds a new set of listeners to every toggle
            // and button.
            maskGameObject.SetActive(false);

            foreach (Toggle item in toggleList)
            {
                if (toggleCurrent == null)
                {
                    toggleCurrent = item;
                }

                // toggleList and numberTextList are parallel: the text at a toggle's index is the
                // quantity it stands for; the listener runs on every value change and colours the
                // text by the new state.
                item.onValueChanged.AddListener((bool val) =>
                {
                    int index = toggleList.IndexOf(item);

                    numberTextList[index].color = val ? _SelectedColor : _NormalColor;
                    toggleCurrent = item;
                    _Num = numberTextList[index].text;
                });

                var btn = item.gameObject.GetComponent<VRStandardAssets.Menu.MenuButton>();

                // Selecting the menu button turns its toggle on, which runs the value-changed
                // listener above.
                btn.SetOnSelected(item, (obj) =>
                {
                    var toggle = (Toggle)obj;
                    toggle.isOn = true;
                });

                btn.SetOnOver(btn.transform, (obj) =>
                {
                    var rectTrans = obj as Transform;

                        // Only the mask's y follows the hovered button; its x and z are kept.
                        maskGameObject.transform.position = new Vector3(maskGameObject.transform.position.x, btn.transform.position.y, maskGameObject.transform.position.z);
                        maskGameObject.SetActive(true);

                });
                btn.SetOnOut(null, (obj) =>
                {
                    maskGameObject.SetActive(false);
                });
            }
        }

        public void ReInit()
        {
            // Moves only the reference; toggle states stay as they are until the next OnEnable
            // turns this toggle on, and an empty toggleList throws here.
            toggleCurrent = toggleList[0];
        }
    }
}
