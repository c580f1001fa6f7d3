// Layouts of the puzzle scenes Write_Ping and Write_Ping1 and their end prefabs.
// The box (or rocket) stands at (3, -1); the four pieces lie beside it at (1.5 + i, -3) (i = 0..3)
// and, once it opens, are dragged to their slots around the number's outline at (-3, 0.5):
// collision_1 (-3.5, 1), collision_2 (-2.5, 1), collision_3 (-3.5, 0), collision_4 (-2.5, 0).
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        static void RegisterPuzzles()
        {
            EngineHost.RegisterScene("Write_Ping", () =>
            {
                Add<SpriteRenderer>(Obj("magic_box_bg"));
                PuzzleScene("MagicBox");
                Add<Write_Pin>(Obj("Write_Pin"));
            });
            EngineHost.RegisterScene("Write_Ping1", () =>
            {
                PuzzleScene("Rocket");
                Add<ParticleSystem>(Obj("Lightning", 3, -1));
                Add<Write_Pin_1>(Obj("Write_Pin_1"));
            });
            EndPrefab<GiftTouched>("EndGift");
            EndPrefab<BubbbleTouche>("EndBubble");
            EndPrefab<RocketTouched>("EndRocket");
            EndPrefab<PaoTouched>("EndPao");
        }

        static void PuzzleScene(string box)
        {
            MainCamera();
            for (int i = 1; i <= 10; i++) Armature(Obj("ani_" + i, -9, -2));
            for (int i = 0; i <= 10; i++) Add<SpriteRenderer>(Obj("pinnum_tip_" + i, -3, 0.5f));
            Add<SpriteRenderer>(Armature(Obj(box, 3, -1)).gameObject);
            System.Type[] slots = { typeof(Pin_Collision_1), typeof(Pin_Collision_2), typeof(Pin_Collision_3), typeof(Pin_Collision_4) };
            for (int i = 0; i < 4; i++)
            {
                GameObject pin = Obj("pin_" + (i + 1), 1.5f + i, -3);
                Add<SpriteRenderer>(pin);
                Add<Rigidbody2D>(pin).simulated = false;
                Circle(pin, 0.4f);
                GameObject slot = Obj("collision_" + (i + 1), -3.5f + i % 2, 1 - i / 2);
                Box(slot, 0.6f, 0.6f);
                slot.AddComponent(slots[i]);
            }
            Armature(Obj("star", -3, 0.5f));
            Armature(Obj("guangquan", -3, 0.5f));
            Add<ParticleSystem>(Obj("breakEffect", 3, -1));
            Add<SpriteRenderer>(Obj("game_mask"));
            Obj("Edge_1", 0, 3.84f);
            Obj("Edge_2", 0, -3.84f);
            Audio("AudioPlayerWalk");
        }

        // A gift, bubble, rocket or pao: tapped anywhere within 1.6 of its centre.
        static void EndPrefab<T>(string name) where T : MonoBehaviour
        {
            EngineHost.RegisterPrefab("Prefabs/" + name, () =>
            {
                GameObject go = new GameObject(name);
                Armature(go);
                Add<Rigidbody2D>(go);
                Circle(go, 1.6f);
                Add<T>(go);
                return go;
            });
        }
    }
}
