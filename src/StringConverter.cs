using UnityEngine;

/*
 
StringConverter adalah sebagai kelas untuk penggunaan Unity Editor.
 
*/

[ExecuteInEditMode]
public class StringConverter : MonoBehaviour
{
    public string KeyString;
    public int SymbolValue;

    /// <summary>
    /// Runs in the editor as well, recomputing SymbolValue from KeyString every frame while it is
    /// non-empty.
    /// </summary>
    void Update()
    {
        if( KeyString != string.Empty && KeyString != string.Empty )
            SymbolValue = CalberixUtility.GetUniqueSymbol( KeyString );
    }
}
