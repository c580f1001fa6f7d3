// Layouts of the tracing scenes Write_6 to Write_10 and the turnip prefab.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterNumbers6To10()
        {
        }
    }
}
