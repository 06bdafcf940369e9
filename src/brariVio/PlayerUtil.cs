/*
 * Holds a helper that casts a VideoPlayer to SyleVoPlayer and a class of string keys for player
 * events beyond the common ones declared in VideoPlayer.
 */
using System;
using ValleTra;
using UnityEngine;
using brariVio;

namespace brariVio
{
	public class PlayerUtil
	{
		public PlayerUtil ()
		{
		}

		/// <summary>
		/// Returns null instead of throwing when the player is not a SyleVoPlayer, so callers
		/// must null-check; a null input also yields null, because casting null succeeds.
		/// </summary>
		public static SyleVoPlayer CastSyleVoPlayer(VideoPlayer videoPlayer)
		{
			try {
				// An explicit cast throws InvalidCastException on mismatch; the catch logs it as a
				// warning and returns null.
				return (SyleVoPlayer) videoPlayer;
			}
			catch(Exception ex) {
				Debug.LogWarning(ex);
				return null;
			}
		}
	}

	/// <summary>
	/// Each value repeats its constant's name, so a key received or logged as a string maps
	/// straight back to its constant.
	/// </summary>
	public class DordatorPlayerDef
	{
		public DordatorPlayerDef () {}

		public const string EventKeyOnAdStart                   = "EventKeyOnAdStart";
		public const string EventKeyOnAdEnd                     = "EventKeyOnAdEnd";
		public const string EventKeyOnVideoStreamListUpdated    = "EventKeyOnVideoStreamListUpdated";
		public const string EventKeyOnOnBitStreamSelected       = "EventKeyOnOnBitStreamSelected";
		public const string EventKeyOnAudioStreamListUpdated    = "EventKeyOnAudioStreamListUpdated";
		public const string EventKeyOnPreviewInfoReady          = "EventKeyOnPreviewInfoReady";
		public const string EventKeyOnBitStreamChanging         = "EventKeyOnBitStreamChanging";
		public const string EventKeyOnBitStreamChanged          = "EventKeyOnBitStreamChanged";
		public const string EventKeyOnLiveEpisodeDataReady      = "EventKeyOnLiveEpisodeDataReady";
		public const string EventKeyOnLiveUpdateEpisodeInfo     = "EventKeyOnLiveUpdateEpisodeInfo";
		public const string EventKeyOnAudioTrackLanguageListUpdated    = "EventKeyOnAudioTrackLanguageListUpdated";
		public const string EventKeyOnAudioTrackLanguageSelected       = "EventKeyOnAudioTrackLanguageSelected";
		public const string EventKeyOnAudioTrackChanged                = "EventKeyOnAudioTrackChanged";
		public const string EventKeyOnShowSubtitle                     = "EventKeyOnShowSubtitle";
		public const string EventKeyOnHeaderTailerInfoReady            = "EventKeyOnHeaderTailerInfoReady";
    }
}
