using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI.Barrage
{
	public abstract class BarrageDisplayBase : IBarrageDisplay
    {
		/// <summary>
		/// 弹幕面板的RectTransform;
		/// </summary>
		protected RectTransform areaRectTransform;

		/// <summary>
		/// 初始化一个弹幕item:这里的实例化将会利用对象池;
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public abstract GameObject InstanceBarrage(int index);

		/// <summary>
		/// 更新弹幕的属性;
		/// </summary>
		/// <param name="tempGameObject"></param>
		/// <param name="tempInfo"></param>
		public abstract void UpdateItemPosition(GameObject tempGameObject, BarrageDisplayInfo tempInfo);


		/// <summary>
		/// Sets the size of this area.
		/// </summary>
		/// <param name="width">Width.</param>
		/// <param name="heigh">Height.</param>
		public abstract void AlterArea(float width, float heigh);

		/// <summary>
		/// 判断条件是否满足才显示在UI列表;
		/// </summary>
		/// <returns><c>true</c>, if the barrage should be shown, <c>false</c> otherwise.</returns>
		/// <param name="tempString">String.</param>
		public abstract bool Is_ShowBarrage(string tempString);
		
		
		/// <summary>
		/// 弹幕属性的结构定义;
		/// </summary>
		public struct BarrageDisplayInfo
		{
			public string str;
			public Color color;
			public bool is_2d;
			public Vector3 dir;
		}

		protected List<GameObjectPool> gameObjectPools = new List<GameObjectPool>();
		
		/// <summary>
		/// The first pool is always at index 0, which ShowBarrage relies on.
		/// </summary>
		public BarrageDisplayBase(GameObjectPool gameObjectPool, RectTransform tempRectTransform)
		{
			gameObjectPools.Clear();
			gameObjectPools.Add(gameObjectPool);
			areaRectTransform = tempRectTransform;
		}

		/// <summary>
		/// This function is called when the barrage need to display.
		/// </summary>
		public virtual void ShowBarrage(BarrageDisplayInfo temp)
		{
			// Filtered comments never take an item from the pool.
			if (Is_ShowBarrage(temp.str))
			{
				// Ordinary comments always use pool 0; only ShowSelfBarrage can pick another pool.
				GameObject tempGameObject = InstanceBarrage(0);
				// A null item means allocation failed and was already logged, so the comment is
				// dropped.
				if (tempGameObject != null)
				{
					UpdateItemPosition(tempGameObject, temp);
				}
			}
		}

		/// <summary>
		/// This function is called when the self barrage appears.
		/// </summary>
		public virtual void ShowSelfBarrage(BarrageDisplayInfo temp, int index)
		{
			// Checking here as well keeps a bad index from reaching InstanceBarrage, so no error
			// is logged for it.
			if (index >= 0 && index < gameObjectPools.Count)
			{
				GameObject tempGameObject = InstanceBarrage(index);
				if (tempGameObject != null)
				{
					UpdateItemPosition(tempGameObject, temp);
				}
			}
		}

		/// <summary>
		/// 强制隐藏弹幕列表
		/// </summary>
		public virtual void HideBarrage()
		{
		}
		
		#region barrago pool
		public void AddGameObjectPool(GameObjectPool gameObjectPool)
		{
			// Duplicates are ignored so each pool keeps one index; indices follow insertion order.
			if (!gameObjectPools.Contains(gameObjectPool))
			{
				gameObjectPools.Add(gameObjectPool);
			}
		}
        #endregion	
    }
}
