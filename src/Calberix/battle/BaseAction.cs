/*
 * Base for battle actions. Each initAction overload resets the state flags and stores the command
 * and its attacker, ignoring any extra speed or pose arguments. Update is a coroutine that
 * subclasses override. sendDoneAct raises onDoneAct at most once per initialisation, because only
 * initAction clears the sent flag.
 */
using UnityEngine;
using System.Collections;

namespace Calberix.battle
{
	[System.Serializable]
	public class BaseAction
	{
		/// <summary>
		/// resetState comes straight from sendDoneAct, which defaults it to true.
		/// </summary>
		public delegate void OnDoneAct( bool resetState );

		public event OnDoneAct onDoneAct;

		protected BattleCommand command;
		protected Battler attacker;

		protected bool onUpdate;

		protected bool onExecuted;

		protected bool onDone;
		private bool _doneEventSended;

		public virtual void initAction(BattleCommand com)
		{
			onExecuted = false;
			command = com;
			attacker = com.attacker;
			onUpdate = true;
			onDone = false;

			_doneEventSended = false;
		}

		public virtual void initAction(BattleCommand com, float speed)
		{
			onExecuted = false;
			command = com;
			attacker = com.attacker;
			onUpdate = true;
			onDone = false;

			_doneEventSended = false;
		}

		public virtual void initAction(BattleCommand com, float speed , Vector3 oriPos , Quaternion oriRot )
		{
			onExecuted = false;
			command = com;
			attacker = com.attacker;
			onUpdate = true;
			onDone = false;

			_doneEventSended = false;
		}

		public virtual IEnumerator Update()
		{
            yield return null;
		}

		protected void sendDoneAct( bool resetState = true )
		{
			if ( !_doneEventSended )
			{
				_doneEventSended = true;
				if (onDoneAct != null)
					onDoneAct(resetState);
			}
		}
	}
}
