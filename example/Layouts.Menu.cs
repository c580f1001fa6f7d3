// Layouts of the menu scenes: NumStart, Write_Main with its panels, Write_Loading, Write_Learn.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterMenu()
        {
            EngineHost.RegisterScene("NumStart", () =>
            {
                MainCamera();
                Armature(Obj("qidong"), "1");
                Add<NumStart>(Obj("NumStart"));
            });
            EngineHost.RegisterScene("Write_Loading", () =>
            {
                MainCamera();
                Add<Write_Loading>(Obj("Write_Loading"));
            });
        }
    }
}
