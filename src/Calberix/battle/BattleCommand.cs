using Calberix.core;
using System.Collections.Generic;
using UnityEngine;

namespace Calberix.battle
{
    /// <summary>
    /// The command that a player issued before or during the battle.
    /// It has a list of targets and the battle scene has to execute
    /// it based on the parameters given including command turn.
    /// </summary>
    [System.Serializable]
    public class BattleCommand
    {

        /// <summary>
        /// Turn on which the battle scene executes this command, set when the command is issued.
        /// </summary>
        public int commandTurn;

        /// <summary>
        /// The attacker of the action.
        /// </summary>
        public Battler attacker;

        /// <summary>
        /// The list of targets of the action.
        /// Usually one but some skills can give multiple targets
        /// </summary>
        public List<Battler> target = new List<Battler>();

        /// <summary>
        /// Grid cells aimed at, kept beside the battler list so area skills can target cells as
        /// well as battlers.
        /// </summary>
        public List<Vector2> GridTarget = new List<Vector2>();
        public BattlePlane targetPos;

        /// <summary>
        /// Is the attacker currently in the process of casting(bringing out the equipment)
        /// </summary>
        public bool isCasting;
        /// <summary>
        /// Is the command fully executed or still being executed
        /// </summary>
        public bool isExecuted;
        /// <summary>
        /// Is the attack completely done ?
        /// </summary>
        public bool isDone;
        /// <summary>
        /// Whether the command is currently in its timed-hit window.
        /// </summary>
        public bool onTimedHit;

        public GameObject magicCasted;

        /// <summary>
        /// The CommandData that is the parent of this command
        /// </summary>
        public CommandData commandData;

        /// <summary>
        /// Second battler taking part in the command alongside the attacker.
        /// </summary>
        public Battler batPartner;


    }

}
