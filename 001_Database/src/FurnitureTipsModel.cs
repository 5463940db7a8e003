using UnityEngine;

/// <summary>
/// Plain data for one furniture tip: the furniture's config id and the object the tip is placed
/// beside.
/// </summary>
public class FurnitureTipsModel
{
    public int id;
    public GameObject clickObj;
}
