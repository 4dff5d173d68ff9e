/*
 * Moves its Rigidbody at a steady speed along a local direction built from xMovement and
 * yMovement.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class Test_NPC : MonoBehaviour {

    public float moveSpeed = 15f;
    public float xMovement = 1f;
    public float yMovement = 1f;

    private Vector3 moveDir;
	private Rigidbody rb;

	// Use this for initialization
	void Start () {
		rb = GetComponent<Rigidbody> ();
	}

	// Update is called once per frame
	void Update () {
        // Normalizing keeps the speed at moveSpeed whatever the ratio; yMovement drives the Z
        // axis, and both at zero stops movement.
        moveDir = new Vector3(xMovement, 0.0f, yMovement).normalized;
    }

	void FixedUpdate () {
        rb.MovePosition(rb.position + transform.TransformDirection(moveDir) * moveSpeed * Time.deltaTime);
    }
}
