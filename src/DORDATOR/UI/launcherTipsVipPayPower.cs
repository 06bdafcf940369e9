/*
 * Shows the rights list for one VIP type. SetVipType activates the root object that matches the
 * type, then ParseData reads the rights from ProxyServer.Inst.GetVipRights and splits them into
 * super and normal lists, which RefreshList then draws. RefreshList fills grid layouts from a pool
 * of items for each type, cloning a hidden template when the pool runs short and moving spare
 * items under a default parent. VR and diamond share one code path with their own templates and
 * pools; sports uses a single template for both its grids. panelHeight adds the two layout heights
 * of the current type so a caller can size around it.
 */
using System.Collections.Generic;
using static ValleTra.YKUI.CashierCtrl;
using UnityEngine;
using UnityEngine.UI;

namespace DORDATOR.UI
{

	/// <summary>
	/// ParseData must run before RefreshList, because both read and rebuild the shared right lists.
	/// </summary>
	public class launcherTipsVipPayPower : MonoBehaviour
	{
		public Transform	_transform;
		public GameObject	launcherTipsVipPayPowerVrVipGameObject;
		public GameObject	launcherTipsVipPayPowerSportsVipGameObject;
		public GameObject	launcherTipsVipPayPowerDiamondVipGameObject;

		/// <summary>
		/// For each type: a super grid and a common grid, a hidden template for each, and a default
		/// parent where unused items are kept.
		/// </summary>
		[Space(10)]
		[Header("VR会员相关")]
		[SerializeField]
		private RectTransform	_vrSuperLayoutRectTransform;
		[SerializeField]
		private GridLayoutGroup	_vrSuperLayout;
		[SerializeField]
		private VRRightSuperItem _vrRightSuperItem;
		[SerializeField]
		private RectTransform	_vrCommonLayoutRectTransform;
		[SerializeField]
		private GridLayoutGroup	_vrCommonLayout;
		[SerializeField]
		private VRRightCommonItem _vrRightCommonItem;
		[SerializeField]
		private Transform		_vrDefaultTransform;
		[SerializeField]
		private GameObject _vrHeader;

		[Space(10)]
		[Header("钻石会员相关")]
		[SerializeField]
		private RectTransform	_diamondSuperLayoutRectTransform;
		[SerializeField]
		private GridLayoutGroup	_diamondSuperLayout;
		[SerializeField]
		private VRRightSuperItem _diamondRightSuperItem;
		[SerializeField]
		private RectTransform	_diamondCommonLayoutRectTransform;
		[SerializeField]
		private GridLayoutGroup	_diamondCommonLayout;
		[SerializeField]
		private VRRightCommonItem _diamondRightCommonItem;
		[SerializeField]
		private Transform		_diamondDefaultTransform;
		[SerializeField]
		private GameObject		_diamondHeader;

		/// <summary>
		/// Sports rights are cloned from the one _sportRightItem template into both the super and
		/// the common grid.
		/// </summary>
		[Space(10)]
		[Header("体育会员相关")]
		[SerializeField]
		private SportVipList	_sportCommonList;
		[SerializeField]
		private SportVipList	_sportSuperList;
		[SerializeField]
		private SportVipRightsItem _sportRightItem;
		[SerializeField]
		private Transform		_sportDefaultTransform;
		[SerializeField]
		private RectTransform	_sportSuperLayoutRectTransform;
		[SerializeField]
		private GridLayoutGroup	_sportSuperLayout;
		[SerializeField]
		private RectTransform	_sportCommonLayoutRectTransform;
		[SerializeField]
		private GridLayoutGroup	_sportCommonLayout;
		[SerializeField]
		private Image			_sportRightImage;
		[SerializeField]
		private Image			_sportRightLineImage;
		[SerializeField]
		private Text			_sportRightLineText;
		[SerializeField]
		private GameObject		_sportHeader;


		private VipType _vipType;
		/// <summary>
		/// Cleared and refilled on each ParseData call, so they only hold the current type's
		/// rights.
		/// </summary>
		private List<ValleTra.DordatorVideo.Rights> _commonRightList = new List<ValleTra.DordatorVideo.Rights>();
		private List<ValleTra.DordatorVideo.Rights> _superRightList = new List<ValleTra.DordatorVideo.Rights>();

