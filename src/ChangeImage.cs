/*
 * Each method sets eventImage to the cleanWall sprite and writes a fixed outcome message into
 * descriptionText. Neither method changes health; the bracketed part of the text only reports it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeImage : MonoBehaviour
{
    public Image eventImage;
    public Sprite cleanWall;
    public Text descriptionText;

    public void Monk()
    {
        eventImage.sprite = cleanWall;
        descriptionText.text = "The beam of light came at you from the Monk. You are fully healed but you feel somewhat - older? Also Monk is here no more. [Lost 10% of max health]";
    }

    public void TimeTravel()
    {
        eventImage.sprite = cleanWall;
        descriptionText.text = "You jumped into the portal. Many various colors were flying past your vision until you hit the floor. Really hard. It seems like you have traveled back some rooms. [- 10maxHP]";
    }
}
