/*
 * Holds the last tagged object staying in this trigger, skipping layer 12 and ally, neutral or
 * untagged objects. Any collider leaving clears it, even while another is still inside.
 */
using UnityEngine;

public class PlayerTriggerCollider : MonoBehaviour {
    
    public string coltag;
	public GameObject colobj;
    public float freezet;
    public float d;

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject != null && !col.gameObject.layer.Equals(12) && !col.CompareTag("ally") && !col.CompareTag("neutral") && !col.CompareTag("Untagged"))
        {           
           colobj = col.gameObject;
           
            coltag = col.gameObject.tag;        
        }
    }
	void OnTriggerExit(Collider col){
		colobj = null;
        coltag = null;
	}
}
