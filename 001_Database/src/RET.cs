/// <summary>
/// Holds an isIn flag, a byte index, and x and z floats.
/// </summary>
struct RET
{
    public bool isIn;
    public byte index;
    public float x;
    public float z;
}
