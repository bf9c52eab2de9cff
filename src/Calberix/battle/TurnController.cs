/*
 * Adds each living battler's AGI to its ReactSpeed once per frame until one reaches a threshold,
 * then passes the battlers to onDone sorted by ReactSpeed. initSpeed sets the list and the
 * threshold; the caller then runs updateSpeed as a coroutine, which ends after onDone fires.
 * regenerateSpeed subtracts the threshold from the battlers that reached it and computes a new
 * one, after which updateSpeed has to be started again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RAIN.BehaviorTrees;
using UnityEngine;

namespace Calberix.battle
{
    public class TurnController
    {
        public delegate void OnDone(List<Battler> list);

        public delegate void OnInited();

        private float averageAGI = 0;
        private float maxSpeed=0;
        private bool hitMax = false;
        private bool inited = false;

        /// <summary>
        /// Replaced by a new sorted list when a round finishes, so after onDone it is no longer the
        /// list given to initSpeed.
        /// </summary>
        private List<Battler> battlerList = new List<Battler>();

        public event OnDone onDone;

        public event OnInited onInited;

        public float AverageAGI
        {
            get { return averageAGI; }
        }

        public float MaxSpeed
        {
            get { return maxSpeed; }
        }

        public void initSpeed(List<Battler> bat)
        {
            battlerList = bat;
            initValue();
        }

        public void SetBattlerList(List<Battler> bat) { 
        battlerList = bat;
        }

        /// <summary>
        /// Uses the finished round's threshold: each living battler in ba at or above it loses that
        /// amount, truncated to int. With threshold 60 and speeds 60, 40 and 20, the result is 0,
        /// 40 and 20. The new threshold is computed from battlerList, not ba.
        /// </summary>
        public void regenerateSpeed(List<Battler> ba)
        {
            List<Battler> sortedBattlerList = (from x in ba
                where x.ReactSpeed >= maxSpeed
                select x).ToList();

            foreach (Battler battler in sortedBattlerList)
            {
                if (battler.BattlerState != BattlerState.Dead)
                    battler.ReactSpeed -= (int)maxSpeed;
            }

            hitMax = false;
            initValue();
        }


        /// <summary>
        /// The threshold equals the sum of living battlers' AGI, while the average divides that sum
        /// by the full count including the dead. AGI 10, 20 and 30 with the 30 dead gives a sum of
        /// 30, an average of 10 and a threshold of 30. An empty list makes both NaN.
        /// </summary>
        private void initValue()
        {
            float AGI = 0f;

            foreach (Battler a in battlerList)
            {
                if (a.BattlerState != BattlerState.Dead)
                    AGI += a.Character.GetAttribute(core.Attribute.AGI);
            }

            averageAGI = AGI / battlerList.Count;
            maxSpeed = averageAGI * battlerList.Count;
            inited = true;

            if (onInited != null)
            {
                onInited();
            }
        }

        /// <summary>
        /// One frame of the round. Every living battler gains its AGI even after another crosses
        /// the threshold in the same pass, and the sort and onDone follow on the next frame. With
        /// AGI 10, 20 and 30 and threshold 60, speeds go 10/20/30, then 20/40/60, and the next
        /// frame orders them 60, 40, 20.
        /// </summary>
        private void calculateSpeed()
        {
            if (!hitMax)
            {
                for (int i = 0; i < battlerList.Count; i++)
                {
                    if (battlerList[i].BattlerState == BattlerState.Dead)
                        continue;
                    int AGI = battlerList[i].Character.GetAttribute(core.Attribute.AGI);
                    battlerList[i].ReactSpeed += AGI;

                    if (battlerList[i].ReactSpeed >= maxSpeed)
                        hitMax = true;
                }
            }
            else
            {
                // OrderBy is stable, so battlers with equal ReactSpeed keep their list order.
                battlerList = (from x in battlerList
                    orderby x.ReactSpeed descending
                    select x).ToList();

                sendEvent();
                inited = false;
            }
        }

        /// <summary>
        /// Battlers with equal ReactSpeed get the same BattleTurn, counting distinct speeds from
        /// the highest: speeds 60, 60 and 40 give turns 0, 0 and 1.
        /// </summary>
        private void groupBySpeed(List<Battler> list)
        {
            var withoutGroups = from x in list
                group x by x.ReactSpeed into g
                orderby g.Key descending
                select g;

            int index = 0;
            foreach (var groupByValue in withoutGroups)
            {
                foreach (Battler battler in groupByValue)
                {
                    battler.BattleTurn = index;
                }

                index++;
            }
        }

        private void sendEvent()
        {
            if (onDone != null)
                onDone(battlerList);
        }

        /// <summary>
        /// Calls calculateSpeed once per frame while inited is set. It exits at once if no round
        /// has been initialised.
        /// </summary>
        public IEnumerator updateSpeed()
        {
            while (inited)
            {
                calculateSpeed();
                yield return null;
            }
        }
    }
}
