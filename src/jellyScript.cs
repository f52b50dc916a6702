/*
 * Slides game pieces across a grid. Each move casts a ray in one direction to the first collider
 * and tweens the piece to a stop cell chosen by the tag of what was hit. The four direction
 * methods share the same tag dispatch. arrowFunction feeds back into them after a short delay, so
 * a piece that lands on an arrow is launched again in the arrow's direction. finishFunction runs
 * when a piece reaches the finish: it records progress in PlayerPrefs, then either builds the next
 * level or, on level 80, returns to the menu. Shared state lives on the gameManager object's
 * menuManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class jellyScript : MonoBehaviour
{
    /// <summary>
    /// World size of one grid cell. Ray distances are divided by it to get a cell count, and stop
    /// positions are offset by it so a piece halts one cell short of a blocker. Example: a hit
    /// 1.485 units away gives 1.485 / 0.495 = 3 steps.
    /// </summary>
    private const float DIST_GRID = 0.495f;
    private menuManager menuManagerScr;

    /// <summary>
    /// Set in Awake from the gameManager object; leftMove clears its moving flag after a box hit.
    /// </summary>
    public moveScript moveScr;
    private float distance;

    /// <summary>
    /// Counts gBox hits made while menuManagerScr.levelNumber is 69. Shown code only ever
    /// increments it, and it logs once when the count reaches exactly 12.
    /// </summary>
    int greenValue;

    /// <summary>
    /// Seconds per cell. Each slide lasts steps * movingTime, so a 3-cell slide takes 0.18 s and
    /// every slide keeps the same speed whatever its length.
    /// </summary>
    private float movingTime = 0.06f;
    LeanTweenType moveTweenType = LeanTweenType.easeOutSine;

    /// <summary>
    /// Both references come from the object named "gameManager". If that object is absent, Find
    /// returns null and the GetComponent calls throw, so the scene must contain it before this
    /// component wakes.
    /// </summary>
    void Awake()
    {
        moveScr = GameObject.Find("gameManager").GetComponent<moveScript>();
        menuManagerScr = GameObject.Find("gameManager").GetComponent<menuManager>();
    }


    /// <summary>
    /// Moves moveObject to the right until something stops it, branching on the tag of the first
    /// collider the ray meets. Targets are computed from the hit collider's position rather than
    /// from the step count, so truncating steps only shortens the tween's duration.
    /// </summary>
    public void rightMove(GameObject moveObject)
    {
        RaycastHit2D hit;
        // A player ray hits anything. Other pieces (boxes redirected by arrows) cast a 2000-unit
        // ray limited to the notFinish layer, so colliders on other layers are passed over.
        if(moveObject.tag == "player")
        {
            hit = Physics2D.Raycast(moveObject.transform.position, Vector2.right);
        }
        else
        {
            hit = Physics2D.Raycast(moveObject.transform.position, Vector2.right, 2000f, LayerMask.GetMask("notFinish"));
        }
        // Walls and yBoxes stop the piece one cell to the left of the blocker on the same row.
        // Example: blocker at x = 2.0 gives a target x of 1.505.
        if(hit.collider.gameObject.tag == "wallIn" || hit.collider.gameObject.tag == "yBox")
        {
            // The cast to int truncates, so 1.2 / 0.495 = 2.42 becomes 2 steps and a 0.12 s tween.
            // An adjacent blocker yields 0 steps and an instant tween.
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);

            LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x - (DIST_GRID), moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType);

            // The ratio is taken before truncation. A hit within one cell's distance plays no
            // slide sound and adds nothing to whiteBlock, although the zero-length tween above
            // still runs.
            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                if(hit.collider.gameObject.tag == "wallIn")
                {
                    // PlayerPrefs.GetInt returns 0 for a key never written, so the first counted
                    // wall stores 1.
                    PlayerPrefs.SetInt("whiteBlock", PlayerPrefs.GetInt("whiteBlock") + 1);
                }
            }
        }
        else if(hit.collider.gameObject.tag == "finish")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            LeanTween.move(moveObject.gameObject, hit.collider.gameObject.transform.position, steps * movingTime).setEase(moveTweenType).setOnComplete(() => finishFunction());
        }
        else if(hit.collider.gameObject.tag == "arrow")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x, moveObject.transform.position.y, 0), steps*movingTime).setEase(moveTweenType).setOnComplete(() => arrowFunction(hit.collider.gameObject, moveObject));
        }
        else if(hit.collider.gameObject.tag == "box")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            if(steps > 0)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x - (DIST_GRID), moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType);
            }
            else
            {
                // The box's collider is switched off so that the second ray, cast from the box's
                // own centre, cannot return the box itself.
                hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                // This ray has no layer mask, so unlike the player/non-player split above, it can
                // report any collider beyond the box.
                RaycastHit2D hit2 = Physics2D.Raycast(hit.collider.transform.position, Vector2.right);
                int steps2 = (int)Mathf.Abs(hit2.distance / DIST_GRID);
                // With at least one free cell beyond, the box and the piece each shift one cell
                // right in a single 0.06 s tween, and pinkBlock is incremented. The box's target y
                // is taken from moveObject, keeping both on one row. If steps2 is 0 and the next
                // collider is not an arrow, nothing moves.
                if(steps2 > 0)
                {
                    menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().pinkBox);
                    LeanTween.move(hit.collider.gameObject, new Vector3(hit.collider.gameObject.transform.position.x + DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x + DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    PlayerPrefs.SetInt("pinkBlock", PlayerPrefs.GetInt("pinkBlock") + 1);
                }else if(steps2 == 0 && hit2.collider.gameObject.tag == "arrow")
                {
                    LeanTween.move(hit.collider.gameObject, new Vector3(hit.collider.gameObject.transform.position.x + DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x + DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    arrowFunction(hit2.collider.gameObject, hit.collider.gameObject);
                }
            }
            // Re-enabled on every box path once the second ray has been cast. LeanTween moves the
            // transform, so the collider travels with the box.
            hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if(hit.collider.gameObject.tag == "gBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x - (DIST_GRID), moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType);
            // The 0.5 s timer starts now, not on arrival. A slide of 9 or more cells (9 * 0.06 =
            // 0.54 s) is still moving when exp is called.
            LeanTween.scale(moveObject.gameObject, moveObject.transform.localScale, 0.01f).setDelay(0.5f).setOnComplete(() => hit.collider.gameObject.GetComponent<gBoxScript>().exp());
            // Only the sound depends on distance here; gBox hits add no PlayerPrefs counter.
            if(hit.distance / DIST_GRID > 1) {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            }

            if(menuManagerScr.levelNumber == 69)
            {
                greenValue++;
                if (greenValue == 12)
                {
                    Debug.Log("Green Achievemnt lv 69");
                }
            }
        }
    }

    /// <summary>
    /// Mirror of rightMove along the negative x axis. Stop positions sit one cell to the right of
    /// the blocker (+DIST_GRID), and pushes move the box and piece by -DIST_GRID.
    /// </summary>
    public void leftMove(GameObject moveObject)
    {
        RaycastHit2D hit;
        if (moveObject.tag == "player")
        {
            hit = Physics2D.Raycast(moveObject.transform.position, Vector2.left);
        }
        else
        {
            // Non-player pieces are again limited to the notFinish layer, exactly as in rightMove.
            hit = Physics2D.Raycast(moveObject.transform.position, Vector2.left, 2000f, LayerMask.GetMask("notFinish"));
        }
        if (hit.collider.gameObject.tag == "wallIn" || hit.collider.gameObject.tag == "yBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            // Example: blocker at x = -1.0 gives a target x of -0.505 on the piece's current row.
            LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x + (DIST_GRID), moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType);

            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);

                if (hit.collider.gameObject.tag == "wallIn")
                {
                    PlayerPrefs.SetInt("whiteBlock", PlayerPrefs.GetInt("whiteBlock") + 1);
                }
            }
        }
        else if (hit.collider.gameObject.tag == "finish")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            LeanTween.move(moveObject.gameObject, hit.collider.gameObject.transform.position, steps * movingTime).setEase(moveTweenType).setOnComplete(() => finishFunction());
        }
        else if (hit.collider.gameObject.tag == "arrow")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            
            LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x, moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType).setOnComplete(() => arrowFunction(hit.collider.gameObject, moveObject));
        }
        else if (hit.collider.gameObject.tag == "box")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            // An adjacent box (0 steps) falls through to the push test. Any gap makes the piece
            // stop beside it instead.
            if (steps > 0)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x + DIST_GRID, moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType);
            }
            else
            {
                hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                // The ray starts from the box with its collider off, so the first hit is whatever
                // lies beyond the box to the left.
                RaycastHit2D hit2 = Physics2D.Raycast(hit.collider.transform.position, Vector2.left);
                int steps2 = (int)Mathf.Abs(hit2.distance / DIST_GRID);
                if (steps2 > 0)
                {
                    menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().pinkBox);
                    LeanTween.move(hit.collider.gameObject, new Vector3(hit.collider.gameObject.transform.position.x - DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x - DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    PlayerPrefs.SetInt("pinkBlock", PlayerPrefs.GetInt("pinkBlock") + 1);
                }else if(steps2 == 0 && hit2.collider.gameObject.tag == "arrow")
                {
                    LeanTween.move(hit.collider.gameObject, new Vector3(hit.collider.gameObject.transform.position.x - DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x - DIST_GRID, moveObject.transform.position.y, 0), movingTime).setEase(moveTweenType);
                    // The box, not the player, becomes the object redirected by the arrow.
                    arrowFunction(hit2.collider.gameObject, hit.collider.gameObject);
                }
            }
            hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            // After a box hit, the leftward branch clears moveScr.moving as soon as the tweens are
            // scheduled, not when they finish. The other three direction methods do not touch this
            // flag.
            moveScr.moving = false;
        }
        else if (hit.collider.gameObject.tag == "gBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            LeanTween.move(moveObject.gameObject, new Vector3(hit.collider.gameObject.transform.position.x + (DIST_GRID), moveObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType);
            // Same 0.5 s no-op scale timer as in rightMove; exp is called on the gBox captured
            // from hit.
            LeanTween.scale(moveObject.gameObject, moveObject.transform.localScale, 0.01f).setDelay(0.5f).setOnComplete(() => hit.collider.gameObject.GetComponent<gBoxScript>().exp());
            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            }
            if (menuManagerScr.levelNumber == 69)
            {
                greenValue++;
                if (greenValue == 12)
                {
                    Debug.Log("Green Achievemnt lv 69");
                }
            }
        }
    }

    /// <summary>
    /// Vertical counterpart of rightMove. The ray goes up, the piece keeps its x, and stop
    /// positions sit one cell below the blocker's y.
    /// </summary>
    public void upMove(GameObject moveObject)
    {
        RaycastHit2D hit;
        if (moveObject.tag == "player")
        {
            hit = Physics2D.Raycast(moveObject.transform.position, Vector2.up);
        }
        else
        {
            hit = Physics2D.Raycast(moveObject.transform.position, Vector2.up, 2000f, LayerMask.GetMask("notFinish"));
        }
        if (hit.collider.gameObject.tag == "wallIn" || hit.collider.gameObject.tag == "yBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);

            // Example: a wall at y = 3.0 gives a target y of 2.505 with the x unchanged.
            LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y - (DIST_GRID), 0), steps * movingTime).setEase(moveTweenType);

            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                if (hit.collider.gameObject.tag == "wallIn")
                {
                    PlayerPrefs.SetInt("whiteBlock", PlayerPrefs.GetInt("whiteBlock") + 1);
                }
            }
        }
        else if (hit.collider.gameObject.tag == "finish")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            LeanTween.move(moveObject.gameObject, hit.collider.gameObject.transform.position, steps * movingTime).setEase(moveTweenType).setOnComplete(() => finishFunction());
        }
        else if (hit.collider.gameObject.tag == "arrow")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            // The piece stops on the arrow's y, then arrowFunction runs when the tween completes.
            LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y, 0), steps * movingTime).setEase(moveTweenType).setOnComplete(() => arrowFunction(hit.collider.gameObject, moveObject));
        }
        else if (hit.collider.gameObject.tag == "box")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            if (steps > 0)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y - (DIST_GRID), 0), steps * movingTime).setEase(moveTweenType);
            }
            else
            {
                hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                // Upward probe from the box's centre, with the box's collider already disabled.
                RaycastHit2D hit2 = Physics2D.Raycast(hit.collider.transform.position, Vector2.up);
                int steps2 = (int)Mathf.Abs(hit2.distance / DIST_GRID);
                if (steps2 > 0)
                {
                    menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().pinkBox);
                    // The pushed box takes moveObject's x, so both stay in one column while moving
                    // up one cell.
                    LeanTween.move(hit.collider.gameObject, new Vector3(moveObject.transform.position.x , hit.collider.gameObject.transform.position.y + (DIST_GRID), 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x, moveObject.transform.position.y + (DIST_GRID), 0), movingTime).setEase(moveTweenType);
                    PlayerPrefs.SetInt("pinkBlock", PlayerPrefs.GetInt("pinkBlock") + 1);
                }else if (steps2 == 0 && hit2.collider.gameObject.tag == "arrow")
                {
                    LeanTween.move(hit.collider.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y + DIST_GRID, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x, moveObject.transform.position.y + DIST_GRID, 0), movingTime).setEase(moveTweenType);
                    // The box is handed to arrowFunction after its one-cell shift is scheduled.
                    arrowFunction(hit2.collider.gameObject, hit.collider.gameObject);
                }
            }
            hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (hit.collider.gameObject.tag == "gBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y - (DIST_GRID), 0), steps * movingTime).setEase(moveTweenType);
            // Zero-change scale tween acting as a 0.5 s delay before the gBox's exp.
            LeanTween.scale(moveObject.gameObject, moveObject.transform.localScale, 0.01f).setDelay(0.5f).setOnComplete(() => hit.collider.gameObject.GetComponent<gBoxScript>().exp());
            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            }
            if (menuManagerScr.levelNumber == 69)
            {
                greenValue++;
                if (greenValue == 12)
                {
                    Debug.Log("Green Achievemnt lv 69");
                }
            }
        }
    }


    /// <summary>
    /// Downward counterpart of upMove. It casts along -Vector2.up, and stop positions sit one cell
    /// above the blocker (+DIST_GRID on y).
    /// </summary>
    public void downMove(GameObject moveObject)
    {
        RaycastHit2D hit;
        if (moveObject.tag == "player")
        {
            hit = Physics2D.Raycast(moveObject.transform.position, -Vector2.up);
        }
        else
        {
            hit = Physics2D.Raycast(moveObject.transform.position, -Vector2.up, 2000f, LayerMask.GetMask("notFinish"));
        }
        if (hit.collider.gameObject.tag == "wallIn" || hit.collider.gameObject.tag == "yBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);

            // Example: a wall at y = -2.0 gives a target y of -1.505.
            LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y + DIST_GRID, 0), steps * movingTime).setEase(moveTweenType);

            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                if(hit.collider.gameObject.tag == "wallIn")
                {
                    PlayerPrefs.SetInt("whiteBlock", PlayerPrefs.GetInt("whiteBlock") + 1);
                }
            }
        }
        else if (hit.collider.gameObject.tag == "finish")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            LeanTween.move(moveObject.gameObject, hit.collider.gameObject.transform.position, steps * movingTime).setEase(moveTweenType).setOnComplete(() => finishFunction());
        }
        else if (hit.collider.gameObject.tag == "arrow")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            // When the slide ends, the arrow reached by this downward move redirects the piece.
            LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y , 0), steps * movingTime).setEase(moveTweenType).setOnComplete(()=>arrowFunction(hit.collider.gameObject, moveObject));
        }
        else if(hit.collider.gameObject.tag == "box")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            if(steps > 0)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
                LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y + (DIST_GRID), 0), steps * movingTime).setEase(moveTweenType);
            }
            else
            {
                hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = false;
                // Probe below the box, which has its collider switched off.
                RaycastHit2D hit2 = Physics2D.Raycast(hit.collider.transform.position, -Vector2.up);
                int steps2 = (int)Mathf.Abs(hit2.distance / DIST_GRID);
                if(steps2 > 0)
                {
                    menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().pinkBox);
                    // Box and piece each drop one cell (-DIST_GRID), with the box aligned to
                    // moveObject's x.
                    LeanTween.move(hit.collider.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y - DIST_GRID, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x, moveObject.transform.position.y - DIST_GRID, 0), movingTime).setEase(moveTweenType);
                    PlayerPrefs.SetInt("pinkBlock", PlayerPrefs.GetInt("pinkBlock") + 1);
                }else if(steps2 == 0 && hit2.collider.gameObject.tag == "arrow")
                {
                    LeanTween.move(hit.collider.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y - DIST_GRID, 0), movingTime).setEase(moveTweenType);
                    LeanTween.move(moveObject.gameObject, new Vector3(moveObject.gameObject.transform.position.x, moveObject.transform.position.y - DIST_GRID, 0), movingTime).setEase(moveTweenType);
                    arrowFunction(hit2.collider.gameObject, hit.collider.gameObject);
                }
            }
            hit.collider.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        else if (hit.collider.gameObject.tag == "gBox")
        {
            int steps = (int)Mathf.Abs(hit.distance / DIST_GRID);
            LeanTween.move(moveObject.gameObject, new Vector3(moveObject.transform.position.x, hit.collider.gameObject.transform.position.y + (DIST_GRID), 0), steps * movingTime).setEase(moveTweenType);
            // The gBox's exp fires 0.5 s after this call, regardless of how long the slide takes.
            LeanTween.scale(moveObject.gameObject, moveObject.transform.localScale, 0.01f).setDelay(0.5f).setOnComplete(() => hit.collider.gameObject.GetComponent<gBoxScript>().exp());
            if (hit.distance / DIST_GRID > 1)
            {
                menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().kayma);
            }
            if (menuManagerScr.levelNumber == 69)
            {
                greenValue++;
                if (greenValue == 12)
                {
                    Debug.Log("Green Achievemnt lv 69");
                }
            }
        }
    }

    /// <summary>
    /// Redirects a piece that has reached an arrow. The no-op scale tween delays the turn by 0.1 s,
    /// then the matching direction method launches the piece again. Because that method can end on
    /// another arrow, arrows chain.
    /// </summary>
    private void arrowFunction(GameObject arrowObject, GameObject moveObject)
    {
        LeanTween.scale(moveObject.gameObject, moveObject.transform.localScale, 0.01f).setDelay(0.1f).setOnComplete(() =>
        {
            // Both colliders are turned off before the new ray is cast. This stops the ray from
            // returning the arrow under the piece or the piece's own collider.
            moveObject.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            arrowObject.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().blueBox);
            // The direction method casts its ray synchronously inside this case, so the colliders
            // can be re-enabled straight after the call.
            switch (arrowObject.gameObject.GetComponent<arrowScript>().arrowDirection)
            {
                case "up":
                    upMove(moveObject);
                    arrowObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    // Only non-player pieces get their collider back here. A player's collider
                    // stays disabled once it has passed an arrow.
                    if (moveObject.tag != "player")
                    {
                        moveObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                    break;
                case "down":
                    downMove(moveObject);
                    arrowObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    if (moveObject.tag != "player")
                    {
                        moveObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                    break;
                case "right":
                    rightMove(moveObject);
                    arrowObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    if (moveObject.tag != "player")
                    {
                        moveObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                    break;
                case "left":
                    leftMove(moveObject);
                    arrowObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    if (moveObject.tag != "player")
                    {
                        moveObject.gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                    break;
                // An arrowDirection outside the four cases only logs, leaving both colliders
                // disabled.
                default:
                    Debug.Log("Wind direction is empty!");
                    break;
            }

        });
    }

    /// <summary>
    /// Runs once a piece reaches the finish. It records the completion, hides the in-level
    /// controls, plays the win effects, and 2.75 s later swaps levels behind the transImage fade.
    /// </summary>
    private void finishFunction()
    {
        // Missing key reads as 0, so the first finish stores 1.
        PlayerPrefs.SetInt("redBlock", PlayerPrefs.GetInt("redBlock") + 1);
        menuManagerScr.levelCompletedEvent();
        // Both buttons fade over 0.2 s. They are deactivated only in the restart button's
        // completion callback, which hides both together.
        LeanTween.alpha(menuManagerScr.levelBackButton.gameObject.GetComponent<RectTransform>(), 0f, 0.2f).setEase(moveTweenType);
        LeanTween.alpha(menuManagerScr.levelRestartButton.gameObject.GetComponent<RectTransform>(), 0f, 0.2f).setEase(moveTweenType).setOnComplete(() =>
        {
            menuManagerScr.levelBackButton.gameObject.SetActive(false);
            menuManagerScr.levelRestartButton.gameObject.SetActive(false);
        });

        // Tutorial hands exist only on level 1; each fades out and is then deactivated.
        if(menuManagerScr.levelNumber == 1)
        {
            LeanTween.alpha(menuManagerScr.tutorialHand1.GetComponent<RectTransform>(),0f,0.2f).setOnComplete(() =>
            {
                menuManagerScr.tutorialHand1.gameObject.SetActive(false);
            });
            LeanTween.alpha(menuManagerScr.tutorialHand2.GetComponent<RectTransform>(), 0f, 0.2f).setOnComplete(() =>
            {
                menuManagerScr.tutorialHand2.gameObject.SetActive(false);
            });
            LeanTween.alpha(menuManagerScr.tutorialHand3.GetComponent<RectTransform>(), 0f, 0.2f).setOnComplete(() =>
            {
                menuManagerScr.tutorialHand3.gameObject.SetActive(false);
            });

        }
        menuManagerScr.touchImage.SetActive(false);
        // A no-op scale tween on the level object acts as a 0.1 s timer before setting the
        // "finish" Animator bool. This requires an Animator on this component's own GameObject.
        LeanTween.scale(menuManagerScr.level.gameObject, menuManagerScr.level.gameObject.transform.localScale, 0.01f).setDelay(0.1f).setOnComplete(() => gameObject.GetComponent<Animator>().SetBool("finish", true));
        menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().success);
        
        Instantiate(menuManagerScr.finishPartical1);
        Instantiate(menuManagerScr.finishParticle2);
        // The level swap waits 2.75 s, which leaves room for the animation and both particle
        // instances to play. transImage is activated and faded to opaque over 0.5 s to cover the
        // change.
        LeanTween.scale(menuManagerScr.level.gameObject, menuManagerScr.level.gameObject.transform.localScale, 0.01f).setDelay(2.75f).setOnComplete(() =>
        {
            menuManagerScr.transImage.gameObject.SetActive(true);
            LeanTween.alpha(menuManagerScr.transImage.GetComponent<RectTransform>(), 1f, 0.5f).setOnComplete(() =>
            {
                // Any level except 80 advances to the next one; level 80 takes the else path back
                // to the menu.
                if (menuManagerScr.levelNumber != 80)
                {
                    // Order matters: the old level is destroyed and closed before levelNumber is
                    // incremented. The fresh thisLevel instance is then parented under the level
                    // container and stored as currentLevel.
                    Destroy(menuManagerScr.currentLevel);
                    menuManagerScr.lvGenScr.closeLevel();
                    menuManagerScr.levelNumber++;
                    GameObject currentLevel = Instantiate(menuManagerScr.lvGenScr.thisLevel);
                    currentLevel.transform.SetParent(menuManagerScr.level.transform);
                    menuManagerScr.currentLevel = currentLevel.gameObject;


                    // The menu buttons are updated only when this is a newly reached level.
                    // Example: finishing level 5 makes levelNumber 6, which exceeds a saved 5.
                    // Saved becomes 6, buttons[4] (level 5's button) is completed, and buttons[5]
                    // becomes the new current one.
                    if (menuManagerScr.levelNumber > PlayerPrefs.GetInt("levelSaveNumber"))
                    {
                        PlayerPrefs.SetInt("levelSaveNumber", menuManagerScr.levelNumber);
                        // The completed button first gets back the colour it had before being
                        // highlighted. The next line rebuilds that colour with alpha forced to 1.
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].GetComponent<Image>().color = menuManagerScr.lastMozaikColor;
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].GetComponent<Image>().color = new Color(menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].GetComponent<Image>().color.r, menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].GetComponent<Image>().color.g, menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].GetComponent<Image>().color.b, 1);
                        // The child image on the completed button is shown at 75×75 with its
                        // sprite from buttonImages at the same index.
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].transform.GetChild(0).gameObject.SetActive(true);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].transform.GetChild(0).GetComponent<Image>().color = new Color(255, 255, 255, 1);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 2].transform.GetChild(0).GetComponent<Image>().sprite = menuManagerScr.buttonImages[PlayerPrefs.GetInt("levelSaveNumber") - 2];
                        // The button for the newly saved level (index saved - 1) is made
                        // clickable.
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Button>().enabled = true;

                        // The new button's colour is stored before it is overwritten with
                        // charColor, so the next completion can restore it.
                        menuManagerScr.lastMozaikColor = menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color;
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color = menuManagerScr.charColor;
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].transform.GetChild(0).gameObject.SetActive(false);
                        menuManagerScr.lastLevelText.text = PlayerPrefs.GetInt("levelSaveNumber").ToString();
                        // The level-number label moves onto the new current button and is centred
                        // on it.
                        menuManagerScr.lastLevelText.transform.SetParent(menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].transform);
                        menuManagerScr.lastLevelText.transform.localPosition = new Vector3(0,0,0);
                    }
                    

                    // The number banner fades in and out over 0.5 s each, with 0.5 s delays.
                    // transImage then fades out.
                    menuManagerScr.levelNumText.gameObject.SetActive(true);
                    menuManagerScr.levelNumText.text = "" + menuManagerScr.levelNumber;
                    LeanTween.alphaText(menuManagerScr.levelNumText.GetComponent<RectTransform>(), 1f, 0.5f).setDelay(0.5f).setOnComplete(() =>
                    {
                        LeanTween.alphaText(menuManagerScr.levelNumText.GetComponent<RectTransform>(), 0f, 0.5f).setDelay(0.5f).setOnComplete(() =>
                        {
                            menuManagerScr.levelNumText.gameObject.SetActive(false);
                            LeanTween.alpha(menuManagerScr.transImage.GetComponent<RectTransform>(), 0f, 0.5f).setDelay(0.5f).setOnComplete(() => menuManagerScr.transImage.gameObject.SetActive(false));

                            // Another 0.5 s timer before building the new layout. generateLevel
                            // receives levelNumber - 1, so level 6 is generated from index 5.
                            LeanTween.scale(menuManagerScr.level.gameObject, menuManagerScr.level.gameObject.transform.localScale, 0.01f).setDelay(0.5f).setOnComplete(() =>
                            {
                                menuManagerScr.lvGenScr.generateMozaik();
                                menuManagerScr.lvGenScr.generateLevel(menuManagerScr.levelNumber - 1);
                            });
                        });
                    });
                }
                else
                {
                    Debug.Log("BİTTİ");
                    // transImage is faded to 1 again before the final teardown runs in its
                    // completion callback.
                    menuManagerScr.transImage.gameObject.SetActive(true);
                    LeanTween.alpha(menuManagerScr.transImage.GetComponent<RectTransform>(), 1f, 0.5f).setOnComplete(() =>
                    {
                        // The level is torn down, and both buttons are deactivated with their
                        // alpha held at 0.
                        Destroy(menuManagerScr.currentLevel);
                        menuManagerScr.lvGenScr.closeLevel();
                        menuManagerScr.levelBackButton.gameObject.SetActive(false);
                        menuManagerScr.levelRestartButton.gameObject.SetActive(false);
                        LeanTween.alpha(menuManagerScr.levelBackButton.gameObject.GetComponent<RectTransform>(), 0f, 0.01f);
                        LeanTween.alpha(menuManagerScr.levelRestartButton.gameObject.GetComponent<RectTransform>(), 0f, 0.01f);

                        menuManagerScr.level.SetActive(false);
                        menuManagerScr.menu.SetActive(true);
                        // On the menu, the highlighted button at index levelSaveNumber - 1 gets
                        // back its stored colour with alpha 1, plus its 75×75 sprite, matching the
                        // treatment of completed buttons above.
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color = menuManagerScr.lastMozaikColor;
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color = new Color(menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color.r, menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color.g, menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].GetComponent<Image>().color.b, 1);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(75, 75);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].transform.GetChild(0).gameObject.SetActive(true);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].transform.GetChild(0).GetComponent<Image>().color = new Color(255, 255, 255, 1);
                        menuManagerScr.buttons[PlayerPrefs.GetInt("levelSaveNumber") - 1].transform.GetChild(0).GetComponent<Image>().sprite = menuManagerScr.buttonImages[PlayerPrefs.GetInt("levelSaveNumber") - 1];
                        menuManagerScr.lastLevelText.gameObject.SetActive(false);

                        // The gameFinish key is stored as 1 before setLevelSets runs.
                        PlayerPrefs.SetInt("gameFinish", 1);

                        menuManagerScr.setLevelSets();


                        // After 0.1 s, transImage fades out. The info panel then slides to local
                        // (0,0,0) and panelBack fades to 0.9, but only if the panel is not already
                        // open. isInfoOpened is set when the slide completes.
                        LeanTween.alpha(menuManagerScr.transImage.GetComponent<RectTransform>(), 0f, 0.5f).setDelay(0.1f).setOnComplete(() =>
                        {
                            menuManagerScr.transImage.gameObject.SetActive(false);
                            if (!menuManagerScr.isInfoOpened)
                            {
                                LeanTween.moveLocal(menuManagerScr.infoPanel.gameObject, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() => menuManagerScr.isInfoOpened = true);
                                LeanTween.alpha(menuManagerScr.panelBack.GetComponent<RectTransform>(), 0.9f, 0.2f).setDelay(0.2f);
                            }
                        });
                    });
                }
            });
        });

    

    }
}
