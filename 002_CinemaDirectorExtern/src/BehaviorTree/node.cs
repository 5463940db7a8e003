/*
 * Builds behavior trees from Node objects. Evaluate runs a node's precondition and then its own
 * selection logic, which records which child to run. Tick then runs the chosen path, and
 * Transition aborts whatever was running before. Selectors read in DoTick the index their
 * DoEvaluate stored, so each Evaluate must come before the Tick that uses it. Leaf nodes
 * (NodeTerminal) follow an enter, execute and exit cycle, and report themselves up the parent
 * chain as the active node.
 */
using System.Collections.Generic;

namespace BehaviorTree
{
    public class Node
    {
        protected List<Node> m_children = null;
        protected Node m_parent = null;
        /// <summary>
        /// Written only by SetActiveNode, which every ancestor also receives, so the root always
        /// knows the leaf currently running; m_lastActiveNode keeps the value it replaced.
        /// </summary>
        protected Node m_activeNode = null;
        protected Node m_lastActiveNode = null;
        protected Precondition m_precondition = null;
        string m_name = string.Empty;

        /// <summary>
        /// Children are attached in order through AddChild, so each one gets this node as its
        /// parent; m_children stays null until a first child is added.
        /// </summary>
        public Node(Precondition pred = null, string name = null, params Node[] children)
        {
            m_name = name == null ? string.Empty : name;
            m_parent = parent;
            m_precondition = pred;
            if (children != null)
            {
                for (int i = 0; i < children.Length; i++)
                {
                    AddChild(children[i]);
                }
            }
        }

        public Node parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>
        /// Recurses to the root, so every ancestor shifts its own active node into m_lastActiveNode
        /// and stores n.
        /// </summary>
        public void SetActiveNode(Node n)
        {
            m_lastActiveNode = m_activeNode;
            m_activeNode = n;
            if (m_parent != null)
            {
                m_parent.SetActiveNode(n);
            }
        }

        /// <summary>
        /// Replaces the precondition and returns this so calls can be chained onto a constructor.
        /// </summary>
        public Node SetPrecondition(Precondition p)
        {
            if (m_precondition != p)
            {
                if (m_precondition != null)
                {
                    m_precondition = null;
                }
                m_precondition = p;
            }
            return this;
        }

        /// <summary>
        /// Sets the child's parent link as well, and returns this for chaining.
        /// </summary>
        public Node AddChild(Node n)
        {
            if (m_children == null)
                m_children = new List<Node>();
            m_children.Add(n);
            n.parent = this;
            return this;
        }

        /// <summary>
        /// Short-circuits: when the precondition fails, DoEvaluate is not called, so selector state
        /// that DoEvaluate would reset keeps its earlier value.
        /// </summary>
        public bool Evaluate(object input)
        {
            return ((m_precondition == null || m_precondition.Evaluate(input)) && DoEvaluate(input));
        }

        public void Transition(object input)
        {
            DoTransition(input);
        }

        public RunningStatus Tick(object input, object output)
        {
            return DoTick(input, output);
        }

        virtual protected bool DoEvaluate(object input)
        {
            return true;
        }

        virtual protected void DoTransition(object input)
        {

        }

        virtual protected RunningStatus DoTick(object input, object output)
        {
            return RunningStatus.Finish;
        }

        /// <summary>
        /// False when there are no children and for the -1 "nothing selected" marker.
        /// </summary>
        protected bool CheckIndex(int index)
        {
            return m_children != null && index >= 0 && index < m_children.Count;
        }
    }

    /// <summary>
    /// Picks the first child, in list order, whose Evaluate is true and keeps ticking it while it
    /// reports Executing.
    /// </summary>
    public class PrioritySelector : Node
    {
        /// <summary>
        /// m_curSelectedIndex is the child chosen by the latest evaluation; m_lastSelectedIndex is
        /// the child currently being run, or -1.
        /// </summary>
        protected int m_curSelectedIndex = -1;
        protected int m_lastSelectedIndex = -1;
        public PrioritySelector(Precondition pred = null, string name = null, params Node[] children)
            : base(pred, name, children)
        {
        }

