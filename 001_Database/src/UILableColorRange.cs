/*
 * Holds a character range and its color tag for a label.
 */
using System.Linq;
using UnityEngine;


public class UILableColorRange
{
    public int from = 0;
    public int to = 0;
    public string color = "[ffffff]";
}
