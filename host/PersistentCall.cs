// The editor's persistent calls of a prefab's button (onClick entries saved in the asset), which the engine stand-in
// does not keep: on waking, each copy adds to its button a call of the named method on its own target. Instantiate
// maps Button and Target to the copy's own objects, as Unity maps a prefab's references.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class PersistentCall : MonoBehaviour
{
    public Button Button;
    public MonoBehaviour Target;
    public string Method;
    /// <summary>An int argument the call passes, as the editor's call with an int parameter does.</summary>
    public bool HasArgument;
    public int Argument;

    void Awake()
    {
        System.Type[] parameters = HasArgument ? new[] { typeof(int) } : System.Type.EmptyTypes;
        MethodInfo method = Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameters, null);
        MonoBehaviour target = Target;
        object[] arguments = HasArgument ? new object[] { Argument } : null;
        Button.onClick.AddListener(() => method.Invoke(target, arguments));
    }

    /// <summary>Adds the call to a button of a prefab being built.</summary>
    public static void On(Button button, MonoBehaviour target, string method)
    {
        var call = button.gameObject.AddComponent<PersistentCall>();
        call.Button = button;
        call.Target = target;
        call.Method = method;
    }

    public static void On(Button button, MonoBehaviour target, string method, int argument)
    {
        On(button, target, method);
        var call = button.GetComponent<PersistentCall>();
        call.HasArgument = true;
        call.Argument = argument;
    }
}
