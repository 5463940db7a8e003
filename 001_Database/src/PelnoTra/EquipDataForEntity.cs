/*
 * Holds the ids that decide how an entity looks: race, sex and career, the normal equipment slots
 * (weapon, body, head, wing, mount), six fashion slots and a mount scale. SetNormalEquip and
 * SetFashion take whole id lists and place each id in a slot by the type read from the equipment
 * or fashion config table. SetNormalPartEquip and SetFashionPartEquip write one slot chosen by a
 * skin component type. None of the setters clear slots they do not touch, so values from earlier
 * calls remain until Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Common;
using UnityEngine.Events;
using Locale;
using PelroTo;
using Database;

using Network.Messages;

namespace PelnoTra
{
    /// <summary>
    /// Being a mutable struct, each copy carries its own slots, so a setter called on a copy passed
    /// by value or read from a property does not change the original.
    /// </summary>
    public struct EquipDataForEntity
    {
        public Race _race;
        public Sex _sex;
        public Career _career;
        public int _weapon;
        public int _body;
        public int _head;
        public int _wing;
        public int _mount;

        public int _fashionWeapon;
        public int _fashionBody;
        public int _fashionHead;
        public int _fashionWing;
        public int _fashionSprite;
        public int _fashionExpression;
        public float _mountScale;

        /// <summary>
        /// Starts every field at the same defaults Reset uses: human male warrior, all slot ids 0
        /// and mount scale 0.
        /// </summary>
        public EquipDataForEntity(Race race = Race.Human)
        {
            _race = Race.Human;
            _sex = Sex.Male;
            _career = Career.Warrior;
            _weapon = 0;
            _body = 0;
            _head = 0;
            _wing = 0;
            _mount = 0;
            _fashionWeapon = 0;
            _fashionBody = 0;
            _fashionHead = 0;
            _fashionWing = 0;
            _fashionSprite = 0;
            _fashionExpression = 0;
            _mountScale = 0.0f;
        }


        /// <summary>
        /// Brings the struct back to its construction defaults so one instance can be reused for
        /// another entity; calling it before the setters keeps slots from an earlier entity from
        /// leaking through.
        /// </summary>
        public void Reset()
        {
            _race = Race.Human;
            _sex = Sex.Male;
            _career = Career.Warrior;
            _weapon = 0;
            _body = 0;
            _head = 0;
            _wing = 0;
            _mount = 0;
            _fashionWeapon = 0;
            _fashionBody = 0;
            _fashionHead = 0;
            _fashionWing = 0;
            _fashionSprite = 0;
            _fashionExpression = 0;
            _mountScale = 0.0f;
        }

        /// <summary>
        /// Each id is looked up in the equipment table, and ids with no row are skipped. Only
        /// weapon and breastplate types are kept. The row's ID is stored, not the list entry, and a
        /// later id of the same type overwrites an earlier one: for [w1, w2], _weapon ends as w2.
        /// Head, wing and mount are never set here.
        /// </summary>
        public void SetNormalEquip(List<int> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Cfgequipment cfgNormalData = Cfgequipment.Get(list[i]);
                if (cfgNormalData != null)
                {
                    // The table stores the type as an int, which is cast to the enum; values with
                    // no case here fall to default and change nothing.
                    switch ((EquipmentDefine.EquipmentType)(cfgNormalData.Type))
                    {
                        case EquipmentDefine.EquipmentType.Weapon:
                            {
                                _weapon = cfgNormalData.ID;
                            }
                            break;
                        case EquipmentDefine.EquipmentType.Breastplate:
                            {
                                _body = cfgNormalData.ID;
                            }
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Sorts fashion ids into the six fashion slots by the SubType of their fashion table row.
        /// Ids with no row, and subtypes without a case, are ignored. The id from the list itself
        /// is stored, and the last id of a subtype wins.
        /// </summary>
        public void SetFashion(List<int> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                int nFashionId = list[i];
                Cfgfashion cfgfashionData = Cfgfashion.Get(nFashionId);
                if (cfgfashionData != null)
                {
                    switch ((EquipmentDefine.FashionEquipType)(cfgfashionData.SubType))
                    {
                        case EquipmentDefine.FashionEquipType.Weapon:
                            {
                                _fashionWeapon = (nFashionId);
                            }
                            break;
                        case EquipmentDefine.FashionEquipType.Head:
                            {
                                _fashionHead = (nFashionId);
                            }
                            break;
                        case EquipmentDefine.FashionEquipType.Body:
                            {
                                _fashionBody = (nFashionId);
                            }
                            break;
                        case EquipmentDefine.FashionEquipType.Wing:
                            {
                                _fashionWing = (nFashionId);
                            }
                            break;
                        // The Spirit subtype fills _fashionSprite, the same field
                        // SetFashionPartEquip fills for GoddessShape.
                        case EquipmentDefine.FashionEquipType.Spirit:
                            {
                                _fashionSprite = (nFashionId);
                            }
                            break;
                        case EquipmentDefine.FashionEquipType.Expression:
                            {
                                _fashionExpression = (nFashionId);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Both hands map to the single _weapon field, so whichever hand is set last decides it.
        /// Types without a case here, such as Face or GoddessShape, change nothing.
        /// </summary>
        public void SetNormalPartEquip(SkinComponentsType type, int value)
        {
            switch (type)
            {
                case SkinComponentsType.Head:
                    {
                        _head = (value);
                    }
                    break;
                case SkinComponentsType.Body:
                    {
                        _body = (value);
                    }
                    break;
                case SkinComponentsType.LeftHand:
                case SkinComponentsType.RightHand:
                    {
                        _weapon = (value);
                    }
                    break;
                case SkinComponentsType.Wing:
                    {
                        _wing = value;
                    }
                    break;
                case SkinComponentsType.Mount:
                    {
                        _mount = (value);
                    }
                    break;
            }
        }

        /// <summary>
        /// Hands share _fashionWeapon, GoddessShape fills _fashionSprite and Face fills
        /// _fashionExpression. Mount and any type without a case change nothing.
        /// </summary>
        public void SetFashionPartEquip(SkinComponentsType type, int value)
        {
            switch (type)
            {
                case SkinComponentsType.Head:
                    {
                        _fashionHead = (value);
                    }
                    break;
                case SkinComponentsType.Body:
                    {
                        _fashionBody = (value);
                    }
                    break;
                case SkinComponentsType.LeftHand:
                case SkinComponentsType.RightHand:
                    {
                        _fashionWeapon = (value);
                    }
                    break;
                // Wing writes _wing, the field SetNormalPartEquip also writes, so of the two calls
                // the one that runs last decides the wing.
                case SkinComponentsType.Wing:
                    { _wing = value; }
                    break;
                case SkinComponentsType.GoddessShape:
                    {
                        _fashionSprite = (value);
                    }
                    break;
                case SkinComponentsType.Face:
                    {
                        _fashionExpression = (value);
                    }
                    break;
            }
        }
    }
}
