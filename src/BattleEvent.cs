/*
 * Defines GameEvent payloads that carry battle data: attacker, defenders, commands, a spawned
 * magic object or battler lists. Each constructor only stores its arguments, except TimedDefEvent,
 * which also changes the attacker.
 */
using System.Collections.Generic;
using Calberix.battle;

public class TimedHitEvent : GameEvent{
	public Battler Attacker;
	public Battler[] Defenders;
	public BattleCommand command;

	public TimedHitEvent(Battler attacker,List<Battler> defenders,BattleCommand c){
		Attacker = attacker;
		// ToArray copies the list, so later changes to the caller's list do not reach this event.
		Defenders = defenders.ToArray();
		command = c;

	} 
}
public class TimedDefEvent : GameEvent{
	public Battler Attacker;	
	public Battler Defender;

	public TimedDefEvent(Battler attacker,Battler defender){
		Attacker = attacker;
		Defender = defender;

		// Constructing this event sets the attacker's isTimeHit flag, even if the event is never
		// raised.
		Attacker.isTimeHit = true;
	} 
}

public class TimedHitFinishedEvent : GameEvent{
	public Battler Attacker;	
	public Battler[] Defenders;

	public TimedHitFinishedEvent(Battler attacker,Battler[] defenders){
		Attacker = attacker;
		// The array is stored by reference, so the caller and the event share it.
		Defenders = defenders;
	} 
}
public class CastEvent : GameEvent{
	public BattleCommand command;	

	public CastEvent(BattleCommand c){
		command = c;
	} 
}
public class StartCastEvent : GameEvent{
	public BattleCommand command;	

	public StartCastEvent(BattleCommand c){
		command = c;
	} 
}

public class EndCastEvent : GameEvent{
	public BattleCommand command;
	public UnityEngine.GameObject magic;
	 
	public EndCastEvent(BattleCommand c,UnityEngine.GameObject m){
		command = c;
		magic = m;
	} 
}

public class GenerateTurnEvent : GameEvent{
	public List<Battler>  battlers;

	public GenerateTurnEvent( List<Battler> b ){
		// The list is stored by reference, not copied.
		battlers = b;
	} 
}

public class InitTurnEvent : GameEvent{
	public List<Battler>  battlers;

	public InitTurnEvent( List<Battler> b ){
		battlers = b;
	} 
}
