/*
 * Parameter types and comparison operators for state machine conditions; None is each enum's zero
 * value and default.
 */
using UnityEngine;

namespace ValleTra.FSM
{
	public enum FSMExpression
	{
		None,
		Equal,
		Less,
		Greater,
		NotEqual
	}

	public enum FSMParamType
	{
		None,
		Trigger,
		Bool,
		Int,
		Float
	}
}
