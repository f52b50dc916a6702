using UnityEngine;

public class arrowScript : MonoBehaviour
{
    // "up", "down", "left" or "right": where jellyScript.arrowFunction sends a mover that stops here.
    public string arrowDirection;
}
