/*
 * Places barrages at random points of the area rect, so Is_ShowBarrage accepts every text and
 * AlterArea does nothing. UpdateItemPosition asks a single CountRandom, created on first use and
 * shared by all items, for a local point and a level. It hands both to the item's
 * VoiceBarrageItem, then converts the point to world space and aligns the item with the area's
 * rotation.
 */
using ValleTra.ThreeD;
using UnityEngine;

namespace ValleTra.YKUI.Barrage
{
    public class BarrageDisplayRandom : BarrageDisplayBase
    {
        /// <summary>
        /// Created lazily on the first placement and passed to every VoiceBarrageItem, so all items
        /// share one instance.
        /// </summary>
        private CountRandom countRandom;
        public BarrageDisplayRandom(GameObjectPool gameObjectPool, RectTransform tempRectTransform) : base(gameObjectPool, tempRectTransform)
        {
           
        }

        public override void AlterArea(float width, float heigh)
        {
            //Ignored
        }
        public override GameObject InstanceBarrage(int index)
        {
            if (index >= 0 && index < gameObjectPools.Count)
            {
                GameObject itemObj = gameObjectPools[index].AllocateItem();
                if (itemObj == null)
                {
                    DordatorLog.LogError("---get barrage item from pool failed!!! ");
                    return null;
                }
                itemObj.transform.localScale = new Vector3(5, 5, 5);
                return itemObj;
            }
            return null;
        }

        public override bool Is_ShowBarrage(string tempString)
        {
            return true;
        }

        public override void UpdateItemPosition(GameObject tempGameObject, BarrageDisplayInfo tempInfo)
        {
            float tempWidth = areaRectTransform.rect.width;
            float tempHeigh = areaRectTransform.rect.height;

            if (countRandom == null)
            {
                countRandom = new CountRandom();
            }

            VoiceBarrageItem voiceBarrageItem = tempGameObject.GetComponent<VoiceBarrageItem>();
            if (voiceBarrageItem == null)
            {
                // A pooled object without the component gets one added once; when it is reused,
                // the component is found.
                voiceBarrageItem = tempGameObject.AddComponent<VoiceBarrageItem>();
            }
             
            Vector4 tempPostion = Vector4.zero;
            Vector3 tempPos = Vector3.zero;
            int level = -1;
            Vector2 random = countRandom.Count_Random(tempWidth, tempHeigh, out level);
            voiceBarrageItem.SetInital(level, countRandom);
            float tx = random.x;
            float ty = random.y;
            // Setting w to 1 makes the matrix multiplication apply the area's translation as well
            // as its rotation and scale.
            tempPostion = new Vector4(tx, ty, 0, 1);
            tempPos = areaRectTransform.localToWorldMatrix * tempPostion;
            tempGameObject.transform.position = tempPos;
            tempGameObject.transform.rotation = areaRectTransform.rotation;
            voiceBarrageItem.Reset(tempInfo.str, tempInfo.color);
        }
    }
}
