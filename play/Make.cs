/*
 * Thin builders that the rest of Play uses to assemble objects in code. They make plain and UI
 * GameObjects placed relative to a parent, add and configure components in one call, and build
 * full-screen panels, labels, images, buttons and placeholder textures and clips that carry only a
 * name. The layer numbers used for object layers and hit masks live here too.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play
{
    /// <summary>Small helpers that build objects as the Unity editor would hold them.</summary>
    static class Make
    {
        /// <summary>
        /// Masks elsewhere are built as 1 &lt;&lt; layer, e.g. 1 &lt;&lt; 9 = 512 for enemies.
        /// </summary>
        public const int PlayerLayer = 8, EnemyLayer = 9, GroundLayer = 10;

        public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            GameObject go = new GameObject(name);
            // SetParent with false keeps the local values, so the position set next is relative to
            // the parent; a null parent leaves the object at the root.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>
        /// Runs the callback immediately, before returning the component, so any loop variable a
        /// callback captures holds its current value.
        /// </summary>
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            T c = go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        public static GameObject UI(string name, Transform parent, float x = 0, float y = 0, float w = 200, float h = 60)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
            return go;
        }

        public static GameObject Panel(string name, Transform parent, bool active = false)
        {
            // Panels cover 1920 by 1080 and start inactive unless active is true.
            GameObject go = UI(name, parent, 0, 0, 1920, 1080);
            go.SetActive(active);
            return go;
        }

        public static Text Label(string name, Transform parent, string text, bool translate = false)
        {
            Text t = Add<Text>(UI(name, parent), l => l.text = text);
            if (translate) t.gameObject.AddComponent<TranslateText>();
            return t;
        }

        public static Image Img(string name, Transform parent, float w = 100, float h = 100) => Add<Image>(UI(name, parent, 0, 0, w, h));

        public static Button Btn(string name, Transform parent, string label, UnityAction onClick)
        {
            Button b = Add<Button>(UI(name, parent));
            // Every button's caption is a child named Label and is always translated; a null
            // onClick adds no listener.
            Label("Label", b.transform, label, true);
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        public static Texture2D Tex(string name) => new Texture2D { name = name };
        public static AudioClip Clip(string name) => new AudioClip { name = name };

        public static AudioSource Source(string name, Transform parent) => Add<AudioSource>(Obj(name, parent));
    }
}
