using UnityEngine;

public class FauxGravityAttractor : MonoBehaviour {

    /// <summary>
    /// Negative, so multiplying it by the outward direction pulls bodies toward this object's
    /// centre.
    /// </summary>
    public float gravity = -10f;

    public void Attract(Rigidbody rb)
    {
        Vector3 gravityUp = (rb.transform.position - transform.position).normalized;
        Vector3 localUp = rb.transform.up;

        // Apply downwards gravity to body
        rb.AddForce(gravityUp * gravity);

        // Align the body's up axis with the centre of planet
        Quaternion targetRotation = Quaternion.FromToRotation(localUp, gravityUp) * rb.transform.rotation;
        // Bodies call this each physics step. Slerp clamps its factor at 1, so at 50 steps a
        // second or fewer the body snaps fully upright. Faster step rates turn it gradually.
        rb.transform.rotation = Quaternion.Slerp(rb.transform.rotation, targetRotation, 50 * Time.deltaTime);
    }
}
