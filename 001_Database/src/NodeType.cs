/// <summary>
/// Kinds of chat node (ChatNode.m_type) the mail editor tells apart: a normal node is plain text.
/// </summary>
public static class NodeType
{
    public const int T_Normal = (int)TNodeType.Text;
}
