// Part of the Dialoguer stand-in (not the Dialoguer library): a hidden object whose Update advances the
// wait phases of the running dialogue on the engine's frame loop.
using UnityEngine;

namespace DialoguerCore
{
    public sealed class DialoguerRunner : MonoBehaviour
    {
        private static DialoguerRunner runner;

        internal static void Ensure()
        {
            if (!runner)
            {
                GameObject go = new GameObject("Dialoguer Runner");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DialoguerRunner>();
            }
        }

        void Update()
        {
            Dialoguer.Tick(Time.deltaTime);
        }
    }
}
