// Stand-in for the Unity engine's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour).
namespace UnityEngine
{
    public class Object { }
    public class Component : Object { }
    public class Behaviour : Component { }
    public class MonoBehaviour : Behaviour { }
}
