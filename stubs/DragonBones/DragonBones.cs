// Stand-in for the DragonBones runtime (DragonBones), a skeletal-animation renderer: it builds an armature as a
// GameObject of its name with a child object for each slot that its data ({"armature":[{"name":..,"slot":[{"name":..}]}]})
// lists, puts a child armature in its slot's place when set on a slot (the child armature's parent is then that
// slot), and answers Play with the "start" event of the animation. Nothing is drawn. (It declares no Transform.)
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class AnimationState { public string name; }

    public class EventObject
    {
        public const string START = "start";
        public string type;
        public AnimationState animationState;
    }

    public class Animation
    {
        internal UnityArmatureComponent owner;
        public string lastAnimationName { get; private set; }
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            lastAnimationName = animationName;
            var state = new AnimationState { name = animationName };
            // Fires the start event inside Play itself, while DragonBones queues animation events
            // and sends them when the clock next advances the armature. Any name is accepted here,
            // but in DragonBones an animation that the data lacks gives null.
            owner.Dispatch(EventObject.START, new EventObject { type = EventObject.START, animationState = state });
            return state;
        }
    }

    public class Slot
    {
        internal Armature owner;
        public string name;
        Armature childArmature_;
        public Armature childArmature
        {
            get => childArmature_;
            set
            {
                Transform parent = owner.display.transform;
                int index = display != null ? display.GetSiblingIndex() : parent.childCount;
                if (display != null) Object.Destroy(display.gameObject);
                if (childArmature_ != null) childArmature_.parent = null;
                childArmature_ = value;
                display = value?.display.transform;
                if (value == null) return;
                value.parent = this;
                display.SetParent(parent, false);
                display.SetSiblingIndex(index);
            }
        }
        internal Transform display;
    }

    public class Armature
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public string name;
        public UnityArmatureComponent display;
        public Slot parent { get; internal set; }
        public Animation animation => display.anim;
        public Slot GetSlot(string name)
        {
            // An unknown slot name creates an empty slot here, unlike DragonBones, whose GetSlot
            // gives null.
            if (!slots.TryGetValue(name, out Slot slot)) slots[name] = slot = new Slot { owner = this, name = name };
            return slot;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        readonly Dictionary<string, List<ListenerDelegate<EventObject>>> listeners = new Dictionary<string, List<ListenerDelegate<EventObject>>>();
        Animation anim_;
        public Armature armature;
        public Animation anim => anim_ ??= new Animation { owner = this };

        public void AddEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<ListenerDelegate<EventObject>>();
            list.Add(listener);
        }
        public void RemoveEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (listeners.TryGetValue(type, out var list)) list.Remove(listener);
        }
        internal void Dispatch(string type, EventObject eventObject)
        {
            if (listeners.TryGetValue(type, out var list)) foreach (var l in list.ToArray()) l(type, eventObject);
        }
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();
        readonly List<string> dragonBonesData = new List<string>();
        readonly Dictionary<string, List<string>> slots = new Dictionary<string, List<string>>();
        readonly Dictionary<string, string> textureAtlasData = new Dictionary<string, string>();

        public object LoadDragonBonesData(TextAsset dragonBonesJSON, string name = null)
        {
            if (dragonBonesJSON == null) return null;
            dragonBonesData.Add(dragonBonesJSON.name);
            var data = System.Text.Json.JsonDocument.Parse(dragonBonesJSON.text).RootElement;
            if (data.TryGetProperty("armature", out var armatures))
                foreach (var armature in armatures.EnumerateArray())
                {
                    var names = new List<string>();
                    if (armature.TryGetProperty("slot", out var slotList))
                        foreach (var slot in slotList.EnumerateArray()) names.Add(slot.GetProperty("name").GetString());
                    slots[armature.GetProperty("name").GetString()] = names;
                }
            return dragonBonesJSON.name;
        }

        public object LoadTextureAtlasData(TextAsset textureAtlasJSON, string texturePath, float scale = 0)
        {
            if (textureAtlasJSON == null) return null;
            textureAtlasData[textureAtlasJSON.name] = texturePath;
            return texturePath;
        }

        public Armature BuildArmature(string armatureName) => BuildArmatureComponent(armatureName).armature;

        public UnityArmatureComponent BuildArmatureComponent(string armatureName)
        {
            // Builds an armature even for a name that no loaded data declares, and it then has no
            // slots; DragonBones gives null for such a name.
            var component = new GameObject(armatureName).AddComponent<UnityArmatureComponent>();
            component.armature = new Armature { name = armatureName, display = component };
            if (slots.TryGetValue(armatureName, out var slotNames))
                foreach (var slotName in slotNames)
                {
                    var display = new GameObject(slotName).transform;
                    display.SetParent(component.transform, false);
                    component.armature.GetSlot(slotName).display = display;
                }
            return component;
        }
    }
}