		/// <summary>
		/// Pools that only grow: RefreshList never destroys items, it moves spare ones under the
		/// default parent and reuses them on the next call.
		/// </summary>
		private List<VRRightSuperItem> _vrSuperItemsList = new List<VRRightSuperItem>();
		private List<VRRightCommonItem> _vrCommonItemsList = new List<VRRightCommonItem>();
		private List<VRRightSuperItem> _diamondSuperItemsList = new List<VRRightSuperItem>();
		private List<VRRightCommonItem> _diamondCommonItemsList = new List<VRRightCommonItem>();
		private List<SportVipRightsItem> _sportSuperItemsList = new List<SportVipRightsItem>();
		private List<SportVipRightsItem> _sportCommonItemsList = new List<SportVipRightsItem>();

		/// <summary>
		/// Switching type keeps the other types' pooled items under their own roots, which are
		/// deactivated here.
		/// </summary>
		public void SetVipType(VipType vipType)
		{
			_vipType = vipType;
			launcherTipsVipPayPowerVrVipGameObject.SetActive(_vipType == VipType.VR_VIP);
			launcherTipsVipPayPowerSportsVipGameObject.SetActive(_vipType == VipType.SPORT_VIP);
			launcherTipsVipPayPowerDiamondVipGameObject.SetActive(_vipType == VipType.DIAMOND_VIP);
			ParseData();
			RefreshList();
		}

		/// <summary>
		/// Write-only; toggles the sports title image, line and text together.
		/// </summary>
		public bool TitleVisiable
		{
			set
			{
				_sportRightImage.enabled = value;
				_sportRightLineImage.enabled = value;
				_sportRightLineText.enabled = value;
			}
		}

		/// <summary>
		/// Each VIP type returns the heights of its own layouts.
		/// </summary>
		public int panelHeight
		{
			get
			{
				// Truncates the sum, for example 120.6 + 80.7 = 201.3 returns 201.
				if (_vipType == VipType.VR_VIP)
					return (int)(_vrSuperLayoutRectTransform.rect.height + _vrCommonLayoutRectTransform.rect.height);
				if (_vipType == VipType.DIAMOND_VIP)
					return (int)(_diamondSuperLayoutRectTransform.rect.height + _diamondCommonLayoutRectTransform.rect.height);
				return (int)(_sportSuperLayoutRectTransform.rect.height + _sportCommonLayoutRectTransform.rect.height);
			}
		}

		private void ParseData()
		{
			// The result is used without a null check, as are its per-type lists.
			ValleTra.DordatorVideo.DynamicqVipRights dymanciVip = ProxyServer.Inst.GetVipRights();
			// VR_VIP starts from vrvip and any other type from sportvip, and the branches below
			// then set the list for the three known types.
			List<ValleTra.DordatorVideo.Rights> targetVip = _vipType == VipType.VR_VIP ? dymanciVip.vrvip : dymanciVip.sportvip;
			if (_vipType == VipType.VR_VIP)
			{
				targetVip = dymanciVip.vrvip;
			}
			else if (_vipType == VipType.SPORT_VIP)
			{
				targetVip = dymanciVip.sportvip;
			}
			else if (_vipType == VipType.DIAMOND_VIP)
			{
				targetVip = dymanciVip.diamondvip;
			}
			_commonRightList.Clear();
			_superRightList.Clear();
			for (int i = 0; i < targetVip.Count; i++)
			{
				// Matching is exact and case-sensitive; entries whose type is neither "super" nor
				// "normal" are dropped, and a null type throws.
				if (targetVip[i].type.Equals("super"))
				{
					_superRightList.Add(targetVip[i]);
				}
				else if (targetVip[i].type.Equals("normal"))
				{
					_commonRightList.Add(targetVip[i]);
				}
			}
		}

