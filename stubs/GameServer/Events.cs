// Stand-in for the game's server: the byte layouts of the server → client events (shared/PROTOCOL.md §3).
using System.Collections.Generic;
using UnityEngine;

namespace GameServer
{
    public static class Events
    {
        public static byte[] InitAccepted(byte index, byte group, string reservations, string userId) =>
            new Packet().B((byte)ServerResponse.Accepted).B(index).B(group).S(reservations).S(userId).ToArray();

        // Error is sent wrapped (Error, Error); SquadDontFit carries the room's numbers.
        public static byte[] InitRefused(ServerResponse reason, byte playersInRoom, byte squadSize, byte reserved)
        {
            Packet p = new Packet();
            if (reason == ServerResponse.SquadDontFit)
            {
                return p.B((byte)ServerResponse.SquadDontFit).B(playersInRoom).B(squadSize).B(reserved).ToArray();
            }
            return p.B((byte)ServerResponse.Error).B((byte)ServerResponse.Error).ToArray();
        }

        public static byte[] WorldState(ServerRoom room, ServerPlayer self, Vector3 spawn, Vector3 planeStart, Vector3 planeEnd, float countdownLeft)
        {
            Packet p = new Packet().B(self.Index).B(self.Group).S(self.Name).S(self.UserId).V3(spawn);
            p.B((byte)room.Players.Count);
            foreach (ServerPlayer o in room.Players)
            {
                p.B(o.Index).B(o.Group).S(o.Name).I(o.Weapon).Ints(o.Gear);
            }
            p.I(room.Loot.Count);
            foreach (ServerLoot l in room.Loot)
            {
                p.I(l.NetId).I(l.Type).I(l.Quantity).V3(l.Position);
            }
            p.I(room.Cars.Count);
            foreach (ServerCar c in room.Cars)
            {
                p.I(c.CarType).I(c.CarIndex).Ints(c.SeatNetIndices).B((byte)c.Parts.Count);
                foreach (KeyValuePair<byte, float> part in c.Parts)
                {
                    p.B(part.Key).F(part.Value).S(part.Key < c.PartNames.Length ? c.PartNames[part.Key] : "Part" + part.Key);
                }
            }
            p.F(room.TimeOfDay).F(room.TimeBeforeFirstRing).F(room.RingBaseTime).B((byte)room.RingSizes.Length);
            for (int i = 0; i < room.RingSizes.Length; i++)
            {
                p.F(room.RingSizes[i]).F(room.RingSpeeds[i]);
            }
            p.I(room.Lives).U16(room.KillsToWin).B((byte)room.State);
            if (room.State == GameState.CountDown)
            {
                p.F(countdownLeft);
            }
            else if (room.State == GameState.Flying || room.State == GameState.Started)
            {
                p.V3(planeStart).V3(planeEnd);
            }
            return p.ToArray();
        }

        public static byte[] OtherJoined(ServerPlayer o) => new Packet().B(o.Index).B(o.Group).S(o.Name).S(o.UserId).Ints(o.Gear).ToArray();

        public static byte[] Leave(byte index, bool destroy) => new Packet().B(index).Bool(destroy).ToArray();

        public static byte[] OnFootEntry(ServerPlayer o) =>
            new Packet().B(o.Index).B((byte)DrivingState.None).V3(o.Position).F(o.RotX).F(o.RotY).Bool(o.Ads)
                .V3(o.MoveDir).B(o.MoveFlags).ToArray();

        public static byte[] SeatEntry(ServerPlayer o) =>
            new Packet().B(o.Index).B((byte)DrivingState.OnSeat).V3(o.Position).F(o.RotX).F(o.RotY).Bool(false)
                .V3(Vector3.zero).B(0).ToArray();

        public static byte[] CarEntry(ServerPlayer o, Vector3 pos, Quaternion rot, Vector3 input, byte carState) =>
            new Packet().B(o.Index).B((byte)(DrivingState.CarUpdate | DrivingState.OnSeat)).V3(pos).Q(rot).V3(input)
                .F(o.RotX).F(o.RotY).B(carState).ToArray();

        public static byte[] TempCarEntry(int carIndex, Vector3 pos, Quaternion rot) => new Packet().I(carIndex).V3(pos).Q(rot).ToArray();

