/*
 * Moves the object with WASD relative to the horizontal direction from the main camera to the
 * object, at m_moveSpeed units per second.
 */
using UnityEngine;

public class MoveScript : MonoBehaviour
{
    public float m_moveSpeed = 5f;
    Camera mainCamera;

    void Awake()
    {
        // Cached once, so Update needs a main camera to exist when Awake runs.
        mainCamera = Camera.main;
    }

    void Update()
    {
        Vector3 currentPos = gameObject.transform.localPosition;
        Vector3 camearaPos = mainCamera.transform.localPosition;
        // Flattens the camera to the object's height so the direction is horizontal. Example:
        // object (0,0,5) and camera (0,3,0) give forward (0,0,1).
        camearaPos.y = currentPos.y;
        //forward, back
        if (Input.GetKey(KeyCode.W))
        {
            // Translate defaults to Space.Self, so this vector is applied along the object's own
            // axes.
            transform.Translate((currentPos - camearaPos).normalized * Time.deltaTime * m_moveSpeed);
        }

        if (Input.GetKey(KeyCode.S))
        {
            transform.Translate((camearaPos - currentPos).normalized * Time.deltaTime * m_moveSpeed);
        }

        //left, right
        if (Input.GetKey(KeyCode.A))
        {
            Vector3 dir = (currentPos - camearaPos).normalized;
            // Rotating forward by -90 degrees about Y gives left, e.g. (0,0,1) becomes (-1,0,0).
            // Keys are checked independently, so pressed keys combine.
            Quaternion q = Quaternion.Euler(0, -90, 0);
            dir = q * dir;
            transform.Translate(dir * Time.deltaTime * m_moveSpeed);
        }

        if (Input.GetKey(KeyCode.D))
        {
            Vector3 dir = (currentPos - camearaPos).normalized;
            Quaternion q = Quaternion.Euler(0, 90, 0);
            dir = q * dir;
            transform.Translate(dir * Time.deltaTime * m_moveSpeed);
        }
    }
}
