/*
 * Drives a tiled sphere video surface made of left and right panorama planes plus, by default, 8
 * by 8 tile renderers found under "GSphere8_8". OnInitPlaneTransforms builds the tiles, each with
 * its own clone of the left material, then registers all materials through InitVideoMaterials.
 * SetTileTextures gives texture 0 to both planes and texture i + 1 to tile i.
 * OnFrameAvailableUpdate enables only the tiles whose 1-based ids it receives, while Reset and
 * OnPrepared hide every tile.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace brariVio
{
	public class TileBaseVideoPlaneHandler : DordatorVideoPlaneBaseHandler
	{
		public GameObject mTileRoot;

		public Transform mTileRootTrs;

		private Material mRenderMat;

		/// <summary>
		/// Tile renderers in creation order; list index k belongs to tile id k + 1.
		/// </summary>
		private List<MeshRenderer> mListTileRender = new List<MeshRenderer>();

		/// <summary>
		/// Tile materials in the same order as mListTileRender.
		/// </summary>
		private List<Material> mListTileMat = new List<Material>();

		/// <summary>
		/// Columns and rows of tiles; their product sets how many tiles are built and how many
		/// textures SetTileTextures expects, minus one.
		/// </summary>
		private int longitude = 8;

		private int latitude = 8;

		private string LogTag
		{
			get
			{
				return DebugPrefix.s_video8K + "_planehandler";
			}
		}

		protected override void OnAwake()
		{
			base.OnAwake();
		}

		public override void InitVideoMaterials()
		{
			// Runs at the end of OnInitPlaneTransforms, after the tile materials exist, and adds
			// them after the two plane materials.
			this.m_Materials.Add(this.m_leftVideoPlaneMaterial);
			this.m_Materials.Add(this.m_rightVideoPlaneMaterial);
			this.m_Materials.AddRange(this.mListTileMat);
		}

		public override void UpdateRenderPlaneLayer(bool show)
		{
			// Moves each plane and its children to its eye layer when shown, or to the hidden
			// layer otherwise; a plane that is missing is skipped.
			string hiddenLayerName = "UnVisibleLayer";
			string leftLayerName = "Left";
			string rightLayerName = "Right";
			if (this.m_leftRenderTrs != null)
			{
				YKViewHelper.SetLayerRecursively(this.m_leftRenderTrs.gameObject, show ? leftLayerName : hiddenLayerName);
			}
			if (this.m_rightRenderTrs != null)
			{
				YKViewHelper.SetLayerRecursively(this.m_rightRenderTrs.gameObject, show ? rightLayerName : hiddenLayerName);
			}
		}

		/// <summary>
		/// Re-enables any plane renderer that is disabled; runs before every frame update and at
		/// the end of Reset.
		/// </summary>
		public void ChanageBackGround()
		{
			if (this.m_leftRenderer != null && !this.m_leftRenderer.enabled)
			{
				this.m_leftRenderer.enabled = true;
			}
			if (this.m_rightRenderer != null && !this.m_rightRenderer.enabled)
			{
				this.m_rightRenderer.enabled = true;
			}
		}

		protected override void OnInitPlaneTransforms()
		{
			this.m_planeRoot = base.gameObject;
			this.m_planeRootTrs = this.m_planeRoot.transform;
			this.m_leftRenderer = this.m_planeRootTrs.Find("left").GetComponent<Renderer>();
			this.m_leftRenderTrs = this.m_leftRenderer.transform;
			this.m_leftRenderGameObject = this.m_leftRenderTrs.gameObject;
			this.m_leftVideoPlaneMaterial = this.m_leftRenderer.material;
			// The left material is the template that every tile clones.
			this.mRenderMat = this.m_leftVideoPlaneMaterial;
			this.m_rightRenderer = this.m_planeRootTrs.Find("right").GetComponent<Renderer>();
			this.m_rightRenderTrs = this.m_rightRenderer.transform;
			this.m_rightRenderGameObject = this.m_rightRenderTrs.gameObject;
			this.m_rightVideoPlaneMaterial = this.m_rightRenderer.material;
			// Both shaders are set before the tile loop, so each clone of the left material
			// already carries the panorama shader.
			this.m_rightVideoPlaneMaterial.shader = (Resources.Load("Shader/panorama") as Shader);
			this.m_leftVideoPlaneMaterial.shader = (Resources.Load("Shader/panorama") as Shader);
			this.mTileRootTrs = this.m_planeRootTrs.Find("GSphere8_8");
			this.mTileRoot = this.mTileRootTrs.gameObject;
			// Column i is the outer loop and row lat counts down from 8, so list index = i * 8 +
			// (8 - lat): index 0 is Sphere8/Sphere8_1, 7 is Sphere1/Sphere1_1 and 8 is
			// Sphere8/Sphere8_2.
			for (int i = 0; i < this.longitude; i++)
			{
				for (int lat = this.latitude; lat > 0; lat--)
				{
					string name = string.Format("Sphere{0}/Sphere{1}_{2}", lat, lat, i + 1);
					GameObject tile = this.mTileRootTrs.Find(name).gameObject;
					MeshRenderer tileRenderer = tile.GetComponent<MeshRenderer>();
					// Each tile gets its own material so its texture can differ from the others;
					// it starts white and hidden.
					tileRenderer.material = UnityEngine.Object.Instantiate<Material>(this.mRenderMat);
					tileRenderer.material.mainTexture = Texture2D.whiteTexture;
					tileRenderer.enabled = false;
					this.mListTileRender.Add(tileRenderer);
					this.mListTileMat.Add(tileRenderer.material);
				}
			}
			this.mTileRoot.SetActive(true);
			ValleTra.DordatorLog.LogInfo(this.LogTag, string.Format("OnInitPlaneTransforms() longitude={0},latitude={1},tileRenderSize={2}", this.longitude, this.latitude, this.mListTileMat.Count));
			this.InitVideoMaterials();
		}

		public override void Reset(object data)
		{
			if (this.mListTileRender != null)
			{
				for (int i = 0; i < this.mListTileRender.Count; i++)
				{
					// Tiles go black and hidden and both planes go black; ChanageBackGround then
					// keeps the plane renderers enabled.
					this.mListTileRender[i].material.mainTexture = Texture2D.blackTexture;
					this.mListTileRender[i].enabled = false;
				}
				ValleTra.DordatorLog.LogInfo(this.LogTag, "Reset() tilerenderCount=" + this.mListTileRender.Count);
			}
			if (this.m_leftVideoPlaneMaterial != null)
			{
				this.m_leftVideoPlaneMaterial.mainTexture = Texture2D.blackTexture;
			}
			if (this.m_rightVideoPlaneMaterial != null)
			{
				this.m_rightVideoPlaneMaterial.mainTexture = Texture2D.blackTexture;
			}
			this.ChanageBackGround();
		}

		public override void OnFrameAvailableUpdate(object param)
		{
			this.ChanageBackGround();
			// A param that is null, not an int[] or empty hides every tile.
			int[] tileIds = param as int[];
			if (tileIds != null && tileIds.Length > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				string logTag = this.LogTag;
				stringBuilder.Append("OnFrameAvailableUpdate() tiles=");
				for (int i = 0; i < this.mListTileRender.Count; i++)
				{
					bool shown = false;
					for (int j = 0; j < tileIds.Length; j++)
					{
						// Ids are 1-based and ids outside 1..count match nothing; for example, {1,
						// 3} shows indices 0 and 2 and hides all others.
						if (tileIds[j] == i + 1)
						{
							shown = true;
							stringBuilder.AppendFormat("{0},", i + 1);
							break;
						}
					}
					this.mListTileRender[i].enabled = shown;
				}
				ValleTra.DordatorLog.LogInfo(logTag, ":" + stringBuilder.ToString());
			}
			else
			{
				for (int k = 0; k < this.mListTileRender.Count; k++)
				{
					this.mListTileRender[k].enabled = false;
				}
				ValleTra.DordatorLog.LogInfo(this.LogTag, "OnFrameAvailableUpdate() No Tiles");
			}
		}

		public void SetTileTextures(List<Texture2D> tileTextures)
		{
			if (tileTextures == null)
			{
				ValleTra.DordatorLog.LogError(this.LogTag, "SetTileTextures() InputtileTextures is Null", false);
			}
			else if (this.mListTileMat.Count != tileTextures.Count - 1)
			{
				ValleTra.DordatorLog.LogError(this.LogTag, string.Format("SetTileTextures() (mListTileMat.Count != tileTextures.Count -1) tileMatCount={0},InputTileTexturesCount={1}", this.mListTileMat.Count, tileTextures.Count), false);
			}
			else
			{
				ValleTra.DordatorLog.LogInfo(this.LogTag, string.Format("SetTileTextures() Set Tile Textures Now tileMatCount={0},textureCount={1}", this.mListTileMat.Count, tileTextures.Count));
				this.GetLeftVideoPlaneMaterial().mainTexture = tileTextures[0];
				this.GetRightVideoPlaneMaterial().mainTexture = tileTextures[0];
				for (int i = 0; i < this.mListTileMat.Count; i++)
				{
					this.mListTileMat[i].mainTexture = tileTextures[i + 1];
				}
			}
		}

		public override Material GetLeftVideoPlaneMaterial()
		{
			return base.GetLeftVideoPlaneMaterial();
		}

		public override Material GetRightVideoPlaneMaterial()
		{
			return base.GetRightVideoPlaneMaterial();
		}

		/// <summary>
		/// Hides all tiles until OnFrameAvailableUpdate names the ones to show.
		/// </summary>
		public override void OnPrepared()
		{
			if (this.mListTileRender == null || this.mListTileRender.Count < 0)
			{
				return;
			}
			ValleTra.DordatorLog.LogInfo(this.LogTag, "OnPrepared()");
			for (int i = 0; i < this.mListTileRender.Count; i++)
			{
				this.mListTileRender[i].enabled = false;
			}
		}
	}
}
