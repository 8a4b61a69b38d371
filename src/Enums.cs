/*
 * Input identifiers: four analog axes and seven combinable bit-flag buttons.
 */
using System;


public enum AxisType
{
	Horizontal = 0,
	Vertical = 1,
	Axis3 = 2,
	Axis4 = 3
}


[Flags]
public enum ButtonType
{
	None = 0,

	Action1 = 1 << 0,
	Action2 = 1 << 1,
	Action3 = 1 << 2,
	Action4 = 1 << 3,
	Action5 = 1 << 4,
	Action6 = 1 << 5,
	Action7 = 1 << 6
}
