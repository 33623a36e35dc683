/*
 * Asset data for a skill: its description, image, damage, cooldown and energy cost.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Skill", menuName = "Skill")]
public class Skill : ScriptableObject
{
    public string description;
    public Sprite img;
    public int damage;
    public float cooldown;
    public int energyCost;
}
