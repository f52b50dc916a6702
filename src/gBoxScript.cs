using UnityEngine;

public class gBoxScript : MonoBehaviour
{
    /// <summary>
    /// Breaks the green box: it stops blocking at once, shrinks away and is destroyed.
    /// </summary>
    public void exp()
    {
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        LeanTween.scale(gameObject, new Vector3(0f, 0f, 1f), 0.2f).setEase(LeanTweenType.easeInExpo).setOnComplete(() => Destroy(gameObject));
    }
}
