/*
 * Forwards Unity's trigger and collision messages for a GameObject to public delegate fields, so
 * other code can react to contacts without its own MonoBehaviour. Each callback runs only when its
 * delegate is assigned. Get returns the existing listener or adds one, so repeated calls share one
 * component; plain assignment replaces an earlier handler, while += adds to it.
 */
using UnityEngine;

public class CollisionListener : MonoBehaviour
{
    public delegate void OnTriggerEvent(Collider collider);
    
    public OnTriggerEvent onTriggerEnter;
    public OnTriggerEvent onTriggerStay;
    public OnTriggerEvent onTriggerExit;

    public delegate void OnCollisionEvent(Collision collisionInfo);
    
    public OnCollisionEvent onCollisionEnter;
    public OnCollisionEvent onCollisionStay;
    public OnCollisionEvent onCollisionExit;

    void OnTriggerEnter(Collider collider)
    {
        if (onTriggerEnter != null)
        {
            onTriggerEnter(collider);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (onTriggerExit != null)
        {
            onTriggerExit(collider);
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (onTriggerStay != null)
        {
            onTriggerStay(collider);
        }
    }

    void OnCollisionEnter(Collision collisionInfo)
    {
        if (onCollisionEnter != null)
        {
            onCollisionEnter(collisionInfo);
        }
    }

    void OnCollisionExit(Collision collisionInfo)
    {
        if (onCollisionExit != null)
        {
            onCollisionExit(collisionInfo);
        }
    }

    void OnCollisionStay(Collision collisionInfo)
    {
        if (onCollisionStay != null)
        {
            onCollisionStay(collisionInfo);
        }
    }

    public static CollisionListener Get(GameObject go)
    {
        CollisionListener listener = go.GetComponent<CollisionListener>();
        if (listener == null)
        {
            listener = go.AddComponent<CollisionListener>();
        }
        return listener;
    }
}
