using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small helpers that make objects as a scene or prefab file would hold them. A child of a prefab
    /// stays a prefab part (no callbacks); a child of a scene object joins that scene. A child takes
    /// its parent's layer.
    /// </summary>
    public static class Make
    {
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            GameObject go = parent.scene.IsValid() ? new GameObject(name, components) : EngineHost.CreatePrefab(name, components);
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
            return go;
        }

        /// <summary>An inactive child, as an object unticked in the scene or prefab.</summary>
        public static GameObject Hidden(GameObject parent, string name, params Type[] components)
        {
            GameObject go = Child(parent, name, components);
            go.SetActive(false);
            return go;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
            => Child(parent, name, typeof(T)).GetComponent<T>();

        public static Text Text(GameObject parent, string name, string text = "")
        {
            Text t = Child<Text>(parent, name);
            t.text = text;
            return t;
        }

        /// <summary>A Text with its LocalizedUIText key.</summary>
        public static Text Localized(GameObject parent, string name, string key, LocalizationDictionary dictionary)
        {
            Text t = Text(parent, name);
            LocalizedUIText l = t.gameObject.AddComponent<LocalizedUIText>();
            l.key = key;
            l.localizationDictionary = dictionary;
            return t;
        }

        public static Image Image(GameObject parent, string name, Sprite sprite = null)
        {
            Image i = Child<Image>(parent, name);
            i.sprite = sprite;
            return i;
        }

        /// <summary>A Button with an Image and the Inspector's onClick calls.</summary>
        public static Button Button(GameObject parent, string name, params UnityAction[] onClick)
        {
            GameObject go = Child(parent, name, typeof(Image), typeof(Button));
            Button b = go.GetComponent<Button>();
            b.targetGraphic = go.GetComponent<Image>();
            foreach (UnityAction a in onClick) b.onClick.AddListener(a);
            return b;
        }

        /// <summary>A GameEventListener on the object, with its Response calls.</summary>
        public static GameEventListener Listener(GameObject on, GameEvent gameEvent, params UnityAction[] response)
        {
            GameEventListener l = on.AddComponent<GameEventListener>();
            l.Event = gameEvent;
            foreach (UnityAction a in response) l.Response.AddListener(a);
            return l;
        }

        /// <summary>Sets a [SerializeField] private field, as the Inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            FieldInfo f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? throw new ArgumentException(target.GetType().Name + " has no field " + field);
            f.SetValue(target, value);
        }

        public static GameObject At(GameObject go, float x, float y, float z)
        {
            go.transform.position = new Vector3(x, y, z);
            return go;
        }
    }
}
