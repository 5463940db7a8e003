using System;

namespace PelroTo
{
    /// <summary>
    /// Names an entity class and the entity type it stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class EntityAttribute : Attribute
    {
        public string Name { get; set; }
        public Type DerivedEntity { get; set; }
    }
}