		private void RefreshList()
		{
			// Declared outside the loops so that after each fill loop it equals the number of
			// rights, which is where the parking loop starts.
			int i = 0;
			// With no rights at all the header and templates are hidden; the loops below still run
			// and park every pooled item.
			if (_commonRightList.Count == 0 && _superRightList.Count == 0)
			{
				if (_vipType == VipType.VR_VIP)
				{
					_vrHeader.SetActive(false);
					_vrRightCommonItem._gameObject.SetActive(false);
					_vrRightSuperItem._gameObject.SetActive(false);
				}
				else if (_vipType == VipType.SPORT_VIP)
				{
					_sportHeader.SetActive(false);
					_sportRightItem._gameObject.SetActive(false);
				}
				else if (_vipType == VipType.DIAMOND_VIP)
				{
					_diamondHeader.SetActive(false);
					_diamondRightSuperItem._gameObject.SetActive(false);
					_diamondRightCommonItem._gameObject.SetActive(false);
				}
			}
			else
			{
				if (_vipType == VipType.VR_VIP)
				{
					_vrHeader.SetActive(true);
				}
				else if (_vipType == VipType.SPORT_VIP)
				{
					_sportHeader.SetActive(true);
				}
				else if (_vipType == VipType.DIAMOND_VIP)
				{
					_diamondHeader.SetActive(true);
				}
			}

			// Selects the VR or diamond pools, templates, grids and default parent, so one body
			// serves both types.
			if (_vipType == VipType.VR_VIP || _vipType == VipType.DIAMOND_VIP)
			{
				List<VRRightSuperItem> superItemsList = _vipType == VipType.VR_VIP ? _vrSuperItemsList : _diamondSuperItemsList;
				List<VRRightCommonItem> commonItemsList = _vipType == VipType.VR_VIP ? _vrCommonItemsList : _diamondCommonItemsList;
				VRRightCommonItem commonTemplate = _vipType == VipType.VR_VIP ? _vrRightCommonItem : _diamondRightCommonItem;
				VRRightSuperItem superTemplate = _vipType == VipType.VR_VIP? _vrRightSuperItem : _diamondRightSuperItem;
				GridLayoutGroup commonLayout = _vipType == VipType.VR_VIP? _vrCommonLayout : _diamondCommonLayout;
				GridLayoutGroup superLayout = _vipType == VipType.VR_VIP? _vrSuperLayout : _diamondSuperLayout;
				Transform defaultParent = _vipType == VipType.VR_VIP? _vrDefaultTransform : _diamondDefaultTransform;

				// Templates stay inactive except for the moment each one is cloned.
				commonTemplate._gameObject.SetActive(false);
				superTemplate._gameObject.SetActive(false);
				for (i = 0; i < _commonRightList.Count; i++)
				{
					// Items already in the pool are reparented into the grid, shown and given new
					// data instead of being cloned again.
					if (i < commonItemsList.Count)
					{
						commonItemsList[i]._transform.SetParent(commonLayout.transform);
						commonItemsList[i]._gameObject.SetActive(true);
						commonItemsList[i].SetItemData(_commonRightList[i]);
					}
					else
					{
						// The template is switched on before Instantiate so the clone starts
						// active, then switched off again after the clone is set up.
						commonTemplate._gameObject.SetActive(true);
						GameObject go = GameObject.Instantiate(commonTemplate._gameObject);
						VRRightCommonItem commonItem = go.GetComponent<VRRightCommonItem>();
						commonItemsList.Add(commonItem);
						commonItem.SetItemData(_commonRightList[i]);
						commonItem._transform.SetParent(commonLayout.transform);
						// SetParent keeps the world pose by default, so scale, rotation and local
						// z are reset to sit flat in the grid.
						commonItem._transform.localScale = Vector3.one;
						Vector3 localPosition = commonItem._transform.localPosition;
						localPosition.z = 0;
						commonItem._transform.localPosition = localPosition;
						commonItem._transform.localRotation = Quaternion.identity;
						commonTemplate._gameObject.SetActive(false);
					}
				}

				// Example: 5 pooled items and 3 rights leave i at 3, so items 3 and 4 are moved to
				// the default parent, released and hidden.
				for (int j = i; j < commonItemsList.Count; j++)
				{
					commonItemsList[j]._transform.SetParent(defaultParent);
					commonItemsList[j].ReleaseItem();
					commonItemsList[j]._gameObject.SetActive(false);
				}

				// Same reuse, clone and park steps as the common list, applied to the super grid.
				for (i = 0; i < _superRightList.Count; i++)
				{
					if (i < superItemsList.Count)
					{
						superItemsList[i]._transform.SetParent(superLayout.transform);
						superItemsList[i]._gameObject.SetActive(true);
						superItemsList[i].SetItemData(_superRightList[i]);
					}
					else
					{
						superTemplate._gameObject.SetActive(true);
						GameObject go = GameObject.Instantiate(superTemplate._gameObject);
						VRRightSuperItem commonItem = go.GetComponent<VRRightSuperItem>();
						superItemsList.Add(commonItem);
						commonItem.SetItemData(_superRightList[i]);
						commonItem._transform.SetParent(superLayout.transform);
						commonItem._transform.localRotation = Quaternion.identity;
						commonItem._transform.localScale = Vector3.one;
						Vector3 localPosition = commonItem._transform.localPosition;
						localPosition.z = 0;
						commonItem._transform.localPosition = localPosition;
						superTemplate._gameObject.SetActive(false);
					}
				}

				// Parks super items beyond the number of super rights, as for the common list.
				for (int j = i; j < superItemsList.Count; j++)
				{
					superItemsList[j]._transform.SetParent(defaultParent);
					superItemsList[j].ReleaseItem();
					superItemsList[j]._gameObject.SetActive(false);
				}
			}
			else
			{
				// One sports template feeds both grids, so it is hidden once here and switched on
				// only while it is being cloned.
				_sportRightItem._gameObject.SetActive(false);
				for (i = 0; i < _commonRightList.Count; i++)
				{
					// Reuses pooled sports items in order; their data is replaced by SetItemData.
					if (i < _sportCommonItemsList.Count)
					{
						_sportCommonItemsList[i]._transform.SetParent(_sportCommonLayout.transform);
						_sportCommonItemsList[i]._gameObject.SetActive(true);
						_sportCommonItemsList[i].SetItemData(_commonRightList[i]);
					}
					else
					{
						_sportRightItem._gameObject.SetActive(true);
						GameObject go = GameObject.Instantiate(_sportRightItem._gameObject);
						SportVipRightsItem commonItem = go.GetComponent<SportVipRightsItem>();
						_sportCommonItemsList.Add(commonItem);
						commonItem.SetItemData(_commonRightList[i]);
						// Reparented into the common grid after SetItemData, then its local
						// transform is reset as in the VR path.
						commonItem._transform.SetParent(_sportCommonLayout.transform);
						commonItem._transform.localRotation = Quaternion.identity;
						commonItem._transform.localScale = Vector3.one;
						Vector3 localPosition = commonItem._transform.localPosition;
						localPosition.z = 0;
						commonItem._transform.localPosition = localPosition;
						_sportRightItem._gameObject.SetActive(false);
					}
				}

				// Spare sports common items go to the sports default parent and are released
				// before being hidden.
				for (int j = i; j < _sportCommonItemsList.Count; j++)
				{
					_sportCommonItemsList[j]._transform.SetParent(_sportDefaultTransform);
					_sportCommonItemsList[j].ReleaseItem();
					_sportCommonItemsList[j]._gameObject.SetActive(false);
				}

				// Fills the super grid from a separate pool, although its clones come from the
				// same template as the common items.
				for (i = 0; i < _superRightList.Count; i++)
				{
					if (i < _sportSuperItemsList.Count)
					{
						_sportSuperItemsList[i]._transform.SetParent(_sportSuperLayout.transform);
						_sportSuperItemsList[i]._gameObject.SetActive(true);
						_sportSuperItemsList[i].SetItemData(_superRightList[i]);
					}
					else
					{
						_sportRightItem._gameObject.SetActive(true);
						GameObject go = GameObject.Instantiate(_sportRightItem._gameObject);
						SportVipRightsItem commonItem = go.GetComponent<SportVipRightsItem>();
						_sportSuperItemsList.Add(commonItem);
						commonItem.SetItemData(_superRightList[i]);
						commonItem._transform.SetParent(_sportSuperLayout.transform);
						commonItem._transform.localRotation = Quaternion.identity;
						commonItem._transform.localScale = Vector3.one;
						Vector3 localPosition = commonItem._transform.localPosition;
						localPosition.z = 0;
						commonItem._transform.localPosition = localPosition;
						_sportRightItem._gameObject.SetActive(false);
					}
				}

				// After this loop, every sports item beyond the current rights count is inactive
				// under the default parent.
				for (int j = i; j < _sportSuperItemsList.Count; j++)
				{
					_sportSuperItemsList[j]._transform.SetParent(_sportDefaultTransform);
					_sportSuperItemsList[j].ReleaseItem();
					_sportSuperItemsList[j]._gameObject.SetActive(false);
				}
			}
		}
	}
}
