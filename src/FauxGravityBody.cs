using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class FauxGravityBody : MonoBehaviour {

    public FauxGravityAttractor attractor;
    private Transform myTransform;
	Rigidbody rb;

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody> ();
		// Rotation is frozen so collisions cannot tip the body. Built-in gravity is off, so only
		// the attractor pulls.
		rb.constraints = RigidbodyConstraints.FreezeRotation;
		rb.useGravity = false;
        myTransform = transform;
	}
	
	// FixedUpdate is called once per physics step, so the pull does not depend on the frame rate
	void FixedUpdate () {
		attractor.Attract (rb);
	}
}
