/*
 * Player service with no native backend: Initialize marks it ready at once and returns 0,
 * CreatePlayer returns a new EditorVideoPlayer on each call, 3D audio reports off, and the Dolby
 * and log calls only log or return empty.
 */
using UnityEngine;
using ValleTra;

namespace brariVio
{
	internal class EditorPlayerService : PlayerService, SyleVoPlayerService
	{
		public override int Initialize(object param)
		{
			Debug.Log ("EditorPlayerService.Initialize");
			mIsInitialized = true;
			return 0;
		}

		public override int Uninitialize()
		{
			mIsInitialized = false;
			return 0;
		}

		public override Shader LoadShader()
		{
			return Resources.Load("Shader/panorama") as Shader;
		}
		
		public override VideoPlayer CreatePlayer()
		{
			return new EditorVideoPlayer();
		}
		
		
		public bool Is3DAudioEnabled()
		{
			return false;
		}

		public void PlayerSDKEnableDolby(bool enable)
		{
			Debug.Log("EditorPlayerService.PlayerSDKEnableDolby");
		}
		
		public string GetLog()
		{
			return string.Empty;
		}
	}
}
