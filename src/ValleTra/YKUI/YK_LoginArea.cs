/*
 * Builds the area-code list under parentTransform in a coroutine: a heading, the hot areas, a
 * second heading, then the first entry of each areas group, with a one-frame yield after each
 * item. Entries are laid out two per AreaPrefabView row, every row gets the same ToggleGroup, and
 * clicks report back through GetDate. When building ends, the current toggle (the first one with
 * code 86 unless one was already set) becomes firstToggle and is switched on, the completion
 * action runs, and Initialize turns true. LoginAreaView reads these to commit, cancel and reset a
 * choice.
 */
using Newtonsoft.Json;
using static ValleTra.DordatorVideo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

namespace ValleTra.YKUI
{
	public class YK_LoginArea : MonoBehaviour
	{
		public class LoginAreaDate
		{
			public List<AreaCodeKVItem> areas;

			public List<AreaCodeItem> hotareas;
		}

		public GameObject titleGameObject;

		public GameObject areGameObject;

		public Transform parentTransform;

		public VRRelyInteractiveArea tempInteractiveArea;

		public ToggleGroup tempToggleGroup;

		private LoginAreaDate temAreaDate;

		private AreaPrefabView.ClickAreaDate tempAreaDate;

		private AreaPrefabView tempAreaPrefabView;

		private Toggle currentToggle;

		private Toggle firstToggle;

		private bool is_Inital;

		public bool Initialize
		{
			get
			{
				return is_Inital;
			}
		}

		/// <summary>
		/// Reads the code of the last clicked entry, as stored by GetDate.
		/// </summary>
		public int TempDateArea
		{
			get
			{
				return tempAreaDate.acode;
			}
		}

		public Toggle CurrentToggle
		{
			get
			{
				return currentToggle;
			}
			set
			{
				currentToggle = value;
			}
		}

		public Toggle FirstToggle
		{
			get
			{
				return firstToggle;
			}
		}

		public Toggle TempAreaDateToggle
		{
			get
			{
				return tempAreaDate.btnClickToggle;
			}
		}

		/// <summary>
		/// The coroutine runs on YKRootReference.Ins, and the data reference is kept here for it to
		/// read.
		/// </summary>
		public void AddAreaCode(LoginAreaDate loginAreaDate, Action finshiAction = null)
		{
			temAreaDate = loginAreaDate;
			YKRootReference.Ins.StartCoroutine(StartInstantiation(finshiAction));
		}

		/// <summary>
		/// Only the first toggle built with code 86 is kept; later matches and other codes leave
		/// currentToggle unchanged.
		/// </summary>
		private void InitToggle(Toggle toggle, int acode)
		{
			if (currentToggle == null && acode == 86)
			{
				currentToggle = toggle;
			}
		}

		private void GetDate(object param)
		{
			tempAreaDate = (AreaPrefabView.ClickAreaDate)param;
		}

		private IEnumerator StartInstantiation(Action finshiAction)
		{
			TitleAreaView title = UnityEngine.Object.Instantiate(titleGameObject, parentTransform).GetComponent<TitleAreaView>();
			title.transform.SetAsLastSibling();
			title.RefreshTitleArea("常用国家或地区");
			yield return null;
			if (temAreaDate != null && temAreaDate.hotareas != null)
			{
				foreach (AreaCodeItem temp in temAreaDate.hotareas)
				{
					// Pairing: a null tempAreaPrefabView starts a new row that is filled into
					// toggle1. The next entry refills the same row into toggle2 and clears the
					// reference. Example: three hot areas give rows [1,2] and [3, empty].
					if (tempAreaPrefabView == null)
					{
						tempAreaPrefabView = UnityEngine.Object.Instantiate(areGameObject, parentTransform).GetComponent<AreaPrefabView>();
						tempAreaPrefabView.transform.SetAsLastSibling();
						tempAreaPrefabView.Init(tempToggleGroup, tempInteractiveArea);
						tempAreaPrefabView.RefreshAreaPrefab(temp, GetDate);
						InitToggle(tempAreaPrefabView.areaPrefabToggle1, temp.acode);
					}
					else if (!tempAreaPrefabView.Is_Finish)
					{
						tempAreaPrefabView.Init(tempToggleGroup, tempInteractiveArea);
						tempAreaPrefabView.RefreshAreaPrefab(temp, GetDate);
						InitToggle(tempAreaPrefabView.areaPrefabToggle2, temp.acode);
						tempAreaPrefabView = null;
					}
					yield return null;
				}
			}
			TitleAreaView title1 = UnityEngine.Object.Instantiate(titleGameObject, parentTransform).GetComponent<TitleAreaView>();
			title1.transform.SetAsLastSibling();
			title1.RefreshTitleArea("A-Z（按首字母）");
			yield return null;
			if (temAreaDate != null && temAreaDate.areas != null)
			{
				// Reset so that, after an odd number of hot areas, the first A-Z entry does not
				// share the last hot-area row.
				tempAreaPrefabView = null;
				foreach (AreaCodeKVItem temp2 in temAreaDate.areas)
				{
					// Groups with an empty value list add no entry but still cost a frame.
					if (temp2.value.Count > 0)
					{
						if (tempAreaPrefabView == null)
						{
							tempAreaPrefabView = UnityEngine.Object.Instantiate(areGameObject, parentTransform).GetComponent<AreaPrefabView>();
							tempAreaPrefabView.transform.SetAsLastSibling();
							tempAreaPrefabView.Init(tempToggleGroup, tempInteractiveArea);
							tempAreaPrefabView.RefreshAreaPrefab(temp2.value[0], GetDate);
							InitToggle(tempAreaPrefabView.areaPrefabToggle1, temp2.value[0].acode);
						}
						else if (!tempAreaPrefabView.Is_Finish)
						{
							tempAreaPrefabView.Init(tempToggleGroup, tempInteractiveArea);
							tempAreaPrefabView.RefreshAreaPrefab(temp2.value[0], GetDate);
							InitToggle(tempAreaPrefabView.areaPrefabToggle2, temp2.value[0].acode);
							tempAreaPrefabView = null;
						}
					}
					yield return null;
				}
			}
			// With no code-86 entry and no earlier current toggle, firstToggle stays null and
			// nothing is switched on.
			if (currentToggle != null)
			{
				firstToggle = currentToggle;
				currentToggle.isOn = true;
			}
			if (finshiAction != null)
			{
				finshiAction();
			}
			// Set last, so Initialize is still false while the completion action runs.
			is_Inital = true;
		}
	}
}