        public static byte[] PlayerUpdate(List<byte[]> entries, List<byte[]> tempCars)
        {
            Packet p = new Packet().B((byte)entries.Count);
            entries.ForEach(e => p.Raw(e));
            p.B((byte)tempCars.Count);
            tempCars.ForEach(e => p.Raw(e));
            return p.ToArray();
        }

        public static byte[] GameStateChanged(GameState state, float countdown, Vector3 start, Vector3 end, float timeOfDay, byte winner)
        {
            Packet p = new Packet().B((byte)state);
            switch (state)
            {
                case GameState.CountDown:
                    p.F(countdown);
                    break;
                case GameState.Flying:
                    p.V3(start).V3(end).F(timeOfDay);
                    break;
                case GameState.Ended:
                    p.B(winner);
                    break;
            }
            return p.ToArray();
        }

        public static byte[] PickupWeapon(byte index, ServerLoot loot, byte slot) =>
            new Packet().B(index).I(loot.NetId).I(loot.Type).I(loot.Quantity).B(slot).ToArray();

        public static byte[] ItemDrop(ServerLoot loot) => new Packet().I(loot.NetId).I(loot.Type).I(loot.Quantity).V3(loot.Position).ToArray();

        public static byte[] ThrowItem(byte thrower, ServerLoot loot, Vector3 force) =>
            new Packet().B(thrower).I(loot.NetId).I(loot.Type).I(loot.Quantity).V3(loot.Position).V3(force).ToArray();

        public static byte[] IndividualLoot(Vector3 pos, List<ServerLoot> items)
        {
            Packet p = new Packet().U16((ushort)items.Count).V3(pos);
            items.ForEach(l => p.I(l.NetId).I(l.Type).I(l.Quantity));
            return p.ToArray();
        }

        public static byte[] LootRemove(int netId) => new Packet().I(netId).ToArray();

        public static byte[] AllWeapons(List<ServerLoot> loot)
        {
            Packet p = new Packet().I(loot.Count);
            loot.ForEach(l => p.I(l.NetId).I(l.Type).V3(l.Position));
            return p.ToArray();
        }

        public static byte[] WeaponSpawn(ServerLoot loot) => new Packet().I(loot.NetId).I(loot.Type).V3(loot.Position).ToArray();

        public static byte[] ChangeWeapon(ServerPlayer o) =>
            new Packet().B(o.Index).B((byte)o.Equip[3]).I(o.Equip[0]).I(o.Equip[1]).I(o.Equip[2]).Ints(o.Attachments).ToArray();

        public static byte[] FireUse(byte index, byte mode, Vector3 pos, Quaternion dir)
        {
            Packet p = new Packet().B(index).B(mode);
            if ((mode & (byte)FiringMode.HasShootData) != 0)
            {
                p.V3(pos).Q(dir);
            }
            return p.ToArray();
        }

        public static byte[] PlayerDamage(byte victim, byte inflicter, float health, bool downed, Vector3 dir, Vector3 force, byte body, byte forceMode) =>
            new Packet().B(victim).B(inflicter).F(health).Bool(downed).V3(dir).V3(force).B(body).B(forceMode).ToArray();

        public static byte[] PlayerEffect(byte victim, byte effect, float multiplier) => new Packet().B(victim).B(effect).F(multiplier).ToArray();

        public static byte[] ConsumeItem(byte index, float health) => new Packet().B(index).F(health).ToArray();

        public static byte[] Revive(ReviveState state, byte revived, byte reviver, byte startHealth)
        {
            Packet p = new Packet().B((byte)state).B(revived).B(reviver);
            if (state == ReviveState.Start)
            {
                p.B(startHealth);
            }
            return p.ToArray();
        }

        public static byte[] PlayerDead(byte dead, byte killer, byte spectate, string name, int weapon) =>
            new Packet().B(dead).B(killer).B(spectate).S(name).I(weapon).ToArray();

        public static byte[] TeamDead(byte team, byte placement, List<ServerPlayer> members)
        {
            Packet p = new Packet().B(team).B(placement).B((byte)members.Count);
            members.ForEach(m => p.B(m.Index).B(m.KilledBy));
            return p.ToArray();
        }

        public static byte[] Respawn(ServerPlayer o) => new Packet().B(1).B(o.Index).B(o.Index).F(o.Health).V3(o.Position).ToArray();

