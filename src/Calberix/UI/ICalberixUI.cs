/*
 * A UI contract whose only member is a parameterless Init method.
 */
using UnityEngine;

namespace Calberix.UI
{
    public interface ICalberixUI
    {
        void Init();
    }
}
