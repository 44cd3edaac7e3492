// Host scene building kit: plain builders for scenes made in code (what the editor's scene files do for the engine).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    // A scene is built like a scene load: every root is created inactive, components are added and
    // their serialized fields wired, then ActivateRoots switches the roots on in creation order
    // (Awake and OnEnable run then, Start before the first Update). Templates (the scene's prefabs)
    // live active under one root that stays inactive, so their components never run while clones do.
    public static class SceneKit
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> s_pendingRoots = new List<GameObject>();
        private static GameObject s_templates;

        public static void Begin()
        {
            s_pendingRoots.Clear();
            s_templates = null;
        }

        public static GameObject Root(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            s_pendingRoots.Add(go);
            return go;
        }

        // The roots every play scene has: the managed update handlers, the input flags, the event system.
        public static void PlayRoots()
        {
            GameObject managed = Root("Managed");
            managed.AddComponent<ManagedUpdateHandler>();
            managed.AddComponent<ManagedFixedUpdateHandler>();
            Root("HaxInput").AddComponent<HaxInput>();
            Root("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
        }

        // The world's pickup manager and its particle effects by id (0 explosion, 6 landing dust; the rest plain puffs).
        public static void PickupsAndEffects(GameObject world)
        {
            world.AddComponent<PickupManager>().m_Pickups = new List<Pickup>();
            ParticlePlayer particles = world.AddComponent<ParticlePlayer>();
            particles.effects = new GameObject[8];
            for (int i = 0; i < particles.effects.Length; i++)
            {
                particles.effects[i] = Effect("Effect" + i, Templates);
            }
        }

        // A blank particle effect template (under an inactive holder) that removes its copies after two seconds.
        public static GameObject Effect(string name, Transform holder)
        {
            GameObject effect = UI(name, holder);
            effect.AddComponent<ParticleSystem>();
            effect.AddComponent<RemoveAfterSeconds>().seconds = 2f;
            return effect;
        }

        public static GameObject UIRoot(string name)
        {
            GameObject go = Root(name);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static void ActivateRoots()
        {
            List<GameObject> roots = new List<GameObject>(s_pendingRoots);
            s_pendingRoots.Clear();
            foreach (GameObject root in roots)
            {
                if (root != null)
                {
                    root.SetActive(true);
                }
            }
        }

        // The inactive holder of this scene's templates (prefabs); it is never activated.
        public static Transform Templates
        {
            get
            {
                if (s_templates == null)
                {
                    s_templates = new GameObject("Templates");
                    s_templates.SetActive(false);
                }
                return s_templates.transform;
            }
        }

        public static GameObject Template(string name)
        {
            return UI(name, Templates);
        }

        public static GameObject Child(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Child(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = Child(name, parent);
            go.transform.localPosition = localPosition;
            return go;
        }

        public static GameObject UI(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject UI(string name, Transform parent, Vector2 size)
        {
            GameObject go = UI(name, parent);
            Rect(go).sizeDelta = size;
            return go;
        }

        public static RectTransform Rect(GameObject go)
        {
            return go.GetComponent<RectTransform>();
        }

        public static GameObject Inactive(GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        public static TextMeshProUGUI Label(string name, Transform parent, string text)
        {
            GameObject go = UI(name, parent, new Vector2(300f, 40f));
            TextMeshProUGUI label = go.AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent, Vector2 size)
        {
            GameObject go = UI(name, parent, size);
            return go.AddComponent<Image>();
        }

        // A button with a background image and a TextMesh Pro label child; the GameObject name is
        // what the host's click command looks for.
        public static Button Button(string name, Transform parent, string label)
        {
            GameObject go = UI(name, parent, new Vector2(240f, 60f));
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            if (label != null)
            {
                Label("Label", go.transform, label);
            }
            return button;
        }

        public static Button Button(string name, Transform parent, string label, UnityAction onClick)
        {
            Button button = Button(name, parent, label);
            button.onClick.AddListener(onClick);
            return button;
        }

        // Like an editor-set persistent listener: the target is a serialized reference, so clones of
        // a template call their own copy of the target.
        public static PersistentCall OnClick(Button button, Component target, string method)
        {
            PersistentCall call = button.gameObject.AddComponent<PersistentCall>();
            call.target = target;
            call.method = method;
            return call;
        }

        public static InputField InputField(string name, Transform parent, string text)
        {
            GameObject go = UI(name, parent, new Vector2(300f, 40f));
            go.AddComponent<Image>();
            InputField field = go.AddComponent<InputField>();
            field.text = text;
            return field;
        }

        // A TextMesh Pro dropdown with the usual Template/Viewport/Content children (the template is
        // inactive, as in the editor's default dropdown).
        public static TMP_Dropdown Dropdown(string name, Transform parent)
        {
            GameObject go = UI(name, parent, new Vector2(300f, 40f));
            go.AddComponent<Image>();
            TMP_Dropdown dropdown = go.AddComponent<TMP_Dropdown>();
            GameObject template = Inactive(UI("Template", go.transform, new Vector2(300f, 150f)));
            GameObject viewport = UI("Viewport", template.transform, new Vector2(300f, 150f));
            UI("Content", viewport.transform, new Vector2(0f, 28f));
            Set(dropdown, "template", Rect(template));
            return dropdown;
        }

        public static Material Material(string name)
        {
            Material material = new Material(Shader.Find("Standard"));
            material.name = name;
            return material;
        }

        public static MeshRenderer Renderer(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = Child(name, parent, localPosition);
            go.AddComponent<MeshFilter>();
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Material(name);
            return renderer;
        }

        // A curve through the given (time, value) pairs.
        public static AnimationCurve Curve(params float[] timeValuePairs)
        {
            Keyframe[] keys = new Keyframe[timeValuePairs.Length / 2];
            for (int i = 0; i < keys.Length; i++)
            {
                keys[i] = new Keyframe(timeValuePairs[2 * i], timeValuePairs[2 * i + 1]);
            }
            return new AnimationCurve(keys);
        }

        // Sets a serialized field (private ones too, in base classes too) as the editor would; a
        // property with a setter or an auto-property's backing field also works.
        public static void Set(object target, string member, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(member, Members);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }
                PropertyInfo property = type.GetProperty(member, Members);
                if (property != null && property.GetSetMethod(true) != null)
                {
                    property.GetSetMethod(true).Invoke(target, new[] { value });
                    return;
                }
                FieldInfo backing = type.GetField("<" + member + ">k__BackingField", Members);
                if (backing != null)
                {
                    backing.SetValue(target, value);
                    return;
                }
            }
            throw new MissingMemberException(target.GetType().FullName, member);
        }

        public static object Get(object target, string member)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(member, Members);
                if (field != null)
                {
                    return field.GetValue(target);
                }
                PropertyInfo property = type.GetProperty(member, Members);
                if (property != null && property.GetGetMethod(true) != null)
                {
                    return property.GetGetMethod(true).Invoke(target, null);
                }
            }
            throw new MissingMemberException(target.GetType().FullName, member);
        }

        public static void Invoke(object target, string method, params object[] args)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo info in type.GetMethods(Members))
                {
                    if (info.Name == method && info.GetParameters().Length == args.Length)
                    {
                        try
                        {
                            info.Invoke(target, args.Length == 0 ? null : args);
                        }
                        catch (TargetInvocationException e)
                        {
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                        return;
                    }
                }
            }
            throw new MissingMethodException(target.GetType().FullName, method);
        }
    }

    // A button's persistent (editor-set) listener: on Awake it adds a call of target.method to the
    // button on the same object. Being a serialized reference, target is remapped by Instantiate.
    public class PersistentCall : MonoBehaviour
    {
        public Component target;
        public string method;
        public bool hasIntArgument;
        public int intArgument;

        private void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Call);
            }
        }

        public void Call()
        {
            if (target == null)
            {
                return;
            }
            if (hasIntArgument)
            {
                SceneKit.Invoke(target, method, intArgument);
            }
            else
            {
                SceneKit.Invoke(target, method);
            }
        }
    }

    // Names a template clone after its label once filled in (e.g. "Invite ALICE" for a friend cell),
    // so the host's click command can tell the clones apart.
    public class NameFromLabel : MonoBehaviour
    {
        public string prefix;

        private void Start()
        {
            TMP_Text label = GetComponentInChildren<TMP_Text>(true);
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                gameObject.name = prefix + label.text;
            }
        }
    }
}
