/*
 * Keeps one persistent scene switcher that cycles through a list of scene names, loading each
 * asynchronously and showing the active scene's name in a Text label. A static flag lets the first
 * instance carry its listed objects across loads, while duplicates from later scenes are
 * destroyed. The remaining methods forward refill and clear requests to whichever example
 * singletons are present.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace YKLoopScrollRectFrameWork.Example
{
	/// <summary>
	/// Switch scene, because all scene has singleton objects, so it need destroy old objects.
	/// </summary>
	public class SceneSwitch : MonoBehaviour
	{
		public List<GameObject> m_dontDestroyList;
		public Text m_curSceneName;
		private static SceneSwitch instance;
		public static bool hasSaveObject = false;
		public string[] m_sceneList;
		private int m_curIndex = 0;
		private bool m_sceneLoading;

		public static SceneSwitch GetInstance
		{
			get
			{
				return instance;
			}
		}

		void Awake()
		{
			for (int i = 0; i < m_dontDestroyList.Count; i++)
			{
				// hasSaveObject is static and only set once the first instance registers, so the
				// first scene's listed objects persist and copies in later scenes are destroyed.
				if (hasSaveObject)
				{
					DestroyObject(m_dontDestroyList[i]);
				}
				else
				{
					DontDestroyOnLoad(m_dontDestroyList[i]);
				}
			}
			m_curSceneName.text = "当前场景:" + SceneManager.GetActiveScene().name;
			// Only the first instance survives and subscribes to sceneLoaded; any later one
			// destroys its own GameObject.
			if (instance == null)
			{
				instance = this;
				DontDestroyOnLoad(this);
				hasSaveObject = true;
				Debug.Log("## test awake =");
				SceneManager.sceneLoaded += OnSceneLoaded;
			}
			else
			{
				DestroyObject(gameObject);
			}
		}

        public void SwitchToNextScene()
        {
			m_curIndex += 1;
			// Wraps around: with 3 scenes, index 2 becomes 0. With an empty list the index becomes
			// 0, the name is empty and nothing loads.
			if (m_curIndex >= m_sceneList.Length)
			{
				m_curIndex = 0;
			}
            string newSceneName = m_curIndex < m_sceneList.Length ? m_sceneList[m_curIndex] : string.Empty;
            if (!string.IsNullOrEmpty(newSceneName))
            {
                DoSwitchToScene(newSceneName);
            }
        }

		void DoSwitchToScene(string newSceneName)
		{
			// Drops requests while an async load is pending; OnSceneLoaded clears the flag.
			if (m_sceneLoading)
			{
				return;
			}
			SceneManager.LoadSceneAsync(newSceneName);
			m_sceneLoading = true;
		}

		void OnSceneLoaded(Scene newScene, LoadSceneMode mode)
		{
			m_sceneLoading = false;
			m_curSceneName.text = "当前场景:" + SceneManager.GetActiveScene().name;
		}

		/// <summary>
		/// Each example singleton is called only if it exists in the current scene.
		/// </summary>
		public void DoReFill()
		{
			if (NoOptimizeExample.Instance != null)
			{
				NoOptimizeExample.Instance.ReFillData();
			}
			if (OptimizeExample.Instance != null)
			{
				OptimizeExample.Instance.ReFillAll();
			}
		}

		public void DoReFillWithCoroutine()
		{
			if (NoOptimizeExample.Instance != null)
			{
				NoOptimizeExample.Instance.ReFillData();
			}
			if (OptimizeExample.Instance != null)
			{
				OptimizeExample.Instance.ReFillAllWithCoroutine();
			}
		}

		public void DoClear()
		{
			if (NoOptimizeExample.Instance != null)
			{
				NoOptimizeExample.Instance.ClearAll();
			}
			if (OptimizeExample.Instance != null)
			{
				OptimizeExample.Instance.ClearAll();
			}
		}
	}
}
