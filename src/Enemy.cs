/*
 * Asset data for an enemy's stats, sprite and segment range; power defaults to "none".
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Enemy", menuName = "Enemy")]
public class Enemy : ScriptableObject
{
    public int health;
    public int armor;
    public int damage;
    public float interval;
    public Sprite img;
    public int firstSegment;
    public int lastSegment;
    public string power = "none";
}