        /// <summary>
        /// Resets the choice to -1 first, so a pass where no child qualifies returns false with
        /// nothing selected.
        /// </summary>
        protected override bool DoEvaluate(object input)
        {
            m_curSelectedIndex = -1;
            if (m_children != null)
                for (int i = 0; i < m_children.Count; i++)
                {
                    Node node = m_children[i];
                    if (node.Evaluate(input))
                    {
                        m_curSelectedIndex = i;
                        if (BTDebugger.enabled)
                        {
                            Node n = m_children[m_curSelectedIndex];
                            BTDebugger.frameRecord.AppendFormat("PrioritySelector[{0}] select {1}\n", name, n.name);
                        }
                        return true;
                    }
                }
            return false;
        }

        /// <summary>
        /// Aborts the running child, if any, and forgets it.
        /// </summary>
        protected override void DoTransition(object input)
        {
            if (CheckIndex(m_lastSelectedIndex))
            {
                m_children[m_lastSelectedIndex].Transition(input);
            }
            m_lastSelectedIndex = -1;
        }

        /// <summary>
        /// Example: child 0 was running (last = 0) and evaluation now picks child 1 (cur = 1);
        /// child 0 gets Transition, last becomes 1 and child 1 is ticked. If cur equals last, the
        /// running child just continues.
        /// </summary>
        protected override RunningStatus DoTick(object input, object output)
        {
            RunningStatus rst = RunningStatus.Finish;
            if (CheckIndex(m_curSelectedIndex) && m_lastSelectedIndex != m_curSelectedIndex)
            {
                if (CheckIndex(m_lastSelectedIndex))
                {
                    Node last = m_children[m_lastSelectedIndex];
                    last.Transition(input);
                }
                m_lastSelectedIndex = m_curSelectedIndex;
            }

            if (CheckIndex(m_lastSelectedIndex))
            {
                Node n = m_children[m_lastSelectedIndex];
                rst = n.Tick(input, output);
                // Any result other than Executing ends that child's run, so the next tick starts
                // from whatever evaluation selects.
                if (rst != RunningStatus.Executing)
                {
                    m_lastSelectedIndex = -1;
                }
            }
            return rst;
        }
    }

    /// <summary>
    /// Sticks with the child picked last time while that child still evaluates true, and falls back
    /// to the priority scan only when it fails.
    /// </summary>
    public class NonePrioritySelector : PrioritySelector
    {
        public NonePrioritySelector(Precondition pred = null, string name = null, params Node[] children)
            : base(pred, name, children)
        {
        }

        /// <summary>
        /// m_curSelectedIndex still holds the previous evaluation's choice here, because the base
        /// scan has not reset it yet.
        /// </summary>
        protected override bool DoEvaluate(object input)
        {
            if (CheckIndex(m_curSelectedIndex))
            {
                Node n = m_children[m_curSelectedIndex];
                if (n.Evaluate(input))
                {
                    return true;
                }
            }
            return base.DoEvaluate(input);
        }
    }

    /// <summary>
    /// Runs children one after another, one child per tick, and finishes only after the last child
    /// finishes.
    /// </summary>
    public class Sequence : Node
    {
        private int m_currentNodeIndex;
        public Sequence(Precondition pred = null, string name = null, params Node[] children)
            : base(pred, name, children)
        {
            m_currentNodeIndex = -1;
        }

        /// <summary>
        /// Only the current child, or child 0 when none has started, decides whether the sequence
        /// can run.
        /// </summary>
        protected override bool DoEvaluate(object input)
        {
            int index = (m_currentNodeIndex != -1) ? m_currentNodeIndex : 0;
            if (CheckIndex(index))
            {
                Node node = m_children[index];
                if (node.Evaluate(input))
                {
                    return true;
                }
            }
            return false;
        }

        protected override void DoTransition(object input)
        {
            if (CheckIndex(m_currentNodeIndex))
            {
                Node n = m_children[m_currentNodeIndex];
                n.Transition(input);
            }
            m_currentNodeIndex = -1;
        }

