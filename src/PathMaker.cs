/*
 * Holds a Path whose nodes are this object's children and loads them in Awake. In the editor it
 * draws the path: green lines between neighbouring nodes, a closing line for Loop paths, and a
 * sphere of radius size at each node. The loop node's sphere is blue and the last node's is red.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class PathMaker : MonoBehaviour {

    public Path path;

    private void Awake()
    {
        path.setNodes(transform);
    }

    private void OnDrawGizmos()
    {
        // Reloads the nodes when children were added, or below when a deleted child left a null,
        // so the drawing follows editing.
        if (path.nodes.Length < transform.childCount)
        {
            path.setNodes(transform);
        }

        for (int a = 0; a < path.nodes.Length; a++)
        {
            // nextA wraps to 0 after the last node; with 4 nodes, a = 3 gives 0.
            int nextA = (int)Mathf.Repeat(a + 1, path.nodes.Length);

            if (path.nodes[a] == null || path.nodes[nextA] == null)
            {
                path.setNodes(transform);
            }
            Gizmos.color = Color.green;

            Vector3 curr = path.nodes[a].pos;
            Vector3 next = path.nodes[nextA].pos;

            if (a == path.nodes.Length - 1)
            {
                if (path.type == Path.PathType.Loop)
                {
                    // With no loop node set, the path returns to node 0.
                    Gizmos.DrawLine(curr, path.loopNode != null ? path.loopNode.position : next);
                }
            }
            else
            {
                Gizmos.DrawLine(curr, next);
            }

            if (path.loopNode != null && path.nodes[a].pos == path.loopNode.position)
            {
                Gizmos.color = Color.blue;
            }
            // Red is set after blue, so a loop node that is also the last node shows red.
            if (path.isLastNode(a))
            {
                Gizmos.color = Color.red;
            }
            Gizmos.DrawWireSphere(curr, path.size);
        }

    }
}
