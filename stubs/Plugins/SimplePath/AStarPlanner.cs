// Stand-in for the SimplePath (SimpleAI navigation) library: an A* search over an IPlanningWorld,
// run a number of node visits at a time (Update). Each node reached takes one search node from a
// pool sized in Awake; when the pool runs out before the goal is reached, the plan fails with no
// search nodes left. Solution lists the nodes from the goal back to the start.
using System;
using System.Collections.Generic;
using SimpleAI.Navigation;

namespace SimpleAI.Planning
{
    public class Node
    {
        public int Index;
        public Node Parent;
        public float G;
        public float F;
        public bool Closed;
    }

    public class AStarPlanner
    {
        enum PlanStatus { Idle, Running, Succeeded, Failed }

        /// <summary>Receives every check the planner makes on what it is given.</summary>
        public static Action<bool, string> delegateAssert;
        /// <summary>Receives the index of each node the search visits.</summary>
        public static Action<int> debugAddPoint;

        IPlanningWorld m_world;
        int m_maxNumberOfNodes;
        int m_nodeBudget;
        int[] m_neighbors;
        int m_goalIndex;
        PlanStatus m_status = PlanStatus.Idle;
        readonly Dictionary<int, Node> m_nodes = new Dictionary<int, Node>();
        readonly PriorityQueue<Node, float> m_open = new PriorityQueue<Node, float>();
        readonly List<Node> m_solution = new List<Node>();

        public List<Node> Solution { get { return m_solution; } }

        public void Awake(int maxNumberOfNodes)
        {
            m_maxNumberOfNodes = maxNumberOfNodes;
            m_nodeBudget = maxNumberOfNodes;
        }

        public void Start(IPlanningWorld world)
        {
            m_world = world;
            m_neighbors = new int[world.GetMaxNeighborNumber()];
        }

        protected virtual int GetNodeBudget(bool limited)
        {
            return m_maxNumberOfNodes;
        }

        public void StartANewPlan(int startIndex, int goalIndex, bool limited)
        {
            m_nodes.Clear();
            m_open.Clear();
            m_solution.Clear();
            m_goalIndex = goalIndex;
            m_nodeBudget = GetNodeBudget(limited);
            int numNodes = m_world.GetNumNodes();
            bool valid = startIndex >= 0 && startIndex < numNodes && goalIndex >= 0 && goalIndex < numNodes;
            Assert(valid, "AStarPlanner: start or goal index out of range");
            if (!valid || m_world.IsNodeBlocked(startIndex) || m_world.IsNodeBlocked(goalIndex))
            {
                m_status = PlanStatus.Failed;
                return;
            }
            m_status = PlanStatus.Running;
            Reach(startIndex, null);
        }

        public bool HasPlanCompleted() { return m_status == PlanStatus.Succeeded || m_status == PlanStatus.Failed; }

        public bool HasPlanSucceeded() { return m_status == PlanStatus.Succeeded; }

        public int GetAvailableSearchNodeCount() { return m_nodeBudget - m_nodes.Count; }

        /// <summary>Visits at most numNodesToVisit nodes of the running plan.</summary>
        public void Update(int numNodesToVisit)
        {
            for (int visited = 0; visited < numNodesToVisit && m_status == PlanStatus.Running; )
            {
                Node node;
                if (!m_open.TryDequeue(out node, out _))
                {
                    m_status = PlanStatus.Failed;
                    return;
                }
                if (node.Closed)
                    continue;
                node.Closed = true;
                visited++;
                if (debugAddPoint != null)
                    debugAddPoint(node.Index);
                if (node.Index == m_goalIndex)
                {
                    for (Node n = node; n != null; n = n.Parent)
                        m_solution.Add(n);
                    m_status = PlanStatus.Succeeded;
                    return;
                }
                int count = m_world.GetNeighbors(node.Index, ref m_neighbors);
                for (int i = 0; i < count; i++)
                {
                    int neighbor = m_neighbors[i];
                    if (neighbor < 0 || m_world.IsNodeBlocked(neighbor))
                        continue;
                    Node next;
                    if (m_nodes.TryGetValue(neighbor, out next))
                    {
                        float g = node.G + m_world.GetGCost(node.Index, neighbor);
                        if (!next.Closed && g < next.G)
                        {
                            next.F += g - next.G;
                            next.G = g;
                            next.Parent = node;
                            m_open.Enqueue(next, next.F);
                        }
                    }
                    else if (GetAvailableSearchNodeCount() <= 0)
                    {
                        m_status = PlanStatus.Failed;
                        return;
                    }
                    else
                    {
                        Reach(neighbor, node);
                    }
                }
            }
        }

        void Reach(int index, Node parent)
        {
            Node node = new Node();
            node.Index = index;
            node.Parent = parent;
            node.G = parent == null ? 0.0f : parent.G + m_world.GetGCost(parent.Index, index);
            node.F = node.G + m_world.GetHCost(index, m_goalIndex);
            m_nodes.Add(index, node);
            m_open.Enqueue(node, node.F);
        }

        static void Assert(bool condition, string message)
        {
            if (delegateAssert != null)
                delegateAssert(condition, message);
        }
    }
}
