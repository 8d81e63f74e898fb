/*
 * Applies the chosen sorting layer and order to this object's MeshRenderer on Awake, in edit mode
 * as well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SortingLayerExposer : MonoBehaviour {
	
	public string SortingLayerName = "Default";
	public int  SortingOrder;
    // Use this for initialization
    void Awake() {
		
		this.gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
		this.gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
	}
}
