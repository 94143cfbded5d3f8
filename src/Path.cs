/*
 * Keeps an array of waypoint nodes and steps an index through them. setNodes must run first to
 * fill the array from a transform's children. getNextNode moves by dir and then handles the ends
 * by type. Loop jumps back to the loop node's index, and Bounce reverses at the last node, at the
 * first node, or at the loop node on the way back. None stays on the last node.
 */
using UnityEngine;
using UnityEngine.Serialization;

[System.Serializable]
public class Path
{
    public PathType type;
    public Transform loopNode;
    public float size;
    public PathNode[] nodes;
    [HideInInspector]
    public int lastIndex;
    int loopNodeIndex;

    [HideInInspector]
    public int dir = 1;
    [HideInInspector]
    public int lastDir = 1;
    public enum PathType { None, Loop, Bounce };

    public void setNodes(Transform _t)
    {
        nodes = new PathNode[_t.childCount];
        for (int a = 0; a < _t.childCount; a++)
        {
            nodes[a] = _t.GetChild(a).GetComponent<PathNode>();
            // The loop node is matched by position, so the last child found at that position sets
            // loopNodeIndex; with no loop node it stays 0.
            if (loopNode != null && nodes[a].pos == loopNode.position)
            {
                loopNodeIndex = a;
            }
        }
    }
    
    public Vector3 getCurrentNode(int _index)
    {
        // An index past the end gives Vector3.zero instead of throwing.
        if (_index >= nodes.Length)
        {
            return Vector3.zero;
        }
        return nodes[_index].pos;
    }
    public bool isLastNode(int _index)
    {
        return _index >= nodes.Length - 1;
    }
    public bool isLoopNodeOnReturn(int _index)
    {
        return loopNode != null && nodes[_index].pos == loopNode.position && dir < 0;
    }
    public bool isLoopNode(int _index)
    {
        try
        {
            return loopNode != null && nodes[_index].pos == loopNode.position;
        }
        catch (System.Exception e)
        {
            Debug.LogError("isloopnode error "+loopNode+":"+nodes.Length+":"+_index+"\n"+e.Message);
        }
        return false;
    }
    int getDir(int _index)
    {
        // lastDir holds the direction from before any reversal in this step.
        lastDir = dir;
        if (type == PathType.Bounce)
        {
            // Without a loop node, the first node turns the return back forward.
            if (isLastNode(_index) || isLoopNodeOnReturn(_index) || (_index <= 0 && dir < 0))
            {
                dir = -dir;
            }
        }

        return dir;
    }
    public Vector3 getNextNode(ref int _index)
    {
        lastIndex = _index;
        _index += getDir(_index);
        if (type == PathType.Loop)
        {
            if (_index >= nodes.Length)
            {
                _index = loopNodeIndex;
            }
        }
        else if (type == PathType.Bounce)
        {
            // For an index that is already in range, PingPong returns it unchanged; for example,
            // index 3 with 5 nodes stays 3.
            _index = (int)Mathf.PingPong(_index, nodes.Length);
        }
        else
        {
            // With no type set, the index stays on the last node once it gets there.
            _index = Mathf.Clamp(_index, 0, nodes.Length - 1);
        }
        return nodes[_index].pos;
    }
}
