/*
 * Maps slot enum values to transform names and back, and finds a named transform inside a model's
 * hierarchy. The static constructor fills both lookup tables from two parallel arrays. GetSlotName
 * feeds FindSlotTransform, which searches depth-first, and the GetSlotTransform overloads only
 * forward to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 挂点工具：a slot is a transform named "slot_" + its name somewhere under a model.
    /// </summary>
    public static class SlotTool
    {
        public const string SlotPrefix = "slot_";

        public enum Slot
        {
            Undefined = -1,
            Normal = 0,
            Body,
            Head,
            Face,
            Eye,
            Chest,
            Back,
            Center,
            Pelvis,
            LeftHand,
            RightHand,
            LeftFoot,
            RightFoot,
            Hit,
            HitTrace,
            HUD,
            Hover,
            Rest,
            Custom1,
            VFXPetRebornHit,

            // The names callers also use for the same slots. Undefined (-1) stands for the model's
            // root.
            SLT_ROOT = Undefined,
            /// <summary>
            /// Each alias has the same value as its target, so Slot.FACE and Slot.Face are one
            /// value and look up the same name.
            /// </summary>
            FACE = Face,
            head = Head,
            eye = Eye,
            PELVIS = Pelvis,
            LHand = LeftHand,
            RHand = RightHand,
            HandR = RightHand,
        }

        /// <summary>
        /// Keyed by enum value, so every alias resolves through its target's entry; Undefined has
        /// no entry.
        /// </summary>
        static readonly Dictionary<Slot, string> s_names = new Dictionary<Slot, string>();
        static readonly Dictionary<string, Slot> s_slots = new Dictionary<string, Slot>();

        static SlotTool()
        {
            // slots[i] pairs with names[i], so a new slot needs an entry at the same index in both
            // arrays.
            Slot[] slots = {
                Slot.Normal, Slot.Body, Slot.Head, Slot.Face, Slot.Eye, Slot.Chest, Slot.Back, Slot.Center,
                Slot.Pelvis, Slot.LeftHand, Slot.RightHand, Slot.LeftFoot, Slot.RightFoot, Slot.Hit,
                Slot.HitTrace, Slot.HUD, Slot.Hover, Slot.Rest, Slot.Custom1, Slot.VFXPetRebornHit,
            };
            string[] names = {
                "Normal", "Body", "Head", "Face", "Eye", "Chest", "Back", "Center",
                "Pelvis", "LeftHand", "RightHand", "LeftFoot", "RightFoot", "Hit",
                "HitTrace", "HUD", "Hover", "Rest", "Custom1", "VFXPetRebornHit",
            };
            for (int i = 0; i < slots.Length; ++i) {
                // For example, VFXPetRebornHit becomes "slot_vfxpetrebornhit". Every stored name
                // is lower case, and GetSlot relies on that.
                string name = SlotPrefix + names[i].ToLowerInvariant();
                s_names[slots[i]] = name;
                s_slots[name] = slots[i];
            }
        }

        /// <summary>
        /// The transform name of a slot, e.g. "slot_hit"; empty for Undefined.
        /// </summary>
        public static string GetSlotName(Slot slot)
        {
            string name;
            return s_names.TryGetValue(slot, out name) ? name : string.Empty;
        }

        /// <summary>
        /// The slot a transform name stands for; Undefined when it names none.
        /// </summary>
        public static Slot GetSlot(string slotName)
        {
            Slot slot;
            // The input is lowered before the lookup, so "Slot_Hit" and "slot_hit" both give Hit.
            // Null or empty gives Undefined.
            if (!string.IsNullOrEmpty(slotName) && s_slots.TryGetValue(slotName.ToLowerInvariant(), out slot))
                return slot;
            return Slot.Undefined;
        }

        public static Transform FindSlotTransform(Transform root, Slot slot)
        {
            // Undefined, and so SLT_ROOT, yields an empty name, and for that the overload below
            // returns null.
            return FindSlotTransform(root, GetSlotName(slot), null);
        }

        /// <summary>
        /// The first transform under root (root included) with that name, or notFound.
        /// </summary>
        public static Transform FindSlotTransform(Transform root, string slotName, Transform notFound = null)
        {
            if (root == null || string.IsNullOrEmpty(slotName))
                return notFound;
            // This match is exact and case-sensitive, unlike GetSlot, so a transform named
            // "Slot_Hit" is not found for Hit.
            if (root.name == slotName)
                return root;
            for (int i = 0; i < root.childCount; ++i) {
                // Children are searched with a null fallback, so notFound is returned only once,
                // from the outermost call, after the whole subtree has failed.
                Transform found = FindSlotTransform(root.GetChild(i), slotName, null);
                if (found != null)
                    return found;
            }
            return notFound;
        }

        public static Transform GetSlotTransform(Transform root, Slot slot)
        {
            return FindSlotTransform(root, slot);
        }

        public static Transform GetSlotTransform(Transform root, string slotName)
        {
            return FindSlotTransform(root, slotName, null);
        }
    }
}
