using UnityEngine;

public class LookAtPos : MonoBehaviour {

    public Transform lookTarget;

    // Update is called once per frame
    void Update()
    {
        
        // Re-aims every frame so the object keeps facing the target as it moves.
        transform.LookAt(lookTarget);
    }
}