        /// <summary>
        /// Example with 3 children: the index goes from -1 to 0; child 0 finishes, so the index
        /// becomes 1 and the result is Executing. When child 2 finishes, the index reaches 3,
        /// equals Count, is reset to -1 and Finish is returned.
        /// </summary>
        protected override RunningStatus DoTick(object input, object output)
        {
            RunningStatus rst = RunningStatus.Finish;
            if (m_currentNodeIndex == -1)
            {
                m_currentNodeIndex = 0;
            }
            if (m_children != null)
            {
                Node node = m_children[m_currentNodeIndex];
                rst = node.Tick(input, output);
                if (rst == RunningStatus.Finish)
                {
                    m_currentNodeIndex++;
                    if (m_currentNodeIndex == m_children.Count)
                    {
                        m_currentNodeIndex = -1;
                    }
                    else
                    {
                        rst = RunningStatus.Executing;
                    }
                }
            }
            // Statuses ordered below Executing end the sequence, so the next tick starts again
            // from child 0.
            if (rst < RunningStatus.Executing)
            {
                m_currentNodeIndex = -1;
            }
            return rst;
        }
    }

    /// <summary>
    /// Leaf node: the first tick calls DoEnter, every tick calls DoExecute, and DoExit runs once
    /// the execution finishes or returns a status ordered below Executing, after which the node is
    /// Ready again.
    /// </summary>
    public class NodeTerminal : Node
    {

        /// <summary>
        /// True between DoEnter and DoExit, so DoExit is only ever called for a node that was
        /// entered.
        /// </summary>
        private bool m_needExit = false;
        private TerminalNodeStatus m_status = TerminalNodeStatus.Ready;

        public NodeTerminal(Precondition pred = null, string name = null, params Node[] children)
            : base(pred, name, children)
        {
        }

        /// <summary>
        /// Called when a parent abandons this node; an entered node gets DoExit with
        /// ERROR_Transition, and all state returns to Ready.
        /// </summary>
        protected override void DoTransition(object input)
        {
            if (m_needExit)
            {
                if (BTDebugger.enabled)
                {
                    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExit {1}\n", name, RunningStatus.ERROR_Transition);
                }
                DoExit(input, RunningStatus.ERROR_Transition);
            }
            SetActiveNode(null);
            m_status = TerminalNodeStatus.Ready;
            m_needExit = false;
        }

        /// <summary>
        /// DoEnter and the first DoExecute happen in the same tick, and a result that ends the run
        /// also triggers DoExit in that same tick.
        /// </summary>
        protected override RunningStatus DoTick(object input, object output)
        {
            RunningStatus rst = RunningStatus.Finish;
            if (m_status == TerminalNodeStatus.Ready)
            {
                if (BTDebugger.enabled)
                {
                    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoEnter\n", name);
                }
                DoEnter(input);
                m_needExit = true;
                m_status = TerminalNodeStatus.Running;
                SetActiveNode(this);
            }

            if (m_status == TerminalNodeStatus.Running)
            {
                if (BTDebugger.enabled)
                {
                    BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExecute\n", name);
                }
                rst = DoExecute(input, output);
                SetActiveNode(this);
                if (rst == RunningStatus.Finish || rst < RunningStatus.Executing)
                {
                    m_status = TerminalNodeStatus.Finish;
                }
            }

            if (m_status == TerminalNodeStatus.Finish)
            {
                if (m_needExit)
                {
                    if (BTDebugger.enabled)
                    {
                        BTDebugger.frameRecord.AppendFormat("Node [{0}] DoExit {1}\n", name, rst);
                    }
                    DoExit(input, rst);
                }
                m_status = TerminalNodeStatus.Ready;
                m_needExit = false;
                SetActiveNode(null);
                return rst;
            }
            return rst;
        }

        virtual protected void DoEnter(object input)
        {

        }

        /// <summary>
        /// The default Finish makes a leaf with no override enter, execute and exit in a single
        /// tick.
        /// </summary>
        virtual protected RunningStatus DoExecute(object input, object output)
        {
            return RunningStatus.Finish;
        }

        virtual protected void DoExit(object input, RunningStatus exitId)
        {

        }
    }
}
