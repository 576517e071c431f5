using UnityEngine;

public class CameraController : MonoBehaviour
{
    // Link del Player en el Inspector
    public Transform player;

    // Calcular offset de la cámara (transformada - original)
    public Vector3 offset;

    private void Update() {
        // Z comes from offset alone, so the camera keeps a fixed depth while X and Y follow the
        // player each frame.
        transform.position = new Vector3 (player.position.x + offset.x, player.position.y + offset.y, offset.z);
    }
}
