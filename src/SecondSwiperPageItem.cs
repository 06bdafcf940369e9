/*
 * One page of a slide view that shows a module taken from a shared object pool and fills its card
 * elements from SwiperSecondData. InitData reports the card to statistics. If there is no previous
 * data or the module id has changed, it swaps the pooled module; otherwise it keeps the current
 * object and only refreshes content. A swap resets the old elements and returns the object to the
 * pool under the old module's asset name. It then spawns the new module, parents it under this
 * page and gives each element an image size type by index. Awake must run before SetAlpha or
 * SetPos, which use the components it caches.
 */
using UnityEngine;
using ValleTra.YKUI;
using static ValleTra.SlideView;
using ValleTra;

public class SecondSwiperPageItem : MonoBehaviour,SlidePanel {
	CanvasGroup _canvasGroup;
	GameObject _gameobj;
	SwiperSecondData _pageData;
	bool _changeView = false;
	CardElement[] _elementAry;
	SlideView _slideView;
	RectTransform _rect;

	public void SetSlideView(SlideView slide){
		_slideView = slide;
	}

	void Awake(){
		_canvasGroup = GetComponent<CanvasGroup> ();
		_rect = GetComponent<RectTransform> ();
	}

	public void SetAlpha(float alpha){
		_canvasGroup.alpha = alpha;
	}
	public void SetColliderEnable(bool enable){

	}
	public void SetPos(Vector3 pos){
		_rect.anchoredPosition = pos;
	}
	public void SetVisible(bool show){
		gameObject.SetActive (show);
		// Hiding clears the element contents but keeps the spawned module attached, so it can be
		// shown again without spawning.
		if (!show) {
			SetEmpty ();
		}
	}
	public void InitData(SwiperSecondData data){
		YKStatisticMgr.GetInstance ().GetSecondPageStatistic ().ShowEntranceBlock (data.cardId);
		_changeView = true;
		// The same moduleId reuses the spawned object: data with module 5 followed by 5 only
		// refreshes, while 5 followed by 7 rebuilds.
		if (_pageData != null) {
			if (_pageData.moduleId == data.moduleId) {
				_changeView = false;
			}
		}
		if (_changeView) {
			RemoveOldView ();
			// The assignment comes after RemoveOldView, which looks up the asset name from the
			// previous data, and before AddNewView, which reads the new moduleId.
			_pageData = data;
			AddNewView ();
		} else {
			_pageData = data;
			UpdateContent ();
		}
	}

	public void RemoveOldView(){
		// Before the first InitData there is nothing to despawn.
		if (_pageData == null) {
			return;
		}
		SetColliderEnable (true);
		var moduleInfo = WidgetModuleUtils.GetModuleInfo (_pageData.moduleId);
		SetEmpty ();

		ScriptManager.GetInstance()._ykPool.DespawnGameObject(moduleInfo.assetName, _gameobj);
	}

	void AddNewView(){
		var moduleInfo = WidgetModuleUtils.GetModuleInfo (_pageData.moduleId);
	    GameObject moduleGo = ScriptManager.GetInstance()._ykPool.SpawnGameObject(moduleInfo.assetName);
		OnGetPrefab (moduleGo);
	}

	void OnGetPrefab(GameObject uiObj){
		Transform go_transform = uiObj.transform;
		go_transform.SetParent (this.transform);
		go_transform.localPosition = Vector3.zero;
		go_transform.localScale = Vector3.one;
		go_transform.localRotation = Quaternion.identity;
		_gameobj = uiObj;
		_elementAry = WidgetModuleUtils.GetCardElementsByCorrectSort (_gameobj);
		if (_elementAry != null && _elementAry.Length > 0) {
			for (int i = 0; i < _elementAry.Length; i++) {
				// The image type list is indexed by element position, so it needs at least as many
				// entries as the module has elements.
				_elementAry [i].SetImageSizeType (WidgetModuleUtils.GetCardElementImageType (_pageData.moduleId) [i]);
			}
		}
		// A newly spawned module is filled at once, using the _pageData already assigned by
		// InitData.
		UpdateContent ();
	}

	void SetEmpty(){
		if (_elementAry == null) {
			return;
		}
		for (int i = 0; i < _elementAry.Length; i++) {
			_elementAry [i].Reset ();
		}
	}

	void UpdateContent(){
	    ScriptManager.GetInstance().OpeningController.StopLoadingAnimation();
        if (_pageData._pageType == SecondPageType.TopicType) {
			UpdateContentByTopic ();
		}else if(_pageData._pageType == SecondPageType.EntranceType){
			UpdateContentByEntrance();
		}
	}
	void UpdateContentByTopic(){
		for (int i = 0; i < _elementAry.Length; i++) {
			CardElement element = _elementAry [i];
			// Elements past contentNum are cleared. With 4 elements and contentNum 2, elements 0
			// and 1 get squareInfoList[0] and [1] at positions startIndex and startIndex+1, and
			// elements 2 and 3 are marked empty.
			if (i < _pageData.contentNum) {
				element.SetEmpty (false);
			} else {
				element.SetEmpty (true);
				continue;
			}
			element.UpdateContent (_pageData.squareInfoList [i], _pageData.startIndex + i, _pageData.topicQpId,_pageData.cardName);
            element.SetPageType(SecondPageType.TopicType);
        }
        
	}
	void UpdateContentByEntrance(){
		for (int i = 0; i < _elementAry.Length; i++) {
			CardElement element = _elementAry [i];
			if (i < _pageData.contentNum) {
				element.SetEmpty (false);
				// Entrance pages pass 0 and an empty string where topic pages pass topicQpId and
				// cardName.
				element.UpdateContent (_pageData.squareInfoList [i], _pageData.startIndex + i,0,string.Empty);
                element.SetPageType(SecondPageType.EntranceType);
            } else {
				element.SetEmpty (true);
				continue;
			}
		}
	}

	public void PlayAnimation(bool is_Playing){
	}

	public RectTransform getRectTransform{
		get{ return _rect;}
	}

}
