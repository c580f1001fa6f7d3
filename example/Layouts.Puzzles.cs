// Layouts of the puzzle scenes Write_Ping and Write_Ping1 and their end prefabs.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterPuzzles()
        {
        }
    }
}