        public static byte[] SeatPlayer(byte index, int carIndex, int seatIndex, SeatAction action, Vector3 pos, Quaternion rot)
        {
            Packet p = new Packet().B(index).I(carIndex).I(seatIndex).B((byte)action);
            if (action == SeatAction.GetIn)
            {
                p.V3(pos).Q(rot);
            }
            return p.ToArray();
        }

        public static byte[] CarDamage(byte part, int carIndex, float health) => new Packet().B(part).I(carIndex).F(health).ToArray();

        public static byte[] Marker(byte sender, MarkerActionType type, Vector3 pos, Vector3 normal)
        {
            Packet p = new Packet().B(sender).B((byte)type);
            if (type == MarkerActionType.Add)
            {
                p.V3(pos).V3(normal);
            }
            return p.ToArray();
        }

        public static byte[] Message(byte sender, string text) => new Packet().B(sender).S(text).ToArray();

        public static byte[] MessageThrow(ServerPlayer o, string text) =>
            new Packet().B(o.Index).V3(o.Position).F(o.RotX).F(o.RotY).S(text).ToArray();

        public static byte[] GearChange(ServerPlayer o) => new Packet().B(o.Index).Ints(o.Gear).ToArray();

        public static byte[] AirDropStart(byte index, Vector3 start, Vector3 velocity) => new Packet().B(index).V3(start).V3(velocity).ToArray();

        public static byte[] Vector(Vector3 v) => new Packet().V3(v).ToArray();

        public static byte[] PlayerLand(byte index, Vector3 pos) => new Packet().B(index).V3(pos).ToArray();

        public static byte[] Float(float v) => new Packet().F(v).ToArray();

        public static byte[] RingTime(float elapsed) => new Packet().B(0).F(elapsed).ToArray();

        public static byte[] RingSet(byte state, Vector3 pos, float size) => new Packet().B(1).B(state).V3(pos).F(size).ToArray();

        public static byte[] AntiCheat(byte[] key, ulong cacheState) => new Packet().I(key.Length).Raw(key).U64(cacheState).ToArray();

        // One player's full state, as CHUNK_ENTERED and CHUNK_DOOR_ENTRY carry it.
        private static void WriteChunkPlayer(Packet p, ServerPlayer o, bool withSkydiving)
        {
            p.B(o.Index).B(o.State).I(o.Weapon).F(o.Health).Bool(o.Down);
            if (withSkydiving)
            {
                p.Bool(o.Skydiving);
            }
            p.Ints(o.Gear).I(o.Equip[0]).I(o.Equip[1]).I(o.Equip[2]).I(o.Equip[3]).B((byte)o.Attachments.Length);
            foreach (int a in o.Attachments)
            {
                p.I(a);
            }
        }

        public static byte[] ChunkEntered(ServerPlayer o, ServerCar car)
        {
            Packet p = new Packet();
            WriteChunkPlayer(p, o, true);
            if (car == null)
            {
                return p.B((byte)DrivingState.None).ToArray();
            }
            return p.B((byte)DrivingState.OnSeat).I(car.CarIndex).Raw(car.Occupants).ToArray();
        }

        public static byte[] ChunkDoorEntry(byte forIndex, List<ServerPlayer> players, List<ServerLoot> loot, List<ServerCar> cars)
        {
            Packet p = new Packet().B(forIndex).B((byte)players.Count).U16((ushort)loot.Count).U16((ushort)cars.Count);
            players.ForEach(o => WriteChunkPlayer(p, o, false));
            loot.ForEach(l => p.I(l.NetId).I(l.Type).I(l.Quantity).V3(l.Position));
            cars.ForEach(c => p.I(c.CarIndex).F(c.Health).V3(c.Position).Q(c.Rotation).Raw(c.Occupants));
            return p.ToArray();
        }

        public static byte[] ChunkDoorExit(byte forIndex, List<ServerPlayer> players, List<ServerLoot> loot, List<ServerCar> cars)
        {
            Packet p = new Packet().B(forIndex).B((byte)players.Count).U16((ushort)loot.Count).U16((ushort)cars.Count);
            players.ForEach(o => p.B(o.Index));
            loot.ForEach(l => p.I(l.NetId));
            cars.ForEach(c => p.I(c.CarIndex));
            return p.ToArray();
        }

        public static byte[] ChunkLeft(byte whoLeft, List<ServerPlayer> players)
        {
            Packet p = new Packet().B(whoLeft).B((byte)players.Count);
            players.ForEach(o => p.B(o.Index));
            return p.ToArray();
        }
    }
}
