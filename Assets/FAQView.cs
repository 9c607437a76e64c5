/*
 * A MonoBehaviour with empty Start and Update methods, so it adds no behaviour.
 */
using UnityEngine;

public class FAQView : MonoBehaviour {

	void Start () 
    {

    }
	
	void Update () 
    {
	
	}
}
