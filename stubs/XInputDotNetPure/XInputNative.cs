// Stand-in for XInputDotNetPure's native part (XInputInterface): a managed device with no pad connected; vibration requests are recorded.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four,
    }

    public struct GamePadState
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct RawState
        {
            public uint dwPacketNumber;
            public GamePad Gamepad;

            [StructLayout(LayoutKind.Sequential)]
            public struct GamePad
            {
                public ushort wButtons;
                public byte bLeftTrigger;
                public byte bRightTrigger;
                public short sThumbLX;
                public short sThumbLY;
                public short sThumbRX;
                public short sThumbRY;
            }
        }

        private readonly bool m_IsConnected;

        public GamePadState(bool isConnected, RawState rawState)
        {
            m_IsConnected = isConnected;
        }

        public bool IsConnected
        {
            get { return m_IsConnected; }
        }
    }

    public static class Imports
    {
        public const uint ERROR_DEVICE_NOT_CONNECTED = 1167;

        // Last motor speeds asked for, per pad index.
        public static readonly Dictionary<uint, KeyValuePair<float, float>> Vibration = new Dictionary<uint, KeyValuePair<float, float>>();

        public static uint XInputGamePadGetState(uint playerIndex, System.IntPtr pState)
        {
            Marshal.StructureToPtr(new GamePadState.RawState(), pState, false);
            return ERROR_DEVICE_NOT_CONNECTED;
        }

        public static void XInputGamePadSetState(uint playerIndex, float leftMotor, float rightMotor)
        {
            Vibration[playerIndex] = new KeyValuePair<float, float>(leftMotor, rightMotor);
        }
    }
}
