// Stand-in for the SimplePath (SimpleAI navigation) library: the scene component that holds a
// grid's size settings and the grid itself. Nothing is drawn.
using SimpleAI.Navigation;
using UnityEngine;

public class PathGridComponent : MonoBehaviour
{
    public int m_numberOfRows;
    public int m_numberOfColumns;
    public float m_cellSize = 1.0f;
    public bool m_debugShow;

    Grid m_grid = new Grid();

    public Grid PathGrid { get { return m_grid; } }
}
