/*
 * Asset data for a relic: its description, buying price, image and segment range.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Relic", menuName = "Relic")]
public class Relic : ScriptableObject
{
    public string description;
    public int buyPrice;
    public Sprite relicImg;
    public int firstSegment;
    public int lastSegment;
}
