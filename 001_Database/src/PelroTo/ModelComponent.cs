/*
 * Bit flags for model parts, one bit each, combined with | and tested with &; None (0) means no
 * part.
 */
namespace PelroTo
{
    public enum ModelComponent
    {
        None = 0x00,		// 0000 0000
        Collider = 0x01,  // 0000 0001
        AnimEventDispatcher = 0x02,// 0000 0010
        SFXPlayer = 0x04,// 0000 0100
        LightProbeSampler = 0x08,// 0000 1000
        Shadow = 0x10,//	0001 0000
        VFXPlayer = 0x20,//0010 0000
        HitGrass = 0x40,
        Animation = 0x80,
        ArtField = 0x100,
        BatchValid = 0x200,
        CheckMateriel = 0x400,
        CombineMesh = 0x800,
        OutLine = 0x1000,
        Script = 0x2000,
        drawers = 0x4000,

        /// <summary>
        /// Default is 0x07; All is 0x0F and leaves out every flag from Shadow upward.
        /// </summary>
        Default = Collider | AnimEventDispatcher | SFXPlayer,
        All = Collider | AnimEventDispatcher | SFXPlayer | LightProbeSampler,
    }
}
