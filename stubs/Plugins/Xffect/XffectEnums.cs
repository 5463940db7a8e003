// Stand-in for the Xffect effect library: the enums its layers, nodes and the project's affectors
// (002_CinemaDirectorExtern/src/Xft/) use.
namespace Xft
{
    public enum EMITTYPE
    {
        POINT,
        BOX,
        SPHERE,
        CIRCLE,
    }

    public enum AFFECTORTYPE
    {
        RotateAffector,
        UVScaleAffector,
        UVRotAffector,
    }

    /// <summary>How a node's rotation changes: a steady speed, a random speed, a curve of angles, or a 0..1 curve scaled.</summary>
    public enum RSTYPE
    {
        SIMPLE,
        RANDOM,
        CURVE,
        CURVE01,
    }

    public enum WRAP_TYPE
    {
        NONE,
        LOOP,
        PINGPONG,
    }
}
