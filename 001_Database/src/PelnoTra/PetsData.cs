using System.Collections.Generic;

namespace PelnoTra
{
    /// <summary>
    /// The pets kept across a scene change.
    /// </summary>
    public class PetsData : List<PetData>
    {
    }
}
