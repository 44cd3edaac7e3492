/*
 * Decodes game state messages that arrive as byte arrays, keeps the current state in a static
 * property, and passes each transition on to the server handler and, when one is assigned, the
 * static UI handler. GameStateChanged reads a one-byte state followed by a state-specific payload,
 * and from it drives the countdown, flight, door-opening and end-of-game steps. Run must be called
 * every frame so that a running countdown keeps lowering its tick and reporting it to the UI. Ring
 * settings and network marker events are forwarded to the server handler and to a MarkerHandler
 * looked up in the scene at construction.
 */
using UnityEngine;
using System.IO;

namespace Landfall.Network
{
    /// <summary>
    /// Settings that Ring Spawner uses to spawn the different Ring Wave
    /// </summary>
    public class RingSettings
    {
        public RingSettings(float waitUntilSpawn, float[] sizes, float[] speeds, float baseTime)
        {
            SpawnWaitTime = waitUntilSpawn;
            Sizes = sizes;
            Speeds = speeds;
            BaseTime = baseTime;
        }

        public float SpawnWaitTime { get; private set; }
        public float BaseTime { get; private set; }
        public float[] Sizes { get; private set; }
        public float[] Speeds { get; private set; }
    }

    public class ClientGameHandler
    {
        /// <summary>
        /// Static, so every instance shares it; GameStateChanged and ForceGameState both overwrite
        /// it.
        /// </summary>
        public static GameState CurrentGameState { get; set; }

        public PhotonServerHandler m_ServerHandler;

        /// <summary>
        /// Holds the length of the last countdown received; StartCountDown replaces it before
        /// copying it into the tick.
        /// </summary>
        float COUNT_DOWN = 20;
        MarkerHandler m_MarkerHandler;
        float m_CountDownTick;
        RingSettings m_RingSettings;

        public static GameUIHandler UIHandler { get; set; }

        public ClientGameHandler(PhotonServerHandler serverHandler)
        {
            m_ServerHandler = serverHandler;
            CurrentGameState = GameState.WaitingForPlayers;
            // Looked up only once here, so a MarkerHandler created later is not picked up.
            m_MarkerHandler = Object.FindObjectOfType<MarkerHandler>();
            
        }

        public static void AssignGameUIHandler(GameUIHandler handler)
        {
            UIHandler = handler;
        }

        public void Run()
        {
            if (CurrentGameState == GameState.CountDown)
            {
                // The tick is only ever decreased and is not clamped, so it keeps falling below
                // zero until a new state leaves CountDown; starting from 20 at a steady 60 fps, it
                // reads about 19 after one second.
                m_CountDownTick = m_CountDownTick - Time.deltaTime;

                if (UIHandler != null)
                {
                    UIHandler.OnCountdownTick(m_CountDownTick);
                }
            }
        }

