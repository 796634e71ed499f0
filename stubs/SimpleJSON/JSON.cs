// Stand-in for the SimpleJSON library: the same node rules as the AMUtils stand-in (System.Text.Json
// parsing), seen through SimpleJSON's names; ToString gives the node's JSON text.
namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>The node tree of the text; null for empty text.</summary>
        public static JSONNode Parse(string aJSON)
        {
            AMUtils.JSONNode node = AMUtils.JSON.Parse(aJSON);
            return ReferenceEquals(node, null) ? null : new JSONNode(node);
        }
    }

    public partial class JSONNode
    {
        private readonly AMUtils.JSONNode m_Node;

        internal JSONNode(AMUtils.JSONNode node) => m_Node = node;

        public JSONNode this[string aKey] => new JSONNode(m_Node[aKey]);

        public int AsInt => m_Node.AsInt;
        public float AsFloat => m_Node.AsFloat;
        public bool AsBool => m_Node.AsBool;

        public override string ToString() => m_Node.ToString();
    }
}
