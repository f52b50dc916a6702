using UnityEngine;

/// <summary>
/// Holds the clips that the scripts play through the sound AudioSource it sits on.
/// </summary>
public class soundManager : MonoBehaviour
{
    public AudioClip kayma, pinkBox, blueBox, success, tas, levelEnter;
}
