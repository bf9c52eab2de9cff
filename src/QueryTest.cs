/*
 * Runs a database query each time the component is enabled, in the editor as well as in play mode,
 * and keeps the returned Buff array in the serialized result field. tipe chooses which where field
 * is boxed and passed as the condition value.
 */
using Calberix.database;
using UnityEngine;
 
[ExecuteInEditMode]
public class QueryTest : MonoBehaviour
{
    [SerializeField]
    private string fromDatabase;
    [SerializeField]
    private string[] variableName;
    [SerializeField]
    private Condition condition;
 
    [SerializeField]
    private int tipe;
    [SerializeField]
    private string whereString;
    [SerializeField]
    private int whereInt;
    [SerializeField]
    private float whereFloat;
    [SerializeField]
    private bool whereBool;
 
    [SerializeField]
    private Buff[] result = new Buff[0];
 
    void OnEnable()
    {
        object value;
        switch (tipe)
        {
            case 1:
                value = whereString;
                break;
            case 2:
                value = whereInt;
                break;
            case 3:
                value = whereFloat;
                break;
            // Any tipe other than 1, 2 or 3, including the default 0, sends whereBool.
            default:
                value = whereBool;
                break;
        }
        result = DatabaseQuery.Instance.Query<Buff>(fromDatabase, variableName, condition, value);
    }
}
