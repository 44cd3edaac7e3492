using System;
using System.Collections.Generic;
using System.Globalization;
using GameServer;
using Landfall.Network;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Host
{
    // What the engine does around the game's scripts: scenes, assets, the server, the frames.
    public static class Game
    {
        public static StandInGameServer Server { get; private set; }

        public static bool QuitRequested
        {
            get { return Application.QuitRequested; }
        }

        public static void Start()
        {
            if (Environment.GetEnvironmentVariable("REGION_HOST") == null)
            {
                Environment.SetEnvironmentVariable("REGION_HOST", "127.0.0.1");
            }
            EngineLoop.Reset();
            Assets.Register();
            SceneManager.RegisterScene(MenuScene.Index, MenuScene.Name, MenuScene.Build);
            SceneManager.RegisterScene(MatchScene.Index, MatchScene.Name, MatchScene.Build);
            SceneManager.RegisterScene(BrawlScene.Index, BrawlScene.Name, BrawlScene.Build);
            SceneManager.RegisterScene(PlaygroundScene.Index, PlaygroundScene.Name, PlaygroundScene.Build);
            SceneManager.RegisterScene(WorldScene.Index, WorldScene.Name, WorldScene.Build);
            SceneManager.RegisterScene(ArmoryScene.Index, ArmoryScene.Name, ArmoryScene.Build);
            SceneManager.RegisterScene(ArmoryScene.DebugIndex, ArmoryScene.DebugName, ArmoryScene.BuildDebug);
            ModuleScenes.Register();
            Server = StandInGameServer.Start();
            Server.SpawnPosition = MatchScene.SpawnPoint;
            SceneManager.LoadScene(MenuScene.Index);
            Frames(1);
        }

        public static void Stop()
        {
            if (Server != null)
            {
                Server.Stop();
                Server = null;
            }
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
            {
                EngineLoop.Frame();
            }
        }

        public static void Seconds(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end && !QuitRequested)
            {
                EngineLoop.Frame();
            }
        }

        public static string StateLine()
        {
            string connection = PhotonServerConnector.Client == null ? "Offline" : PhotonServerConnector.Client.State.ToString();
            string player = "none";
            if (Player.localPlayer != null)
            {
                Vector3 position = BodyPosition(Player.localPlayer);
                PlayerDeath death = Player.localPlayer.GetComponent<PlayerDeath>();
                Holding holding = Player.localPlayer.GetComponent<Holding>();
                player = string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}) health {3:F0} holding {4}",
                    position.x, position.y, position.z, death != null ? death.health : 0f,
                    holding != null && holding.heldObject != null ? holding.heldObject.name : "nothing");
                // The worn gear's damage factors (EquipableGear, 1 with none).
                Player me = Player.localPlayer;
                if (me.bodyDamagable != null && me.headDamagable != null)
                {
                    player += string.Format(CultureInfo.InvariantCulture, " armour {0:F2} helmet {1:F2}", me.bodyDamagable.armorFactor, me.headDamagable.armorFactor);
                }
                player += DownOrDead(death);
            }
            Camera camera = Camera.main;
            return "state: scene " + SceneManager.GetActiveScene().name + " | connection " + connection + " | player " + player +
                (camera != null ? " | fov " + camera.fieldOfView.ToString("F0", CultureInfo.InvariantCulture) : string.Empty) +
                " | cursor " + (Cursor.visible ? "shown" : "hidden");
        }

        // The state line, then one line a player other than the local one.
        public static List<string> StateLines()
        {
            List<string> lines = new List<string> { StateLine() };
            foreach (Player other in Object.FindObjectsOfType<Player>())
            {
                if (other == Player.localPlayer || !other.gameObject.activeInHierarchy)
                {
                    continue;
                }
                PlayerDeath death = other.GetComponent<PlayerDeath>();
                lines.Add("other: " + other.name + " " + Vector(BodyPosition(other)) +
                    " health " + (death != null ? death.health : 0f).ToString("F0", CultureInfo.InvariantCulture) +
                    DownOrDead(death));
            }
            return lines;
        }

        // Where a player's body is: its hip (the root stays where it spawned).
        private static Vector3 BodyPosition(Player player)
        {
            Hip hip = player.GetComponentInChildren<Hip>();
            return (hip != null ? hip.transform : player.transform).position;
        }

        private static string DownOrDead(PlayerDeath death)
        {
            return death != null && death.dead ? " dead" : death != null && death.isDown ? " down" : string.Empty;
        }

        // What a look at one object shows: active flag, place, turn and size, and a graphic's alpha or a camera's field of view.
        public static string LookLine(GameObject target)
        {
            Transform t = target.transform;
            string line = "look: " + target.name + " " + (target.activeSelf ? "active" : "inactive") + " position " + Vector(t.position) +
                " rotation " + Vector(t.eulerAngles) + " scale " + Vector(t.localScale);
            UnityEngine.UI.Graphic graphic = target.GetComponent<UnityEngine.UI.Graphic>();
            if (graphic != null)
            {
                line += " alpha " + graphic.color.a.ToString("F2", CultureInfo.InvariantCulture);
            }
            Camera camera = target.GetComponent<Camera>();
            if (camera != null)
            {
                line += " fov " + camera.fieldOfView.ToString("F0", CultureInfo.InvariantCulture);
            }
            ParticleSystem particles = target.GetComponent<ParticleSystem>();
            if (particles != null)
            {
                line += particles.isPlaying ? " playing" : " stopped";
            }
            return line;
        }

        private static string Vector(Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", v.x, v.y, v.z);
        }
    }
}
