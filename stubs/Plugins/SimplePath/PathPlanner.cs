// Stand-in for the SimplePath (SimpleAI navigation) library: the A* planner over a path terrain.
// Awake takes the full search-node pool and a smaller pre-search pool; a plan started with
// preSearch = true may use only the pre-search pool, so a search that would spread wider fails
// with no search nodes left, and the caller may then search again without the limit.
using SimpleAI.Planning;

namespace SimpleAI.Navigation
{
    public class PathPlanner : AStarPlanner
    {
        int m_preSearchNodes;

        public void Awake(int maxNumberOfNodes, int preSearchNodes)
        {
            Awake(maxNumberOfNodes);
            m_preSearchNodes = preSearchNodes;
        }

        public void Start(IPathTerrain terrain)
        {
            base.Start(terrain);
        }

        protected override int GetNodeBudget(bool preSearch)
        {
            return preSearch ? m_preSearchNodes : base.GetNodeBudget(preSearch);
        }
    }
}
