/*
 * State ids for a simple state machine; two null ids head the movement group and the fade group.
 */
using UnityEngine;

namespace ValleTra.SimpleFSM
{
	public enum SimpleStateID
	{
		NullStateID,
		Idle,
		MoveLeft,
		NullFadeStateId,
		FadeInState,
		FadeAnimationState,
		FadeOutState
	}
}
