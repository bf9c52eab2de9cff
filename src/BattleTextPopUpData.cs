/// <summary>
/// Carries the arguments for one queued battle pop-up. ClassType records which constructor ran: 0
/// means Type holds an int hit type, and 1 means BatterType holds a BattlerType. Text, Crit and
/// trans are filled either way.
/// </summary>
public class BattleTextPopUpData
{
	public int ClassType;
	public string Text;
	public int Type;
	public bool Crit;
	public Calberix.battle.BattlerType BatterType;
	public UnityEngine.Transform trans;

	public BattleTextPopUpData(string text, int type, bool crit, UnityEngine.Transform transPos)
	{
		this.Text = text;
		this.Type = type;
		this.Crit = crit;
		this.ClassType = 0;
        this.trans = transPos;
	}

	public BattleTextPopUpData(string text, Calberix.battle.BattlerType type, bool crit, UnityEngine.Transform transPos)
	{
		this.Text = text;
		this.BatterType = type;
		this.Crit = crit;
		this.ClassType = 1;
        this.trans = transPos;
	}
}
