using UnityEngine;

public class PerfumeTest : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Play is called on every frame the primary button is held; a ParticleSystem is required
		// on this object.
		if(Input.GetMouseButton(0))
		{
			this.GetComponent<ParticleSystem>().Play();
		}
	}
}
