/*
 * Builds a puzzle level on screen from a small texture, spawning one prefab per pixel colour, and
 * plays an intro of tiles. generateLevel starts a coroutine that reads the texture from its top
 * row down. It places each cell at a grid cursor that steps by DIST and pops each spawned object
 * from a tiny scale to its final size. When every cell is done, it opens the level for input and
 * fades in the back and restart buttons. generateMozaik reveals the intro tiles one after another
 * through tween callbacks, and closeLevel undoes both, resetting the tile counter and the grid
 * cursor for the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class levelGeneratorFromTexture : MonoBehaviour
{
    private menuManager menuManagerScr;

    /// <summary>
    /// Spacing between neighbouring cells in world units, for both columns and rows; nine columns
    /// starting at -1.98 end at -1.98 + 8 * 0.495 = 1.98, so each row is centred on zero.
    /// </summary>
    private const float DIST = 0.495f;

    public Color charColor, boxColor, stoneColor, finishColor, greenBoxColor, yellowBoxColor, upArrowColor, downArrowColor, rightArrowColor, leftArrowColor;

    public List<GameObject> mozaiks;

    public List<Texture2D> levelTextures;

    public GameObject levelGeneralObj, thisLevel;

    public GameObject character, stone, box, yBox, gBox, finish, upArrow, downArrow, rightArrow, leftArrow;

    /// <summary>
    /// Index of the next intro tile to reveal; generateMozaik counts it up to 12, and only
    /// closeLevel sets it back to 0.
    /// </summary>
    private int moz;

    /// <summary>
    /// Cursor for the next cell's world position, starting at the top-left cell; the coroutine
    /// leaves yValue one row below the grid, so closeLevel has to restore it before another level
    /// is built.
    /// </summary>
    private float xValue = -1.98f, yValue = 2.475f;

    /// <summary>
    /// At generation, width is overwritten with the texture's pixel count and then serves as the
    /// end of the current row's pixel range.
    /// </summary>
    private int width = 9, height = 12;

    void Awake()
    {
        // Throws if no object named gameManager carrying a menuManager exists when this component
        // wakes.
        menuManagerScr = GameObject.Find("gameManager").GetComponent<menuManager>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hides the intro tiles and puts back the starting scale they grow from, then resets the
    /// counter, the layout fields and the open flag that generation changed.
    /// </summary>
    public void closeLevel()
    {
        for (int i = 0; i < mozaiks.Count; i++)
        {
            mozaiks[i].transform.localScale = new Vector3(0.75f, 0.75f, 1f);
            mozaiks[i].SetActive(false);
        }

        moz = 0;
        // The level takes no swipes until the next one has been generated.
        menuManagerScr.levelOpen = false;

        width = 9;
        height = 12;
        xValue = -1.98f;
        yValue = 2.475f;
    }

    public void generateMozaik()
    {
        mozaiks[moz].SetActive(true);
        // Each tile tweens from the 0.75 scale set in closeLevel to its resting scale, and the
        // next tile starts only in the completion callback, so tiles appear strictly one after
        // another, 0.1 s apart.
        LeanTween.scale(mozaiks[moz], new Vector3(0.5845f, 0.5845f, 1f), 0.1f).setOnComplete(() =>
        {
            menuManagerScr.soundManager.PlayOneShot(menuManagerScr.soundManager.GetComponent<soundManager>().tas);
            moz++;
            // The chain stops after 12 tiles, so mozaiks needs at least 12 entries; moz is left at
            // 12 until closeLevel resets it.
            if (moz != 12)
            {
                generateMozaik();
            }
        });
    }

    private IEnumerator generateLevelCoroutine(int lv)
    {
        // GetPixels32 returns rows from the bottom of the texture upward, so the last nine entries
        // are the top row.
        Color32[] pixels = levelTextures[lv].GetPixels32();
        width = pixels.Length;

        // Reads 12 rows of 9. For a 9 by 12 texture, width starts at 108, and the first row uses
        // pixels 99 to 107. After width drops by 9, the next row uses 90 to 98, and the last uses
        // 0 to 8, drawn at yValue 2.475 - 11 * 0.495 = -2.97.
        for (int j = height; j > 0; j--)
        {
            for (int i = width - 9; i < width; i++)
            {
                // A pixel matching none of the colours leaves its cell empty, but the cursor still
                // advances.
                if (pixels[i] == stoneColor)
                {
                    GameObject _stone = Instantiate(stone, new Vector3(xValue, yValue, 0), Quaternion.identity);
                    _stone.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _stone.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
                    LeanTween.scale(_stone, new Vector3(0.36f, 0.36f, 1f), 0.1f);
                }
                else if (pixels[i] == charColor)
                {
                    GameObject _char = Instantiate(character, new Vector3(xValue, yValue, 0), Quaternion.identity);
                    _char.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _char.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
                    LeanTween.scale(_char, new Vector3(0.36f, 0.36f, 1f), 0.1f);
                }
                else if (pixels[i] == finishColor)
                {
                    GameObject _finish = Instantiate(finish, new Vector3(xValue, yValue, 0), Quaternion.identity);
                    _finish.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _finish.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
                    LeanTween.scale(_finish, new Vector3(0.34f, 0.34f, 1f), 0.1f);
                }
                else if (pixels[i] == boxColor)
                {
                    GameObject _box = Instantiate(box, new Vector3(xValue, yValue, 0), Quaternion.identity);
                    _box.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _box.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
                    LeanTween.scale(_box, new Vector3(0.36f, 0.36f, 1f),0.1f);
                }
                else if (pixels[i] == yellowBoxColor)
                {
                    GameObject _yBox = Instantiate(yBox, new Vector3(xValue, yValue, 0), Quaternion.identity);
                    _yBox.transform.SetParent(menuManagerScr.currentLevel.transform);
                    // Yellow boxes pop from 0.1 to full scale, unlike the 0.05 to 0.36 used by
                    // most other pieces.
                    _yBox.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
                    LeanTween.scale(_yBox, new Vector3(1f, 1f, 1f), 0.1f);
                }
                else if (pixels[i] == greenBoxColor)
                {
                    GameObject _gBox = Instantiate(gBox, new Vector3(xValue, yValue, 0), Quaternion.identity);
                    _gBox.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _gBox.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
                    LeanTween.scale(_gBox, new Vector3(0.36f, 0.36f, 1f), 0.1f);
                }
                else if (pixels[i] == upArrowColor)
                {
                    // Arrows are spawned with their prefab's own rotation instead of identity and
                    // grow to 1.2.
                    GameObject _upArrow = Instantiate(upArrow, new Vector3(xValue, yValue, 0), upArrow.transform.rotation);
                    _upArrow.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _upArrow.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
                    LeanTween.scale(_upArrow, new Vector3(1.2f, 1.2f, 1f), 0.1f);
                }
                else if (pixels[i] == downArrowColor)
                {
                    GameObject _downArrow = Instantiate(downArrow, new Vector3(xValue, yValue, 0), downArrow.transform.rotation);
                    _downArrow.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _downArrow.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
                    LeanTween.scale(_downArrow, new Vector3(1.2f, 1.2f, 1f), 0.1f);
                }
                else if (pixels[i] == leftArrowColor)
                {
                    GameObject _leftArrow = Instantiate(leftArrow, new Vector3(xValue, yValue, 0), leftArrow.transform.rotation);
                    _leftArrow.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _leftArrow.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
                    LeanTween.scale(_leftArrow, new Vector3(1.2f, 1.2f, 1f), 0.1f);
                }
                else if (pixels[i] == rightArrowColor)
                {
                    GameObject _rightArrow = Instantiate(rightArrow, new Vector3(xValue, yValue, 0), rightArrow.transform.rotation);
                    _rightArrow.transform.SetParent(menuManagerScr.currentLevel.transform);
                    _rightArrow.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
                    LeanTween.scale(_rightArrow, new Vector3(1.2f, 1.2f, 1f), 0.1f);
                }
                xValue += DIST;
                // The wait follows every cell, empty or not, and lasts at least one frame, so a
                // 108-cell grid takes at least 108 frames to build.
                yield return new WaitForSeconds(0.01f);
            }
            yValue -= DIST;
            width -= 9;
            // Moves the cursor back to the left column for the next row down.
            xValue = -1.98f;
        }
        // Input and controls are enabled only once every row has been placed; both buttons then
        // tween from their current alpha to fully opaque.
        menuManagerScr.levelOpen = true;
        menuManagerScr.touchImage.SetActive(true);
        menuManagerScr.levelBackButton.gameObject.SetActive(true);
        menuManagerScr.levelRestartButton.gameObject.SetActive(true);
        LeanTween.alpha(menuManagerScr.levelBackButton.gameObject.GetComponent<RectTransform>(), 1f, 0.15f);
        LeanTween.alpha(menuManagerScr.levelRestartButton.gameObject.GetComponent<RectTransform>(), 1f, 0.15f);
    }

    public void generateLevel(int lv)
    {
        // Returns at once; the level is built over the following frames, and levelOpen becomes
        // true only when the coroutine finishes.
        StartCoroutine(generateLevelCoroutine(lv));
    }
}
