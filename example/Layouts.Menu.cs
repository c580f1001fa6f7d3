// Layouts of the menu scenes: NumStart, Write_Main with its panels, Write_Loading, Write_Learn.
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Layouts
    {
        /// <summary>
        /// Each lambda builds its scene's objects or a prefab's panel when EngineHost asks for it;
        /// the prefab lambdas return the panel's root.
        /// </summary>
        static void RegisterMenu()
        {
            EngineHost.RegisterScene("NumStart", () =>
            {
                MainCamera();
                Armature(Obj("qidong"), "1");
                Add<NumStart>(Obj("NumStart"));
            });

            // The book: one tag at a time at (0, 0), book_left at (-5, 0), book_right at (5, 0).
            EngineHost.RegisterScene("Write_Main", () =>
            {
                MainCamera();
                Canvas();
                // All ten tags sit at the origin with 3 by 3 boxes; the book sides are 2 by 4
                // boxes five units either side.
                for (int i = 1; i <= 10; i++) Box(Obj("tag_" + i), 3, 3);
                Box(Obj("book_left", -5, 0), 2, 4);
                Box(Obj("book_right", 5, 0), 2, 4);
                foreach (string name in new[] { "TurnEffect", "showEffect", "loginEffect" }) Add<ParticleSystem>(Obj(name));
                Armature(Obj("OpeningBook"), "1");
                Add<SpriteRenderer>(Obj("page_num", 0, -3));
                // Write_Main is added after every other object of the scene and is handed the
                // audioDub source.
                Add<Write_Main>(Obj("Write_Main")).audioDub = Audio("audioDub");
            });

            EngineHost.RegisterScene("Write_Loading", () =>
            {
                MainCamera();
                Add<Write_Loading>(Obj("Write_Loading"));
            });

            // The number patrols NumPath between (-1, 0) and (1, 0); its box covers (0, 0) all along.
            EngineHost.RegisterScene("Write_Learn", () =>
            {
                MainCamera();
                for (int i = 1; i <= 3; i++) Obj("learn_bg_" + i);
                TweenPath(Obj("NumPath"), "NumPath", -1, 0, 1, 0);
                for (int i = 1; i <= 10; i++)
                {
                    Obj("num_tip_" + i, 0, 1.5f);
                    Obj("num_dy_" + i, -3, 1.5f);
                    // For each number i from 1 to 10: a tip above the middle at (0, 1.5), num_dy_i
                    // three units left of it, and the animated number below at (0, -3) with a 4 by
                    // 4 box.
                    Box(Armature(Obj("ani_num_" + i, 0, -3)).gameObject, 4, 4);
                }
                Add<ParticleSystem>(Obj("changeEffect"));
                Obj("WalkPlayer");
                Armature(Obj("class_1_5", -3, 0));
                Armature(Obj("class_6_10", -3, 0));
                Add<Write_Learn>(Obj("Write_Learn"));
            });

            EngineHost.RegisterPrefab("Prefabs/main/PanelPrivacy", () =>
            {
                GameObject panel = MenuPanel("PanelPrivacy");
                // The web view fills 1200 by 600 pixels in the panel's middle and is handed to
                // PrivacyBehaviour.
                Add<PrivacyBehaviour>(panel).webView = Add<UniWebView>(Ui("WebView", 0, 0, 1200, 600, panel));
                return panel;
            });

            EngineHost.RegisterPrefab("Prefabs/PanelMessage", () =>
            {
                GameObject panel = MenuPanel("PanelMessage");
                MessageBoxBehaviour box = Add<MessageBoxBehaviour>(panel);
                // Buttons are 200 by 80 Images: the title at y 200, btnCancel centred at y -180,
                // and btnConfirm and btnCancel2 150 pixels either side of it on the same row.
                box.Title = MenuButton("Title", 0, 200, panel);
                box.textMsg = Add<Text>(Ui("textMsg", 0, 0, 800, 300, panel));
                box.btnCancel = MenuButton("btnCancel", 0, -180, panel);
                box.btnConfirm = MenuButton("btnConfirm", -150, -180, panel);
                box.btnCancel2 = MenuButton("btnCancel2", 150, -180, panel);
                // The sprites come from Resources; Resources.Load returns null for a path that is
                // not there, leaving the field null.
                box.sTitle = Resources.Load<Sprite>("Sprites/msg_title");
                box.sConfirm = Resources.Load<Sprite>("Sprites/msg_confirm");
                box.sCancel = Resources.Load<Sprite>("Sprites/msg_cancel");
                return panel;
            });

            EngineHost.RegisterPrefab("Prefabs/ParentalgateUI", () =>
            {
                GameObject panel = MenuPanel("ParentalgateUI");
                ParentalgateBehaviour gate = Add<ParentalgateBehaviour>(panel);
                // Two questions and the answer sit in a row 200 pixels apart, 100 pixels above the
                // middle, each 100 by 80.
                gate.textQuestion1 = Add<Text>(Ui("textQuestion1", -200, 100, 100, 80, panel));
                gate.textQuestion2 = Add<Text>(Ui("textQuestion2", 0, 100, 100, 80, panel));
                gate.textAnswer = Add<Text>(Ui("textAnswer", 200, 100, 100, 80, panel));
                return panel;
            });

            EngineHost.RegisterPrefab("Prefabs/setting/Setting", () =>
            {
                GameObject panel = MenuPanel("Setting");
                Add<Setting>(panel);
                GameObject about = Ui("SettingAbout", 0, 0, 1200, 600, panel);
                // SettingAbout's web view is on its own 1200 by 600 object, not on the Setting
                // panel.
                Add<SettingAbout>(about).webView = Add<UniWebView>(about);
                return panel;
            });
        }

        /// <summary>
        /// A root with only a RectTransform and no parent, position or size of its own.
        /// </summary>
        static GameObject MenuPanel(string name) { return new GameObject(name, typeof(RectTransform)); }

        /// <summary>
        /// A 200 by 80 Ui object at (x, y) under parent, with an Image added so it can show a
        /// sprite.
        /// </summary>
        static GameObject MenuButton(string name, float x, float y, GameObject parent)
        {
            GameObject go = Ui(name, x, y, 200, 80, parent);
            Add<Image>(go);
            return go;
        }
    }
}
