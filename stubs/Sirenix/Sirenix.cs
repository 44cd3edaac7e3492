// Stand-in for Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization): editor attributes (no effect at run time) and the serialized base classes.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Small = 0,
        Medium = 22,
        Large = 31,
        Gigantic = 62,
    }

    public enum InlineEditorModes
    {
        GUIOnly,
        GUIAndHeader,
        GUIAndPreview,
        SmallPreview,
        LargePreview,
        FullEditor,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Name;
        public int ButtonHeight;

        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name)
        {
            Name = name;
        }

        public ButtonAttribute(ButtonSizes size)
        {
            ButtonHeight = (int)size;
        }

        public ButtonAttribute(string name, ButtonSizes buttonSize)
        {
            Name = name;
            ButtonHeight = (int)buttonSize;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class)]
    public class InlineEditorAttribute : Attribute
    {
        public InlineEditorModes InlineEditorMode;

        public InlineEditorAttribute(InlineEditorModes inlineEditorMode = InlineEditorModes.GUIAndHeader)
        {
            InlineEditorMode = inlineEditorMode;
        }
    }

    // Odin serializes what Unity cannot (dictionaries...); in the stand-in objects live in memory only.
    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}

namespace Sirenix.Serialization
{
    internal static class LibsPlaceholder
    {
    }
}
