// Stand-in for the SimplePath (SimpleAI navigation) library: the graph an A* planner searches.
// Nodes are numbered 0..GetNumNodes()-1; a neighbour slot holding -1 is no neighbour.
namespace SimpleAI.Navigation
{
    public interface IPlanningWorld
    {
        int GetNumNodes();
        int GetMaxNeighborNumber();
        int GetNeighbors(int index, ref int[] neighbors);
        float GetGCost(int startIndex, int goalIndex);
        float GetHCost(int startIndex, int goalIndex);
        bool IsNodeBlocked(int index);
    }

    /// <summary>A planning world laid on terrain; the path planner searches it.</summary>
    public interface IPathTerrain : IPlanningWorld
    {
    }
}
