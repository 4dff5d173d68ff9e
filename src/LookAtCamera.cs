using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
    private GameObject target;

    // Start is called before the first frame update
    void Start()
    {
        target = Camera.main.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        target = Camera.main.gameObject;
        // Aims away from the camera, mirrored through this point, so label text isn't shown
        // reversed.
        transform.LookAt(2 * transform.position - target.transform.position);
    }
}
