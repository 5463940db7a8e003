/*
 * On each physics step, turns the object toward the main camera's position lowered to the object's
 * own height, so it yaws without tilting.
 */
using UnityEngine;

public class LookAtCameraAxisY : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        if (Camera.main != null)
        {
            Vector3 pos = transform.position;
            Vector3 cameraPos = Camera.main.transform.position;

            cameraPos.y = pos.y;
            transform.LookAt(cameraPos);
        }
    }
}
