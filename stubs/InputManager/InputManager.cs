// Replacement for the InputManager input library (outside code that no registry serves), written from
// its callers: the devices read the keys and pad axes through UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

public static class InputManager
{
	static List<InputDevice> devices;

	/// <summary>
	/// Made when first used: two keyboard configurations (devices 0 and 1), then one pad for each
	/// joystick that Unity reports (device 2 on).
	/// </summary>
	public static List<InputDevice> inputDevices
	{
		get
		{
			if (devices == null) {
				devices = new List<InputDevice> { new InputDevice("a", "d", "space"), new InputDevice("left", "right", "return") };
				for (int pad = 1; pad <= Input.GetJoystickNames().Length; pad++)
					devices.Add(new InputDevice(pad));
			}
			return devices;
		}
	}
}

public class InputDevice
{
	readonly string left, right, action;
	readonly int pad;

	public InputDevice(string left, string right, string action)
	{
		this.left = left;
		this.right = right;
		this.action = action;
	}

	/// <summary>A pad, numbered from 1 as Unity's joystick key names are.</summary>
	public InputDevice(int pad)
	{
		this.pad = pad;
	}

	/// <summary>True while any button in the flags is held; a pad's button index is the flag's bit.</summary>
	public bool GetButton(ButtonType buttons)
	{
		if (pad == 0)
			return (buttons & ButtonType.Action1) != 0 && Input.GetKey(action);
		for (int bit = 0; bit < 7; bit++)
			if (((int)buttons & (1 << bit)) != 0 && Input.GetKey("joystick " + pad + " button " + bit))
				return true;
		return false;
	}

	/// <summary>-1, 0 or 1 from a keyboard's keys; a pad's raw axis, whose index is the AxisType value.</summary>
	public float GetAxisRaw(AxisType axis)
	{
		if (pad > 0)
			return Input.GetAxisRaw("joystick " + pad + " axis " + (int)axis);
		if (axis != AxisType.Horizontal)
			return 0;
		return (Input.GetKey(right) ? 1 : 0) - (Input.GetKey(left) ? 1 : 0);
	}
}
