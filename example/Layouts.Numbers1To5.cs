// Layouts of the tracing scenes Write_1 to Write_5.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterNumbers1To5()
        {
        }
    }
}
