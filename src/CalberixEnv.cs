/// <summary>
/// Which build the game runs as. A shipped game is Production.
/// </summary>
[System.Serializable]
public class CalberixEnv
{
    public enum Type
    {
        Production,
        Dev
    }

    public Type type = Type.Production;
}
