/*
 * Shows a popup whose prefab is loaded on first use. Show stores the data. Before the view is
 * initialized, Show asks the resource manager for the prefab named by AbName and AssetName,
 * instantiates it under the root pop layer, marks it initialized and shown, and calls OnCreate and
 * then OnPopShow. Later Show calls skip loading and go straight to OnPopShow. Hide can run the
 * data's joystick close callback and OnJoystickClick before OnPopHide. Subclasses supply the asset
 * names and the lifecycle hooks, because the base versions throw.
 */
using UnityEngine;

namespace ValleTra.YKUI
{
	/// <summary>
	/// 自定义弹窗必须继承的类
	/// 全部为自定义通过BP加载prefab方式
	/// </summary>
	public class YKBasePopView : IYKPopView, IYKLoadable
	{
		//弹窗类型
		private YKPopViewType _popType;
		//弹窗状态
		private YKPopViewStatus _popStatus;
		//是否已经初始化
		protected bool initialize = false;
		//弹窗对象
		protected GameObject popViewGameobject = null;
		//弹窗对象Transform
		protected Transform popViewTransform = null;
		//弹窗展示需要的数据
		private PopViewData _popViewData;
        //弹窗显示层级
        private const int _popZ = 465;

		public virtual YKPopViewType popViewType { get { return _popType; } }
		public virtual YKPopViewStatus popViewStatus { get { return _popStatus; } set { _popStatus = value; } }

		/// <summary>
		/// 展示弹窗界面
		/// </summary> 
		public void Show(PopViewData data)
        {
            // The data is kept in a field rather than captured by the lambda, so the load callback
            // shows whatever data the latest Show call stored by the time it runs.
            _popViewData = data;
            // initialize is set only inside the load callback, so every call takes the loading
            // path until a prefab has been instantiated.
            if (initialize)
            {
                popViewStatus = YKPopViewStatus.Show;
                OnPopShow(_popViewData);
            }
            else
            {
                ScriptManager.GetInstance().ResMgr.LoadPrefab(AbName, AssetName, (objs) =>
                {
                    // A null or non-GameObject load result ends up as null here and only logs an
                    // error. The view then stays uninitialized and no hook runs.
                    GameObject obj = objs as GameObject;
                    if (obj != null)
                    {
                        popViewGameobject = GameObject.Instantiate(obj);
                        popViewTransform = popViewGameobject.transform;
                        // The instance is reparented under the pop layer. Rotation and scale are
                        // then reset, and the prefab's own local position is copied, so the popup
                        // keeps its authored offset inside the layer.
                        popViewTransform.SetParent(YKRootReference.Ins.popLayer);
                        popViewTransform.localRotation = Quaternion.identity;
                        popViewTransform.localPosition = obj.transform.localPosition;
                        popViewTransform.localScale = Vector3.one;
                        // Both flags are set before the hooks run. OnCreate runs only on this
                        // first-load path, before the first OnPopShow.
                        initialize = true;
                        popViewStatus = YKPopViewStatus.Show;
                        OnCreate();
                        OnPopShow(_popViewData);
                    }
                    else
                    {
                        DordatorLog.LogError(
                            "UNITY",
                            string.Format("popview ({0}) load resource is null , ab = ({1}) asset = ({2})", popViewType, AbName, AssetName));
                    }
                });
            }
        }

		//需要子类实现
		//第一次创建弹窗对象，仅执行一次
		protected virtual void OnCreate() { throw new System.NotImplementedException(); }
		//弹窗每次显示展示
		protected virtual void OnPopShow(PopViewData data) { throw new System.NotImplementedException(); }
		//弹窗每次隐藏
		protected virtual void OnPopHide() { throw new System.NotImplementedException(); }

		//如果支持手柄(遥控器)，需要子类实现
		protected virtual void OnJoystickClick() { DordatorLog.LogDebug("弹窗手柄返回"); }
		//默认实现：关闭此弹窗，根据逻辑可重写
		public void Hide(bool useJoystick)
        {
            // With useJoystick, joystickCloseCall runs first if set, then OnJoystickClick.
            // OnPopHide runs in both cases, and _popViewData is whatever the last Show stored.
            if (useJoystick)
            {
                //关闭弹窗前，触发默认关闭操作
				if (_popViewData.joystickCloseCall != null)
				{
					_popViewData.joystickCloseCall();
				}
				//触发弹窗手柄点击操作
                OnJoystickClick();
            }
            OnPopHide();
        }

        /// <summary>
        /// 触发下一个弹窗
        /// </summary>
        protected void TriggerNextPop()
        {
            // Asks the current base page to close the current popup and show the next one, passing
            // false.
            YKPageManager.GetInstance().GetCurrentBasePage().CloseCurrentAndShowNext(false);
        }

		//----------------需要子类实现---------------
		//加载对应资源的AB名称
		public virtual string AbName
		{
			// The message includes the popup type so the subclass missing its bundle name can be
			// identified.
			get { throw new System.NotImplementedException("need return the assetbundle name used by this popup view: " + this._popType.ToString()); }
		}

		//加载对应资源名称
		public virtual string AssetName
		{
			get { throw new System.NotImplementedException("need the asset name of this popup view when auto loading the prefab "); }
		}
	}
}
