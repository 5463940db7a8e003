/*
 * Plain data holder: a numeric key, a float value and a flag for how the value is calculated.
 */
using UnityEngine;

public class PropsDefine
{ 
    public int key;
    public float value;
    public bool calcType;                                               //是否是百分比
}
