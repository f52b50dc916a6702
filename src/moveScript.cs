using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reads the player's swipes and hands them to the jelly's jellyScript, one move at a time. On level 1
/// it also shows the tutorial hand for the next swipe.
/// </summary>
public class moveScript : MonoBehaviour
{
    private menuManager menuManagerScr;

    public bool moving;

    private GameObject player;
    private Vector3 firstPosition;

    // A release closer than this many pixels to the press is a tap, not a swipe.
    private float minSwipeDistance = 50f;

    void Awake()
    {
        menuManagerScr = GameObject.Find("gameManager").GetComponent<menuManager>();
    }

    void Update()
    {
        // A move lasts while any tween runs on the player, the arrow and gBox waits included,
        // whatever a direction method has set the flag to.
        moving = LeanTween.isTweening(player);

        bool takesSwipes = menuManagerScr.levelOpen && menuManagerScr.touchImage.activeInHierarchy && !moving;
        if (takesSwipes && menuManagerScr.levelNumber == 1 && menuManagerScr.tutorialCounter < 3)
        {
            showTutorialHand(menuManagerScr.tutorialCounter);
        }

        if (Input.GetMouseButtonDown(0))
        {
            firstPosition = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0) && takesSwipes)
        {
            Vector3 drag = Input.mousePosition - firstPosition;
            if (Mathf.Abs(drag.x) < minSwipeDistance && Mathf.Abs(drag.y) < minSwipeDistance)
            {
                return;
            }
            player = findPlayer();
            if (player == null)
            {
                return;
            }

            if (menuManagerScr.levelNumber == 1 && menuManagerScr.tutorialCounter < 3)
            {
                showTutorialHand(-1);
                menuManagerScr.tutorialCounter++;
            }

            moving = true;
            jellyScript jelly = player.GetComponent<jellyScript>();
            if (Mathf.Abs(drag.x) > Mathf.Abs(drag.y))
            {
                if (drag.x > 0) jelly.rightMove(player);
                else jelly.leftMove(player);
            }
            else
            {
                if (drag.y > 0) jelly.upMove(player);
                else jelly.downMove(player);
            }
        }
    }

    private GameObject findPlayer()
    {
        Transform level = menuManagerScr.currentLevel.transform;
        for (int i = 0; i < level.childCount; i++)
        {
            if (level.GetChild(i).gameObject.tag == "player")
            {
                return level.GetChild(i).gameObject;
            }
        }
        return null;
    }

    // Shows the hand at index, at full alpha, and hides the other two; -1 hides all three.
    private void showTutorialHand(int index)
    {
        GameObject[] hands = { menuManagerScr.tutorialHand1, menuManagerScr.tutorialHand2, menuManagerScr.tutorialHand3 };
        for (int i = 0; i < hands.Length; i++)
        {
            hands[i].SetActive(i == index);
        }
        if (index >= 0)
        {
            Image hand = hands[index].GetComponent<Image>();
            hand.color = new Color(hand.color.r, hand.color.g, hand.color.b, 1f);
        }
    }
}
