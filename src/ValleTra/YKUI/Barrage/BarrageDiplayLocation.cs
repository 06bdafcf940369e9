/*
 * Shows barrage items in world space. Each item is taken from a pool by index, filled with text
 * and colour, and placed a fixed distance along a direction from the ray emitter. It is then
 * turned to face a point further along that direction from the camera. The base class calls
 * InstanceBarrage and then UpdateItemPosition, and skips an item when null comes back.
 */
using ValleTra.ThreeD;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI.Barrage
{
    public class BarrageDiplayLocation : BarrageDisplayBase
    {
        private const float BarrageDistance = 5f;
        
        public BarrageDiplayLocation(GameObjectPool gameObjectPool,RectTransform tempRectTransform) : base(gameObjectPool,tempRectTransform) { }

        public override void AlterArea(float width, float heigh) { }

        public override GameObject InstanceBarrage(int index)
        {
            // An index outside the pool list, or an empty pool, yields null.
            if (index >= 0 && index < gameObjectPools.Count)
            {
                GameObject tempGameObject = gameObjectPools[index].AllocateItem();

                if (tempGameObject == null)
                {
                    DordatorLog.LogError("---get barrage item from pool failed,consider resizing the pool or creating item dynamic!!! ");
                    return null;
                }

                tempGameObject.transform.localScale = Vector3.one;
                
                return tempGameObject;
                
            }
            
            DordatorLog.LogError("---get barrage item from pool failed " + index);
            return null; 
        }

        public override bool Is_ShowBarrage(string tempString)
        {
            return true;
        }

        public override void UpdateItemPosition(GameObject tempGameObject, BarrageDisplayInfo tempInfo)
        {
            LocationBarrageItem tempLocationBarrageItem = tempGameObject.GetComponent<LocationBarrageItem>();
            
            // With dir (0,0,1) and the emitter at (0,1,0), the item sits at (0,1,5).
            Vector3 pos = tempInfo.dir * BarrageDistance + RayEmit.GetInstance().GetRayEmitter().position;
            
            tempLocationBarrageItem.Reset(tempInfo.str,tempInfo.color);
            
            tempLocationBarrageItem.transform.position = pos;
            // The look target is 8 units along dir from the camera, 3 units beyond the item's
            // distance.
            Vector3 tempCameraPosition = tempInfo.dir * (BarrageDistance + 3f) +  ScriptManager.GetInstance().CameraController.CameraView.MainCamera.transform.position;
            tempLocationBarrageItem.transform.LookAt((tempCameraPosition));
        }
    }
}
