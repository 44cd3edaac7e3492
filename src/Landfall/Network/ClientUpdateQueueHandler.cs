using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using UnityEngine;



namespace Landfall.Network{
    public class ClientUpdateQueueHandler
    {

        //constants
        private const int THRESHOLD_VALUE = 5;
        private const float TICK_RATE = 40f;

        //rates
        private float m_RecieveRate; //how often should we handle messages

        //counters
        private float m_TickCounter = 0; //how long time has passed since last handled message


        //queue
        private Queue<EventData> m_MsgQueue;

        //functioncall
        System.Action<EventData> m_HandleAction;

        public ClientUpdateQueueHandler(System.Action<EventData> handleFunc)
        {
            m_MsgQueue = new Queue<EventData>();
            m_RecieveRate = 0.025f;
            m_TickCounter = 0;
            m_HandleAction = handleFunc;
        }

        public void Enque(EventData data)
        {
            m_MsgQueue.Enqueue(data);
            if(m_MsgQueue.Count >= THRESHOLD_VALUE)
            {
                Debug.LogError("UpdateQueue is: " + m_MsgQueue.Count + " BEHIND!");
                m_MsgQueue.Clear(); //if spiking, just clear the thing
            }
        }

        //*////////////////////////////////////////////////////////////////////////////
        //
        //  Handling
        //
        ////////////////////////////////////////////////////////////////////////////////
        //
        public void Run()
        {
            IncrementTick();
            CheckTickValue();
        }

        //increments tick
        private void IncrementTick()
        {
            m_TickCounter += Time.unscaledDeltaTime;
        }

        //checks if ticks has gone by, and we should handle another message
        private void CheckTickValue()
        {
            if(m_TickCounter >= m_RecieveRate)
            {
                if (m_MsgQueue.Count <= 0)
                {
                    ResetTickCounter();
                    return;
                }
                EventData dequeDA = m_MsgQueue.Dequeue();

                m_HandleAction(dequeDA);

                ResetTickCounter();
            }
        }

        //resets tick
        private void ResetTickCounter()
        {
            m_TickCounter = m_MsgQueue.Count * 0.005f;
        }

        
    }
}
