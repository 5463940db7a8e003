/*
 * Builds the furniture object that matches a function type, using a table of creator delegates
 * that the static constructor fills once. The single and multiplayer interaction types both yield
 * the interaction class, and the general and feed types both yield the base class.
 */
using System;
using System.Collections.Generic;
using Database;

namespace Furniture
{
    public static class FurnitureFactory
    {
        public delegate FurnitureBase CreateFunc(FurnitureInfo aFurniture);

        /// <summary>
        /// Holds one creator per function type. Register adds entries with Dictionary.Add, so
        /// registering a type that is already present throws ArgumentException.
        /// </summary>
        private static Dictionary<FurnitureFunctionType, CreateFunc> m_createFuncs = new Dictionary<FurnitureFunctionType, CreateFunc>();

        static FurnitureFactory()
        {
            //init funcs
            Register<FurnitureBase>(FurnitureFunctionType.General, (info) => { return new FurnitureBase(info); });
            Register<FurnitureInteraction>(FurnitureFunctionType.SingleInteraction, (info) => { return new FurnitureInteraction(info); });
            Register<FurnitureInteraction>(FurnitureFunctionType.MultiplayerInteraction, (info) => { return new FurnitureInteraction(info); });
            Register<FurniturePlant>(FurnitureFunctionType.Plant, (info) => { return new FurniturePlant(info); });
            Register<FurnitureBase>(FurnitureFunctionType.Feed, (info) => { return new FurnitureBase(info); });
        }

        public static void Register<T>(FurnitureFunctionType aType, Func<FurnitureInfo, T> func) where T : FurnitureBase
        {
            // Wraps the typed Func so that creators for any subclass fit the single delegate type
            // the table holds.
            m_createFuncs.Add(aType, (info) => { return func(info); });
        }

        public static FurnitureBase Create(FurnitureFunctionType aType, FurnitureInfo aFurniture)
        {
            CreateFunc func = null;
            if (m_createFuncs.TryGetValue(aType, out func))
            {
                return func(aFurniture); 
            }
            // Types with no registered creator fall through to null, so callers must check the
            // result.
            return null;
        }

    }
}
