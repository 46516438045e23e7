/*
 * Reads the touch-control input once per call and stores the results in public fields, which other
 * code polls between calls. The movement axes are combined into one vector of unit length. Buttons
 * are read either as pressed this frame or as held.
 */
using UnityEngine;

public class InputManager
{
	[HideInInspector] public float moveX;
	[HideInInspector] public float moveY;
	[HideInInspector] public bool attack;
	[HideInInspector] public bool charge;
	[HideInInspector] public bool blockPress;
	[HideInInspector] public bool blockHold;
	[HideInInspector] public bool ki;
	[HideInInspector] public bool teleport;
    [HideInInspector] public bool screenTab;

    public void UpdateInput()
	{
		moveX = ControlFreak2.CF2Input.GetAxis("Horizontal");
		moveY = ControlFreak2.CF2Input.GetAxis("Vertical");

		Vector2 moveNormalized = new Vector2(moveX, moveY);
		// Normalize leaves a zero vector at zero, so no input stays (0, 0). Any other input
		// becomes length 1: a half tilt (0.5, 0) becomes (1, 0), and (1, 1) becomes about (0.71,
		// 0.71).
		moveNormalized.Normalize();

		moveX = moveNormalized.x;
		moveY = moveNormalized.y;

		attack = ControlFreak2.CF2Input.GetButtonDown("ATK");
		ki = ControlFreak2.CF2Input.GetButtonDown("KI");
		teleport = ControlFreak2.CF2Input.GetButtonDown("TELEPORT");
		// BLOCK is read both ways: blockPress is true only on the frame the button goes down, and
		// blockHold on every frame it is held.
		blockPress = ControlFreak2.CF2Input.GetButtonDown("BLOCK");
		blockHold = ControlFreak2.CF2Input.GetButton("BLOCK");
		charge = ControlFreak2.CF2Input.GetButton("CHARGE");
		screenTab = ControlFreak2.CF2Input.GetButtonDown("SCREEN_TAB");
	}
}
