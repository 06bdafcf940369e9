/*
 * Barrage display contract: filter a string, create an item by index, position it from its info,
 * resize the area and accept a GameObjectPool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI.Barrage
{
	public interface IBarrageDisplay
	{
		bool Is_ShowBarrage(string tempString);

		GameObject InstanceBarrage(int index);

		void UpdateItemPosition(GameObject tempGameObject, BarrageDisplayBase.BarrageDisplayInfo tempInfo);

		void AlterArea(float width, float heigh);

		void AddGameObjectPool(GameObjectPool gameObjectPool);
	}
}
