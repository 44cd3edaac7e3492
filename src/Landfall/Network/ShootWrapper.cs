/*
 * Plain data carriers for networked combat: a shot with optional aim, a force on one indexed rig
 * part, and an aimed shot's position and rotation. ShootWrapper is fixed at construction, while
 * the other two expose public fields.
 */
using UnityEngine;

namespace Landfall.Network
{
    public class ShootWrapper
    {
        public bool HasDirection { get; private set; }
        public bool RightGun { get; private set; }
        public Quaternion Direction { get; private set; }
        public Vector3 Position { get; private set; }
        public WeaponType WeaponType { get; private set; }

        /// <summary>
        /// Without aim, Position and Direction keep their defaults, so readers must check
        /// HasDirection first.
        /// </summary>
        public ShootWrapper(bool rightGun, WeaponType type)
        {
            HasDirection = false;
            RightGun = rightGun;
            WeaponType = type;
        }

        /// <summary>
        /// An aimed shot always reports WeaponType.Gun and RightGun false.
        /// </summary>
        public ShootWrapper(Vector3 pos, Quaternion dir)
        {
            WeaponType = WeaponType.Gun;
            Position = pos;
            Direction = dir;
            HasDirection = true;
        }
    }

    public class ForceWrapper
    {
        public Vector3 Force;
        public byte RigIndex;
        public byte ForceMode;

        public ForceWrapper(Vector3 f, byte r, byte m)
        {
            Force = f;
            RigIndex = r;
            ForceMode = m;
        }
    }

    public class ShootDirectionWrapper
    {
        public Quaternion Direction;
        public Vector3 Position;

        public ShootDirectionWrapper(Vector3 pos, Quaternion dir)
        {
            Position = pos;
            Direction = dir;
        }
    }
}
