using UnityEngine;

public class arrowScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Looks up the "Target" object every frame; one must exist or this throws.
        transform.LookAt(GameObject.FindWithTag("Target").transform);
    }
}
