/*
 * Reads XInput controller state and sets motor vibration through native imports. GetState has the
 * native call fill an unmanaged buffer, copies that buffer into a managed RawState struct, and
 * frees it before returning.
 */
using System;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
	public class GamePad
	{
		public static GamePadState GetState (PlayerIndex playerIndex)
		{
			IntPtr statePtr = Marshal.AllocHGlobal (Marshal.SizeOf (typeof(GamePadState.RawState)));

			uint successCode = Imports.XInputGamePadGetState ((uint)playerIndex, statePtr);

			GamePadState.RawState rawState = (GamePadState.RawState)Marshal.PtrToStructure (statePtr, typeof(GamePadState.RawState));

			// The buffer is freed only after PtrToStructure has copied its contents, so the
			// returned struct holds no reference to the unmanaged memory.
			Marshal.FreeHGlobal (statePtr);

			// The native return code is reduced to a bool (zero or not), and a state is built from
			// the raw struct either way.
			return new GamePadState (successCode == 0u, rawState);
		}

		public static void SetVibration (PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			Imports.XInputGamePadSetState ((uint)playerIndex, leftMotor, rightMotor);
		}
	}
}
