using UnityEngine;

/// <summary>
/// Moves the plane by the arrow axes, speed world units per second at full deflection.
/// </summary>
public class PlaneBehavior : MonoBehaviour
{

    public float speed = 2f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
         Vector3 pos = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0);
        transform.position += pos * speed * Time.deltaTime;
    }
}
