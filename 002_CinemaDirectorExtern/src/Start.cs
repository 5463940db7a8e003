/*
 * Empty MonoBehaviour named Start, with no fields or methods.
 */
using UnityEngine;
public class Start : MonoBehaviour
{
    
}
