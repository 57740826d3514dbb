/*
 * Decides whether a given GameObject counts as an active component.
 */
using UnityEngine;

namespace Lib.Ui
{
    public interface IComponentResolver
    {
        bool IsComponentActive(GameObject go);
    }
}
