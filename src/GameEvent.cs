/*
 * Asset data for one event: its text, three option labels, an image, a segment range, and minimum
 * health, gold and relic counts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Event", menuName = "Event")]
public class GameEvent : ScriptableObject
{
    public int id;
    public string description;
    public string option1;
    public string option2;
    public string option3;
    public Sprite eventImg;
    public int loi;
    public int firstSegment;
    public int lastSegment;
    public int minHealth;
    public int minGold;
    public int minRelics;
}
