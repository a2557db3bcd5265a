/*
 * Copies orderInLayer into the required MeshRenderer's sortingOrder on Start, which
 * ExecuteInEditMode also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class MeshRenderedLayer : MonoBehaviour
{
    
    public int orderInLayer;

    void Start()
    {
        MeshRenderer _renderer = GetComponent<MeshRenderer>();
        _renderer.sortingOrder = orderInLayer;
    }
}
