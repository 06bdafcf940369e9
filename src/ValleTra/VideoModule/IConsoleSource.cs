/*
 * Queries a video console makes of its owner about showing, hiding and its sub type.
 */
using UnityEngine;

namespace ValleTra.VideoModule
{
	public interface IConsoleSource
	{
		bool CanShowConsole();

		bool CheckIfCanAutoHide();

		bool CanTimerToHideConsole();

		bool IfEnableSettingControl();

		VideoConloseSubType GetVideoConsoleSubType();
	}
}