        public void GameStateChanged(byte[] gamestateData)
        {

            GameState current;
            using (MemoryStream stream = new MemoryStream(gamestateData))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // The first byte is always the state, and the bytes after it depend on that state.
                current = (GameState)reader.ReadByte();

                Debug.Log("Game State Changed! Old" + CurrentGameState.ToString() + " NEW: " + current.ToString());

                switch (current)
                {
                    case GameState.WaitingForPlayers:

                        // This compares against the previous state, because CurrentGameState is
                        // only updated after the switch.
                        if (CurrentGameState == GameState.CountDown)
                        {
                            StopCountDown();
                        }

                        if (UIHandler != null)
                        {
                            UIHandler.OnWaitingForPlayers();
                        }
                        
                        break;

                    case GameState.CountDown:
                        
                        // The CountDown payload is a single float giving the countdown length in
                        // seconds.
                        float val = reader.ReadSingle();
                        StartCountDown(val);
                        break;

                    case GameState.Flying:

                        // Start
                        Vector3 start;
                        start.x = reader.ReadSingle();
                        start.y = reader.ReadSingle();
                        start.z = reader.ReadSingle();

                        // End
                        Vector3 end;
                        end.x = reader.ReadSingle();
                        end.y = reader.ReadSingle();
                        end.z = reader.ReadSingle();

                        // Time of Day!
                        var time = reader.ReadSingle();
                        m_ServerHandler.UpdateTimeOfDay(time);

                        StopCountDown();
                        StartFlying(start, end);
                        // Flying is stored as Started, so later checks and transitions see Started
                        // rather than Flying.
                        current = GameState.Started;
                        break;
                    case GameState.Ended:
                        // The Ended payload is one byte handed to EndGame as the winner, and the
                        // state is stored as Ended.
                        byte winner = reader.ReadByte();
                        m_ServerHandler.EndGame(winner);
                        break;
                    case GameState.OpenDoors:
                        StopCountDown();
                        OpenDoors();
                        // Opening the doors also moves the stored state to Started.
                        current = GameState.Started;
                        break;
                }
            }
            // This is assigned after the switch so the cases can still read the old value; a state
            // the switch does not handle is stored with no other action.
            CurrentGameState = current;
        }

        void StartFlying(Vector3 start, Vector3 end)
        {
            m_ServerHandler.StartFlying(start, end);
        }

        void OpenDoors()
        {
            Debug.Log("Opening Doors...");
            m_ServerHandler.OpenDoors();
        }

        void StartCountDown(float cd)
        {
            COUNT_DOWN = cd;
            m_CountDownTick = COUNT_DOWN;

            if (UIHandler != null)
            {
                UIHandler.OnCountdownStart(m_CountDownTick);
            }


        }

        void StopCountDown()
        {

            if (UIHandler != null)
            {
                UIHandler.OnCountdownStop();
            }
        }

        /// <summary>
        /// Replaces the remaining tick and reuses OnCountdownStart to display it. The state is left
        /// unchanged, so Run only keeps counting if the state is already CountDown.
        /// </summary>
        public void ForceTick(float tick)
        {
            m_CountDownTick = tick;
            if (UIHandler != null)
            {
                UIHandler.OnCountdownStart(m_CountDownTick);
            }
        }

        public void Restart()
        {
            UIHandler.ResetUI();
            
        }

        /// <summary>
        /// The settings are kept in m_RingSettings and passed straight to the server handler.
        /// </summary>
        public void SetRingSettings(float timeBeforeFirstRing, float[] ringTimes, float[] ringSpeeds, float baseTime)
        {
            m_RingSettings = new RingSettings(timeBeforeFirstRing, ringTimes, ringSpeeds, baseTime);

            m_ServerHandler.SpawnRingIn(m_RingSettings);
        }

        /// <summary>
        /// Sets the state directly, with no payload and no countdown start or stop; only
        /// WaitingForPlayers also notifies the UI.
        /// </summary>
        public void ForceGameState(GameState currentGameState)
        {
            
            CurrentGameState = currentGameState;

            switch(CurrentGameState)
            {
                case GameState.WaitingForPlayers:

                    if(UIHandler != null)
                    {
                        UIHandler.OnWaitingForPlayers();
                    }

                    break;
            }
            
            
        }

        public void OnMarkerAdded(byte index, Vector3 pos, Vector3 normal)
        {
            // The byte index identifies the marker so that OnMarkerRemoved can later refer to the
            // same one.
            m_MarkerHandler.AddNetworkMarker(index, pos, normal);
        }

        public void OnMarkerRemoved(byte index)
        {
            m_MarkerHandler.RemoveNetworkMarker(index);
        }

		public void ConnectionProblem()
		{
            if(UIHandler)
            {
    			UIHandler.OnConnectionProblem();
            }
		}

		public void ConnectionProblemSolved()
		{
            if(UIHandler)
                UIHandler.OnConnectionProblemSolved();
		}
    }
}
